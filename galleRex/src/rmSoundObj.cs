using System;
using UnityEngine;

public class rmSoundObj : rmObj
{
	public delegate void rmSoundObjDelegate(rmSoundObjEventId id, rmSoundObj obj);

	public enum rmSoundObjEventId
	{
		OnPlay = 0,
		OnPaused = 1,
		OnStopped = 2,
		OnFinished = 3,
		OnDestroy = 4,
	}

	public AudioSource 				m_audioSource;
	private float m_dstVol;
	private float m_srcVol;
	private float m_baseVol;
	private float m_fadeTimer;
	private float m_fadeTime;
	private bool m_isPaused;
	private string m_userData;
	private rmSoundObjDelegate m_callback;
	private int m_groupId;

	private bool m_delOnZero = true;
	
	// ============
	public override void Awake()
	{
		base.Awake();

		m_audioSource = gameObject.AddComponent<AudioSource>();
	}

	// ============
	public override void Start()
	{
		base.Start();
	}

	// ============
	private void DispatchSoundEvent(rmSoundObjEventId id)
	{
		if(m_callback != null)
			m_callback(id, this);

		rmSingleton<rmEventManager>.Get().CreateEvent(
				new rmEventSoundStatus(id, name, m_userData));
	}

    // ============
	public void SetUserData(string data)
	{
		m_userData = data;
	}

    // ============
	public string GetUserData()
	{
		return m_userData;
	}
	
	// ============
	public void SetGroupId(int id)
	{
		m_groupId = id;
	}

    // ============
	public int GetGroupId()
	{
		return m_groupId;
	}
	
	// ============
	public void SetStatusCallback(rmSoundObjDelegate cb)
	{
		m_callback = cb;
	}

	// ==============================================
	public void Loop(bool loop)
	{
		if(null != m_audioSource)
		{
			m_audioSource.loop = loop;
		}
	}

	// ==========================================
	public void Init(AudioClip clip, float vol = 1.0f)
	{
		if(null != m_audioSource)
			{
			m_audioSource.clip = clip;
			SetVolume(vol);

			// Init always turns looping off.
			m_audioSource.loop = false;
		}
	}

	public void SetBaseVolume(float vol)
	{
		m_baseVol = vol;
	}
	
	public float GetBaseVolume()
	{
		return m_baseVol;
	}
	
	public void SetVolume(float vol)
	{
		// Source and destination are both set, so a fade still running holds at this level.
		m_dstVol = vol;
		m_srcVol = vol;
		if(m_audioSource != null)
		{
			m_audioSource.volume = vol;
		}
	}

	public float GetVolume()
	{
		float vol = 0;
		if(m_audioSource != null)
		{
			vol = m_audioSource.volume;
		}

		return vol;
	}

	/// <summary>
	/// Zero seconds applies the volume at once and cancels any fade. Otherwise the fade starts from
	/// the current volume.
	/// </summary>
	public void FadeVolumeTo(float dstVol, float seconds)
	{
		if(null != m_audioSource)
		{
			if(seconds == 0)
			{
				SetVolume(dstVol);
				m_fadeTime = 0;
			}
			else
			{
				m_srcVol = m_audioSource.volume;
				m_dstVol = dstVol;
				m_fadeTime = seconds;
				m_fadeTimer = 0;
			}
		}

	}

    public void SetDeleteOnZero(bool val)
	{
		m_delOnZero = val;
	}

	public void Play()
	{
		if(null != m_audioSource)
		{
			m_audioSource.Play();
			m_isPaused =false;
			
			DispatchSoundEvent(rmSoundObjEventId.OnPlay);
		}
	}

	public bool IsPaused()
	{
		return m_isPaused;
	}

	// True if currently playing
	public bool IsPlaying()
	{
		return (null != m_audioSource) && m_audioSource.isPlaying;
	}

	public void Stop()
	{
		if(null != m_audioSource)
		{
			m_audioSource.Stop();
			m_audioSource.loop = false;
			m_isPaused = false;
			
			DispatchSoundEvent(rmSoundObjEventId.OnStopped);
		}
	}

	public void Pause()
	{
		if(null != m_audioSource)
		{
			m_audioSource.Pause();
			m_isPaused = true;

			DispatchSoundEvent(rmSoundObjEventId.OnPaused);
		}
	}

	public bool NameMatches(string clipName)
	{
		if((m_audioSource != null) && (m_audioSource.clip != null))
		{
			if(!m_audioSource.clip.name.Equals(clipName))
			{
				return false;
			}
			else
				return true;
		}

		return false;
	}

	// ============
    public void Update()
	{
		if(IsDeleteMe())
		{
		    return;
		}


		if(m_isPaused)
		{
			return;
		} 

		if(m_audioSource != null)
		{
			// Fading from 1 to 0 over 2 seconds gives 0.75 after 0.5 seconds. Reaching zero either
			// deletes the sound or pauses it.
			if(m_fadeTime > 0)
			{
				m_fadeTimer += Time.deltaTime;

				// CLAMP01..
				float timVal = Mathf.Clamp01(m_fadeTimer / m_fadeTime);
				float vol = Mathf.Lerp(m_srcVol, m_dstVol, timVal);
				
				if(timVal == 1)
				{
					m_fadeTime = 0;
				}

				if(vol <= 0.0f)
				{
					m_fadeTime = 0;
					vol = 0;
					if(m_delOnZero)
					{
						DeleteMe();
						DispatchSoundEvent(rmSoundObjEventId.OnFinished);
					}
					else
					{
						// Keeps looping problems from getting old sounds after fading
						Pause();
					}

				}

				m_audioSource.volume = vol;
			}
		
			// A non-looping source that has stopped and is not paused counts as finished. Stop
			// clears looping, so a stopped sound is also deleted on the next update.
			if(!m_audioSource.loop && !m_audioSource.isPlaying && !m_isPaused)
			{
				// We got to the end w/o a loop
				DeleteMe();
				DispatchSoundEvent(rmSoundObjEventId.OnFinished);
			}
		}

#if UNITY_EDITOR
		        	// Force Halt..
		if(Input.GetKeyUp(KeyCode.X))
		{
			m_audioSource.Stop();
		}
#endif
	} 

	// from monobehavior
	//
	public override void OnBecameVisible()
	{
	}

	public override void OnBecameInvisible()
	{
	}

	public override void OnDestroy()
	{
		// Listeners are told before the audio source reference is cleared.
		DispatchSoundEvent(rmSoundObjEventId.OnDestroy);

		m_audioSource = null;
		base.OnDestroy();
	}

}
