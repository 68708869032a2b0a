/*
 * Draws a jittering lightning line between a fire point and a hit point. The constructor allocates
 * m_zigs points and stores the endpoints through SetPos. Each Update places every point on the
 * straight line, pushes it off by Perlin noise, then calls BlitLine to join neighbouring points.
 * The base class sends the segments to the shared line renderer, while rmElectroLinePixel draws
 * them on an LED display at integer coordinates. The static tmp holds the most recently
 * constructed instance.
 */
using UnityEngine;

public class rmElectroLine
{
    public int m_zigs = 100;

    public float m_speed = 10f;
    public float m_scale = 1.5f;
    protected Color m_mainColour = Color.magenta;

    public Vector3 m_firePoint = new Vector3();
    public Vector3 m_hitPoint = new Vector3();
    public Transform m_target;

    public Light m_startLight;
    public Light m_endLight;

    private Perlin m_noise;
    private float m_oneOverZigs = 0f;
    public static rmElectroLine tmp;
    protected Vector3[] m_points;
    private float m_baseTime;

    public rmElectroLine(Color color, int numPoints, Vector3 startPoint, Vector3 endPoint)
    {
        m_zigs = numPoints;
        m_mainColour = color;

        m_points = new Vector3[m_zigs];
        for (int i = 0; i < m_points.Length; i++)
        {
            m_points[i] = new Vector3();
        }

        // Point i sits at i/(m_zigs-1) of the way, so the last point lands on m_hitPoint. With 4
        // points the steps are 0, 1/3, 2/3 and 1.
        m_oneOverZigs = 1f / (float)(m_zigs - 1);

        // Only stores the endpoints; the points themselves are computed on the next Update.
        SetPos(startPoint, endPoint);

        // Random offset into noise time, so separately created lines sample different stretches of
        // the noise.
        m_baseTime = rmUtil.Rand() * 1000;
        tmp = this;
    }

    public void SetPos(Vector3 startPoint, Vector3 endPoint)
    {
        m_firePoint = startPoint;
        m_hitPoint = endPoint;
    }

    public void SetColour(Color colour)
    {
        m_mainColour = colour;
    }

    public void Update()
    {
        // The noise generator is created lazily on the first Update.
        if (null == m_noise)
        {
            m_noise = new Perlin();
        }

        // Each axis runs through noise at a different rate, so the x, y and z offsets drift
        // independently.
        float timex = (m_baseTime + Time.time) * m_speed * 0.1365143f;
        float timey = (m_baseTime + Time.time) * m_speed * 1.21688f;
        float timez = (m_baseTime + Time.time) * m_speed * 2.5564f;

        for (int i = 0; i < m_points.Length; i++)
        {
            Vector3 position = Vector3.Lerp(m_firePoint, m_hitPoint, m_oneOverZigs * i);
            // Adding the point's own position to the time means neighbouring points sample nearby
            // noise.
            Vector3 offset = new Vector3(m_noise.Noise(timex + position.x, timex + position.y, timex + position.z), m_noise.Noise(timey + position.x, timey + position.y, timey + position.z), m_noise.Noise(timez + position.x, timez + position.y, timez + position.z));
            // m_scale sets how far, in world units, a point may stray from the straight line.
            position += (offset * m_scale);
            m_points[i] = position;
        }
        BlitLine();
    }

    protected virtual void BlitLine()
    {
        // lastPos starts at zero, so the first point only seeds it and no segment ends at point 0.
        Vector3 lastPos = Vector3.zero;
        Vector3 pos = Vector3.zero;
        Color col = m_mainColour;

        foreach( var i in m_points)
        {
            pos = i;
            if (lastPos != Vector3.zero)
                rmSingleton<rmLineRenderer>.Get().AddLine( lastPos, pos, col );
            lastPos = pos;
        }
    }
}

public class rmElectroLinePixel : rmElectroLine
{
    private rmUiLedDisplay m_disp;

    public rmElectroLinePixel(rmUiLedDisplay d,Color color, int numPoints, Vector3 startPoint, Vector3 endPoint) :
        base(color, numPoints, startPoint, endPoint)
    {
        m_disp = d;
    }

    protected override void BlitLine()
    {
        Vector3 lastPos = Vector3.zero;
        Vector3 pos = Vector3.zero;
        Color col = m_mainColour;

        foreach( var i in m_points)
        {
            pos = i;
            if (lastPos != Vector3.zero)
                m_disp.RenderLine((int)lastPos.x, (int)lastPos.y, (int)pos.x, (int)pos.y, col);
            lastPos = pos;
        }
    }
}
