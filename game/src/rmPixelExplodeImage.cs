/*
 * Turns an image into explosion particles. Init counts the opaque pixels and sizes the
 * per-particle arrays to that count. It then fills one particle per opaque pixel with its display
 * position, a random direction limited by the allowed-direction flags, a random fade rate and the
 * single colour passed in.
 */
using UnityEngine;

public class rmPixelExplodeImage : rmPixelExplode
{
    /// <summary>
    /// Bit flags that can be combined; Dir_All sets all four.
    /// </summary>
    public const int Dir_Up = (1 << 0);
    public const int Dir_Down = (1 << 1);
    public const int Dir_Left = (1 << 2);
    public const int Dir_Right = (1 << 3);
    public const int Dir_All = (Dir_Up | Dir_Down | Dir_Left | Dir_Right);
    protected int m_directionsAllowed = Dir_All;

    public override void Awake()
    {
        base.Awake();
    }

    public virtual void Init(float x, float y, int w, int h, Color[] pixels, rmUiLedDisplay display, bool doExplode, Color color, int directions = Dir_All)
    {
        m_display = display;
        m_directionsAllowed = directions;
        m_speed = 50.4f;

        // A first pass counts opaque pixels so the arrays are exactly the right size; pixels must
        // hold at least w * h entries.
        int count = 0;
        foreach (Color c in pixels)
        {
            if (c.a > 0)
            {
                count++;
            }
        }

        m_points = new Vector2[count];
        m_directions = new Vector2[count];
        m_fadeRates = new float[count];
        m_color = new Color[count];

        count = 0;
        float xMin = 0;
        float xMax = 0;
        float yMin = 0;
        float yMax = 0;

        // Each flag opens one side of the range. Dir_Up | Dir_Right gives x in 0 to 1 and y in -1
        // to 0; with no flags both ranges collapse to 0.
        if (0 != (m_directionsAllowed & Dir_Up))
        {
            yMin = -1;
        }

        if (0 != (m_directionsAllowed & Dir_Down))
        {
            yMax = 1;
        }

        if (0 != (m_directionsAllowed & Dir_Left))
        {
            xMin = -1;
        }

        if (0 != (m_directionsAllowed & Dir_Right))
        {
            xMax = 1;
        }

        for (int ridx = 0; ridx < h; ridx++)
        {
            for (int cidx = 0; cidx < w; cidx++)
            {
                // Pixels are read row by row, so row 2, column 3 of a 10-wide image is index 23.
                int idx = ((ridx * w) + cidx);
                if (pixels[idx].a > 0)
                {
                    m_points[count] = new Vector2(cidx + x, ridx + y);
                    m_directions[count] = new Vector2(rmUtil.RandRange(xMin, xMax), rmUtil.RandRange(yMin, yMax));
                    m_fadeRates[count] = rmUtil.RandRange(0.5f, 2f);
                    // The particle takes the colour argument; the pixel's alpha only decides
                    // whether it becomes a particle.
                    m_color[count] = new Color(color.r, color.g, color.b, color.a);
                    count++;
                }
            }
        }
        m_doExplode = doExplode;
    }
}
