/*
 * LED display drawn as a level meter. Fill lights rows upward from the bottom in proportion to a
 * 0..1 value, and on the first Update, after the base update, DoCutOut hides a stepped wedge of
 * pixels along one vertical edge. UpdateGridTexture keeps the still-changing pixels in two
 * hashtables used in turn. It walks the old table and fades each pixel toward the base colour,
 * queues those still fading into the other table, writes each pixel as a 2×2 block into the
 * texture and then empties the old table.
 */
using UnityEngine;
using System.Collections;

public class rmUiLedProgession : rmUiLedDisplay
{
	public bool		m_leftSide = true;
	bool 			first = true;

	void DoCutOut()
	{
		// show it close, cut off to make it unblockable ...
		SetBlendMode(BlendMode.HidePixel);

		int bx = 0;
		int step = 1;
		int start = 6;
		
		if(m_leftSide)
		{
			bx = m_pixWidth-1;
			step = -1;
		}
		
		RenderLine(bx,start,bx,m_pixHeight,Color.red);
		bx+= step;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		// The first five columns start at row 6, then each further column starts one row lower,
		// down to row 10, which gives the slope.
		start++;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		start++;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		start++;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		bx+= step;
		start++;
		RenderLine(bx,start,bx,m_pixHeight-1,Color.red);
		
		SetBlendMode(BlendMode.Decal);
	}

	public void Fill(float zeroOnePercent,Color c)
	{
		// The row count is truncated: 0.5 of a 20-row display lights rows 19 down to 10, and 0.99
		// lights 19 rows.
		float f = zeroOnePercent * m_pixHeight;
		int idx = (int) f;

		int	x = m_pixWidth;
		int	y = m_pixHeight-1;
		for(int i=0 ; i< idx ; i++)
		{

			DrawHLine(0,y,x,c);
			y--;
		}

	}

	public override void Update()
	{
		base.Update();
		if(first)
		{
			DoCutOut();
			first = false;
		}
	}

    protected override void UpdateGridTexture(float dt)
    {
        System.Collections.Hashtable tmp = m_hashTableCurr;
        if (m_hashTableCurr == m_hashTableA)
        {
            m_hashTableCurr = m_hashTableB;
        }
        else
        {
            m_hashTableCurr = m_hashTableA;
        }


        // Enumerating one table while adding to the other avoids changing a Hashtable during its
        // own foreach, which would throw.
        foreach (System.Collections.DictionaryEntry de in tmp)
        {
            int idx = (int)de.Key;

            if (m_gridColour[idx].a > 0)
            {
                if (m_gridAlpha[idx] > MIN_ALPHA)
                {
                    //
                    // interp alpha then colour
                    //
                    // crossfade between inject and "floor"
                    // create a variable falloff rate
                    // 
                    if (m_gridAlpha[idx] < MIN_ALPHA)
                    {
                        m_gridAlpha[idx] = MIN_ALPHA;
                        m_gridColour[idx] = m_baseColour;
                        m_blitColour[idx] = m_baseColour;
                    }
                    else
                    {
                        m_gridColour[idx] = Color.Lerp(m_baseColour, m_blitColour[idx], m_gridAlpha[idx]);
                    }

                    // Once alpha is at or below MIN_ALPHA, the next pass resets the pixel to the
                    // base colour and stops queuing it.
                    m_gridAlpha[idx] -= (dt * m_gridFadeRate[idx]);
                    
                    // push back into valid pix
                    //
                    if (!m_hashTableCurr.Contains(idx))
                    {
                        m_hashTableCurr.Add(idx, idx);
                    }
                    
                }
                else
                {
                    m_blitColour[idx] = m_baseColour;
                    m_gridColour[idx] = m_baseColour;
                }

                m_gridColour[idx].a = 1;
            }

            int	y = m_pixYSpacing * ( idx / m_pixWidth);
            // The index is row-major with the column mirrored: on a 32-wide display, index 33 is
            // row 1, column 1, and is drawn at x = 30 × m_pixXSpacing.
            int x = m_pixXSpacing * (  (m_pixWidth-1) - ( idx%m_pixWidth));

			m_texture.SetPixel(x  ,y,m_gridColour[idx]);
			m_texture.SetPixel(x+1,y,m_gridColour[idx]);
			m_texture.SetPixel(x  ,y+1,m_gridColour[idx]);
			m_texture.SetPixel(x+1,y+1,m_gridColour[idx]);

        }

		m_texture.Apply(false);

        // Flush old refs...
        // 
        tmp.Clear();

    }
}
