using UnityEngine;

//
// All screen special effects will derive from this parent class
//

public class rmScreenEffect : rmObj
{
	public rmScreenEffect ()
	{	
	}
}

/// <summary>
/// Full-screen black overlay where alpha 1 is fully black; m_fadeTime is the lerp factor between
/// the source and destination alpha.
/// </summary>
public class rmScreenEffectFade : rmScreenEffect
{
	protected float m_currAlpha = 0.0f;
	protected float m_fadeTime = 1.0f;
	protected float m_fadeTimeStepPerSecond = 1.0f;
	protected float m_srcAlpha = 0.0f;
	protected float m_destAlpha = 0.0f;
	public static Texture2D m_fadeTexture = null;
	private float m_lastTime = 0.0f;
	
	
	//
	// Screen Fade up or down controls
	//
	public void FadeUp( float seconds, float dst = 0.0f  )
	{
		m_srcAlpha = 1.0f;
		m_destAlpha = dst;
		
		if ( seconds == 0 )
			m_currAlpha = m_destAlpha;
		else
		{
			// Starts the lerp part way through, so a fade begun mid-way continues from the current
			// level; for example at alpha 0.25 toward 0 it starts at 0.75 with a rate over seconds
			// times 0.25.
			m_fadeTime = (1.0f -  m_currAlpha) / (1.0f - m_destAlpha);
			// When the current alpha is already past the destination, m_fadeTime is over 1, which
			// jumps to the end.
			SetFadeRate(seconds*(1.0f - m_fadeTime));// 1 or 2 whatever we feel like
		}
		
		m_lastTime = 0.0f;
	}
	
	public void FadeTo( float seconds, float dst )
	{
		// Higher alpha means darker, so fading toward a larger value calls FadeDown.
		if ( dst > m_currAlpha )
		{
			FadeDown( seconds, dst );	
		}
		else if (dst < m_currAlpha )
		{
			FadeUp( seconds, dst );	
		}
		else
		{
			// do nothing
			FadeUp ( 0, dst );
		}
	}
	
	public void FadeDown( float seconds, float dst = 1.0f)
	{
		m_srcAlpha = 0.0f;
		m_destAlpha = dst;
		
		if ( seconds == 0 )
			m_currAlpha = m_destAlpha;
		else
		{
			m_fadeTime = m_currAlpha / m_destAlpha;
			SetFadeRate(seconds*(1.0f - m_fadeTime));// 1 or 2 whatever we feel like
		}
		
		m_lastTime = 0.0f;
	}
	
	public void SetFadeRate(float seconds)
	{
		// A seconds value of 0 gives an infinite rate, which finishes on the next update.
		m_fadeTimeStepPerSecond = 1.0f/seconds;
	}
	
	public void SetDestAlpha( float dstAlpha, bool instant )
	{
		if (instant)
		{
			m_currAlpha = m_srcAlpha = m_destAlpha = dstAlpha;
		}
		else
		{
			m_destAlpha = dstAlpha;	
		}
	}
	
	public bool IsFading()
	{
		if (m_currAlpha != m_destAlpha)
			return true;
		
		return false;
	}
	
	public void Update()
	{
		if (IsFading() == true)
		{
			float dt = GetDeltaTime();
			m_fadeTime += dt * m_fadeTimeStepPerSecond; // 1 or 2 whatever we feel like
			m_currAlpha = Mathf.Lerp(m_srcAlpha, m_destAlpha, m_fadeTime);
			// Snaps to the destination once within 0.01 so IsFading can end.
			if (Mathf.Abs(m_currAlpha - m_destAlpha) < 0.01f)
				m_currAlpha = m_destAlpha;
		}
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public virtual void OnGUI()
	{
		if ( m_currAlpha > 0f && null != m_fadeTexture )
		{
			GUI.depth = 5;
			GUI.color = new Color( 0.0f, 0.0f, 0.0f, m_currAlpha );

			GUI.DrawTexture( new Rect(  0f, 
			                            0f, 
			                            Screen.width , 
			                            Screen.height), 
			                            m_fadeTexture
			                );
		}
	}
	
	/// <summary>
	/// Uses real time, so fades still run while Time.timeScale is 0; the first call after a reset
	/// returns 0.
	/// </summary>
	private float GetDeltaTime()
	{
		if ( m_lastTime == 0 )
			m_lastTime = Time.realtimeSinceStartup;
		
		float dt = Time.realtimeSinceStartup - m_lastTime;
		
		if ( dt > 0.0001f )
		{
			m_lastTime = Time.realtimeSinceStartup;		
		}	
		else
		{
			dt = 0;
		}		
		
		return dt;	
	}
}
