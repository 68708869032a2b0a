/*
 * Singleton that forwards fade requests to one rmScreenEffectFade. Create makes the instance and
 * Startup builds the fade; until Startup runs, the fade calls do nothing and Isfading returns
 * false.
 */
using UnityEngine;

public class rmScreenEffectManager
{
	private static rmScreenEffectManager m_instance;
	
	private rmScreenEffectFade m_fadeEffect;

	public rmScreenEffectManager()
	{
	}

	// ============================================
	public void FadeUp(float seconds = 1)
	{
		if(null != m_fadeEffect)
		{
			// FadeUp passes 0.0 as the fade's second argument, where FadeDown passes 1.0.
			m_fadeEffect.FadeUp(seconds, 0.0f);
		}

	}

	// ============================================
	public void FadeDown(float seconds = 1)
	{
		if(null != m_fadeEffect)
		{
			m_fadeEffect.FadeDown(seconds, 1.0f);
		}  

	}

	// ============================================
	public bool Isfading()
	{
		bool fading = false;

		if(null != m_fadeEffect)
		{
			fading = m_fadeEffect.IsFading();
		}

		return fading;
	}

	//======================================================
	public static rmScreenEffectManager Get()
	{
		return m_instance;
	}

	public void Startup(Texture2D fadeTexture)
	{
		// Shared by every fade, rmScreenPanel included.
		rmScreenEffectFade.m_fadeTexture = fadeTexture;
		m_fadeEffect = rmObj.New<rmScreenEffectFade>();

		// start it off faded out
		FadeDown(0.0f);
	}

	public void Shutdown()
	{
		rmObj.Delete(m_fadeEffect);
	}

	//======================================================
	public static void Create()
	{
		if(m_instance == null)
			m_instance = new rmScreenEffectManager();
	}

	/// <summary>
	/// Destroy only drops the instance; Shutdown is the step that deletes the fade object, so it
	/// has to come first.
	/// </summary>
	public static void Destroy()
	{
		if(m_instance != null)
		{
			m_instance = null;
		}
	}
}
