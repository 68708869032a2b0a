using UnityEngine;

/// <summary>
/// Text label built on a button. It supports bold text, a fixed width, centring, an optional
/// background with content offset, and a font size override.
/// </summary>
public class rmUiLabel : rmUiButton {
	protected bool m_bold;
	protected Vector2 m_contentOffset = new Vector2(0,0);
	protected Texture2D m_background;
	protected float m_fixedWidth;
	protected bool m_center;

	public rmUiLabel(string strName, int width, int height, bool isBold = false) : base(strName, width, height, null) {
		SetColor(new Color(0.5f, 0.5f, 0.5f));
		m_bold = isBold;
	}

	public rmUiLabel(string strName, int width, int height, bool isBold, rmUiButtonOnClickDelegate cb)
	: base(strName, width, height, cb) {
		SetColor(new Color(0.5f, 0.5f, 0.5f));
		m_bold = isBold;
	}

	public void SetFixedWidth(float w) {
		m_fixedWidth = w;
	}

	public void SetCentered(bool c) {
		m_center = c;
	}

	/// <summary>
	/// The label takes its size from the texture through SetImage. The offsets shift the text
	/// inside the background.
	/// </summary>
	public void SetBackground(Texture2D tex, float offsetx = 0.0f, float offsety = 0.0f) {
		SetImage(tex);  // this is to set the size of the button
		m_background = tex;
		m_contentOffset.x = offsetx;
		m_contentOffset.y = offsety;
	}

	public override void Render() {
		RenderLabel(m_worldPos.x, m_worldPos.y);
	}
	/// <summary>
	/// Changes the shared label style only for this draw. Colour, background, content offset and
	/// fixed width are saved first and restored afterward, so labels drawn later keep the skin
	/// defaults.
	/// </summary>
	public void RenderLabel(float x, float y) {
		Color tempColor = GUI.skin.label.normal.textColor;
		Texture2D tempBg = GUI.skin.label.normal.background;
		Vector2 contentOffset = GUI.skin.label.contentOffset;
		float tempFixedWidth = GUI.skin.label.fixedWidth;

		if (m_bold) GUI.skin.label.fontStyle = FontStyle.Bold;
		if (m_fixedWidth != 0) GUI.skin.label.fixedWidth = m_fixedWidth;

		// PushFontSize is matched by the PopFontSize below under the same condition. Both must
		// stay paired, or the font size stack drifts.
		if (m_fontSize > 0)
			rmUi.PushFontSize(m_fontSize);
		GUI.skin.label.normal.textColor = m_color;
		if (m_background != null) {
			GUI.skin.label.normal.background = m_background;
			GUI.skin.label.contentOffset = m_contentOffset;
		}

		// When centred, x is the centre point. Example: width 200 at x=400 gives a rect starting
		// at 300. Alignment is reset to UpperLeft afterward because the style object is shared.
		if (m_center) {
			GUIStyle t = GUI.skin.GetStyle("Label");
			t.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(x - (GetWidth() * 0.5f), y, GetWidth(), GetHeight()), m_strLabel, t);
			t.alignment = TextAnchor.UpperLeft;
		} else {
			GUI.Label(new Rect(x, y, GetWidth(), GetHeight()), m_strLabel);
		}

		GUI.skin.label.normal.textColor = tempColor;
		GUI.skin.label.normal.background = tempBg;
		GUI.skin.label.contentOffset = contentOffset;
		GUI.skin.label.fixedWidth = tempFixedWidth;

		if (m_fontSize > 0)
			rmUi.PopFontSize();

		if (m_bold) GUI.skin.label.fontStyle = FontStyle.Normal;

	}
}
