/*
 * Animates falling ones and zeros, drawn as line segments through a shared line renderer. The
 * constructor builds a fixed pool of digits parked above the top. Start sets a spawn timer and a
 * speed range, and each Update counts that timer down, moves the digits and adds their lines.
 * While the timer runs, parked digits start falling; once it reaches zero only digits already in
 * motion keep going, and each one that passes the bottom is re-parked at the top, so the rain
 * drains away.
 */
using UnityEngine;

public class rmDigitalRain
{
    public class rmDigitalDigit
    {
        public Color    m_colour;
        public float    m_speed;
        public Vector3  m_pos;
        /// <summary>
        /// Chooses between the zero and one segment tables when the digit is drawn.
        /// </summary>
        public bool     m_isZero;
        /// <summary>
        /// True while the digit is parked above the top waiting for an active Update to release it.
        /// </summary>
        public bool     m_atStart;

        public rmDigitalDigit()
        {
        }
    }

    rmDigitalDigit[]      m_digits;
    rmLineRenderer        m_lineRenderer;
    /// <summary>
    /// Seconds of spawning left; zero means no parked digit starts to fall.
    /// </summary>
    public float          m_timer;
    /// <summary>
    /// Recomputed on every Update: true only while the timer is still above zero after this frame's
    /// time is subtracted.
    /// </summary>
    public bool           m_active;

    float                 m_minSpeed = 3.0f;
    float                 m_maxSpeed = 10.0f;
    float                 m_spacingX;
    float                 m_spacingY;
    int                   m_maxDigits;
    float                 m_baseZpos;
    bool                  m_smooth;
    float                 m_spread;
    float                 m_top, m_bottom;
    float                 m_columns, m_rows;

    // coords for a 0
    Vector3[] m_coords0 =
    {
        new Vector3(0.0f, 0.0f),     new Vector3(0.5f, 0.0f),
        new Vector3(0.0f, 0.0f),     new Vector3(0.0f, -0.7f),
        new Vector3(0.0f, -0.7f),    new Vector3(0.5f, -0.7f),
        new Vector3(0.5f, -0.7f),    new Vector3(0.5f, 0.0f),
        new Vector3(0.0f, 0.0f),     new Vector3(0.5f, -0.7f)
    };

    // coords for a 1
    Vector3[] m_coords1 =
    {
        new Vector3(0.25f, 0.0f),     new Vector3(0.25f, -0.7f),
        new Vector3(0.1f, -0.7f),     new Vector3(0.4f, -0.7f)
    };

    public rmDigitalRain(float columns, float rows, int maxDigits, float spacingX, float spacingY, float baseZpos, bool smooth, float top, float bottom)
    {
        m_spacingX = spacingX;
        m_spacingY = spacingY;
        m_maxDigits = maxDigits;
        m_baseZpos = baseZpos;
        m_smooth = smooth;
        // Half the total column width, e.g. 10 columns at spacing 2 give 10.
        m_spread = (columns*spacingX) * 0.5f;
        m_top = spacingY * rows * 0.5f;
        m_bottom = -spacingY * rows * 0.5f;
        m_columns = columns;
        m_rows = rows;
        // These are the bounds that stay in effect, so the caller's top and bottom set the fall
        // range.
        m_top = top;
        m_bottom = bottom;

        

        Init();
    }
    
    void Init()
    {
        // Every digit gets a parked position at creation, using the default speed range because
        // Start has not run yet.
        m_digits = new rmDigitalDigit[m_maxDigits];
        for ( int i=0 ; i<m_maxDigits ; ++i )
        {
            m_digits[i] = new rmDigitalDigit();
            InitDigit(m_digits[i]);
        }
        m_lineRenderer = rmSingleton<rmLineRenderer>.Get();
    }

    // spawns for the given time
    public void Start(float minSpeed, float maxSpeed, float spawnTime=999999)
    {
        // Speeds only affect digits initialised after this call; digits already in the pool keep
        // the speeds they were given.
        m_timer = spawnTime;
        m_minSpeed = minSpeed;
        m_maxSpeed = maxSpeed;
    }

