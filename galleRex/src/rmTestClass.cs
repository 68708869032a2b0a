/*
 * Runs a login window and reacts to the server's replies. The button asks the comm manager to log
 * on or out and keeps the returned request in m_comm, and Update clears it once the request is
 * done. The reply comes back as an event in the Comms group, and ProcessEvent reads its XML into
 * fields. When login succeeds, the button turns into "logout" and a Play button appears.
 * m_strServerMessage is static, so every instance, Log and LogLn share one message, which the
 * window shows and edits.
 */
using System;
using UnityEngine;
public class rmTestClass : rmEventListener
{
  public const int WINDOW_WIDTH = 512;
  public const int WINDOW_HEIGHT = 300;
  public const int WINDOW_MARGIN = 10;
  public const int FIELD_WIDTH = 200;
  public const int FIELD_HEIGHT = 20;
  public const int FIELD_XPOS = 10;
  public const int MESSAGE_WIDTH = 450;
  public const int MESSAGE_HEIGHT = 20;
  public const int MESSAGE_XPOS = 10;
  public const int BUTTON_WIDTH = 100;
  public const int BUTTON_HEIGHT = 20;
  /// <summary>
  /// Anchors the button to the window's bottom right corner: 512 - 100 - 10 = 402 across, and 300 -
  /// 20 - 10 = 270 down.
  /// </summary>
  public const int BUTTON_XPOS = WINDOW_WIDTH - BUTTON_WIDTH - WINDOW_MARGIN;
  public const int BUTTON_YPOS = WINDOW_HEIGHT - BUTTON_HEIGHT - WINDOW_MARGIN;
  public const int BUTTON_PLAY_XPOS = WINDOW_MARGIN ;
  public const int BUTTON_PLAY_YPOS = WINDOW_HEIGHT - BUTTON_HEIGHT - WINDOW_MARGIN;

  /// <summary>
  /// Centres the window on the screen as it is when the object is made; on a 1024x768 screen it
  /// sits at 256,234.
  /// </summary>
  private Rect m_windowRect1 = new Rect((Screen.width - WINDOW_WIDTH)/ 2, (Screen.height - WINDOW_HEIGHT) /2 ,WINDOW_WIDTH, WINDOW_HEIGHT);
  public string m_strName = "";
  public string m_strPwd = "";

  public string m_strMessage = "Please enter your login details";
  public string m_strButtonLabel = "login";

  public int m_testVar = 0;

  private rmCommReq m_comm;
  private bool m_loadLevel;

  private string m_strServerCode;
  private string m_strAuthenticated;
  public static string m_strServerMessage = "Empty";

  public static void Log(string msg)
  {
      m_strServerMessage += msg;
  }

  public static void LogLn(string msg)
  {
      m_strServerMessage += msg + "\n";
  }

  public override void Awake()
  {
    base.Awake();
    // Only events whose id falls in the Comms group reach ProcessEvent.
    SetListenGroup(rmEventGroup.Comms);

    rmTable theTable = new rmTable();
    theTable.LoadCSV("events");
    theTable.PrintIt(null);
  }

  public void OnGUI()
  {
    // GUI.Window returns the rect after any drag, and storing it keeps the window where the user
    // moved it.
    m_windowRect1 = GUI.Window(1, m_windowRect1 , DoMyWindow, "Solmeren Login");
  }

  public void DoMyWindow(int windowId)
  {
    GUI.Label(new Rect(MESSAGE_XPOS, 20, MESSAGE_WIDTH, MESSAGE_HEIGHT), m_strMessage);
    m_strName = GUI.TextField(new Rect(FIELD_XPOS, 50, FIELD_WIDTH, FIELD_HEIGHT), m_strName, 25);
    m_strPwd = GUI.PasswordField(new Rect(FIELD_XPOS, 80, FIELD_WIDTH, FIELD_HEIGHT), m_strPwd, "*"[0], 25);
    // The text area both shows and edits the shared message, so typed text replaces what the
    // server sent.
    m_strServerMessage = GUI.TextArea(new Rect(10, 110, 450, 120), m_strServerMessage);
    	
    if(GUI.Button(new Rect(BUTTON_XPOS, BUTTON_YPOS, BUTTON_WIDTH, BUTTON_HEIGHT), m_strButtonLabel))
    {
    	print ( "Got a click in window " + windowId );
      
      // ProcessEvent switches the label between "login" and "logout", so the label picks the
      // request to send.
      if(m_strButtonLabel == "login")
      {
        m_comm = rmSingleton<rmCommManager>.Get().SolmerenLogonUnityMethod(m_strName, m_strPwd );
        m_strServerMessage = "Logging on..";
      }
      else
      {
        m_comm = rmSingleton<rmCommManager>.Get().SolmerenLogOutUnityMethod();
        m_strServerMessage = "Logging out..";
      }
    }

    // Play is offered only after ProcessEvent has seen a successful login, and while no request is
    // in flight.
    if(m_loadLevel && null == m_comm)
    {
      if(GUI.Button(new Rect(BUTTON_PLAY_XPOS, BUTTON_PLAY_YPOS, BUTTON_WIDTH, BUTTON_HEIGHT), "Play"))
      {
        Application.LoadLevel("BattleScene");
        m_strServerMessage = "Loading Level...";
      }
    }
  }

