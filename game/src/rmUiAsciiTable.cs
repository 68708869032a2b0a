/*
 * Draws a scrolling table of the values 0 to 127 on an LED display. Each row shows the value in
 * decimal, two-digit hex and binary, plus the character for printable codes, and every string has
 * a dimmed copy one pixel lower behind it.
 */
using UnityEngine;

public class rmUiAsciiTable : rmUiObject
{
    private rmUiLedDisplay m_disp;
    private rmSpriteAnim m_font;
    private bool done;
    public rmUiAsciiTable(rmUiLedDisplay disp,rmSpriteAnim font)
    {
        m_disp = disp;
        m_font = font;
    }

    /// <summary>
    /// Bits are prepended from the lowest up, and the loop stops once the remaining value is zero,
    /// so 5 gives "101" and 0 gives "0"; at most 16 digits are produced.
    /// </summary>
    protected string GetBinaryString(int v)
    {
        string s = "";
        for (int i = 0; i < 16; i++)
        {
            if ((v & 1) == 0) 
            {
                s = "0" + s;
            }
            else
            {
                s = "1" + s;
            }
            v>>=1;
            if (v == 0)
            {
                break;
            }
        }
        return s;
    }

    private void BlitText(float x, float y, string str, Color c)
    {
        m_disp.SetColor(c*0.4f);
        m_disp.BlitText(x, y+1, str, m_font, 0, 1, 4, 1);
        m_disp.SetColor(c);
        m_disp.BlitText(x, y, str, m_font, 0, 1, 4, 1);
    }

    float RenderLine(float y, int val)
    {
        // Rows lying wholly outside the display, given roughly 6 pixels of text height, are
        // skipped.
        if (y > m_disp.m_pixHeight) return y;
        if (y+6 < 0) return y;

        string s = val.ToString();
        BlitText(5, y, s, Color.green);

        s = val.ToString("X2");
        BlitText(20, y, s, Color.red);

        s = GetBinaryString(val);
        BlitText(35, y, s, Color.white);

        // Only codes 33 to 126 get a glyph, so space and control codes stay blank.
        if (val > 32 && val < 127)
        {
            char c = (char) val;
            BlitText(73, y, c.ToString(), Color.yellow);
        }
        y += 10;
        return y;
    }

    void BlitHeader(float y)
    {
        if (y > m_disp.m_pixHeight) return;
        if (y+6 < 0) return;

        BlitText(5, y, "DEC", Color.green);
        BlitText(20, y, "HEX", Color.red);
        BlitText(35, y, "BIN", Color.white);
        BlitText(60, y, "ASCII", Color.yellow);
    }

    public override void Update (float dt)
	{
	    if (!done)
	    {
	        // The scroll position is the object's world y scaled by 0.1, and rows follow every 10
	        // pixels after the header.
	        float y = (m_worldPos.y * 0.1f);
	        BlitHeader(y); y += 10;
	
	        for (int i = 0; i < 128; i++)
	        {
	            RenderLine(y, i);
	            y += 10;
	        }
	    }
    }



}
