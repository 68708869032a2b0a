using System;
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------
//	Makes the web requests against the base URL. Each request is a live component on its own
//	GameObject so it can run as a coroutine; Update removes the ones that are done. The session
//	id and cookie that rmCommReq sends are kept here.
//---------------------------------------------------------------
public class rmCommManager : rmSingleton<rmCommManager>
{
	public static bool m_loggedIn = false;
	public string m_strSessionId;
	public string m_strUnityCookie;

	private string m_strBaseUrl = Environment.GetEnvironmentVariable("UBERCOM_SERVER_URL") ?? "http://highscores.example:1101/";
	private string m_strNewAccountUrl;
	private List<rmCommReq> m_requests = new List<rmCommReq>();

	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public override void Shutdown()
	{
		foreach (rmCommReq req in m_requests)
			UnityEngine.Object.Destroy(req.gameObject);
		m_requests.Clear();
	}

	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public void Update()
	{
		for (int i = m_requests.Count - 1; i >= 0; --i)
		{
			if (m_requests[i].IsDone())
			{
				UnityEngine.Object.Destroy(m_requests[i].gameObject);
				m_requests.RemoveAt(i);
			}
		}
	}

	public void SetBaseUrl(string strUrl)
	{
		m_strBaseUrl = strUrl;
	}

	public void SetNewAccountUrl(string strUrl)
	{
		m_strNewAccountUrl = strUrl;
	}

	public rmCommReqGet CreateUnityGetObj()
	{
		rmCommReqGet req = new GameObject("rmCommReqGet").AddComponent<rmCommReqGet>();
		m_requests.Add(req);
		return req;
	}

	public rmCommReqPost CreateUnityPostObj()
	{
		rmCommReqPost req = new GameObject("rmCommReqPost").AddComponent<rmCommReqPost>();
		m_requests.Add(req);
		return req;
	}

	//---------------------------------------------------------------
	//	Log-on sends the name and password as Basic authorisation; the reply's session id is
	//	read by the Login event's listener.
	//---------------------------------------------------------------
	public rmCommReq SolmerenLogonUnityMethod(string strName, string strPwd)
	{
		rmCommReqGet req = CreateUnityGetObj();
		req.Init(m_strBaseUrl + "login", new rmEventComm(rmEventId.Login), true,
			result => m_loggedIn = result != null && result.Contains("<authenticated>true</authenticated>"));
		req.AddHeaderValue("Authorization", "Basic " + rmUtil.Mime64Encode(rmUtil.StringToUTF8(strName + ":" + strPwd)));
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}

	public rmCommReq SolmerenLogOutUnityMethod()
	{
		rmCommReqPost req = CreateUnityPostObj();
		req.Init(m_strBaseUrl + "logout.xml", new rmEventComm(rmEventId.Logout), true, result =>
		{
			m_loggedIn = false;
			m_strSessionId = null;
			m_strUnityCookie = null;
		});
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}

	public rmCommReqGet AbcCheckTimeUnityMethod()
	{
		rmCommReqGet req = CreateUnityGetObj();
		req.Init(m_strBaseUrl + "time", new rmEventComm(rmEventId.Time), true);
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}

	public rmCommReqPost AbcPostSaveGameData(string strMemberId, string strMime)
	{
		rmCommReqPost req = CreateUnityPostObj();
		req.Init(m_strBaseUrl + "savegame", null, true);
		req.AddField("memberid", strMemberId);
		req.AddField("data", strMime);
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}

	//---------------------------------------------------------------
	//	The reply is the member's save game as stored, Mime64 text (empty when there is none).
	//---------------------------------------------------------------
	public rmCommReqGet AbcGetSaveGameData(string strMemberId)
	{
		rmCommReqGet req = CreateUnityGetObj();
		req.Init(m_strBaseUrl + "savegame", null, true);
		req.AddField("memberid", strMemberId);
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}

	//---------------------------------------------------------------
	//	The reply's code is 200 when the account holds a save game.
	//---------------------------------------------------------------
	public rmCommReqGet AbcGetCheckSaveGame(string strName, string strPwd)
	{
		rmCommReqGet req = CreateUnityGetObj();
		req.Init(m_strBaseUrl + "checksavegame", null, true);
		req.AddHeaderValue("Authorization", "Basic " + rmUtil.Mime64Encode(rmUtil.StringToUTF8(strName + ":" + strPwd)));
		req.StartCoroutine(req.DoActionUnity());
		return req;
	}
}
