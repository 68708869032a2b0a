/*
 * Unity component that owns the game's manager singletons: Awake records the instance and creates
 * then starts each system, Update ticks several of them each frame, and OnDestroy shuts them down
 * and destroys them in reverse order. Start adds a debug console and, in the web player, reads
 * comms URLs from the page query text. It also pauses by snapshotting active event listeners and
 * slowing time, relays mouse-over changes as events, and collects system messages shown in a GUI
 * window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a common platform for the game manager and ensures platform compatibility
/// </summary>
public class rmGameManagerBase: MonoBehaviour {
	/// <summary>
	/// Set in Awake; lets the static SysMessage reach the live manager and stays null until then.
	/// </summary>
	private static rmGameManagerBase m_instance = null;

	/// <summary>
	/// contains the version of the Engine - to check if it matches the game
	/// </summary>
	public static string m_version = "2013.09.0013 Gold";

	/// <summary>
	/// Each value is a single bit, so members can be OR-combined and cast to a LayerMask for
	/// raycasts, as the rmAiState terrain helpers do.
	/// </summary>
	public enum rmMasks : int
	{
		Default = 1,
		TransparentFx = 2,
		IgnoreRayCast = 4,
		Water = 16,
		Player = 256,
		IgnorePlayer = 512,
		Terrain = 1024,
		Owl = 2048,
		Weapon = 4096,
		WorldObjectSolid = 268435456,
	}

	/// <summary>
	/// controls when the cursor should be locked
	/// </summary>
	protected bool m_cursorIsLocked;

	/// <summary>
	/// pause menu background texture
	/// </summary>
	protected Texture2D m_texPauseBg;

	/// <summary>
	/// keeps track of which position the player is on in the cheat string
	/// </summary>
	protected int m_cheatIdx;

	/// <summary>
	/// contains the string of characters used to unlock cheats
	/// </summary>
		protected char[] m_cheatPwd = { 'p', 'l', 'a', 'c', 'e', 'h', 'o', 'l', 'd', 'e', 'r' };

	public GameObject[] m_dynamicObjPrefabList = new GameObject[10];
	public Texture2D[] m_dynamicTextureList = new Texture2D[ 10 ];
	public Texture2D m_fadeTexture;

	public GUISkin m_skin			= null;
	public AudioClip m_musicPauseScreen;
	public AudioClip m_soundButtonClick;

	protected GameObject m_currMouseOverTarget;
	private List<string> m_sysMessageList;
	private List<GameObject> m_pauseList;
	private bool m_initialised;
	private rmConsole m_debugConsole;

	/// <summary>
	/// Only a change of target fires events: the old target gets mouse-off before the new one gets
	/// mouse-over, and passing null just ends the current hover. Events carry instance IDs, not the
	/// objects.
	/// </summary>
	public virtual void SetMouseOverObj( GameObject obj )
	{
		if (obj != m_currMouseOverTarget)
		{
			// lost mouse over
			if (null != m_currMouseOverTarget)
				rmSingleton<rmEventManager>.Get().CreateEvent( new rmEventMouseOff( m_currMouseOverTarget.GetInstanceID() ) );

			// gained mouse over
			m_currMouseOverTarget = obj;
			if (null != m_currMouseOverTarget)
				rmSingleton<rmEventManager>.Get().CreateEvent( new rmEventMouseOver(m_currMouseOverTarget.GetInstanceID() ) );
		}
	}

	public GameObject GetMouseOverTarget()
	{
		return m_currMouseOverTarget;
	}

	/// <summary>
	/// called when instancing
	/// </summary>
	protected virtual void CreateSystems()
	{
		// Creation must come before StartupSystems, which reaches each system through Get().
		rmResourceManager.Create();
		rmSingleton<rmDbase>.Create();
		rmSingleton<rmEventManager>.Create();
		rmSingleton<rmCommManager>.Create();
		rmSingleton<rmSaveGameManager>.Create();
		rmSingleton<rmStateManager>.Create();
		rmScreenEffectManager.Create();
		rmSingleton<rmStoryManager>.Create();
		rmSingleton<rmQuestManager>.Create();
		rmSingleton<rmSoundManager>.Create();
	}

	/// <summary>
	/// called when removing
	/// </summary>
	protected virtual void DestroySystems()
	{
		// Mirrors CreateSystems in reverse order.
		rmSingleton<rmSoundManager>.Destroy();
		rmSingleton<rmQuestManager>.Destroy();
		rmSingleton<rmStoryManager>.Destroy();
		rmScreenEffectManager.Destroy();
		rmSingleton<rmStateManager>.Destroy();
		rmSingleton<rmSaveGameManager>.Destroy();
		rmSingleton<rmCommManager>.Destroy();
		rmSingleton<rmEventManager>.Destroy();
		rmSingleton<rmDbase>.Destroy();
		rmResourceManager.Destroy();
	}

	/// <summary>
	/// called when instatiated (i.e. Awake() )
	/// </summary>
	protected virtual void StartupSystems()
	{
		rmResourceManager.Get().Startup( null );
		rmSingleton<rmDbase>.Get().Startup();
		rmSingleton<rmEventManager>.Get().Startup();
		rmSingleton<rmCommManager>.Get().Startup();
		rmSingleton<rmSaveGameManager>.Get().Startup();
		rmSingleton<rmStateManager>.Get().Startup();
		// The screen effect manager is started with the inspector's fade texture, so m_fadeTexture
		// must be assigned before Awake runs.
		rmScreenEffectManager.Get().Startup( m_fadeTexture );
		rmSingleton<rmStoryManager>.Get().Startup();
		rmSingleton<rmQuestManager>.Get().Startup();
		rmSingleton<rmSoundManager>.Get().Startup();
	}

	/// <summary>
	/// called when destroyed
	/// </summary>
	protected virtual void ShutdownSystems()
	{
		// Mirrors StartupSystems in reverse order.
		rmSingleton<rmSoundManager>.Get().Shutdown();
		rmSingleton<rmQuestManager>.Get().Shutdown();
		rmSingleton<rmStoryManager>.Get().Shutdown();
		rmScreenEffectManager.Get().Shutdown();
		rmSingleton<rmStateManager>.Get().Shutdown();
		rmSingleton<rmSaveGameManager>.Get().Shutdown();
		rmSingleton<rmCommManager>.Get().Shutdown();
		rmSingleton<rmEventManager>.Get().Shutdown();
		rmSingleton<rmDbase>.Get().Shutdown();
		rmResourceManager.Get().Shutdown();
	}

	/// <summary>
	/// Handles one key=value pair; the key matches case-insensitively and only two keys are known,
	/// so URLBASE=A sets the base URL to A. A value containing '=' splits into more than two parts
	/// and the pair is ignored, as is any unknown key.
	/// </summary>
	private void ProcessUrlParam( string param )
	{
		if (param != null)
		{
			char[] delimiterChars = { '=' };
			string[] args = param.Split( delimiterChars, System.StringSplitOptions.RemoveEmptyEntries );
			if (args.Length == 2)
			{
				string strParam = args[ 0 ];
				string strData  = args[ 1 ];
				if (strParam.ToLower().Equals( "urlbase" ))
				{
					if (!string.IsNullOrEmpty( strData ))
					{
						rmSingleton<rmCommManager>.Get().SetBaseUrl( strData );
					}
				}
				else if (strParam.ToLower().Equals( "urlnewaccount" ))
				{
					if (!string.IsNullOrEmpty( strData ))
					{
						rmSingleton<rmCommManager>.Get().SetNewAccountUrl( strData );
					}
				}
			}
		}
	}

	/// <summary>
	/// Pairs are separated by ';' and empty pieces are skipped, so urlbase=A;;urlnewaccount=B
	/// yields two pairs.
	/// </summary>
	private void ProcessUrlParams( string strParam )
	{
		if (strParam != null)
		{
			char[] delimiterChars = { ';' };
			string[] args = strParam.Split( delimiterChars, System.StringSplitOptions.RemoveEmptyEntries );
			foreach (string param in args)
			{
				ProcessUrlParam( param );
			}
		}
	}

	/// <summary>
	/// Only the text between the first and second '?' is read as parameters; with no '?' nothing is
	/// processed.
	/// </summary>
	private void ProcessBaseUrl( string strData )
	{
		char[] delimiterChars = { '?' };
		string[] args = strData.Split( delimiterChars, System.StringSplitOptions.RemoveEmptyEntries );
		if (args.Length > 1)
		{
			string strParams = args[ 1 ];
			ProcessUrlParams( strParams );
		}
	}

	protected void InitCommsUrl()
	{
		// Only the web player reads parameters, taken from Application.srcValue.
		if (Application.isWebPlayer)
		{
			ProcessBaseUrl( Application.srcValue );
		}
	}

	/// <summary>
	/// Runs before Start, so every system exists and is started before InitCommsUrl hands URLs to
	/// the comms manager.
	/// </summary>
	public virtual void Awake()
	{
		m_instance = this;
		CreateSystems();
		StartupSystems();
	}

	public virtual void Start()
	{
		m_debugConsole	= new GameObject().AddComponent<rmConsole>();
		// Marks that Dispose has work to do; if the object goes away before Start has run, Dispose
		// skips shutdown.
		m_initialised = true;
		InitCommsUrl();
	}

	public void RegisterPrefabs()
	{
		rmResourceManager.Get().RegisterPrefabs( m_dynamicObjPrefabList );
		rmResourceManager.Get().RegisterTextures( m_dynamicTextureList );
	}

	void OnStartLevel()
	{
	}

	void OnExitLevel()
	{
	}

	void OnDestroy()
	{
		Dispose();
	}

	public void Dispose()
	{
		// Guarded by m_initialised so a second call, such as OnDestroy after an explicit Dispose,
		// does nothing.
		if (m_initialised)
		{
			// The console's own GameObject goes too; it may already be gone when the scene unloads.
			if (m_debugConsole)
				Destroy( m_debugConsole.gameObject );
			m_debugConsole = null;

			ShutdownSystems();
			DestroySystems();
			rmUi.SetFont( null );
			rmUi.InitSounds( null, null );
			m_initialised = false;
		}
	}

	/// <summary>
	/// pause/unpause time and all AI
	/// </summary>
	/// <param name="pause"></param>
	public void SetPauseAll( bool pause )
	{
		rmInputManager.ResetInputAxes();
		if (null == m_pauseList)
		{
			m_pauseList = new List<GameObject>();
		}
		if (pause)
		{
			// save currently active state for unpausing later as some ignore pausing and we want to leave them as they are.
			if (m_pauseList.Count == 0)
			{
				GameObject[] list = (GameObject[])GameObject.FindObjectsOfType( typeof( GameObject ) );
				foreach (GameObject go in list)
				{
					if (go != null)
					{
						rmEventListener comp = go.GetComponent<rmEventListener>();
						// Only active objects with an enabled rmEventListener get DidPause(true)
						// and are remembered; others keep their own state and are not sent the
						// resume either.
						if (null!=comp && go.activeSelf && comp.enabled)
						{
							m_pauseList.Add( go );
							go.SendMessage( "DidPause", true, SendMessageOptions.DontRequireReceiver );
						}
					}
				}
			}
			// Time is slowed to one thousandth instead of stopped.
			Time.timeScale = 0.001f;
		}
		else
		{
			// Resumes only the snapshot; entries destroyed meanwhile compare equal to null and are
			// skipped.
			foreach (GameObject go in m_pauseList)
			{
				if (go != null)
				{
					go.SendMessage( "DidPause", false, SendMessageOptions.DontRequireReceiver );
				}
			}
			m_pauseList.Clear();
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Unlocking the cursor pauses the game and locking resumes it; in the web player the page
	/// script is told the new lock state.
	/// </summary>
	protected virtual void DoUnlockCursor()
	{
		m_cursorIsLocked = false;
		Screen.lockCursor = m_cursorIsLocked;
		SetPauseAll( true );
		if (Application.isWebPlayer)
		{
			Application.ExternalCall( "unityutil_setMouseLockedState", Screen.lockCursor );
		}
	}

	protected virtual void DoLockCursor()
	{
		m_cursorIsLocked = true;
		Screen.lockCursor = m_cursorIsLocked;
		SetPauseAll( false );
		if (Application.isWebPlayer)
		{
			Application.ExternalCall( "unityutil_setMouseLockedState", Screen.lockCursor );
		}
	}
	private string sysText = "";
	/// <summary>
	/// Works like an assertion: the message is kept only when val is false, and dropped if Awake
	/// has not yet set m_instance.
	/// </summary>
	public static void SysMessage( bool val, string msg )
	{
		if (false == val && null != m_instance)
		{
			m_instance.AddSysMessage( msg );
		}
	}

	public void AddSysMessage( string message )
	{
		if (null == m_sysMessageList)
		{
			m_sysMessageList = new List<string>();
		}
		if (null != m_sysMessageList)
		{
			// Each entry is prefixed with Time.time and a space, e.g. 12.5 followed by the text.
			m_sysMessageList.Add( Time.time + " " + message );
		}
	}
	static float WIN_WIDTH = 320;
	static float WIN_HEIGHT = 200;
	/// <summary>
	/// Moves pending messages into sysText, prepending each so the newest is on top: pending a then
	/// b over old text gives b, a, then the old lines.
	/// </summary>
	public void DoSysMessageWindow( int windowId )
	{
		if (m_sysMessageList.Count > 0)
		{
			foreach (string m in m_sysMessageList)
			{
				sysText =  m + "\n" + sysText;
			}
			m_sysMessageList.Clear();
		}
		GUI.TextArea( new Rect( 10, 10, WIN_WIDTH - 20, WIN_HEIGHT - 20 ), sysText );
	}


	protected void RenderSysMessages()
	{
		if (null != m_sysMessageList)
		{
			// The window appears only after the first message creates the list; it sits 50 pixels
			// from the right edge and from the top, with window id 21.
			GUI.Window( 21, new Rect( rmUi.GetScreenWidth() - WIN_WIDTH - 50, 50, WIN_WIDTH, WIN_HEIGHT ), DoSysMessageWindow, "Sys Message" );
		}
	}

	public virtual void Update()
	{
		rmSingleton<rmEventManager>.Get().Update();
		rmSingleton<rmStateManager>.Get().Update();
		rmSingleton<rmSaveGameManager>.Get().Update();
		rmSingleton<rmCommManager>.Get().Update();
		rmSingleton<rmQuestManager>.Get().Update();
		rmSingleton<rmSoundManager>.Get().Update();

		// Escape quits the application whatever else is going on.
		if (Input.GetKeyDown( KeyCode.Escape ))
		{
			Application.Quit();
		}
	}

}
