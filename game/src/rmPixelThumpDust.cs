/*
 * Makes dust from an image's lower edge. For each column it scans up from the bottom row and takes
 * the first opaque pixel in the lower half, so each column gives at most one particle. The rest
 * matches rmPixelExplodeImage apart from a lower speed and m_time set to 10.
 */
using UnityEngine;

public class rmPixelThumpDust : rmPixelExplodeImage
{

    public override void Awake()
    {
        base.Awake();
    }

    public override void Init(float x, float y, int w, int h, Color[] pixels, rmUiLedDisplay display, bool doExplode, Color color, int directions = Dir_All)
    {
        m_display = display;
        m_directionsAllowed = directions;
        m_speed = 40.3f;

        int count = 0;
        foreach (Color c in pixels)
        {
            if (c.a > 0)
            {
                count++;
            }
        }

        // The arrays are sized by every opaque pixel but filled with at most one per column, so
        // entries past the filled count keep their default values.
        m_points = new Vector2[count];
        m_directions = new Vector2[count];
        m_fadeRates = new float[count];
        m_color = new Color[count];

        count = 0;
        float xMin = 0;
        float xMax = 0;
        float yMin = 0;
        float yMax = 0;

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

        for (int c = 0; c < w; c++)
        {
            // Only rows below the middle are scanned: with h = 8 the rows are 7, 6 and 5. With h =
            // 1 no row is scanned.
            for (int r = h-1; r > (h/2); r--)
            {
                int idx = ((r * w) + c);
                if (pixels[idx].a > 0)
                {
                    m_points[count] = new Vector2(c + x, r + y);
                    m_directions[count] = new Vector2(rmUtil.RandRange(xMin, xMax), rmUtil.RandRange(yMin, yMax));
                    m_fadeRates[count] = rmUtil.RandRange(0.5f, 2f);
                    m_color[count] = new Color(color.r, color.g, color.b, color.a);
                    count++;
                    // Stops at the lowest opaque pixel so the column adds only one particle.
                    break;
                }
            }
        }
        m_doExplode = doExplode;
        m_time = 10;
    }

}
