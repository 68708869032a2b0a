/*
 * Horizontal slider with a name label and a label showing the current value, each drawn at its own
 * offset from the slider.
 */
using UnityEngine;

public class rmUiHorizontalSlider : rmUiLabel {
	private float m_value;
	private Vector3 m_labelOffset = Vector3.zero;
	private Vector3 m_valueOffset = Vector3.zero;

	private float m_maxValue = 1.0f;
	private float m_minValue;

	public rmUiHorizontalSlider(string strName, int width, int height, float initialValue, float minVal, float maxVal, rmUiButtonOnClickDelegate cb)
	: base(strName, width, height, false, cb) {
		SetColor(new Color(0.5f, 0.5f, 0.5f));
		m_value = initialValue;
		m_minValue = minVal;
		m_maxValue = maxVal;
	}

	public float GetValue() {
		return m_value;
	}

	public void SetLabelOffset(Vector2 o) {
		m_labelOffset = o;
	}

	public void SetValueOffset(Vector2 o) {
		m_valueOffset = o;
	}

	/// <summary>
	/// The callback fires only when dragging changes the value. The value label reuses RenderLabel
	/// by swapping the label text for a moment.
	/// </summary>
	public override void Render() {
		float oldVal = m_value;
		m_value = GUI.HorizontalSlider(new Rect(m_worldPos.x, m_worldPos.y, GetWidth(), GetHeight()), m_value, m_minValue, m_maxValue);
		if (m_value != oldVal && m_onClickCallback != null)
			m_onClickCallback(this);
		RenderLabel(m_worldPos.x + m_labelOffset.x, m_worldPos.y + m_labelOffset.y);
		string tempName = m_strLabel;
		// The value is shown with two decimals, so 0.5 is displayed as "0.50". The name is
		// restored right after so that GetValue and later frames are unaffected.
		m_strLabel = m_value.ToString("n2");
		RenderLabel(m_worldPos.x + m_valueOffset.x, m_worldPos.y + m_valueOffset.y);
		m_strLabel = tempName;
	}
}
