using UnityEngine;

/// <summary>
/// LED board that, on its first Update after the base update, hides fixed pixels at the corners and
/// along part of the left edge, while AddHole hides random clusters. Both switch to HidePixel, draw
/// lines, then restore Decal, so other drawing is unaffected.
/// </summary>
public class rmUiLedMainBoard : rmUiLedDisplay
{
    /// <summary>
    /// One-shot flag that limits the cut-out to the first Update.
    /// </summary>
    bool m_doCutOut = true;

    // hides pixels along the board's corners and left edge
    void DoCutOut()
    {
        SetBlendMode(BlendMode.HidePixel);
        // Each row ends one pixel further left than the row above, giving a diagonal top-left
        // corner.
        RenderLine(0,0,5,0, Color.red);
        RenderLine(0,1,4,1, Color.red);
        RenderLine(0,2,3,2, Color.red);
        RenderLine(0,3,2,3, Color.red);
        RenderLine(0,4,1,4, Color.red);
        // A smaller staircase for the top-right corner, relative to the board width.
        RenderLine(m_pixWidth-3,0, m_pixWidth-1,0, Color.red);
        RenderLine(m_pixWidth-2,1, m_pixWidth-1,1, Color.red);
        RenderLine(m_pixWidth-1,2, m_pixWidth-1,2, Color.red);


        // Three columns over rows 38 to 60.
        RenderLine(0, 38,0,60, Color.red);
        RenderLine(1, 38,1,60, Color.red);
        RenderLine(2, 38,2,60, Color.red);
        SetBlendMode(BlendMode.Decal);
    }

    public override void Update()
    {
        base.Update();
        if ( m_doCutOut )
        {
            DoCutOut();
            m_doCutOut = false;
        }
    }

    public void AddHole()
    {
        int cx = rmUtil.RandInt(m_pixWidth);
        int cy = rmUtil.RandInt(m_pixHeight);
        SetBlendMode(BlendMode.HidePixel);
        for ( int i=0 ; i<5 ; ++i )
        {
            // Size runs from 5 upward; halved, it bounds each random offset from the centre, e.g.
            // size 9 passes 4 to RandInt.
            int size = rmUtil.RandInt(5)+5;
            int x0 = cx - rmUtil.RandInt(size/2);
            int y0 = cy - rmUtil.RandInt(size/2);
            int x1 = cx + rmUtil.RandInt(size/2);
            int y1 = cy + rmUtil.RandInt(size/2);
            RenderLine(x0,y0,x1,y1, Color.red);
        }
        SetBlendMode(BlendMode.Decal);
    }
}
