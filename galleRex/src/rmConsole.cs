using UnityEngine;

/// <summary>
/// A debug console window along the bottom of the screen, reached through one static instance.
/// </summary>
public class rmConsole : MonoBehaviour
{
	public const int WINDOW_HEIGHT = 100;
	public const int WINDOW_MARGIN = 10;

	static rmConsole m_instance;

	string	m_strConsoleMessage = "";
	/// <summary>
	/// Screen size is read when the object is built, so later resolution changes do not resize the
	/// window.
	/// </summary>
	Rect	m_windowRect1 = new Rect(0, Screen.height - WINDOW_HEIGHT, Screen.width, WINDOW_HEIGHT);
	Vector2 m_scrollPosition = new Vector2(0, 0);
	int		MESSAGE_WIDTH = Screen.width - (WINDOW_MARGIN * 2);
	int		WINDOW_ID = 999;

	// ---------------------------
	public void OnGUI()
	{
		GUI.depth = 1;

		m_windowRect1 = GUI.Window(WINDOW_ID , m_windowRect1,
				DoConsoleWindow,   "Console" );
	}

	public void DoConsoleWindow(int windowId)
	{
		m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, GUILayout.MaxHeight(WINDOW_HEIGHT), GUILayout.ExpandHeight(false));
		
		GUILayout.Label(m_strConsoleMessage, GUILayout.ExpandHeight(true));		
		GUILayout.EndScrollView();
	}

	// ---------------------------
	// AWAKE
	// This function is called when the script instance is being loaded.
	public void Awake () {

		m_instance = this;
		// The console starts hidden; something else must activate its object before it draws.
		this.gameObject.SetActive(false);

	}	// end of AWAKE()

	// ---------------------------
	// CLEAR
	public void Clear () {
		m_strConsoleMessage = string.Empty;
	}

	// ---------------------------
	// PRINT
	public void Print (string str) {

		// This is the total string to be printed
		// This may be beyond what can be printed 

		if (m_strConsoleMessage.Length > 4096)
		{ // magic number :)
			m_strConsoleMessage = "";
		}

		m_strConsoleMessage += str;
		// Moves the scroll down so newer text comes into view.
		m_scrollPosition.y += 20;

	}	// end of PRINT

	public static rmConsole Get()
	{
		return m_instance;
	}
	// some convienance functions
	// --------------------------
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Log(string msg) {
		if (Get())
			Get().Print(msg);
	}
	[System.Diagnostics.Conditional("DEBUG")]
	public static void LogLn(string msg) {
		if (Get())
			Get().Print(msg+'\n');
	}

}
