/*
 * Holds sprite animation data and a sprite component that plays it. rmSpriteAnimFrame stores a
 * frame's size, offset, four corner UVs and an optional copy of its pixels. rmSprite keeps a list
 * of rmSpriteAnim with one of them current; loading without append clears the list, and the first
 * anim that loads becomes current. Each Update advances the current anim, checks the lifetime and
 * steps the alpha fade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()] // need this so unity serializes it for us
public class rmSpriteAnimFrame
{
	public const uint rmSPRITEANIMFRAME_MAXUV = 4;
	public const uint rmSPRITEANIMFRAME_UV_TOPLEFT = 0;
	public const uint rmSPRITEANIMFRAME_UV_BOTTOMLEFT = 1;
	public const uint rmSPRITEANIMFRAME_UV_BOTTOMRIGHT = 2;
	public const uint rmSPRITEANIMFRAME_UV_TOPRIGHT = 3;

	public int m_width;
	public int m_height;
	public int m_xoffset;
	public int m_yoffset;

	public Vector2[] m_uv = new Vector2[rmSPRITEANIMFRAME_MAXUV];
	public Rect m_unityRect = new Rect();
	public Color[] m_rawPixelData;

	public void SetRawData(Texture2D tex)
	{
		// The rect's x and y are fractions of the texture size: on a 256-pixel-wide texture, x
		// 0.25 gives column 64, and a 32-wide frame reads columns 64 to 95.
		int minx = (int)(tex.width * m_unityRect.x);
		int miny = (int)(tex.height * m_unityRect.y);
		int maxx = minx + m_width;
		int maxy = miny + m_height;

		int idx = 0;
		int size = m_width * m_height;
	    m_rawPixelData = new Color[size];
		// Pixels are stored row by row starting from the lowest y, width times height of them.
		for(int y = miny; y < maxy; y++)
		{
			for(int x = minx; x < maxx; x++)
				m_rawPixelData[idx++] = tex.GetPixel( x, y);
		}
	}

	public void SetCurrentUv( float tlu, float tlv,  // top left
							  float blu, float blv,  // bottom left
							  float bru, float brv,  // bot right
							  float tru, float trv)  // top right
	{
		// The four corners are stored in the order of the UV index constants: top left, bottom
		// left, bottom right, top right.
		m_uv[rmSPRITEANIMFRAME_UV_TOPLEFT].x = tlu;
		m_uv[rmSPRITEANIMFRAME_UV_TOPLEFT].y = tlv;
		m_uv[rmSPRITEANIMFRAME_UV_BOTTOMLEFT].x = blu;
		m_uv[rmSPRITEANIMFRAME_UV_BOTTOMLEFT].y = blv;
		m_uv[rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].x = bru;
		m_uv[rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].y = brv;
		m_uv[rmSPRITEANIMFRAME_UV_TOPRIGHT].x = tru;
		m_uv[rmSPRITEANIMFRAME_UV_TOPRIGHT].y = trv;
	}
}

public class rmSprite : rmEventListener
{
	protected float m_scale = 1.0f;
	protected float m_alpha = 1.0f;
	protected float m_destAlpha = 1.0f;
	protected float m_startAlpha = 1.0f;
	private List<rmSpriteAnim> m_animList;
	protected rmSpriteAnim m_currentAnim;
	protected float m_timeToLive;
	protected float m_timeAlive;
	/// <summary>
	/// Starts at -1 and is set to the list index whenever an anim becomes current by loading or by
	/// PlayAnim.
	/// </summary>
	private int m_currentAnimIdx = -1;
	protected float m_fadeTimer;
	protected float m_fadeTime;

	public override void Awake()
	{
		base.Awake();

		m_animList = new List<rmSpriteAnim>();
	}

	public override void Start()
	{
		base.Start();
	}

	protected virtual void UpdateFading()
	{
		// A fade runs while alpha differs from its target, interpolating from the start alpha:
		// from 1 to 0 over 2 seconds gives 0.75 after 0.5 seconds. At the end, alpha is set to the
		// target exactly, which stops the fade.
		if(m_destAlpha != m_alpha)
		{
			m_fadeTimer += Time.deltaTime;

			float timVal = Mathf.Clamp01(m_fadeTimer / m_fadeTime);
			if(timVal == 1)
			{
				m_alpha = m_destAlpha;
			}
			else
			{
                m_alpha = Mathf.Lerp(m_startAlpha, m_destAlpha, timVal);
			}
		}
	}

	public override void Update()
	{
		m_timeAlive += Time.deltaTime;
		if(m_currentAnim != null)
		{
			m_currentAnim.Update(Time.deltaTime);
		}

		// A time to live of zero means no limit; past the limit, OnLiveTimerExpired is called
		// again on every update.
		if(m_timeToLive != 0.0f)
		{
			if(m_timeAlive >= m_timeToLive)
				OnLiveTimerExpired();
		}

		UpdateFading();
	}

	public virtual void OnLiveTimerExpired()
	{
		DeleteMe();
	}

	public virtual void OnFadedToZero()
	{
	}

	public void SetScale(float inScale)
	{
		m_scale = inScale;
	}

	public void SetTimeToLive(float liveTime)
	{
		m_timeToLive = liveTime;
	}

	private void SetFadeTimer(float fadeTimer)
	{
		m_fadeTimer = fadeTimer;
	}

	public void SetAlpha( float alpha)
	{
		// Setting the start and target as well leaves no fade running.
		m_alpha = m_startAlpha = m_destAlpha = alpha;
	}

	//------------------------------------------------
	public void SetDestAlpha( float alpha, float overTime)
	{
		m_destAlpha = alpha;
		m_fadeTime = overTime;
		// The fade starts from the current alpha, with its timer reset to zero.
		m_startAlpha = m_alpha;
		m_fadeTimer = 0;
	}

	// animList loading
	public bool LoadTextureAsAnim(string strTextureName, bool append=false)
	{
		bool ok = false;

		// Without append, the list and current anim are cleared before loading, so a failed load
		// leaves none.
		if(!append)
		{
			m_animList.Clear();
			m_currentAnim = null;
		}

		Texture2D tex = rmResourceManager.Get().LoadTexture(strTextureName);

		// No duplicate check is made here, unlike LoadAnim; false comes back when the texture does
		// not load or the anim's IsOk is false.
		if(null != tex)
		{
			rmSpriteAnim anim = new rmSpriteAnim(tex);
			if(anim.IsOk())
			{
				m_animList.Add(anim);
				if(m_currentAnim == null)
				{
					m_currentAnim = anim;
					m_currentAnimIdx = m_animList.Count - 1;
				}
				ok = true;
			}
			else
			{
				anim = null;
			}
				
		}

		return ok;
	}

	public bool LoadAnim(string animName, bool append=false)
	{
		bool ok = false;

		if(!append)
		{
			m_animList.Clear();
			m_currentAnim = null;
		}

		// An anim with this name already in the list, which can happen only with append, makes the
		// call return false without adding anything.
		rmSpriteAnim existingAnim = FindAnim(animName);
		if(null == existingAnim)
		{
			rmSpriteAnim anim = new rmSpriteAnim(animName);
			if(anim.IsOk())
			{
				m_animList.Add(anim);
				if(m_currentAnim == null)
				{
					m_currentAnim = anim;
					m_currentAnimIdx = m_animList.Count - 1;
				}
				ok = true;
			}
			else
			{
				anim = null;
			}
				
		}

		return ok;
	}

	//------------------------------------------------
	public bool LoadAnim(Texture2D theTexture, bool append=false)
	{
		bool ok = false;

		if(!append)
		{
			m_animList.Clear();
			m_currentAnim = null;
		}

		// Duplicates are found by comparing the texture's name with each anim's m_animationName.
		rmSpriteAnim existingAnim = FindAnim(theTexture.name);
		if(null == existingAnim)
		{
			rmSpriteAnim anim = new rmSpriteAnim(theTexture);
			if(anim.IsOk())
			{
				m_animList.Add(anim);
				if(m_currentAnim == null)
				{
					m_currentAnim = anim;
					m_currentAnimIdx = m_animList.Count - 1;
				}
				ok = true;
			}
			else
			{
				anim = null;
			}
				
		}

		return ok;
	}

	//----------------------------------
	public void SetHandle(rmSpriteAnim.Handle handle)
	{
		// This method and the accessors below act on the current anim only, doing nothing or
		// returning null or 0 when there is none.
		if(m_currentAnim != null)
		{
			m_currentAnim.SetHandle(handle);
		}
	}

	//----------------------------------
	public void SetWidthHeight(int w, int h)
	{
		if(m_currentAnim != null)
		{
			m_currentAnim.SetWidthHeight(w,h);
		}
	}

	//----------------------------------
	public rmSpriteAnimFrame GetCurrentAnimFrame()
	{
		if(m_currentAnim != null)
		{
			return m_currentAnim.GetCurrentFrame();
		}

		return null;
	}

	//----------------------------------
	public uint GetCurrentAnimFrameNumber()
	{
		if(m_currentAnim != null)
		{
			return m_currentAnim.GetCurrentFrameNumber();
		}

		return 0;
	}

	//----------------------------------
	public rmSpriteAnimFrame SetCurrentAnimFrame(uint frameNum)
	{
		if(m_currentAnim != null)
		{
			m_currentAnim.SetCurrentFrame(frameNum);
			return m_currentAnim.GetCurrentFrame();
		}

		return null;
	}

	//----------------------------------
	public rmSpriteAnimFrame GetAnimFrame(uint frameNum)
	{
		if(m_currentAnim != null)
		{
			return m_currentAnim.GetFrame(frameNum);
		}

		return null;
	}

	//----------------------------------
	public Texture2D GetTexture()
	{
		if(m_currentAnim != null)
		{
			return m_currentAnim.GetTexture();
		}

		return null;
	}

	//----------------------------------
	public void PlayAnim(int idx = 0, bool loop = false, bool resume = false, bool reverse = false)
	{
		// An index outside the list is ignored, and the current anim stays as it was.
		if((idx >= 0) && (idx < m_animList.Count))
		{
			m_currentAnim = m_animList[idx];
			m_currentAnim.Play(loop, resume, reverse);
			
			m_currentAnimIdx = idx;
		}
	}

	//----------------------------------
	public void SetAnimFrameRate(float framesPerSecond)
	{
		if(m_currentAnim != null)
		{
			m_currentAnim.SetFramesPerSecond(framesPerSecond);
		}
	}

	//----------------------------------
	public void SetAnimEndFrame(uint f)
	{
		if(m_currentAnim != null)
		{
			m_currentAnim.SetEndFrame(f);
		}
	}

	//----------------------------------
	public void PlayAnim( string name, bool loop = false, bool resume = false, bool reverse = false)
	{
		// The name matches the first anim with that m_animationName; an unknown name changes
		// nothing.
		int idx = FindAnimIdx(name);
		if(-1 != idx)
		{
			PlayAnim(idx, loop, resume, reverse);
		}
	}

    //----------------------------------
	public void PlayAnim(bool loop, bool resume = false, bool reverse = false)
	{
		PlayAnim(0, loop, resume, reverse);
	}

	//----------------------------------
	public void PauseAnim(bool val = true)
	{
		if(m_currentAnim != null)
		{
			m_currentAnim.Pause(val);
		}

	}

	//-------------------------------------------------
	private rmSpriteAnim FindAnim(string animName)
	{
		foreach(rmSpriteAnim anim in m_animList)
		{
			if(anim.m_animationName == animName)
			{
				return anim;
			}
		}

		return null;
	}

	//--------------------------------
	private int FindAnimIdx(string animName)
	{
		// Returns the list position of the first match, or -1 when there is none.
		int idx = 0;
		foreach(rmSpriteAnim anim in m_animList)
		{
			if(anim.m_animationName == animName)
			{
				return idx;;
			}
			idx++;
		}

		return -1;
	}

	//--------------
	public virtual void DidPause(bool pause)
	{
		// Pausing clears enabled, and resuming sets it again.
		enabled = !pause;
	}

	//--------------------------------------------------
	public override void OnDestroy()
	{
		// Only the current anim has its texture cleared; the list is then emptied and set to null
		// before the base OnDestroy.
		if(m_currentAnim != null)
		{
			m_currentAnim.SetTexture(null); 		// remove Ref so clean up works;
			m_currentAnim = null;
		}

		m_animList.Clear();
		m_animList = null;

		base.OnDestroy();
	}

}
