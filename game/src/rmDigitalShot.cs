/*
 * Models one falling value on the LED board and the three phases it moves through: easing sideways
 * to a column, a short pause, then dropping as the spawner pushes it down. SetData must run before
 * rendering or matching. It asks the virtual GetNextVal for the display text and value, builds the
 * binary character array that RegisterMatch compares against, then uses IsSpecial to pick a
 * colour. Subclasses override those three hooks to change the number base, while movement, drawing
 * and the pixel explosion in ExplodeText stay here.
 */
using System;
using System.Text;
using UnityEngine;

public class rmDigitalShot
{
    public Vector3 m_pos;
    public Vector3 m_destPos;
    public Vector3 m_startPos;

    /// <summary>
    /// -1 means no value was supplied, so GetNextVal picks a random one.
    /// </summary>
    public int m_val = -1;
    public char[] m_binaryData;

    public Color m_colour = new Color(1, 1, 1, 1);
    public Color m_colourShadow = Color.gray;

    /// <summary>
    /// Used until the shot reaches Dropping: one base colour scaled up for the text and down for
    /// its shadow.
    /// </summary>
    public Color m_ghostColour = new Color(0x13 / 255.0f, 0x2E / 255.0f, 0x56 / 255.0f, 1) * 1.5f;
    public Color m_ghostColourShadow = new Color(0x13 / 255.0f, 0x2E / 255.0f, 0x56 / 255.0f, 1) * 0.5f;

    public rmDigiFont m_font;
    public float m_speed = 1.0f;
    public bool m_killMe = false;
    public bool m_smooth = true;
    public bool m_stepped = true;
    public float m_spacingY = 6f;
    public float m_spacingX = 6f;
    public rmLineRenderer m_lineRenderer;
    public string m_strDisplay;
    public string m_strBinary;
    public int m_numDigits = 0;
    protected rmUiLedDisplay m_display;
    public Mode m_mode;


    /// <summary>
    /// Seconds spent easing to m_destPos. waitTimer is reused as the clock for both MoveToColumn
    /// and Wait.
    /// </summary>
    private float timeToDest = 3.0f;
    private float waitTimer;

    public rmDigitalShot(rmDigiFont font, int numDigits, int val = -1)
    {
        m_val = val;
        m_font = font;
        m_lineRenderer = rmSingleton<rmLineRenderer>.Get();
        m_numDigits = numDigits;
        m_display = rmIxlaTecGame.Get().m_ledMainBoard;

        // New shots start in MoveToColumn, so a caller that wants an immediate drop must set
        // m_mode itself.
        m_mode = rmDigitalShot.Mode.MoveToColumn;
    }
    public enum Mode
    {
        MoveToColumn,
        Wait,
        Dropping
    }

   /// <summary>
   /// Base rule: a value of 0 (every random bit came up 0) is special, with a code equal to the
   /// string length. So "000" returns 3, and anything else returns 0. SetData maps codes 2-5 to
   /// colours.
   /// </summary>
   public virtual int IsSpecial()
   {
    int val = 0;
    if(m_val == 0)
    {
        val = m_strDisplay.Length;
    }

        return (val);
   }

    public int BitLength()
    {
        return (m_strDisplay.Length);
    }

    /// <summary>
    /// When m_val is -1, builds m_numDigits random bits most significant first, shifting m_val left
    /// before each bit. Draws of high, low, high give "101" and m_val 5, and leading zeros are
    /// kept. Otherwise writes m_val in binary from the lowest bit up, stopping once the remainder
    /// is 0, so 6 gives "110" and 0 gives "0". At most 16 bits are written.
    /// </summary>
    protected virtual string GetNextVal()
    {
        string binStr = "";

        if (m_val == -1)
        {
            m_val = 0;
            for (int i = 0; i < m_numDigits; ++i)
            {
                m_val <<= 1;
                if (rmUtil.Rand() > 0.5f)
                {
                    binStr += "1";
                    m_val |= 1;
                }
                else
                {
                    binStr += "0";
                }
            }
        }
        else
        {
            int val = m_val;
            for (int i = 0; i < 16; ++i)
            {
                if ((val & 1) != 0)
                {
                    binStr = "1" + binStr;
                }
                else
                {
                    binStr = "0" + binStr;
                }
                val >>= 1;
                if (val == 0)
                    break;
            }
        }

        return (binStr);
    }


