/*
 * Draws one line segment that drifts in a random direction in the XY plane, slows to a stop, spins
 * about Z and fades out over a random lifetime. Init sets it up. Each frame, Update advances the
 * clock and rebuilds the world matrix, and Render passes the segment through that matrix to the
 * shared line renderer. The owner checks IsTimeToDie to know when the lifetime has run out.
 */
using UnityEngine;

public class rmDigitLine : rmLineRenderer.rmLine {

	Vector3 m_trajectory;
	float	m_speed;
	float	m_zSpinRate;
	float	m_secondsToLive;
	public Vector3 m_translation;
	public Vector3 m_eulerAngles;
	public Vector3 m_scale = new Vector3(1,1,1);
	Matrix4x4 m_worldMat;
	public rmLineRenderer	m_lineRenderer;
	float	m_currTime;

	public bool IsTimeToDie()
	{
		if (m_currTime>=m_secondsToLive)
			return true;
		return false;
	}

	public void Init( Vector3 startLine, Vector3 endLine, Vector3 pos, Color color, float maxSecondsToLive, float rotateSpeed,rmLineRenderer lineRenderer )
	{
		m_start = startLine;
		m_end = endLine;
		m_color = color;
		m_lineRenderer = lineRenderer;
		m_translation = pos;
		// The lifetime is a random value between 1 and maxSecondsToLive seconds.
		m_secondsToLive = rmUtil.RandRange( 1, maxSecondsToLive );
		m_zSpinRate = rmUtil.RandRange( 0,rotateSpeed );
		m_speed = rmUtil.RandRange( 1, 12 );
		// Normalizing keeps the direction random while m_speed alone sets how fast the segment
		// moves; a zero z keeps the drift in the display plane.
		m_trajectory = new Vector3(rmUtil.RandRange( -10.5f, 10.5f ), rmUtil.RandRange( -10.5f, 10.5f ), 0 );
		m_trajectory.Normalize();
		m_currTime = 0;
		m_eulerAngles = new Vector3(0,0,0);
	}
	public void Render()
	{
		if ( m_lineRenderer!=null ) {					
			Vector3 start = m_worldMat.MultiplyPoint3x4( m_start );
			Vector3 end   = m_worldMat.MultiplyPoint3x4( m_end );
			m_lineRenderer.AddLine( start, end, m_color );
		}
	}

	
	public void Update()
	{
		m_currTime+= Time.deltaTime;
		// frac runs from 0 to 1 over the lifetime. With m_speed 8 and frac 0.5, the segment moves
		// at 4 units per second, and it stops at frac 1.
		float frac = m_currTime/m_secondsToLive;
		m_translation += m_trajectory * Time.deltaTime* Mathf.Lerp( m_speed, 0, frac);

		m_eulerAngles.z += Time.deltaTime*m_zSpinRate;
		Quaternion q = Quaternion.Euler(m_eulerAngles.x,m_eulerAngles.y, m_eulerAngles.z);
		m_worldMat.SetTRS(m_translation,q,m_scale);
		// Alpha fades linearly: frac 0.25 gives 0.75. Mathf.Lerp clamps frac, so alpha stays at 0
		// once the lifetime has passed.
		m_color.a = Mathf.Lerp( 1, 0, frac );
	}
}