    public void Stop(float secondsToWaitBeforeStop=0)
    {
        // With the default of 0, no new digits start, but digits already falling continue until
        // they reach the bottom.
        m_timer = secondsToWaitBeforeStop;
    }

    public void SetTop(float top)
    {
        m_top = top;
    }

    public void SetBottom(float bot)
    {
        m_bottom = bot;
    }

    // initialises a digit at the top
    void InitDigit(rmDigitalDigit dig)
    {
        dig.m_pos = new Vector3(rmUtil.RandRange(-m_spread,m_spread), m_top + (rmUtil.Rand()*10.0f), 0.0f);
        dig.m_speed = rmUtil.RandRange(m_minSpeed, m_maxSpeed);
        // Rand above 0.5 picks a zero, otherwise a one.
        dig.m_isZero = (rmUtil.Rand() > 0.5f) ? true : false;
        dig.m_colour = new Color(0.0f, 1.0f, 1.0f, 0.25f); // cyan
        dig.m_atStart = true;

        // Only Rand above 0.95 makes an opaque digit; all others stay at alpha 0.25.
        if (rmUtil.Rand() > 0.95f)
        {
            dig.m_colour.a = 1.0f;
        }

        // x is snapped to a column: with 10 columns at spacing 2, start is -10, and Rand 0.37
        // gives column 3, so x = -10 + 3*2 = -4.
        float start = -m_spacingX * (m_columns/2.0f);
        dig.m_pos.x = start + ((int) (rmUtil.Rand()*m_columns)) * m_spacingX;
        // A random offset of up to 10 above the top staggers when the digits come into view.
        dig.m_pos.y = m_top + (rmUtil.Rand()*10.0f);
        dig.m_pos.z = 0.0f;
    }

    public void Update(float dt)
    {
        m_active = false;
        if (m_timer > 0)
        {
            m_timer -= dt;
            // E.g. a timer of 0.1 with dt 0.16 clamps to 0, and m_active stays false for this
            // call.
            if (m_timer <= 0)
            {
                m_timer = 0;
            }
            else
            {
                m_active = true; // going to appear at some stage
            }
        }

        if (m_digits != null)
        {
            foreach (rmDigitalDigit dig in m_digits)
            {
                // Parked digits move only while the rain is active; digits already released keep
                // falling regardless.
                if (m_active || dig.m_atStart == false)
                {
                    dig.m_pos.y -= dig.m_speed * Time.deltaTime;
                    dig.m_atStart = false;

                    // A re-initialised digit is parked again and waits for a later active Update.
                    if (dig.m_pos.y < m_bottom)
                    {
                        // has hit the bottom, so just re-initialise it at the top
                        InitDigit(dig);
                    }
                    else
                    {
                        // m_atStart was just cleared, so every digit that was not reset is drawn.
                        if (dig.m_atStart == false)
                            BlitDigit(dig.m_pos, dig.m_colour, dig.m_isZero);
                    }
                }
            }
        }
    }

    void BlitDigit(Vector3 pos, Color c, bool isZero)
    {
        // make everythign on the grid if needed
        if (m_smooth == false)
        {
            // The int cast truncates toward zero, so with spacing 2 a y of 5.3 snaps to 4 and a y
            // of -5.3 snaps to -4.
            int grid = (int)(pos.y / m_spacingY);
            pos.y = grid * m_spacingY;
        }

        float zpos = 0.0f;

        Vector3[] coords = m_coords1;
        if (isZero)
        {
            coords = m_coords0;
        }

        int i = 0;
        pos.z += zpos ;

        // Consecutive points form one segment, so each pass uses two entries and i advances by
        // two; C# evaluates the two i++ left to right.
        for (int j = 0; j < coords.Length / 2; ++j)
        {
            m_lineRenderer.AddLine(coords[i++] + pos, coords[i++] + pos, c);
        }
    }
}