  public override void Update()
  {
    if(null != m_comm)
    {
      if(!m_comm.IsDone())
        return;
      // While m_comm is set, the Play button stays hidden; clearing it here shows the button
      // again.
      m_comm = null;
    }
  }

  private bool WasError(System.Xml.XmlReader reader)
  {
    bool bWasErrorResult = false;

    // The reader must already be at a code element. A code starting with "2" counts as success;
    // any other code makes it read the nested error message into the shared message.
    reader.ReadStartElement("code");
    string outcome = reader.ReadString();
    reader.ReadEndElement();

    if(outcome.StartsWith("2"))
    {
    }
    else
    {
      bWasErrorResult = true;
      reader.ReadStartElement("error");
      reader.ReadStartElement("message");
      m_strServerMessage = reader.ReadString();
      reader.ReadEndElement();
      reader.ReadEndElement();
    }
    return bWasErrorResult;
  }

  private void ProcessServerValue(string valName, string value)
  {

    // Each name is the most recently opened element, whatever its parent, so a nested message
    // element also lands here.
    if(valName == "code")
      m_strServerCode = value;
    else if(valName == "message")
      m_strServerMessage = value;
    else if(valName == "authenticated")
      m_strAuthenticated = value;
    else if(valName == "sessionid")
    {
      rmSingleton<rmCommManager>.Get().m_strSessionId = value;
    }
  }

  private void ProcessServerResponse(string strResponse)
  {
    System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(strResponse.Trim()));
    string curNode = null;
    // Cleared first, so the window shows only this reply's message, or nothing if the reply has
    // none.
    m_strServerMessage = string.Empty;
    while (reader.Read())
    {
      switch (reader.NodeType)
      {
        case System.Xml.XmlNodeType.Element:
          curNode = reader.Name;
          break;
        case System.Xml.XmlNodeType.Text:
          ProcessServerValue(curNode, reader.Value);
          break;
        case System.Xml.XmlNodeType.Attribute:
          break;
        case System.Xml.XmlNodeType.EndElement:
          break;
      }
    }
  }

  public override void ProcessEvent(rmEvent theEvent)
  {
    if(null == theEvent)
      return;

    if( rmEventId.Login == theEvent.GetId())
    {
      // Login, Logout and all other ids are cast to rmEventComm, so this listener expects only
      // comm events.
      rmEventComm theCommEvent = (rmEventComm)theEvent;
      ProcessServerResponse(theCommEvent.GetResponseData());

      // Login complete, load the level!
      if(m_strServerCode.StartsWith("2") && m_strAuthenticated == "true")
      {
        m_strButtonLabel = "logout";
        m_loadLevel = true;
        m_strServerMessage = "Success!";
      }

    }
    else if( rmEventId.Logout == theEvent.GetId())
    {
      rmEventComm theCommEvent = (rmEventComm)theEvent;
      ProcessServerResponse(theCommEvent.GetResponseData());

      // Logout complete
      if(m_strServerCode.StartsWith("2"))
      {
        m_strButtonLabel = "login";
        m_loadLevel = false;
        m_strServerMessage = "Success!";
      }      
    }
    else
    {
      rmEventComm theCommEvent = (rmEventComm)theEvent;
      // A comm error carries no reply.
      if(null != theCommEvent.GetResponseData())
        ProcessServerResponse(theCommEvent.GetResponseData());
    }
  }
}
