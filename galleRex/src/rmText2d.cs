using System.Text;
using UnityEngine;

/// <summary>
/// Bitmap-font text drawn with the glyph frames of the current anim (frame = ASCII - 33). With
/// m_charPerSecondTime set, the chars appear one at a time as m_workTimer runs.
/// </summary>
public class rmText2d : rmSprite2d
{
	protected string m_text;
	protected byte[] m_strChars;
	protected float m_charPerSecondTime = 0.05f;
	protected float m_workTimer;
	protected float m_xspace;

	public override void Update()
	{
		m_workTimer += Time.deltaTime;
		base.Update();
	}

	public virtual void Print(string strText)
	{
		m_text = strText;
		m_strChars = Encoding.ASCII.GetBytes(strText);
		ResetTimer();
	}

	public void ResetTimer()
	{
		m_workTimer = 0.0f;
	}

	public float GetWorkTimer()
	{
		return m_workTimer;
	}

	public override void OnGUI()
	{
		if (TestFlag(rmActorFlags.Visible) && Event.current.type == EventType.Repaint)
		{
			GUI.depth = (int)transform.position.z;
			GUI.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);
			rmUi.SetViewMatrix(m_scale);
			BlitText();
		}
	}

	/// <summary>
	/// One line from the transform position; the view matrix scales it, so the position is divided
	/// by the scale.
	/// </summary>
	public virtual void BlitText()
	{
		if (m_strChars == null)
			return;

		float x = transform.position.x / m_scale;
		float y = transform.position.y / m_scale;
		int count = m_strChars.Length;
		if (m_charPerSecondTime != 0.0f && m_workTimer / m_charPerSecondTime < count)
			count = (int)(m_workTimer / m_charPerSecondTime);

		for (int i = 0; i < count; i++)
		{
			byte c = m_strChars[i];
			// Frame 73 gives the width of a space.
			rmSpriteAnimFrame f = GetAnimFrame(c == 32 ? 73 : (uint)(c - 33));
			if (f == null)
				continue;
			if (c != 32)
				GUI.DrawTextureWithTexCoords(new Rect(x + f.m_xoffset, y + f.m_yoffset, f.m_width, f.m_height), GetTexture(), f.m_unityRect, true);
			x += f.m_width + m_xspace;
		}
	}
}
