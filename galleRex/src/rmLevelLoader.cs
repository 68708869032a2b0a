/*
 * Shows a loading screen while a scene loads. LoadLevel builds an animated progress image and an
 * optional backdrop and label. Update then fades them in, starts the asynchronous load, and fades
 * out and destroys the object once loading finishes. All the images share one alpha value, which
 * is copied to them every frame.
 */
using UnityEngine;

public class rmLevelLoader : MonoBehaviour 
{
	/// <summary>
	/// Minimum seconds of fade-in before the load starts. At a fade rate of 1/3 per second, alpha
	/// reaches 1 just as this time runs out.
	/// </summary>
	private const float MIN_TIME = 3;
	private float m_minTime = MIN_TIME;
	private float m_frameDelay = 0.1f;
	
	public string m_strLevelToLoad;
	private AsyncOperation m_asyncOperation;
	private Texture2D[] m_frames;
	private rmImage m_progressImage;
	private rmImage m_backDrop;
	private	rmImage m_label;
	private int animIdx = 0;
	private float m_nextFrameTime;
	private bool m_ended = false;
	private float m_alpha = 0.0f;
	
	public void Awake()
	{
	}

	// Use this for initialization
	public void Start () 
	{
		m_nextFrameTime = Time.time + m_frameDelay;
		
	}
	
	public void LoadLevel( string strLevel, Texture2D[] frames, float rate, Texture2D backDrop, Texture2D label )
	{
		m_strLevelToLoad = strLevel;
		m_frames = frames;
		
		float rx = rmUi.GetScreenWidth()/2.0f;
		float ry = rmUi.GetScreenHeight()/ 2.0f;
		
		if( null != frames && frames.Length > 0 )
		{
			m_progressImage = rmUi.CreateImage( rx, ry, transform, frames[0], 
				rmImage.Handle.Middle, -1 );
		}
		
		if( null != backDrop )
		{
			m_backDrop = rmUi.CreateImage( rx, ry, transform, backDrop,
				rmImage.Handle.Middle, 0 );
			m_backDrop.SetWidthHeight( 2725, rmUi.GetScreenHeight() );
		}
		
		if( null != label )
		{
			m_label = rmUi.CreateImage( rx, ry + 250.0f, transform, label,
				rmImage.Handle.TopMiddle, -1 );
		}
		
		// A rate of 0 or less keeps the default delay of 0.1 s. A rate of 4 gives 0.25 s between
		// frames.
		if( rate > 0.0f )
		{
			m_frameDelay = 1.0f / rate;
		}
		
		if( m_progressImage != null )
		{
			m_progressImage.m_alpha = m_alpha;
		}
		
		if( m_backDrop != null )
		{
			m_backDrop.m_alpha = m_alpha;
		}
		
		if( m_label != null )
		{
			m_label.m_alpha = m_alpha;
		}
	}
	
	/// <summary>
	/// The progress image exists only when frames is non-empty, so the modulo by m_frames.Length
	/// never divides by zero. With 4 frames the index cycles 1, 2, 3, 0.
	/// </summary>
	private void DoNextFrame()
	{
		if( null != m_progressImage && ( Time.time >= m_nextFrameTime ) )
		{
			m_nextFrameTime = Time.time + m_frameDelay;
			animIdx ++;
			animIdx %= m_frames.Length;
			m_progressImage.SetTexture( m_frames[ animIdx ] );	
		}		
	}

	// Update is called once per frame
	public void Update () 
	{
		DoNextFrame();
		
		if( m_ended )
		{
			// fade out
			m_alpha -= ( 1.0f / 3.0f ) * Time.deltaTime;
			m_alpha = Mathf.Max( m_alpha, 0.0f  );
			if( 0.0f == m_alpha )
			{
				Destroy( gameObject );
			}
		}
		else if( null != m_asyncOperation )
		{
			if( m_asyncOperation.isDone )
			{
				m_strLevelToLoad = null;
				m_ended = true;
			}
		}
		else
		{
		
			// The load starts only once: after it starts, m_asyncOperation is non-null and this
			// branch is no longer taken.
			if( m_minTime > 0.0f )
			{
				m_minTime -= Time.deltaTime;
				m_alpha += ( 1.0f / 3.0f ) * Time.deltaTime;
				m_alpha = Mathf.Min( m_alpha, 1.0f  );			
				
				if( m_minTime <= 0.0f )
				{
					m_asyncOperation = Application.LoadLevelAsync( m_strLevelToLoad );					
				}
			}
		}
		
		if( m_progressImage != null )
		{
			m_progressImage.m_alpha = m_alpha;
		}
		
		if( m_backDrop != null )
		{
			m_backDrop.m_alpha = m_alpha;
		}
		
		if( m_label != null )
		{
			m_label.m_alpha = m_alpha;
		}
	}
	
	public void OnGUI()
	{
	}
}
