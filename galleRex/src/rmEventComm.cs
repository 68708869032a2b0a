/*
 * An event that records which event id and URL a communication attempt was for, and carries the
 * response string once SetResponseData supplies it.
 */
using UnityEngine;

public class rmEventComm : rmEvent
{
	public rmEventComm(rmEventId id, rmEventId tryingId = rmEventId.None, string tryingUrl = null) : base(id)
	{
		m_tryingId = tryingId;
		m_url = tryingUrl;
	}
	
	public void SetResponseData(string str)
	{
		m_strResponseData = str;
	}	
	
	public rmEventId GetTryingEventId()
	{
		return m_tryingId;
	}
	
	public string GetResponseData()
	{
		return m_strResponseData;
	}
	
	private string m_strResponseData;
	private rmEventId m_tryingId;
	private string m_url;
}
