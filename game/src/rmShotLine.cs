/*
 * Builds the particle set for a shot: a ten-point ring around the start point plus a vertical
 * column of points. Every point gets a random sideways drift, a common fade rate and the shot
 * color, for the rmPixelExplode base to animate on the given display.
 */
using UnityEngine;

    public class rmShotLine : rmPixelExplode
    {
        public override void Awake()
        {
            base.Awake();
        }
	
        Vector2 m_s;
        Vector2 m_e;
    
        public void Init(Vector2 s, Vector2 e, rmUiLedDisplay display, bool doExplode, Color color)
        {
            m_e = e;
            m_s = s;
            m_display = display;
            m_doExplode = doExplode;
            m_speed = 80.5f;
            // One column point is made per whole unit of vertical distance, truncated: s.y=0 and
            // e.y=25.7 give 25 column points and 35 in total, with the first ten reserved for the
            // ring.
            int vertCount = (int)(Mathf.Abs(e.y - s.y));
            // The column starts 4 units above s, just past the ring's top row at s.y+3, and climbs
            // one unit per point.
            float y = s.y + 4;
            float x = s.x;
            int ptCount = vertCount;
            ptCount += 10;
    
            m_points            = new Vector2[ptCount];
            m_directions        = new Vector2[ptCount];
            m_fadeRates         = new float[ptCount];
            m_color             = new Color[ptCount];
    
            for (int i=10; i<ptCount; i++) {
                m_points[i]     = new Vector2(x, y);
                m_directions[i] = new Vector2(rmUtil.RandRange(-1, 1), 0);
                m_fadeRates[i]  = 2.2f;
                m_color[i]      = new Color(color.r, color.g, color.b, color.a);
                y++;
            }

            Vector2[] shape = new Vector2[]
            {
                new Vector3(-1,0),
                new Vector3( 0,0),
                new Vector3( 1,0),
                
                new Vector3(-2,1),
                new Vector3(2, 1),
                
                new Vector3(-2,2),
                new Vector3(2, 2),
    
                new Vector3(-1,3),
                new Vector3( 0,3),
                new Vector3( 1,3),
            };
                                          
            for (int i=0; i<10; i++) {
                m_points[i]     = new Vector2(shape[i].x + s.x, shape[i].y + s.y);
                m_directions[i] = new Vector2(rmUtil.RandRange(-1, 1), 0);
                m_fadeRates[i]  = 2.2f;
                m_color[i]      = new Color(color.r, color.g, color.b, color.a);
                y++;
            }
        }
    }
