/*
 * Keeps a periodic server time check running and watches the replies. Awake starts the PingServer
 * coroutine, which asks rmCommManager for a time check after each 300 seconds of play time; the
 * reply comes back as a Time event through ProcessEvent, whose XML is walked to pull out the
 * status code and the time. A code not starting with 2, or a comm error, clears
 * m_keepPingingServer, which ends the loop, and Quit stops it at once.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;


//------------------------------------------------------------------------------------------------------------------------------
//
//------------------------------------------------------------------------------------------------------------------------------
public class rmCommPing : rmEventListener
{
	private bool m_keepPingingServer;
	private float m_lastContactTime;
	private string m_strServerCode;
	private string m_strTime;
	
    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
		// Only Comms group events reach ProcessEvent, which is where Time replies and CommError
		// arrive.
		SetListenGroup(rmEventGroup.Comms);
        m_keepPingingServer = true;
        // The flag must be set before the coroutine starts, because StartCoroutine runs the loop
        // up to its first yield right away and the while test would otherwise fail.
        StartCoroutine(PingServer());
    }

    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();
    }

    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
    public void Quit()
    {
        // Stopping the coroutines ends the loop at once instead of waiting for its next flag
        // check.
        StopAllCoroutines();
		m_keepPingingServer = false;
    }

    // pings the server every x seconds
    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
    public IEnumerator PingServer()
    {
        float interval = 300.0f; //every 5 minutes
        float time = 0.0f;
		float tmpTime = 0.0f;
		float msgTime = 0.0f;
		
        while (m_keepPingingServer) 
        {
			// The first check fires only after a full interval has built up, not at startup.
			if (time >= interval)
			{
        		rmSingleton<rmCommManager>.Get().AbcCheckTimeUnityMethod();

				time = 0;
			}
			
			float saveTime = Time.time;
			yield return new WaitForEndOfFrame();
			
			// Dividing the scaled frame time by timeScale recovers real elapsed time, so slow
			// motion does not stretch the interval; at timeScale 0.5 a frame where Time.time moves
			// 0.01 counts as 0.02. While time is stopped nothing builds up.
			if (Time.timeScale > 0.0f)
			{
				//Time.timescale is used to compensate for the slowTime effect!
				float frameTime = (Time.time - saveTime) / Time.timeScale;
				
				time    += frameTime;	
				tmpTime += frameTime;	
				msgTime += frameTime;	
			}
        }
    }

    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
	public void DidPause(bool val)
	{
	}
	
	public  override void OnBecameVisible() 
	{
	}
	
	public  override void OnBecameInvisible()  
	{ 
	}
	
	
	/// <summary>
	/// Returns true when strParent appears anywhere in the open-element stack, so it matches any
	/// ancestor, not just the direct parent.
	/// </summary>
	private bool IsChildOf(List<string> parentList, string strParent)
	{
		if (null != parentList)
		{
			for (int i = parentList.Count - 1;i >= 0; --i)
				if ( parentList[i].Equals(strParent) )
					return true;
		}
		
		return false;
	}

    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
	private void ProcessServerValue(List<string> parentList, string strElementName, string value)
	{
		if (strElementName.Equals("code"))
		{
			m_strServerCode = value;
		}
		else if (strElementName.Equals("time"))	
		{
			// For <response><success><time>12</time></success></response> the stack holds
			// response, success, time when the text 12 arrives, so the time is kept; a time
			// element outside any success element is ignored.
			if (IsChildOf(parentList, "success"))
				m_strTime = value;
		}
	}
	
    //--------------------------------------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------------------------------------
	private void ProcessServerResponse(string strResponse)
    {
		XmlReader textReader = XmlReader.Create(new StringReader(strResponse.Trim()));		
		string strLastElementName = null;
		// Both fields are cleared first so values from an earlier reply cannot survive a reply
		// that lacks them.
		m_strTime = string.Empty;
		m_strServerCode = string.Empty;
		
		List<string> parentList = new List<string>();
		
		while (textReader.Read())
		{
			if (textReader.NodeType == XmlNodeType.Element)
			{
				// A self-closing element gives no EndElement, so it is not pushed as a parent.
				strLastElementName = textReader.Name;
				
				if (null != strLastElementName && !textReader.IsEmptyElement)
				{
					parentList.Add(strLastElementName);						
				}
			}
			else if (textReader.NodeType == XmlNodeType.Text) 
			{
				// Text is paired with the name of the most recently started element, even when
				// that element was self-closing.
				ProcessServerValue(parentList, strLastElementName, textReader.Value);
			}
			else if (textReader.NodeType == XmlNodeType.EndElement) 
			{
				int c = parentList.Count;
				if (c>0)
				{
					--c;
					parentList.RemoveAt(c);
				}
			}
			else if (textReader.NodeType == XmlNodeType.Attribute) 
			{
			}
		}	
    }	
	
	//--------------------------------------------------------------------------------------------------------
	//
	//--------------------------------------------------------------------------------------------------------
	private bool WasServerRequestSuccessful()
	{
		// Any code beginning with 2, such as 200 or 201, counts as success.
		if (m_strServerCode.StartsWith("2"))
			return true;
		
		return false;
	}	
		
	//--------------------------------------------------------------------------------------------------------
	//
	//--------------------------------------------------------------------------------------------------------
	public override void ProcessEvent(rmEvent theEvent)
	{
		if (null != theEvent)
		{
			if (rmEventId.Time == theEvent.GetId())
			{
				rmEventComm comm = (rmEventComm) theEvent;			
				ProcessServerResponse(comm.GetResponseData());	
				
				if (WasServerRequestSuccessful())
				{
					m_lastContactTime = Time.time;
				}
				else
				{
					// Clearing the flag ends the ping loop at its next pass, so no further time
					// checks are sent.
					m_keepPingingServer = false;
				}
			}
			else if (rmEventId.CommError == theEvent.GetId())
			{
				m_keepPingingServer = false;
				// A comm error also marks the shared rmCommManager state as logged out.
				rmCommManager.m_loggedIn = false;				
			}
		}
	}	
}
