/*
 * Draws a labelled toggle using the shared GUI toggle style. The value is kept between frames, and
 * the click callback runs when the user flips it.
 */
using UnityEngine;

public class rmUiCheckbox : rmUiLabel {
	private bool m_value;
	private Vector3 m_labelOffset = Vector3.zero;

	public rmUiCheckbox(string strName, int width, int height, bool initialValue, rmUiButtonOnClickDelegate cb)
	: base(strName, width, height, false, cb) {
		m_value = initialValue;
		SetColor(new Color(0.5f, 0.5f, 0.5f));
	}

	public bool GetValue() {
		return m_value;
	}

	/// <summary>
	/// GUI.skin is shared by all immediate-mode drawing. Each style setting changed here is saved
	/// first and put back after the toggle is drawn, so other toggles are not affected.
	/// </summary>
	public override void Render() {
		Color tempColor = GUI.skin.toggle.normal.textColor;
		Texture2D tempBg = GUI.skin.toggle.normal.background;
		Vector2 contentOffset = GUI.skin.toggle.contentOffset;
		float tempFixedWidth = GUI.skin.toggle.fixedWidth;
		int tempFontSize = GUI.skin.toggle.fontSize;

		if (m_bold) GUI.skin.toggle.fontStyle = FontStyle.Bold;
		if (m_fixedWidth != 0) GUI.skin.toggle.fixedWidth = m_fixedWidth;
		if (m_fontSize > 0) GUI.skin.toggle.fontSize = m_fontSize;
		GUI.skin.toggle.normal.textColor = m_color;

		// The previous value is kept so the callback fires only on the frame the toggle changes,
		// not on every redraw.
		bool oldVal = m_value;
		m_value = GUI.Toggle(new Rect(m_worldPos.x, m_worldPos.y, GetWidth(), GetHeight()), m_value, m_strLabel);

		// callback
		if (m_value != oldVal && m_onClickCallback != null)
			m_onClickCallback(this);

		GUI.skin.toggle.normal.textColor = tempColor;
		GUI.skin.toggle.normal.background = tempBg;
		GUI.skin.toggle.contentOffset = contentOffset;
		GUI.skin.toggle.fixedWidth = tempFixedWidth;
		// The font size is restored only when it was overridden. Bold is reset to Normal rather
		// than to the saved style.
		if (m_fontSize > 0) GUI.skin.toggle.fontSize = tempFontSize;

		if (m_bold) GUI.skin.toggle.fontStyle = FontStyle.Normal;
	}
}
