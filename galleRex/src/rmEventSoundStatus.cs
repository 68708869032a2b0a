using UnityEngine;

//
// every time a sound starts or stops playing a sound will be broadcast with its current status
// 

public class rmEventSoundStatus : rmEvent
{
	/// <summary>
	/// Broadcast each time a sound starts or stops, carrying its status, its name and any user
	/// data.
	/// </summary>
	public rmEventSoundStatus( rmSoundObj.rmSoundObjEventId status, string name, string userData) : base(rmEventId.SoundStatus)
	{
		m_status = status;
		m_name = name;
		m_userData = userData;
	}

	public string GetName()
	{
		return m_name;
	}
	
	public rmSoundObj.rmSoundObjEventId GetStatus()
	{
		return m_status;
	}

	private string 						m_name;
	private rmSoundObj.rmSoundObjEventId		m_status;
	private string 						m_userData;
		
}