    /// <summary>
    /// In plain binary shots the display string already is the bit string, so both copies come
    /// straight from it and val is not read.
    /// </summary>
    protected virtual void CreateBinaryArray(int val) 
    {
        m_binaryData = m_strDisplay.ToCharArray();
        m_strBinary = m_strDisplay;

    }

    /// <summary>
    /// Order matters: GetNextVal fills m_strDisplay and m_val, CreateBinaryArray reads them, and
    /// IsSpecial may read either.
    /// </summary>
    public void SetData()
    {
        m_strDisplay = GetNextVal();
        CreateBinaryArray(m_val);

        int res= IsSpecial();

        // Codes 2-5 give red, orange, blue and green text, and the shadow becomes half the chosen
        // colour. Any other positive code keeps the current text colour but still halves it for
        // the shadow.
        if(res > 0)
        {
            switch(res)
            {
                case 0:
                break;

                case 2:
                {
                    m_colour = new Color(1, 0.3f, 0.3f, 1);
                    break;
                }

                case 3:
                {
                    m_colour = new Color(1, 0.55f, 0.30f, 1);
                    break;
                }
                case 4:
                {
                    m_colour = new Color(0.3f, 0.3f, 1, 1);
                    break;
                }
                case 5:
                {
                    m_colour = new Color(0.0f, 0.9f, 0, 1);
                    break;
                }
                default:
                break;
            }

            m_colourShadow = m_colour * 0.5f;

        }
    }

    public int GetDigitsLen()
    {
        return (m_strDisplay.Length);
    }

    /// <summary>
    /// Only a dropping shot can be hit. The register must equal m_binaryData character for
    /// character at the same length, so leading zeros count: "0101" does not match "101".
    /// </summary>
    public virtual bool RegisterMatch(string strReg)
    {
        if (m_mode != Mode.Dropping)
        {
            return (false);
        }
        if (String.IsNullOrEmpty(strReg))
        {
            return (false);
        }

        char[] chArray = strReg.ToCharArray();

        if (chArray.Length != m_binaryData.Length)
        {
            return (false);
        }
        for (int i = 0; i < m_binaryData.Length; ++i)
        {
            if (chArray[i] != m_binaryData[i])
            {
                return (false);
            }
        }
        return (true);
    }

    /// <summary>
    /// A positive dist moves the shot down the board, since the spawner treats larger y as lower
    /// when testing against the RAM line. Shots still moving to their column or waiting ignore the
    /// push.
    /// </summary>
    public void MoveMe(float dist)
    {
        if(m_mode == Mode.Dropping)
        {
        m_pos.y += dist;
        }
    }

    /// <summary>
    /// Eases x with rmUtil.QuarticEaseIn, using waitTimer / timeToDest as progress. Once 3 s have
    /// passed it snaps to the destination and resets the timer, so Wait measures its 0.5 s from
    /// zero. Dropping needs no work here because the spawner moves the shot through MoveMe.
    /// </summary>
    public virtual void Update(float dt)
    {
        if( m_mode == Mode.MoveToColumn)
        {
            waitTimer += dt;
            if(waitTimer < timeToDest)
            {
                m_pos.x = rmUtil.QuarticEaseIn( m_startPos.x, m_destPos.x, waitTimer / timeToDest);
            }
            else
            {
                m_mode = Mode.Wait;
                m_pos.x = m_destPos.x;
                waitTimer = 0;
            }
        }
        else if ( m_mode == Mode.Wait)
        {
            waitTimer += dt;
            if (waitTimer > 0.5f)
            {
                m_mode = Mode.Dropping;
            }
        }

    }
    /// <summary>
    /// On a match the glyphs burst into pixels through ExplodeText; m_killMe is not set here.
    /// </summary>
    public virtual bool OnHit(string strReg)
    {
        bool bRes = false;
        if (RegisterMatch(strReg))
        {
            ExplodeText();
            bRes = true;
        }
        return (bRes);
    }
    /// <summary>
    /// Length of the bit array, which can differ from the display length (hex shows "0x" and
    /// decimal digits); 0 before SetData.
    /// </summary>
    public int GetLength()
    {
        if (m_binaryData != null)
        {
            return (m_binaryData.Length);
        }
        else
        {
            return (0);
        }
    }

