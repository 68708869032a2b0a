/*
 * Fading pixel burst on an LED display: after a 0.05 second hold, Update moves each point along
 * its direction when m_doExplode is set and lowers each alpha by its own rate, destroying the
 * object once every alpha is at or below 0.001; OnGUI alpha-blends the visible points.
 */
using UnityEngine;

public class rmPixelExplode : rmObj 
{
	//------------------//
	// Members          //
	//------------------//
	protected float 			m_time;
	protected rmUiLedDisplay 	m_display;
	/// <summary>
	/// Parallel arrays read by index: m_directions and m_color must be at least as long as
	/// m_points, and m_fadeRates at least as long as m_color.
	/// </summary>
	protected Vector2 [] 		m_points;
	protected Vector2 [] 		m_directions;
	protected float [] 			m_fadeRates;
	protected Color [] 			m_color;
	protected bool				m_doExplode;

	//------------------//
	// Methods          //
	//------------------//

	public override void Awake()
	{
		base.Awake();
	}

	// Update is called once per frame
	public void Update () 
	{
		float dt = Time.deltaTime;
		float spd = m_speed;

		m_time += dt;

		bool isDead = true;
		
		if ( m_time > 0.05f  ) // wait a bit
		{
			int sz = m_points.Length;
			if ( m_doExplode )
			{
				for ( int i = 0; i < sz; ++i )
				{
					// At the default speed 100.4 and a 0.02 s frame, a point moves 2.008 times its
					// direction.
					m_points[i] = m_points[i] + (m_directions[i]*spd*dt);
				}
			}
			
			sz = m_color.Length;
			for ( int i = 0; i < sz; ++i )
			{
				m_color[i].a = m_color[i].a - (m_fadeRates[i] * dt);
				if ( m_color[i].a > 0.001f )
				{
					isDead = false;
				}
			}
			
			if ( isDead )
			{
				Destroy(gameObject);
			}
			
		}

	}

	public void BlitPoints()
	{
		m_display.SetBlendMode(rmUiLedDisplay.BlendMode.Alpha);
		for ( int i = 0; i < m_points.Length; ++i )
		{
			if ( m_color[i].a > 0.001f )
			{
				m_display.BlitPixel((int)m_points[i].x, (int)m_points[i].y, m_color[i], 1);
			}
		}
		m_display.SetBlendMode(rmUiLedDisplay.BlendMode.Decal);
	}


	public void OnGUI()
	{
		BlitPoints();
	}

	protected float m_speed = 100.4f;


}
