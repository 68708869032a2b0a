/*
 * Draws a tinted full-screen texture whose alpha moves from its current value toward a target over
 * a set time, with 0 invisible and 1 fully covering. FadeUp, FadeDown and FadeTo set source,
 * target, progress and rate; Update advances the progress by real time and OnGUI draws the overlay
 * while alpha is above zero. CreateInstance makes one on a new GameObject, black at depth 10.
 */
using UnityEngine;

/// <summary>
/// Provides access to a screen fade function
/// </summary>
public class rmScreenFader : MonoBehaviour
{
	private float m_currAlpha;
	private float m_srcAlpha;
	private float m_destAlpha;
	private float m_fadeTime = 1;
	/// <summary>
	/// Progress added per second, the reciprocal of the fade length: 2 seconds gives 0.5.
	/// </summary>
	private float m_fadeTimeStepPerSecond = 1;
	private Texture2D m_fadeTexture;
	private int m_depth = 10;
	private float m_lastTime;
	private float m_red;
	private float m_green;
	private float m_blue;

	public void Awake()
    {
    }

	#region Accessors

	public float GetCurrentFade()
	{
		return m_currAlpha;
	}

	public void SetColour( float r, float g, float b )
	{
		m_red	= r;
		m_green	= g;
		m_blue	= b;
	}

	public void SetDepth( int d )
	{
		m_depth	= d;
	}

	public float GetFadeDest()
	{
		return m_destAlpha;
	}

	public void SetFadeRate( float seconds )
	{
		m_fadeTimeStepPerSecond	= 1.0f / seconds;
	}
	#endregion

	public void Init( Texture2D tex, float r=0, float g=0, float b=0, int d=10 )
	{
		m_fadeTexture	= tex;
		SetColour( r, g, b );
		SetDepth( d );
	}

	public bool IsFading()
	{
		if (m_currAlpha != m_destAlpha)
		{
			return true;
		}
		return false;
	}

	public void Update()
	{
		if (IsFading())
		{
			// get updated delta time.
			float deltaSeconds = GetDeltaTime();
			m_fadeTime += deltaSeconds * m_fadeTimeStepPerSecond;
			// m_fadeTime can pass 1, but Mathf.Lerp clamps it, so alpha stops at the target.
			m_currAlpha	= Mathf.Lerp( m_srcAlpha, m_destAlpha, m_fadeTime );
			// Snapping within 0.001 lets IsFading turn false despite float error.
			if (Mathf.Abs( m_currAlpha - m_destAlpha ) < 0.001f)
			{
				m_currAlpha	= m_destAlpha;
			}
		}
	}

	public void OnGUI()
	{
		if (m_currAlpha > 0.0f  && null != m_fadeTexture)
		{
			GUI.depth	= m_depth;
			GUI.color	= new Color( m_red, m_green, m_blue, m_currAlpha );
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), m_fadeTexture );
		}

	}

	private float GetDeltaTime()
	{
		// Zero marks a fresh fade, so the first tick after FadeUp or FadeDown yields no time.
		if (m_lastTime == 0)
		{
			m_lastTime = Time.realtimeSinceStartup;
		}
		float delta	= Time.realtimeSinceStartup - m_lastTime;
		// Gaps under 0.0001 seconds return 0 without moving m_lastTime, so they add into the next
		// gap instead of being lost.
		if (delta > 0.0001f)
		{
			m_lastTime = Time.realtimeSinceStartup;
		}
		else
		{
			delta	= 0;
		}
		return delta;
	}

	/// <summary>
	/// Fades in sreen by the desired amount (defaults to fully visible).
	/// </summary>
	/// <param name="dst">Dst sets the desired 'end' alpha level.</param>	
	public void FadeUp( float seconds, float dst = 0 )
	{
		m_srcAlpha	= 1.0f;
		m_destAlpha	= dst;
		if (seconds == 0)
		{
			m_currAlpha	= m_destAlpha;
			// The alpha snaps at once, so the rate from 1/0 is never used for this fade.
			SetFadeRate( 0 );
		}
		else
		{
			// Progress starts where the current alpha sits: from alpha 0.6 toward 0, t is 0.4 and
			// Lerp(1, 0, 0.4) gives 0.6.
			m_fadeTime	= 1.0f - m_currAlpha;
			SetFadeRate( seconds );
		}
		m_lastTime	= 0;
	}

	/// <summary>
	/// Fades out sreen by the desired amount (defaults to black).
	/// </summary>
	/// <param name="dst">Dst sets the desired 'end' alpha level.</param>	
	public void FadeDown( float seconds, float dst = 1.0f )
	{
		m_srcAlpha	= 0.0f;
		m_destAlpha	= dst;
		if (seconds < 0.001f)
		{
			m_currAlpha	= m_destAlpha;
			SetFadeRate( 0 );
		}
		else
		{
			// Progress starts at the current alpha, so a fade from 0.3 toward 1 resumes at 0.3
			// rather than jumping to 0.
			m_fadeTime	= m_currAlpha;
			SetFadeRate( seconds );
		}
		m_lastTime	= 0;
	}

	public void FadeTo( float seconds, float dst )
	{
		// A higher target means more cover, so FadeDown; a lower one uses FadeUp; an equal one
		// just stops any fade in progress.
		if (dst > m_currAlpha)
		{
			FadeDown( seconds, dst );
		}
		else if (dst < m_currAlpha)
		{
			FadeUp( seconds, dst );
		}
		else
		{
			// no need to change
			FadeUp( 0, dst );
		}
	}

	static public rmScreenFader CreateInstance( Texture2D tex )
	{
		rmScreenFader fader = null;
		GameObject emptyGameObject = new GameObject();
		if (null != emptyGameObject)
		{
			fader = emptyGameObject.AddComponent<rmScreenFader>();
			if (null != fader)
			{
				fader.Init( tex, 0, 0, 0, 10 );
			}
		}
		return fader;
	}
}