    /// <summary>
    /// Draws the shadow first, one unit lower, then the text on top so the text covers the overlap.
    /// </summary>
    public void BlitDisplayString(Color c, Color s)
    {
        {
            Vector3 pos = m_pos;
            // shadow
            m_display.SetColor(s);
            m_display.BlitText(pos.x, pos.y + 1, m_strDisplay);

            m_display.SetColor(c);
            m_display.BlitText(pos.x, pos.y, m_strDisplay);
        }
    }
    /// <summary>
    /// Ghost colours mark shots that are not yet dropping and so cannot be hit.
    /// </summary>
    public virtual void Render()
    {
        if (m_killMe || m_strDisplay == null)
        {
            return;
        }

        if( m_mode == Mode.Dropping)
        {
            BlitDisplayString(m_colour, m_colourShadow);
        }
        else
        {
            BlitDisplayString(m_ghostColour, m_ghostColourShadow);
        }
    }


    /// <summary>
    /// Lays out each character of the display text with the board font and spawns one
    /// pixel-explosion object per glyph, tinted with m_colour. Font frames are indexed from '!'
    /// (code 33), so '0' uses frame 15. Spaces advance by frame 73's width or by fixedWidth. CR or
    /// LF returns to the starting x and moves down by the tallest glyph of the row plus yspace.
    /// With fixedWidth set, spacing uses it, while the explosion still uses the frame's own width.
    /// </summary>
    public void ExplodeText(float xspace=1, float yspace=1, float fixedWidth = 0, float alpha = 1)
    {
        float startX = m_pos.x;
        float startY = m_pos.y;
        float lineStartX = startX;
        float rowMaxHeight = 0.0f;
        byte[] bytes;

        bytes = ASCIIEncoding.ASCII.GetBytes(m_strDisplay);
        int len = bytes.Length;

        rmSpriteAnim font = rmIxlaTecGame.Get().m_ledMainBoard.GetFont();
        if(font == null)
        {
            return;
        }

        if( m_strDisplay == null)
        {
            return;
        }


    for( int i = 0; i < len; ++i)
    {
        byte c = bytes[i];
        int idx = c - 33;
        if( c == 32)
        {
            if( fixedWidth != 0)
            {
                startX += fixedWidth + xspace;
            }
            else
            {
               startX += font.GetFrame(73).m_width + xspace;
            }
        }
        else if (c == 10 || c == 13)
        {
            startX = lineStartX;
            startY += rowMaxHeight + yspace;
            rowMaxHeight = 0;
        }
        else
        {
            rmSpriteAnimFrame f = font.GetFrame((uint)idx);
            if (f != null)
            {
                float width = f.m_width;
                float shotX = startX + f.m_xoffset;
                float shotY = startY + f.m_yoffset;
                if (fixedWidth != 0)
                {
                    width = fixedWidth;
                }

                rmPixelExplodeImage explode = rmObj.New<rmPixelExplodeImage>();
                if (null != explode)
                {
                           explode.Init(shotX, shotY, f.m_width, f.m_height, f.m_rawPixelData,
                            rmIxlaTecGame.Get().m_ledMainBoard, true, m_colour, 2);
                }

                startX += width + xspace;
                if (f.m_height > rowMaxHeight)
                {
                    rowMaxHeight = f.m_height;
                }
            }
        }
    }
    }
}
