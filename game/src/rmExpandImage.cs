using UnityEngine;

/// <summary>
/// An image that waits, then grows from its own size to maxScale times it while fading out over
/// the given time, fires the done callback and destroys itself. The sound plays as it starts to
/// grow.
/// </summary>
public class rmExpandImage : rmImage
{
	protected rmUiGenericDelegate	m_doneCallback;
	protected AudioClip		m_sound;
	protected float			m_waitTime;
	protected float			m_maxScale;
	protected float			m_time;
	protected float			m_timer;

	public void Init( Texture2D tex, rmUiGenericDelegate doneCallback, AudioClip sound, float waitTime, float maxScale, float time )
	{
		Init( tex, m_currHandle, 1 );
		m_doneCallback	= doneCallback;
		m_sound			= sound;
		m_waitTime		= waitTime;
		m_maxScale		= maxScale;
		m_time			= time;
		// Hidden until the wait is over.
		m_alpha			= 0.0f;
	}

	public void Update()
	{
		if ( m_waitTime > 0 )
		{
			m_waitTime -= Time.deltaTime;
			return;
		}

		if ( null != m_sound )
		{
			rmIxlaTecGame.Get().PlaySfx(m_sound);
			m_sound = null;
		}

		m_timer += Time.deltaTime;
		float f = Mathf.Min( 1.0f, m_timer/m_time );

		SetScale( Mathf.Lerp( 1.0f, m_maxScale, f ) );
		m_alpha = 1.0f - f;

		if ( f >= 1.0f )
		{
			if ( null != m_doneCallback )
			{
				m_doneCallback();
			}
			Destroy(gameObject);
		}
	}
}
