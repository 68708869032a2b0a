/*
 * Shows the end-of-game victory screen on the main LED board, reusing the percentage formatting it
 * inherits from the round-completed state. Open turns off frame clearing, stretches the fade-off
 * time and builds a pixel-rain effect, and it records and saves a beaten high score. Update drives
 * everything from one timer. After 1.4 seconds it draws the victory text once and starts the rain.
 * From 5 seconds on it redraws the statistics and score each frame. After 180 seconds or any input
 * it moves to the main menu.
 */
using UnityEngine;																								  

public class rmIxlaTecStateGameWin : rmIxlaTecStateLevelCompleted {

  override public rmIxlaTecState.Id GetId() { return rmIxlaTecState.Id.LetsPlay; }

  private rmPixelRain m_pr;
  private bool m_achievedHiScore;
  float m_gameOverTimer;
  /// <summary>
  /// Stays true until the one-time victory text has been drawn.
  /// </summary>
  bool bGameOver = true;																					
  /// <summary>
  /// Holds the board's fade-off duration from Open so it can be restored when leaving for the menu.
  /// </summary>
  float m_saveFadeRate = 0.1f;

  public rmIxlaTecStateGameWin(rmIxlaTecRoundData data) : base(data) {
  }

  public override void Open() {
	m_game.m_displays.SetActive(true);
    m_game.m_ledMainBoard.m_clearFrames = false;									
	m_saveFadeRate = m_game.m_ledMainBoard.m_fadeOffDuration;
	// Gives the board a 600 fade-off duration while this screen is up.
	m_game.m_ledMainBoard.m_fadeOffDuration = (int)(10.0f*60.0f);
	m_pr = new rmPixelRain(m_game.m_ledMainBoard, m_game.m_fontTiny, 64, 20, 700, 1.0f, true);
	m_pr.SetTop(0);
    m_pr.SetParent(m_scene);																					  
	m_pr.SetBaseColour(new Color(0.0f, 1.0f, 1.0f, 0.1f));
	m_pr.SetBlendMode(rmUiLedDisplay.BlendMode.Alpha);

	// The high-score flag is set here, before UpdateHiScore, so Update can still show the flashing
	// HI-SCORE label.
	if (rmIxlaTecGameStats.IsBeatingHiScore()) {
      m_achievedHiScore = true;
      rmIxlaTecGameStats.UpdateHiScore();
	  m_game.SaveGame();
	}																				
  }

  public override void Close() { 
    m_game.m_ledMainBoard.ResetFadeTimes();
    m_game.m_ledMainBoard.m_clearFrames = true;
  }

