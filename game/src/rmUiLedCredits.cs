/*
 * Before particles update, fades the top and bottom m_blendWidth rows of the LED blit buffer,
 * ramping alpha from 0 at each edge by 1/m_blendWidth per row; with a width of 10, rows 0 to 9 get
 * alphas 0, 0.1, up to 0.9.
 */
using UnityEngine;


public class rmUiLedCredits : rmUiLedDisplay
{
    public float m_blendWidth = 10;
    private void DoCutOut()
    {
        
    }
    protected override void PreParticleUpdate()
    {
        float t = 0;
        float advance = 1.0f/m_blendWidth;
        
      
        for (int i=0; i<(int)m_blendWidth; i++)
        {
            DrawAlphaLine(m_pixHeight-1-i, t);
            DrawAlphaLine(i, t);
            t += advance;
        }
    }
    
    public override void Update()
    {
        base.Update();
    }
    
    public void DrawAlphaLine(int y,float a)
    {
        // The buffer is row-major, with m_pixWidth entries per row.
        int addYY = y * m_pixWidth + 0;
        for (int x=0; x<m_pixWidth; x++) 
        {
            m_blitColour[addYY + x].a = a;
        }
    }


    
}
