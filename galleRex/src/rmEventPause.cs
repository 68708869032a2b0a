/*
 * Pause event carrying the flag passed in, read back with IsPause.
 */
using UnityEngine;

public class rmEventPause : rmEvent
{
	bool m_pause;

	public rmEventPause(bool val) : base(rmEventId.Pause)
	{
		m_pause = val;
	}

    public bool IsPause()
	{
		return m_pause;
	}

}