  /// <summary>
  /// In Story mode this draws the time survived as a time string. Otherwise it draws the low 14
  /// bits of the score as switch sprites, from right to left, starting 6 pixels from the right edge
  /// and 4 pixels apart. A set bit uses the down sprite. Example: a score of 5 (binary 101) gives
  /// down, up, down, then eleven ups.
  /// </summary>
  private void RenderEndgameScore(rmLevelMode gameMode) {
    rmUiLedDisplay display = m_game.m_ledMainBoard;

    int x = display.m_pixWidth - 6;
    int y = 70;

    if (gameMode == rmLevelMode.Story) {
      x = 17;																																						
      display.BlitText(x, y, rmUtil.GetTimeString((int)rmIxlaTecGameStats.m_secondsLasted), m_game.m_fontTiny, 1.0f, 1.0f, 0.0f, 1.0f);
    } 
    else {																																																								   
      int bits = rmIxlaTecGameStats.m_score;
      int SPACING = 4;

      rmSpriteAnimFrame up = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchUp);
      rmSpriteAnimFrame down = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchDown);
      for (int i = 0; i < 14; i++) {
        if ((bits & 0x01) != 0) {
          display.RenderImage(x, y, down.m_width, down.m_height, down.m_rawPixelData, 1.0f);
        }
        else {
          display.RenderImage(x, y, up.m_width, up.m_height, up.m_rawPixelData, 1.0f);
        }
        bits >>= 1;
        x -= SPACING;
      }
    }
  }

  public override void Update() { 
    m_gameOverTimer += Time.deltaTime;
    m_scene.Update(Time.deltaTime);
																			  
    // The cleared flag makes this block run on exactly one frame.
    if (bGameOver == true && m_gameOverTimer > 1.4f) {
      bGameOver = false;

	  m_game.PlaySfx(m_game.m_soundGameOver, 1.0f);
      // The text is blitted in Fade mode, and Decal is restored afterwards so later drawing is not
      // affected.
      m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 0.125f);
      m_game.m_ledMainBoard.BlitTextCentered(5, "YOU HAVE", m_game.m_fontTiny, 1.0f, 1.0f, 0.0f, 1.0f);
      m_game.m_ledMainBoard.BlitTextCentered(11, "DEFEATED", m_game.m_fontTiny, 1.0f, 1.0f, 0.0f, 1.0f);
	    					
      m_game.m_ledMainBoard.BlitTextCentered(17, "UBERCOM 1101", m_game.m_fontTiny, 1.0f, 1.0f, 0.0f, 1.0f);

      m_game.m_ledMainBoard.BlitTextCentered(25, "YOU ARE", m_game.m_fontSmall, 1.0f, 1.0f, 0.0f, 1.0f);
      m_game.m_ledMainBoard.BlitTextCentered(31, "BEST OF", m_game.m_fontSmall, 1.0f, 1.0f, 0.0f, 1.0f);
      m_game.m_ledMainBoard.BlitTextCentered(37, "PLAYER!", m_game.m_fontSmall, 1.0f, 1.0f, 0.0f, 1.0f);

      m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal, 0.0f);
      m_pr.SetTop(0);	   
      m_pr.Start(20.0f, 40.0f, 5.0f, 2.0f);																									
    }	
	
    // Passing End with t = 1 gives the full final percentage straight away, with no count-up.
    if (m_gameOverTimer > 5.0f) {
      m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 1.0f / 15.0f);

      string str1 = GetPercentString("HITS", rmIxlaTecGameStats.m_totalSpawnCount, rmIxlaTecGameStats.m_totalHitCount, SubState.End, 1.0f);
      string str2 = GetPercentString("ACCURACY", rmIxlaTecGameStats.m_totalShotCount, rmIxlaTecGameStats.m_totalShotCount - rmIxlaTecGameStats.m_totalShotMissCount, SubState.End, 1.0f);
      m_game.m_ledMainBoard.BlitText(5, 80, str1, m_game.m_fontTiny, 0.0f, 1.0f, 4.0f, 1.0f);
      m_game.m_ledMainBoard.BlitText(5, 86, str2, m_game.m_fontTiny, 0.0f, 1.0f, 4.0f, 1.0f);
		
      if (m_achievedHiScore && m_gameOverTimer > 1.4f) {
		// Truncating timer × 4 gives quarter-second steps, so the label only appears on even
		// steps. For example, 5.1 s gives 20 and it is drawn, while 5.3 s gives 21 and it is not.
		if ((int)(m_gameOverTimer * 4) % 2 == 0) {
		  m_game.Console("NOP");
	 	  m_game.m_ledMainBoard.BlitText(4, 60, " HI-SCORE", m_game.m_fontSmall, 1.0f, 1.0f, 0.0f, 1.0f);
		}
      }
      else {
        m_game.m_ledMainBoard.BlitText(13, 60, " SCORE", m_game.m_fontSmall, 1.0f, 1.0f, 0.0f, 1.0f);
      }
      RenderEndgameScore(rmIxlaTecGameStats.m_lastLevelMode);
      m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal, 0.0f);
      Debug.Log("STRLEN " + str1.Length + " A:: " + str2.Length);	 
	  Debug.Log(">>" + str1 + "<<\n>>" + str2 + "<<");
    }
		
																															 
    // OnEscape sets the timer to 1000, so escape also leaves through this branch on the next
    // Update.
    if (m_gameOverTimer > 180.0f || rmInputManager.DidUserInput()) {
      m_game.SetNextState(new rmIxlaTecStateMainMenu(), true);
	    m_game.m_ledMainBoard.m_fadeOffDuration = m_saveFadeRate;
	}
  }

  public override void OnEscape() {
	m_gameOverTimer = 1000;
  }

  public override void OnGUI() {
    GUI.skin = m_game.m_guiSkin;
    GUI.depth = 6;
    rmUi.SetViewMatrix(1.0f);

    RenderScore(rmIxlaTecGameStats.m_lastLevelMode);
  }
}
