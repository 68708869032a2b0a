/*
 * Global volume settings; the sfx and music getters scale by master, so music 0.4 with master 0.5
 * gives 0.2.
 */
using UnityEngine;

public class rmIxlaTecOptions
{
    static public float m_volumeMaster = 1.0f;
    static public float m_volumeMusic = 0.4f;
    static public float m_volumeSfx = 1.0f;

	static public float GetMasterVolume()
	{
		return m_volumeMaster;
	}

	static public float GetSfxVolume()
	{
		return m_volumeSfx * m_volumeMaster;
	}

	static public float GetMusicVolume()
	{
		return m_volumeMusic * m_volumeMaster;
	}
}
