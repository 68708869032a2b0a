/*
 * Fetches a page for a request in one of two ways: DoAction blocks until done, while DoActionUnity
 * runs as a Unity coroutine. The coroutine adds the shared session id and the post data to the URL
 * as a query and waits on a WWW download. It then raises either the request's event carrying the
 * response or a CommError event. Last, it hands the callback the text, a Mime64Encode of the
 * bytes, or null on error. SetDone brackets the work so pollers can see when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This request gets the html at the specified URL if possible, otherwise will return null - if using unity

public class rmCommReqGet : rmCommReq
{
	private void HandleSydeviaReq()
	{
		m_result.Trim();
		
		int sessionIdx = m_result.IndexOf("<sessionid>");
		if(sessionIdx != -1)
		{
			// Moves past the 11 characters of "<sessionid>"; the closing tag must come after it,
			// since its index bounds the id stored on the shared rmCommManager.
			sessionIdx += 11;
			int sessionLastIdx = m_result.IndexOf("</sessionid>");
			int sessionIdLen = sessionLastIdx - sessionIdx;
			sessionLastIdx += 12;
			string sessionid = m_result.Substring(sessionIdx,sessionIdLen);
			rmSingleton<rmCommManager>.Get().m_strSessionId = sessionid;
		}
		
		// Strip meta tags from response
		int wjsIndex = m_result.IndexOf("</wjsdata>");
		// Drops everything up to and including the closing tag, so "<wjsdata>x</wjsdata>body"
		// leaves "body".
		if(wjsIndex > 0)
		{
			wjsIndex += 10; // strlen("</wjsdata>")
			m_result = m_result.Substring(wjsIndex);
		}
	}
	
	// Outside Unity's coroutines (isUnity false) the page is fetched at once; GetResult() holds it, or
	// is empty on failure.
	public override void DoAction()
	{
		try
		{
			DoRequest((System.Net.HttpWebRequest)System.Net.WebRequest.Create(m_strUrl));
		}
		catch(Exception)
		{
			// A malformed URL makes no request.
			m_result = string.Empty;
		}
		SetDone(true);
	}

	public virtual IEnumerator DoActionUnity()
	{
		SetDone(false);

		string final_uri = m_strUrl;
		
		String strPostData = GetPostDataAsString();
		
		Hashtable hHeaders = new Hashtable();
		GetHeaders(hHeaders);
		
		if(!string.IsNullOrEmpty(rmSingleton<rmCommManager>.Get().m_strSessionId))
		{
			// With session "abc" and post data "a=1", the URL gains "?sessionid=abc&a=1"; without
			// a session it gains "?a=1".
			final_uri += "?sessionid=";
			final_uri += rmSingleton<rmCommManager>.Get().m_strSessionId;
			if(strPostData.Length > 0)
			{
				final_uri += "&"+strPostData;
			}
		}
		else 
		{
			if(strPostData.Length > 0)
			{
				final_uri += "?"+strPostData;
			}
		}
		
		WWW www = null;
		
		try
		{
			Uri test = new Uri(final_uri);
			www = new WWW(final_uri,null,hHeaders);
		}
		catch(Exception)
		{
		}
		
		yield return www;
	
		try
		{
			m_result = www.text;
		}
		catch(Exception)
		{
		}
		
		m_error = (null == www) ? "invalid url" : www.error;

		if(String.IsNullOrEmpty(m_error))
		{
			HandleSaveCookies(www.responseHeaders);
			if(m_event != null)
			{
				m_event.SetResponseData(m_result);
				rmSingleton<rmEventManager>.Get().CreateEvent(m_event);
			}
		}
		else
		{
			rmEventId srcEventId = rmEventId.None;
			if(m_event != null)
				srcEventId = m_event.GetId();
				
			rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventComm(rmEventId.CommError, srcEventId, final_uri )); 	
			
		}
			
		if(m_callback != null)
		{
			string result = String.IsNullOrEmpty(m_error) ? m_result : null;
			if(result != null && m_isResultsBinary)
			{
				result = rmUtil.Mime64Encode(www.bytes);
			}
			m_callback(result);
		}
			
		
		SetDone(true);		
	}
}
