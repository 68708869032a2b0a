/*
 * Text on an LED display that stays hidden for m_waitTime seconds, then moves linearly from
 * m_startPos to m_endPos over m_time seconds, playing its sound once past 10% of the move, then
 * calling the done callback and destroying itself. Init must run before the first Update or OnGUI.
 */
using UnityEngine;

public class rmSlideyText : MonoBehaviour
{
	//------------------//
	// Members          //
	//------------------//
	protected float 		m_waitTime;
	protected bool			m_renderMe;
	protected AudioClip 	m_sound;
	protected rmUiGenericDelegate 	m_doneCallback;
	protected Vector3		m_startPos;
	protected Vector3		m_endPos;
	protected float 		m_time;
	protected float 		m_timer;
	protected rmSpriteAnim 	m_font;
	protected rmUiLedDisplay m_display;
	protected string 		m_text;

	//------------------//
	// Methods          //
	//------------------//

	// Use this for initialization
	public void Init( 	rmUiLedDisplay disp, 
						rmSpriteAnim font,
						string str,
						rmUiGenericDelegate doneCallback, 
						AudioClip sound, 
						float waitTime, 
						Vector3 startPos, 
						Vector3 endPos, 
						float time ) 
	{
		m_waitTime 		= waitTime;
		m_sound 		= sound;
		m_doneCallback 	= doneCallback;
		m_startPos 		= startPos;
		m_endPos 		= endPos;
		m_time 			= time;
		m_display 		= disp;
		m_text 			= str;
		m_font 			= font;
		
		// A negative wait also skips the delay in Update but leaves the text hidden for its whole
		// move.
		if ( m_waitTime == 0 )
		{
			m_renderMe = true;
		}
		else
		{
			m_renderMe = false;
		}
		
		transform.position 	= m_startPos;
	}

	// Update is called once per frame
	public virtual void Update() 
	{
		if ( m_waitTime > 0 )
		{
			m_waitTime -= Time.deltaTime;
			if ( m_waitTime <= 0 )
			{
				m_renderMe = true;
			}
			return;
		}
		
		m_timer += Time.deltaTime;
		
		// With m_time 2 and 0.5 s elapsed, f is 0.25; Lerp clamps f past 1 to m_endPos, and an
		// m_time of 0 gives an infinite f that ends the move at once.
		float f = m_timer/m_time;
		
		transform.position = Vector3.Lerp( m_startPos, m_endPos, f);
		
		if ( f >= 1)
		{
			if ( null != m_doneCallback )
			{
				m_doneCallback();
			}
			
			Destroy(gameObject);
		}
		
		if ( f > 0.1 && null != m_sound )
		{
			rmIxlaTecGame.Get().PlaySfx(m_sound);
			m_sound = null;
		}
	}

	public virtual void OnGUI()
	{
		if ( !m_renderMe )
		{
			return;
		}

		m_display.BlitText(transform.position.x, transform.position.y, m_text, m_font, 1.0f, 1.0f, 0, 1);
	}

}
