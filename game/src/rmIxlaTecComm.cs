/*
 * Keeps a name-keyed cache of downloaded textures and builds HTTP requests to the high score
 * server. Each request method gets a request object from rmCommManager and calls Init with the
 * URL, event parameters and callback. It then adds any header or fields, and only after that
 * starts DoActionUnity as a coroutine on that object, returning it so the caller can follow the
 * request. The score list uses credentials stored by SetUserNameAndPwd, while Logon takes its own,
 * and the token and its expiry are kept separately by SetToken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Handles communications with the back end server for high score
public class rmIxlaTecComm
{
    // Texture Cache for user images
    Dictionary<string, Texture2D> m_textureCache = null;
    /// <summary>
    /// Creates the dictionary lazily on the first lookup, with room for 16 entries, so the first
    /// call always returns null. A null name makes the dictionary lookup throw.
    /// </summary>
    public Texture2D GetTextureFromCache(string textureName)
    {
        Texture2D tex = null;
        if (m_textureCache != null)
        {
            m_textureCache.TryGetValue(textureName, out tex);
        }
        else
        {
            m_textureCache = new Dictionary<string, Texture2D>(16);
        }
        return tex;
    }
    /// <summary>
    /// Relies on GetTextureFromCache having created the dictionary before Add runs. On a duplicate
    /// name the cached texture is kept and returned and the passed one is ignored, so callers
    /// should use the return value.
    /// </summary>
    public Texture2D AddTextureToCache(string textureName, Texture2D tex)
    {
        // return added/found texture
        Texture2D texFound = GetTextureFromCache(textureName);
        if (null == texFound)
        {
            m_textureCache.Add(textureName, tex);
            texFound = tex;
        }
        return texFound;
    }
    /// <summary>
    /// Only empties the dictionary; the Texture2D objects themselves are not destroyed here.
    /// </summary>
    public void ClearDownloadedTextureCache()
    {
        if (m_textureCache != null)
        {
            m_textureCache.Clear();
        }
    }

    // send data to server
    string m_strBaseApiUrl = Environment.GetEnvironmentVariable("UBERCOM_SERVER_URL") ?? "http://highscores.example:1101/";
    string m_token = null;
    string m_username = null;
    string m_password = null;
    /// <summary>
    /// Starts at construction time, so IsTokenValid reports false until SetToken supplies a later
    /// expiry.
    /// </summary>
    DateTime m_tokenExpireDate = DateTime.Now;
    internal void SetUserNameAndPwd(string userename, string password)
    {
        m_username = userename;
        m_password = password;
    }
    /// <summary>
    /// Only checks that both stored credentials are non-empty; no server round trip is made.
    /// </summary>
    internal bool IsSignedIn()
    {
        if (string.IsNullOrEmpty(m_username))
        {
            return false;
        }
        if (string.IsNullOrEmpty(m_password))
        {
            return false;
        }
        return true;
    }
    internal void SetToken(string strToken, System.DateTime expireDate)
    {
        m_token = strToken;
        m_tokenExpireDate = expireDate;
    }
    internal bool IsTokenValid()
    {
        // Expiry is inclusive: at the exact expiry instant the token already counts as invalid.
        if (System.DateTime.Now >= m_tokenExpireDate)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Uses the credentials passed in rather than the stored ones and sends them as a Basic
    /// Authorization header. The header has to be added before the coroutine starts.
    /// </summary>
    internal rmCommReqGet Logon(string struserName, string strPwd, rmCommReqDelegate cb)
    {
        string strUrl = m_strBaseApiUrl + "login";
        rmCommReqGet getReq = rmCommManager.Get().CreateUnityGetObj();
        rmEventComm eventParams = new rmEventComm(rmEventId.None, rmEventId.None, null);
        getReq.Init(strUrl, eventParams, true, cb);
        AddAuthorisationHeader(getReq, struserName, strPwd);
        getReq.StartCoroutine(getReq.DoActionUnity());
        return getReq;
    }
    public rmCommReqPost Logout(rmCommReqDelegate cb)
    {
        string strUrl = m_strBaseApiUrl + "logout.xml";
        rmCommReqPost postReq = rmCommManager.Get().CreateUnityPostObj();
        rmEventComm eventParams = new rmEventComm(rmEventId.Internal100, rmEventId.None, null);
        postReq.Init(strUrl, eventParams, true, cb);
        postReq.StartCoroutine(postReq.DoActionUnity());
        return postReq;
    }
    /// <summary>
    /// Joins name and password with a colon, as in "sam:pw1", converts the result to UTF-8 through
    /// rmUtil and returns the bytes written to the memory stream.
    /// </summary>
    byte[] GetUserNameAndPasswordUtf8Bytes(string strUserName, string strUserPwd)
    {
        byte[] byteArray = null;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            if (memoryStream != null)
            {
                using (System.IO.BinaryWriter ser = new System.IO.BinaryWriter(memoryStream))
                {
                    if (ser != null)
                    {
                        String strUserToken = strUserName + ":" + strUserPwd;
                        ser.Write(rmUtil.StringToUTF8(strUserToken));
                        byteArray = memoryStream.ToArray();
                    }
                }
            }
        }
        return byteArray;
    }
    /// <summary>
    /// Builds the header value as "Basic " followed by the encoded credential bytes. Returns false
    /// and adds nothing when req is null.
    /// </summary>
    bool AddAuthorisationHeader(rmCommReq req, string strUserName, string strUserPwd)
    {
        bool bAdded = false;
        if (null != req)
        {
            byte[] loginToken = GetUserNameAndPasswordUtf8Bytes(strUserName, strUserPwd);
            String strToken = "Basic " + rmUtil.Mime64Encode(loginToken);
            req.AddHeaderValue("Authorization", strToken);
            bAdded = true;
        }
        return bAdded;
    }
    /// <summary>
    /// Sends the stored credentials, so SetUserNameAndPwd must have been called first. With null
    /// name and password the encoded token is just ":".
    /// </summary>
    public rmCommReqGet GetHiScoreList(rmCommReqDelegate cb)
    {
        string strUrl = m_strBaseApiUrl + "contacts";
        rmCommReqGet getReq = rmCommManager.Get().CreateUnityGetObj();
        getReq.Init(strUrl, null, true, cb);
        AddAuthorisationHeader(getReq, m_username, m_password);
        getReq.StartCoroutine(getReq.DoActionUnity());
        return getReq;
    }
    /// <summary>
    /// Sends no Authorization header and no event parameters. The server gets action=rank plus the
    /// caller's JSON as request fields.
    /// </summary>
    public rmCommReqGet GetRank(string jsonData, rmCommReqDelegate cb)
    {
        string strUrl = m_strBaseApiUrl + "hiscore_new";
        rmCommReqGet getReq = rmCommManager.Get().CreateUnityGetObj();
        getReq.Init(strUrl, null, true, cb);
        getReq.AddField("action", "rank");
        getReq.AddField("data", jsonData);
        getReq.StartCoroutine(getReq.DoActionUnity());
        return getReq;
    }
    /// <summary>
    /// Targets a fixed external address outside the base URL, using the same event id as Logout.
    /// </summary>
    public rmCommReqGet TestGet(rmCommReqDelegate cb)
    {
        string strUrl = "http://google.com";
        rmCommReqGet getReq = rmCommManager.Get().CreateUnityGetObj();
        rmEventComm eventParams = new rmEventComm(rmEventId.Internal100, rmEventId.None, null);
        getReq.Init(strUrl, eventParams, true, cb);
        getReq.StartCoroutine(getReq.DoActionUnity());        
        return getReq;
    }
};
