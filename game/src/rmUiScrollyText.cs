/*
 * Scrolls one line of text across an LED display. It starts just off the edge it enters from,
 * chosen by the sign of speedX. Text moving left deletes itself once fully off the left edge,
 * while text moving right wraps back to the start. Render draws the text twice: once in fade mode,
 * then in the display's bright base colour.
 */
using UnityEngine;

public class rmUiScrollyText : rmUiObject
{
    private float m_speedX = 0;
    private float m_xpos = 0;
    private float m_ypos = 0;
    private string m_text;
    rmUiLedDisplay m_display;
    private float m_len = 0;

    public rmUiScrollyText(rmUiLedDisplay d, string str, float speedX, float speedY)
    {
        m_speedX = speedX;
        m_speedX = speedX;
        m_text = str;
        m_display = d;
        m_len = m_display.TextWidth(str);

        if (m_speedX < 0)
        {
            m_xpos = m_display.m_pixWidth;
        }
        else
        {
            // Starting at minus the text width places the text's right end at the left edge.
            m_xpos = -m_len;
        }
        // The line always sits at y = 1.
        m_ypos = 1;
    }

    public override void Update(float dt)
    {
        m_xpos += m_speedX * dt;

        if (m_speedX < 0)
        {
            if (m_xpos < -m_len)
            {
                DeleteMe();
            }
        }
        else
        {
            if (m_xpos > m_display.m_pixWidth)
            {
                m_xpos = -m_len;
            }
        }
    }

    public override void Render()
    {
        // The fade pass comes first; Decal and the base colour are then set for the second pass.
        m_display.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 10);
        m_display.BlitText(m_xpos, m_ypos, m_text);
        m_display.SetBlendMode(rmUiLedDisplay.BlendMode.Decal);
        m_display.SetColor(m_display.m_baseColourBright);
        m_display.BlitText(m_xpos, m_ypos, m_text);
    }
};
