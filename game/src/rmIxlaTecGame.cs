/*
 * Serves as the game's controller MonoBehaviour. Awake starts the manager singletons, builds the
 * fonts, the fader and the LED board fonts, then loads saved progress from PlayerPrefs. Each
 * Update ticks the fader, events, rain, the current state and the managers, and swaps states only
 * once a fade has finished. States change either through SetNextState, which fades between them,
 * or through PushState and PopState, which keep suspended states on a stack without fading.
 * Credits, level count and stats are saved to PlayerPrefs, and high-score records are sent as
 * hand-built, encrypted JSON rank requests through the comm object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class rmIxlaTecGame : rmIxlaTecGameBase
{
	private const float		rmAPP_FADE_TIME		= 0.5f;

	/// <summary>
	/// Speed multipliers per difficulty: easy runs at 85% and hard at 115% of normal speed.
	/// </summary>
	public const float		DIFFICULTY_SPEED_EASY	= 0.85f;
	public const float		DIFFICULTY_SPEED_NORMAL	= 1.0f;
	public const float		DIFFICULTY_SPEED_HARD	= 1.15f;

	public		bool		m_tryKeepAspect	= true;			// Scale up to fit screen?
	public		float		m_fadeAlpha		= 0.9f;

	// PlayerPref strings
	#region Player Prefs Strings
	private		const		string			STR_VERSION							= "Version";
	private		const		string			STR_ROUNDS_COMPLETED				= "RoundsCompleted";
	private		const		string			STR_LAST_ROUND						= "LastRound";
	private		const		string			STR_HI_SCORE						= "HiScore";
	private		const		string			STR_HI_SCORE_HIT					= "HiScore_Hit";
	private		const		string			STR_HI_SCORE_ACC					= "HiScore_Acc";
	private		const		string			STR_HI_SCORE_DIFFICULTY				= "HiScore_Dff";
	private		const		string			STR_ARCADE_HI_SCORE_TIME			= "ArcadeHiScoreTime";
	private		const		string			STR_ARCADE_HI_SCORE_HIT				= "ArcadeHiScoreHit";
	private		const		string			STR_ARCADE_HI_SCORE_ACC				= "ArcadeHiScoreAcc";
	private		const		string			STR_ARCADE_HI_SCORE_DIFFICULTY		= "ArcadeHiScoreDff";
	private		const		string			STR_ATTEMPTS						= "Attempts";
	private		const		string			STR_LAST_LEVEL_PLAYED				= "LastLevelPlayed";
	private		const		string			STR_CONTINUES						= "Continues";
	private		const		string			STR_FULL_VERSION					= "FullVersion";
	private		const		string			STR_UNLOCKS							= "Unlocks";
	private		const		string			STR_LVL_COUNT						= "Count";
	private		const		string			STR_CREDITS							= "CRD";
	private		const		string			STR_DIFFICULTY						= "Difficulty";
	private		const		string			STR_SPEED_MOD						= "speed";
	private		const		string			STR_ARCADE_COUNT					= "ArcadeCount";
	private		const		string			STR_SAVE_DATA						= "savedata";
	#endregion


	// Instance
	private	static			rmIxlaTecGame	m_instance;
	
	// Gui skin for all states
	public	GUISkin			m_guiSkin;

	// Screen fader
	public	Texture2D		m_fadeTexture		= null;

	// Textures
	public	Texture2D		m_titleTexture		= null;
	public	Texture2D		m_logoSmallTexture	= null;
	public	Texture2D		m_texLoadCircle		= null;

	// Shaders
	public	Shader			m_shaderColourLine	= null;

	// 3D Ui elements
	public	GameObject		m_panel				= null;
	public	rmUiLedMainBoard	m_ledMainBoard	= null;
	public	rmUiLedDisplay	m_ledScoreBoard		= null;
	public	rmUiLedDisplay	m_ledInputBoard		= null;
	public	rmUiLedProgession m_ledProgBoard	= null;
	public	rmUiLedProgession m_ledIrqTimeBoard = null;
	public	rmUiLedDisplay	m_ledMeterBoard		= null;
	public	rmUiLedConsole	m_ledConsoleBoard	= null;
	public	rmUiLedCredits	m_ledCreditBoard	= null;
	public	rmUiLedCredits	m_ledTableBoard		= null;
	public	rmUiLedDisplay	m_ledMenu			= null;

	// State mod and changes
	private	Stack<rmIxlaTecState>	m_stateStack= null;
	/// <summary>
	/// These two differ only while a fading change is pending, and Update compares them to decide
	/// whether to swap.
	/// </summary>
	private	rmIxlaTecState			m_currState	= null;
	private	rmIxlaTecState			m_nextState	= null;

	// Fading object
	private	rmScreenFader		m_fader			= null;
	private	rmDigitalRain		m_rain			= null;

	// Update tracker
	private	int					m_frmCount		= 0;
	/// <summary>
	/// The frame counter and the elapsed time form a one-second window for the fps sample taken in
	/// Update.
	/// </summary>
	private	float				m_totalTime		= 0.0f;

	// Level
	private	int					m_lvlCount		= 0;
	/// <summary>
	/// Only created on Android, so Smacker and the per-GUI call do nothing on other platforms.
	/// </summary>
	private	rmAndroidCheckLvl	m_lvlCheck		= null;

	// Comms
	private	rmIxlaTecComm	m_comm			= null;

	/// <summary>
	/// Starting credit count, kept when no saved value exists; a full-version owner passes
	/// HasCredits without any credits.
	/// </summary>
	private int					m_creditCount	= 3;
	private	int					m_creditsToAward=5;
	
	// Music & sound
	public	AudioClip			[]m_music;				// Available songs
	public	AudioClip			m_menuMusic;
	public	AudioClip			m_trainingMusic;
	public	AudioClip			m_soundSpeachBinary;
	public	AudioClip			m_soundSpeachDecimal;
	public	AudioClip			m_soundSpeachHexedecimal;
	public	AudioClip			m_soundSpeachAscii;
	public	AudioClip			m_soundSpeachRound;
	public	AudioClip			m_soundSpeachZero;
	public	AudioClip			m_soundSpeachOne;
	public	AudioClip			m_soundEnterOne;
	public	AudioClip			m_soundEnterZero;
	public	AudioClip			m_soundMovSuccess;
	public	AudioClip			m_soundMovFail;
	public	AudioClip			m_soundIrq;
	public	AudioClip			m_soundBitFail;
	public	AudioClip			m_soundRage;
	public	AudioClip			m_soundCountUp;
	public	AudioClip			m_soundGameOver;
	public	AudioClip			m_soundIrqCollected;
	public	AudioClip			m_soundIrqEmptyShot;
	public	AudioClip			m_soundRageLoop;
	public	AudioClip			m_soundThump;

	// Fonts
	public	rmSpriteAnim		m_fontTiny;
	public	rmSpriteAnim		m_fontSmall;
	public	rmSpriteAnim		m_fontLarge;
	public	rmSpriteAnim		m_fontBig;
	public	rmSpriteAnim		m_fontSix;

	// Screens
	public	GameObject			m_displays;				// Set active to enter game
	public	GameObject			m_displaysMenu;			// Set active to enter game
	public	GameObject			m_displaysCredit;		// Set active to enter game
	public	GameObject			m_displaysTable;		// Set active to enter game

	// Powerup object
	public	GameObject			m_powerUp;
	public	int					m_fullVersion;
	public	GameObject			[]m_powerUpNodes;
	public	GameObject			m_powerUpNodeRoot;
	public	GameObject			m_powerUpBusFlush;
	public	GameObject			m_powerUpRamFlush;
	public	GameObject			m_powerUpDataSlow;
	public  GameObject			m_powerUpAutoFire;
	public	bool				m_demoModeOn;

	// SloMo
	private	float				m_sloMoLvlTime		= 1.0f;


	// Calc fps
	private	int					fps				= 0;
	
	private	string				m_strCurrentSong= null;

	// Timer
	protected	bool			m_showTimer		= false;
	private		string			m_strTimerText	= "";
	/// <summary>
	/// Seconds left before a delayed ShowTimer makes the wheel visible; Update counts it down.
	/// </summary>
	private		float			m_timerStartDelay=0;

	private float m_rotAngleWork;
	/// <summary>
	/// m_rotAngleWork accumulates fractional steps for the timer wheel, and m_rotAngle is the drawn
	/// angle, moved in 30-degree steps.
	/// </summary>
	private float m_rotAngle;

	#region Accessors


	/// <summary>
	/// Returns null until Awake has run.
	/// </summary>
	static public rmIxlaTecGame Get()
	{
		return m_instance;
	}
	
	// Mono calls this on startup
	public void Awake()
	{
		// Managers are created before the instance is published and before anything below uses
		// resources or the line renderer.
		StartSystems();
		m_instance = this;
		
		// Setup gui
		rmUi.SetNative( 640.0f, 960.0f, rmUi.ScreenMajorDimension.D_WIDTH );

		if( Application.platform == RuntimePlatform.Android )
		{
			m_lvlCheck = new rmAndroidCheckLvl( this );
			m_lvlCheck.Init();
			m_lvlCount	= 1;
			// The first DoSloMo countdown on Android is 10 to 90 seconds; later ones are 300 to
			// 600.
			m_sloMoLvlTime = rmUtil.RandRange( 10.0f, 90.0f );
		}
		else
		{
			m_lvlCount	= 0;
		}
		
		m_stateStack = new Stack<rmIxlaTecState>();
		
		// Create sreen fade
		if( null != (m_fader = rmScreenFader.CreateInstance( m_fadeTexture )) )
		{
			m_fader.transform.parent = this.transform;

			// Init to be transparent
			m_fader.Init( m_fadeTexture, 0.0f, 0.0f, 0.0f, 10 );
			// The fader starts fully transparent so the scene is not covered before the first
			// state change.
			m_fader.FadeDown( 0.0f, 0.0f );
			m_fader.SetDepth(5);
		}
		
		// Setup gui & misc
		rmUi.KeepAspect( m_tryKeepAspect );
		rmUi.CalcScreenScales();

		// Create rm line renderer interface
		rmSingleton<rmLineRenderer>.Create();
		rmSingleton<rmLineRenderer>.Get().Init( m_shaderColourLine, true );

		rmUi.SetFont( new rmSpriteAnim( "xirod_18_bold" ) );
		m_fontTiny = new rmSpriteAnim( "FontTiny" );
		m_fontTiny.LoadRawFrameData();
		m_fontSmall = new rmSpriteAnim( "FontSmall" );
		m_fontSmall.LoadRawFrameData();

		m_fontBig = new rmSpriteAnim( "xirod_8_bold" );
		m_fontBig.LoadRawFrameData();

		m_fontLarge = new rmSpriteAnim( "xirod_18_bold" );
		m_fontLarge.LoadRawFrameData();

		m_fontSix = new rmSpriteAnim( "xirod_6" );
		m_fontSix.LoadRawFrameData();


		// Disable UI until it's time to show
		m_displays.SetActive( false );

		// Set fonts
		m_ledMainBoard.SetFont( m_fontSmall );
		m_ledInputBoard.SetFont( m_fontSmall );

		m_ledScoreBoard.SetFont( m_fontTiny );
		m_ledConsoleBoard.SetFont( m_fontTiny );
		m_ledCreditBoard.SetFont( m_fontTiny );

		// Loaded last, so saved values override the platform default for m_lvlCount set above and
		// the initial credit count.
		LoadSaveGame();
	}

	public bool HasFullVersion()
	{
		if( m_fullVersion <= 0 )
		{
			return false;
		}
		return true;
	}

	public bool HasCredits()
	{
		// Passes when the full version is owned or at least one credit remains; for example,
		// m_fullVersion 0 with 0 credits fails.
		if( !HasFullVersion() && GetCredits() <= 0 )
		{
			return false;
		}
		return true;
	}

	public int GetCredits()
	{
		return m_creditCount;
	}

	public void AwardCredits()
	{
		// Always grants exactly five and saves through IncCredits before the current state is
		// notified.
		m_creditsToAward = 5;
		IncCredits( m_creditsToAward );
		if( null != m_currState )
		{
			m_currState.OnCreditsAwarded();
		}
	}

	static		public		bool	s_quit	= false;

	#endregion

	#region MonoMethods

	private void StartSystems()
	{
		// Managers start in this order, and ShutdownSystems tears them down in reverse.
		rmResourceManager.Create();
		rmResourceManager.Get().Startup("");

		rmSingleton<rmEventManager>.Create();
		rmSingleton<rmEventManager>.Get().Startup();

		rmSingleton<rmSoundManager>.Create();
		rmSingleton<rmSoundManager>.Get().Startup();

		rmSingleton<rmDigiLineManager>.Create();
		rmSingleton<rmDigiLineManager>.Get().Startup();

		rmSingleton<rmCommManager>.Create();
		rmSingleton<rmCommManager>.Get().Startup();

		rmSingleton<rmIxlaTecDbase>.Create();
		rmSingleton<rmIxlaTecDbase>.Get().Startup();
		m_comm = new rmIxlaTecComm();

		rmIxlaTecGameStats.Startup();
	}

	private void ShutdownSystems()
	{
		// Shutdwon objects
		rmSingleton<rmIxlaTecDbase>.Get().Shutdown();
		rmSingleton<rmIxlaTecDbase>.Destroy();
		m_comm = null;

		rmSingleton<rmCommManager>.Get().Shutdown();
		rmSingleton<rmCommManager>.Destroy();

		rmSingleton<rmDigiLineManager>.Get().Shutdown();
		rmSingleton<rmDigiLineManager>.Destroy();

		rmSingleton<rmSoundManager>.Get().Shutdown();
		rmSingleton<rmSoundManager>.Destroy();

		rmSingleton<rmEventManager>.Get().Shutdown();
		rmSingleton<rmEventManager>.Destroy();

		rmResourceManager.Get().Shutdown();
		rmResourceManager.Destroy();
	}

	public void Start()
	{
	}

	public void OnApplicationPause( bool paused )
	{
		if( paused )
		{
			if( null != m_currState )
			{
				m_currState.OnAplicationPaused();
			}

			Debug.Log( "Pauseing######################################################" );
		}
	}

	public void OnEnable()
	{
		SetQuit( false );
		// Queues the main menu; the swap happens in Update once the fade down that this call
		// starts has finished.
		SetNextState( new rmIxlaTecStateMainMenu() );
	}

	public void IncCredits( int val )
	{
		// Negative values spend credits; the total is clamped at zero and written to PlayerPrefs
		// on every change.
		m_creditCount += val;
		if( m_creditCount < 0 )
		{
			m_creditCount = 0;
		}
		
		SaveGame();
	}

	static public void SetQuit( bool val )
	{
		s_quit = val;
	}

	static public bool GetQuit()
	{
		return s_quit;
	}

	static public void PlayNot()
	{
		Application.Quit();
	}

	public rmIxlaTecComm GetCommManager()
	{
		return m_comm;
	}
	
	public void FadeUp()
	{
		if( null != m_fader )
		{
			m_fader.FadeUp( rmAPP_FADE_TIME );
		}
	}
	
	public void FadeDown()
	{
		if( null != m_fader )
		{
			m_fader.FadeDown( rmAPP_FADE_TIME );
		}
	}

	public void FadeDownTo( float dstFade )
	{
		if( null != m_fader )
		{
			m_fader.FadeDown( rmAPP_FADE_TIME, dstFade );
		}
	}

	public bool IsFading()
	{
		if( null != m_fader && m_fader.IsFading() )
		{
			return true;
		}
		
		return false;
	}

	public float GetFadeDest()
	{
		if( null != m_fader )
		{
			return m_fader.GetFadeDest();
		}
		
		// Without a fader the destination reads as 0.
		return 0.0f;
	}

	public void DrawGrid( float sx, float sy, float numGridx,float numGridy, float gridSizeX, float gridSizeY )
	{
		rmLineRenderer lines = rmSingleton<rmLineRenderer>.Get();

		if (lines != null) {
			// The multiply halves alpha as well as RGB, giving (0.5, 0.25, 0, 0.5).
			var color = new Color (1.0f, 0.5f, 0.0f, 1.0f) * 0.5f;
			var z = 0.0f;
			float xp;
			// numGridx + 1 vertical lines close the last cell; for example, numGridx 2 and
			// gridSizeX 10 from sx 0 put lines at x 0, 10 and 20. Rows run downward from sy.
			for (xp = 0.0f; xp < numGridx + 1; xp++) {
				var x = sx + xp * gridSizeX;
				var top = new Vector3 (x, sy, z);
				var bottom = new Vector3 (x, sy - numGridy * gridSizeY, z);
					
				lines.AddLine (top, bottom, color);
			}
				
			for (xp = 0.0f; xp < numGridy + 1; xp++) {
				var y = sy - xp * gridSizeY;
				var left = new Vector3 (sx, y, z);
				var right = new Vector3 (sx + numGridx * gridSizeX, y, z);
					
				lines.AddLine (left, right, color);
			}
		}
	}

	public void StartRain( float minSpeed, float maxSpeed, float spawnTime = 999999.0f )
	{
		if( null == m_rain )
		{
			// Created on first use and then reused, so later calls only restart it with new speeds
			// and spawn time.
			m_rain = new rmDigitalRain( 50, 80, 100, 1.0f, 1.0f, 0.0f, false, 40.0f, -40.0f );
		}
		m_rain.Start( minSpeed, maxSpeed, spawnTime );
	}

	public void StopRain( float secondsToWaitBeforeStop = 0.0f )
	{
		if( null != m_rain )
		{
			m_rain.Stop( secondsToWaitBeforeStop );
		}
	}

	public void ConsoleClear()
	{
		if( null != m_ledConsoleBoard )
		{
			m_ledConsoleBoard.Clear();
		}
	}

	public void Console( string str )
	{
		if( null == str )
		{
			return;
		}

		if( null != m_ledConsoleBoard )
		{
			m_ledConsoleBoard.AddString( str );
		}
	}

	public void Update()
	{
		m_frmCount++;
		
		// Compute fps
		m_totalTime += Time.deltaTime;
		// Once at least a second has passed, the frame count becomes the fps sample; for example,
		// 60 frames over 1.0 s gives 60, then the window restarts.
		if( m_totalTime >= 1.0f )
		{
			fps = m_frmCount;
			m_frmCount = 0;
			m_totalTime = 0.0f;
		}

		// Update fading
		if( null != m_fader )
		{
			m_fader.Update();
		}

		rmSingleton<rmEventManager>.Get().Update();
		
		// Update line drawing and clear line list
		rmSingleton<rmLineRenderer>.Get().FreeAll();

		if( null != m_rain )
		{
			m_rain.Update( Time.deltaTime );
		}

		// State changes
		if( IsStateChange() )
		{
			// A pending state waits for any fade, including the fade down started by SetNextState,
			// to finish, and the current state is not updated meanwhile.
			if( !IsFading() )
			{
				DoStateChange();
			}		
		}
		else
		{
			if( null != m_currState )
			{
				m_currState.Update();
			}
		}
		
		rmSingleton<rmLineRenderer>.Get().Update();
		rmSingleton<rmSoundManager>.Get().Update();
		rmSingleton<rmDigiLineManager>.Get().Update();
		rmSingleton<rmCommManager>.Get().Update();

		// While a change is pending, Back would reach the state being left, so it is not passed on.
		if( Input.GetKeyDown( KeyCode.Escape ) && !IsStateChange() )
		{
			if( null != m_currState )
			{
				m_currState.OnEscape();
			}
			else
			{
				// With no state at all, Back quits the application.
				Debug.Log( "KEY CODE BACK" );
				Application.Quit();
			}
		}

	    // update timer wheel if needed
	    if( m_timerStartDelay > 0 ) {
	        m_timerStartDelay -= Time.deltaTime;
	        if( m_timerStartDelay <= 0 ) {
	            m_showTimer = true;
	        }
	    }

		DoSloMo();
	}

	public void SetLevel( bool toZero )
	{
		if( toZero )
		{
			m_lvlCount = 0;
		}
		else
		{
			m_lvlCount++;
		}
	}

	// Should be called in update
	private void DoSloMo()
	{
		// Runs only while m_lvlCount is non-zero; each time the countdown expires it calls
		// Smacker, advances the counter and picks a new delay of 300 to 600 seconds.
		if( 0 != m_lvlCount )
		{
			// Countdown to count increase and slomo of game
			m_sloMoLvlTime -= Time.deltaTime;
			if( m_sloMoLvlTime < 0.0f )
			{
				Smacker();
				
				m_lvlCount++;
				m_sloMoLvlTime = rmUtil.RandRange( 300.0f, 600.0f );
			}
		}
	}

	public void SetNextState(rmIxlaTecState state, bool fadeBetweenStates = true)
	{
		// Fade out
		m_nextState = state;
		
		// Without a fade the swap happens on the next Update, unless a fade that is already
		// running delays it.
		if( fadeBetweenStates )
		{
			FadeDown();
		}
	}

	private bool IsStateChange()
	{
		// Reference comparison; PushState and PopState set both fields to the same state, so no
		// swap or fade follows them.
		if( m_nextState == m_currState )
		{
			return false;
		}
		
		return true;
	}

	private void DoStateChange()
	{
		// Don't do close on first enter
		if( null != m_currState )
		{
			m_currState.OnOutFocus();
			m_currState.Close();
		}
		
		m_currState = m_nextState;
		if( null != m_currState )
		{
			// A newly entered state gets Init, Open and OnInFocus in that order, and FadeUp then
			// reveals it.
			m_currState.Init( this, m_guiSkin );
			m_currState.Open();
			m_currState.OnInFocus();
		}
		
		FadeUp();
	}

	public void PushState( rmIxlaTecState newState )
	{
		// m_currState must be non-null here, since its focus and active flag are changed without a
		// check. The old state stays open but inactive on the stack, and the new one is opened
		// with no fade.
		if( null != newState )
		{
			// Old
			m_stateStack.Push( m_currState );
			m_currState.OnOutFocus();
			m_currState.SetActive( false );

			// New
			m_currState = newState;
			m_nextState = newState;
			m_currState.Init( this, m_guiSkin );
			m_currState.Open();
			m_currState.OnInFocus();
		}
	}

	public void ClearTopState()
	{
		// Stack.Peek throws on an empty stack, so a state must have been pushed first. This pops
		// and closes the stacked state beneath the current one without changing focus.
		var state = m_stateStack.Peek();
		if( null != state )
		{
			state = m_stateStack.Pop();
			if( state == m_currState )
			{
				Debug.LogError("This should never happen state == m_currState");
			}
			if( state.IsActive() )
			{
				Debug.LogError("This should never happen state active");
			}
			state.Close();
		}
	}

	public void PopState()
	{
		// Peek throws if nothing was pushed. The resumed state only regains focus and is not
		// initialised or opened again, since it stayed open while stacked.
		var state = m_stateStack.Peek();
		if( null != state )
		{
			// Old
			state = m_stateStack.Pop();
			if( null != m_currState )
			{
				m_currState.OnOutFocus();
				m_currState.Close();
			}
			
			// New
			state.SetActive( true );
			m_currState = state;
			m_nextState = state;
			m_currState.OnInFocus();
		}
	}

	public void OnGUI()
	{
		rmUi.SetViewMatrix(2.1f);

		// Update "skin"
		GUI.skin = m_guiSkin;

		float fps = ((float)m_frmCount) / m_totalTime;

		// Don't draw until we are open and valid
		if( null != m_currState )
		{
			m_currState.OnGUI();
		}

		if( m_showTimer ) {
			UpdateAndDrawTimerWheel();
		}

		if( null != m_lvlCheck )
		{
			m_lvlCheck.OnGUI();
		}
	}

	public	void	Smacker()
	{		
		if( null != m_lvlCheck)
		{
			m_lvlCheck.StartCheck();
		}
	}

	private Rect GetCenteredRect( int w, int h, int y )
	{
		var width = Screen.width;
		// Integer division centres the rect horizontally; for example, a screen width of 640 and w
		// of 200 give x = 220.
		var x = (width - w) / 2;

		return new Rect( x, y, w, h );
	}

	#endregion

	#region SoundOps

	public rmSoundObj PlaySfxLoop( AudioClip theSound, float vol = 1.0f )
	{
		// Volume is scaled by the options sfx volume; for example, vol 0.5 with an option of 0.8
		// plays at 0.4.
		vol *= rmIxlaTecOptions.GetSfxVolume();

		return rmSingleton<rmSoundManager>.Get().Play( theSound, true, vol );
	}

	public void PlaySfx( AudioClip theSound, float vol = 1.0f )
	{
		vol *= rmIxlaTecOptions.GetSfxVolume();

		rmSingleton<rmSoundManager>.Get().Play( theSound, false, vol );
	}

	// Stop all music
	public void StopMusic( float t )
	{
		rmSingleton<rmSoundManager>.Get().StopMusic( t );
		m_strCurrentSong = null;
	}

	public void PlayMusic( AudioClip theSound, float vol = 1.0f  )
	{
		var update = false;
		// Restarts only when the requested clip's name differs from the one playing; StopMusic
		// clears the name so the same clip can start again.
		if( string.IsNullOrEmpty( m_strCurrentSong ) )
		{
			update = true;
		}
		else
		{
			if( !m_strCurrentSong.Equals(theSound.name) )
			{
				update = true;
			}
		}

		if( update )
		{
			vol		*= rmIxlaTecOptions.GetMusicVolume();

			// Start music playing
			rmSingleton<rmSoundManager>.Get().PlayMusic( theSound, 0.5f, true, true, vol, true );

			m_strCurrentSong = theSound.name;
		}
	}

	#endregion SoundOps

	#region Load Save

	// Use player prefs instead of bin file methods (where get called)
	public	void LoadSaveGame()
	{
		var v = 0;
		if( PlayerPrefs.HasKey( STR_VERSION ) )
		{
			v = PlayerPrefs.GetInt( STR_VERSION );
		}

		// Only version 2 data is read; with no version or another version, every field keeps its
		// default.
		if( 2 == v )
		{
			if( PlayerPrefs.HasKey( STR_FULL_VERSION ) )
			{
				m_fullVersion = PlayerPrefs.GetInt( STR_FULL_VERSION );
			}

			if( PlayerPrefs.HasKey( STR_LVL_COUNT ) )
			{
				m_lvlCount = PlayerPrefs.GetInt( STR_LVL_COUNT );
			}

			if( PlayerPrefs.HasKey( STR_CREDITS ) )
			{
				m_creditCount = PlayerPrefs.GetInt( STR_CREDITS );
			}
			else
			{
				m_creditCount = 3;
			}

			if( PlayerPrefs.HasKey( STR_SAVE_DATA ) )
			{
				rmIxlaTecGameStats.SetFromSaveData( PlayerPrefs.GetString( STR_SAVE_DATA ) );
			}
		}
	}

	public	void	SaveGame()
	{
		// Every save stamps version 2, the only version LoadSaveGame accepts.
		var version = 2;
		
		PlayerPrefs.SetInt( STR_VERSION				, version );
		
		PlayerPrefs.SetInt( STR_FULL_VERSION		, m_fullVersion );
		PlayerPrefs.SetInt( STR_LVL_COUNT			, m_lvlCount );
		
		PlayerPrefs.SetInt( STR_CREDITS				, m_creditCount );
		
		PlayerPrefs.SetString( STR_SAVE_DATA		, rmIxlaTecGameStats.GetSaveGameData() );

		PlayerPrefs.Save();
	}

	#endregion

	#region Community

	public	void	GetRanking( rmLevelMode gameType, rmIxlaTecDifficultyLevel difficulty, bool resetScore, bool rankOnly, rmCommReqDelegate cb )
	{
		// Don't connect if we are not a valid/support game (Story or Arcade)
		if( gameType >= rmLevelMode.Max )
		{
			return;
		}

		var dto = new RankRequest();

		dto.id       = SystemInfo.deviceUniqueIdentifier;

		// rmHiScoreRec is a class, so a reset clears the stored record itself, and the request
		// then carries zeros.
		var record	 = rmIxlaTecGameStats.m_hiScores[(int)gameType,(int)difficulty];
		if( resetScore )
		{
			// Clear local high stats
			record.m_accuracy	= 0.0f;
			record.m_hits		= 0.0f;
			record.m_score		= 0;
		}
		
		if( rmLevelMode.Arcade == gameType )
		{
			dto.gametype = "arcade";
			dto.rounds	 = 0;
		}
		else 
		{
			dto.gametype = "story";
			dto.rounds   = rmIxlaTecGameStats.m_lastLevelPlayed;
		}
		// The casts truncate; for example, an accuracy of 87.9 is sent as 87.
		dto.acc      = (int)record.m_accuracy;	// Stored as %
		dto.hits     = (int)record.m_hits;
		dto.score    = record.m_score;
		// The saved level counter is sent as key.
		dto.key		 = m_lvlCount;
		dto.reset	 = resetScore ? 1 : 0;
		dto.rankonly = rankOnly ? 1 :0;
		dto.difficulty = (int)difficulty;

		// The JSON text is encrypted with rmUtil.EnCrypt before GetRank sends it with cb.
		var val = GetJson( dto );
		
		Debug.LogWarning( val );
		var key		= "RANK_ENCRYPTION_KEY_PLACEHOLDER";
		val			= rmUtil.EnCrypt( val, key );
		GetCommManager().GetRank( val, cb );
	}

	private string AddInt(string id, int val, bool doComma = true)
	{
		// Produces "name":value with a trailing comma unless doComma is false.
		var js = "\"" + id + "\":" + val;

		if (doComma) {
			js += ",";
		}

		return js;
	}

	private string AddFloat( string id, float val )
	{
		var js = "\"" + id + "\":" + val + ",";

		return js;
	}

	private string AddString( string id, string val )
	{
		// Quotes the value as given and always appends a comma.
		var js = "\"" + id + "\":\"" + val + "\",";
		
		return js;
	}
	
	private string GetJson( RankRequest request )
	{
		// String fields come first and diff is added last without a comma, so the result reads
		// like {"id":"x","gametype":"arcade","acc":87,"diff":1} with the other ints in between.
		var js = "{";

		js += AddString( "id", request.id );
		js += AddString( "gametype", request.gametype );
		js += AddInt( "acc", request.acc );
		js += AddInt( "hits", request.hits );
		js += AddInt( "score", request.score );
		js += AddInt( "rounds", request.rounds );
		js += AddInt( "key", request.key );
		js += AddInt( "reset", request.reset );
		js += AddInt( "rankonly", request.rankonly );
		js += AddInt( "diff", request.difficulty, false );

		js += "}";

		return js;
	}

	// For shaping Rank request
	private	struct RankRequest
	{
		public	string		id;
		public	string		gametype;
		public	int			acc;
		public	int			hits;
		public	int			score;
		public	int			rounds;
		public	int			key;
		public	int			reset;
		public	int			rankonly;
		public	int			difficulty;
	};

	#endregion

	#region Timer Wheel
	public void ShowTimer(string title, float timerStartDelay) {
		m_timerStartDelay = timerStartDelay;
		// show immediate if delay is 0, else wait till delay has passed to start showing
		if( m_timerStartDelay > 0 ) {
			m_showTimer = false;
		} else {
			m_showTimer = true;
		}
		m_strTimerText = title;
	}

	public bool IsTimerOn() {
		return m_showTimer;
	}

	public void HideTimer() {
		// Clearing the delay stops Update from turning the wheel back on.
		m_timerStartDelay = 0;
		m_strTimerText = null;
		m_showTimer = false;
	}

	private void UpdateAndDrawTimerWheel() {
		if( null == m_texLoadCircle ) {
			return;
		}

		Vector2 pos = rmUi.GetScreenCenter();

		// Adds 6 per second, so a step is due about every 1/6 second. OnGUI also runs for layout
		// and input events, so only the repaint pass adds the frame's time.
		if( Event.current.type == EventType.Repaint ) {
			m_rotAngleWork += 6.0f * Time.deltaTime;
		}

		// Each step turns 30 degrees and spends one unit, so at six units a second the wheel turns
		// 180 degrees per second, a full turn every two seconds.
		if (m_rotAngleWork > .01f ) {
			m_rotAngle += 30.0f;
			m_rotAngle %= 360.0f;
			m_rotAngleWork--;
		}

		Matrix4x4 matrixSave = GUI.matrix;

		GUI.color = Color.cyan;

		rmUi.RotateAroundPivot( m_rotAngle, pos, false );
		
		// The rect is centred on the origin and reaches pos only through the matrix set by
		// RotateAroundPivot; the saved matrix is restored right after.
		GUI.DrawTexture( new Rect( -64, -64, 128, 128 ), m_texLoadCircle, ScaleMode.StretchToFill );

		GUI.matrix = matrixSave;

		// Draw Wait Text
		if( !string.IsNullOrEmpty( m_strTimerText ) ) 
		{
			var labelStyle		= GUI.skin.GetStyle( "Label" );
			// This changes the skin's shared Label style, so it is reset to UpperLeft after
			// drawing.
			labelStyle.alignment= TextAnchor.UpperCenter;

			rmUi.PushFontSize( 30 );

			// A box 200 wide, centred on half the screen width and starting 30 units above the
			// wheel centre.
			GUI.Label( new Rect( ((rmUi.GetScreenWidth()/2) - 100), pos.y-30.0f, 200.0f, 70.0f ), m_strTimerText, labelStyle );

			labelStyle.alignment= TextAnchor.UpperLeft;

			rmUi.PopFontSize();
		}

		// Reset so later GUI drawing is not tinted cyan.
		GUI.color = Color.white;
	}
	#endregion
}
