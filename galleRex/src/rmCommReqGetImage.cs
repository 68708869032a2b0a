/*
 * Fetches an image URL with a GET request that carries the session id and any post data in the
 * query string, then hands the texture and an encoded copy of its bytes to an optional callback.
 */
using System.Collections;
using UnityEngine;

public delegate void rmCommReqImageDelegate(string url, Texture2D image, string imageData);

public class rmCommReqGetImage : rmCommReq
{
	private rmCommReqImageDelegate m_imageCallback;
	
    public void Init(string strUrl, rmCommReqImageDelegate cb = null)
    {
		Init(strUrl, null, true, null, true);
		
		m_imageCallback = cb;
    }
	
	public IEnumerator DoActionUnity()
    {		
		SetDone(false);
		
		string url = m_strUrl; 		
		string paramsAsString = GetPostDataAsString();
		
        Hashtable headers = new Hashtable();
		GetHeaders(headers);

		// With a session the URL becomes url?sessionid=ID&params; without one it becomes
		// url?params.
		if (!string.IsNullOrEmpty(rmSingleton<rmCommManager>.Get().m_strSessionId))
		{
			url += "?sessionid=" + rmSingleton<rmCommManager>.Get().m_strSessionId;
			if (paramsAsString.Length > 0)
				url += "&" + paramsAsString;
		}
		else
		{
			if (paramsAsString.Length > 0)
				url += "?" + paramsAsString;
		}	
	
		WWW www = null;
		try
		{
			// Parsing into a Uri throws on a malformed URL, which leaves www null so the
			// invalid-url path below reports it.
			System.Uri u = new System.Uri(url);
		    www = new WWW(url, null, headers);			
		}
		catch (System.Exception)
		{
		}
		
        yield return www;
		
		if (null == www)
		{
			m_error = "invalid url";
			if (null != m_imageCallback)
				m_imageCallback(m_strUrl, null, null);
			SetDone(true);
			yield break;
		}
		
		try
		{
			m_result = www.text;
		}
		catch (System.Exception)
		{
		}
				
		m_error = www.error;
		
		HandleSaveCookies(www.responseHeaders);
		
		// The callback receives the original m_strUrl, not the URL with the query added; on
		// failure the texture and data are null.
		if (null != m_imageCallback)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				m_imageCallback(m_strUrl, null, null);
			}
			else
			{
				Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT5, false);
				www.LoadImageIntoTexture(tex);
				m_imageCallback(m_strUrl, tex, rmUtil.Mime64Encode(www.bytes));
			}
		}
		
		SetDone(true);

    }
}
