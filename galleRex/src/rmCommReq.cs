/*
 * Holds the state of one HTTP request made from a Unity component: the target URL, form fields,
 * extra headers, a done flag, the result text and an error string. Init must run before AddField
 * because it creates the field and header collections. Subclasses put their send logic in DoAction
 * and build it from GetPostDataAsString, GetHeaders and DoRequest. A session cookie captured by
 * HandleSaveCookies is kept on the rmCommManager singleton and sent again by GetHeaders, so that
 * cookie is shared by every request object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Specialized;
using UnityEngine;

public class rmCommReq : MonoBehaviour 
{	
	protected string m_strUrl;
	protected rmEventComm m_event;
	protected rmCommReqDelegate m_callback;
	protected NameValueCollection m_values;
	protected Dictionary<string, string> m_headers;	
	protected string m_result;
	protected string m_error;
	protected bool m_isResultsBinary = false;
	private bool m_isUnity = false;
	private bool m_done = false;	
	
	public void SetUrl( string strUrl )
	{
		m_strUrl = strUrl;
	}
	
	public string GetError()
	{
		return m_error;
	}


	
	/// <summary>
	/// Creates fresh field and header collections, so a second call discards anything added before
	/// it. Until Init runs, AddField throws because m_values is null.
	/// </summary>
	public void Init( string strUrl, rmEventComm theEvent, bool isUnity = false, rmCommReqDelegate cb = null, bool isBinary = false )
	{
		m_values = new NameValueCollection();
		m_headers = new Dictionary<string, string>();
		m_strUrl = strUrl; 
		m_event = theEvent;
		m_callback = cb;
		m_done = false;
		m_isUnity = isUnity;
		m_isResultsBinary = isBinary;
	}
	
	public void SetEvent( rmEventComm theEvent )
	{
		m_event = theEvent;
	}

	public bool IsDone()
	{	
		return m_done;
	}
	
	public void SetDone( bool val )
	{
		m_done = val;
	}
	
	public bool IsUnity()
	{
		return m_isUnity;
	}
	
	public void SetUnity( bool val )
	{
		m_isUnity = val;
	}

	public void Awake()
	{
		m_done = false;
	}
	
	public virtual void DoAction()
	{
	}
	
	/// <summary>
	/// Always returns true. NameValueCollection merges a repeated key: adding a=1 and then a=2
	/// leaves one key a with the value "1,2".
	/// </summary>
	public bool AddField( string key, string value )
	{
		bool bSuccess = true;
		m_values.Add( key, value );
		return bSuccess;
	}	

	/// <summary>
	/// Returns false only when Init has not run. Dictionary.Add throws on a duplicate key.
	/// </summary>
	public bool AddHeaderValue( string key, string value )
	{
		bool bSuccess = false;
		if( m_headers != null )
		{
			m_headers.Add( key, value );
			bSuccess = true;
		}		
		return bSuccess;
	}
	
	
	private void EncodeAndAddItem(ref StringBuilder baseRequest, String key, String dataItem)
	{
		if(baseRequest != null)
		{
			if (baseRequest.Length != 0)
			baseRequest.Append("&");
			baseRequest.Append(key);
			baseRequest.Append("=");		
			baseRequest.Append(WWW.EscapeURL(dataItem));
		}
	}	
	
	public string GetResult()
	{
		return m_result;
	}

	/// <summary>
	/// Builds a form-encoded body in which each pair becomes key=value and pairs are joined by
	/// &amp;. Only the value is escaped. The fields name=bob and id=7 give "name=bob&amp;id=7".
	/// </summary>
	protected string GetPostDataAsString()
	{
		StringBuilder dataStr = new StringBuilder();
		for( int i = 0; i < m_values.Count; i ++ )
		{
			EncodeAndAddItem( ref dataStr, m_values.GetKey(i), m_values[i] );		
		}
		return dataStr.ToString();
	}

	/// <summary>
	/// Fills the caller's table with the stored session cookie first and then the custom headers.
	/// Hashtable.Add throws on a duplicate key, so a custom Cookie header fails while a session
	/// cookie is stored.
	/// </summary>
	protected void GetHeaders( Hashtable headers )
	{
		bool bSetHeaders = true;
		
		// if it's unity... web player platform... set headers auto (cross domain probs)
		if( Application.isWebPlayer )
		{
			bSetHeaders = false;
		}
		
		if( bSetHeaders )
		{
			if( !string.IsNullOrEmpty( rmSingleton<rmCommManager>.Get().m_strUnityCookie ) )
			{
				headers.Add( "Cookie", rmSingleton<rmCommManager>.Get().m_strUnityCookie );
			}
			
			if( m_headers != null )
			{
				foreach( KeyValuePair<string,string> pair in m_headers )
				{
					headers.Add( pair.Key, pair.Value );
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the value of any header keyed exactly SET-COOKIE whose value contains "session" in any
	/// letter case. When several headers match, the last one wins and becomes the Cookie that
	/// GetHeaders sends.
	/// </summary>
	protected void HandleSaveCookies( Dictionary<string,string> responseHeaders )
	{
		bool bLoggedIn = false;
		string hdrs = "Response headers \n";
		foreach( KeyValuePair<string,string> pair in responseHeaders )
		{
			hdrs += pair.Key + "=" + pair.Value + "\n";
			if( pair.Key.Equals( "SET-COOKIE" ) && pair.Value.ToLower().Contains( "session" ) )
			{
				rmSingleton<rmCommManager>.Get().m_strUnityCookie = pair.Value;
				bLoggedIn = true;
			}
		}
	}
	
	/// <summary>
	/// Blocks until the whole response has been read and decodes the body as UTF-8. Any exception
	/// gives false with m_result empty, because m_result is cleared before the call. m_error is not
	/// set here.
	/// </summary>
	protected bool DoRequest( HttpWebRequest request )
	{
		bool bSuccess = false;
		m_result = string.Empty;
		try
		{
			using( HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse() )
			{
				using( Stream respStream = httpResponse.GetResponseStream() )
				{					
					using( StreamReader respReader = new StreamReader( respStream, Encoding.UTF8) )
					{
						m_result = respReader.ReadToEnd();					
						bSuccess = true;
					}
				}
			} 
			
		}
		catch
		{
			bSuccess = false;
		}		
	    return bSuccess;
	}
}
