/*
 * Draws the sprite's current animation frame with Unity's immediate-mode GUI. It only draws while
 * the Visible flag is set and only during Repaint events.
 */
using UnityEngine;

public class rmSprite2d : rmSprite
{
	public const int ENABLE_FLAG = rmOBJ_FLAG_UPDATE;
	public const int VISIBLE_FLAG = rmOBJ_FLAG_RENDER;

	//-----------------------------------------------------------------------------------
	override public void Awake()
	{
		base.Awake();
	}

	//-----------------------------------------------------------------------------------
	override public void Start()
	{
		base.Start();
	}

	//-----------------------------------------------------------------------------------
	public virtual void OnGUI()
	{
		if (TestFlag(rmActorFlags.Visible))
		{
			// In Unity's GUI, a lower depth is drawn in front, so the z position sets the draw
			// order.
			GUI.depth = (int)transform.position.z;
			// This alpha is applied even on non-repaint events and is not restored here.
			UnityEngine.GUI.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);
			if (Event.current.type == EventType.Repaint)
			{
				rmSpriteAnimFrame af = GetCurrentAnimFrame();
				if (af != null)
				{
					float width = af.m_width;
					float height = af.m_height;

					// Position is divided by m_scale before the frame offset is added. For
					// example, x 200, scale 2 and offset 5 give 105.
					float x = transform.position.x / this.m_scale + af.m_xoffset;
					float y = transform.position.y / this.m_scale + af.m_yoffset;

					rmUi.SetViewMatrix(m_scale);
					UnityEngine.GUI.DrawTextureWithTexCoords(new Rect(x, y, width, height), GetTexture(), af.m_unityRect, true);
				}
			}
		}
	}

}
