/*
 * Runs the round-completed screen. Open fades out the music and records any new unlock from the
 * round data, saving the game when a new flag is set. Each Update steps a sub-state machine
 * through four count-ups: round hits, round accuracy, game-total hits and game-total accuracy.
 * Each count-up climbs from 0 to its final percentage and is followed by a short Wait. Then an
 * unlock message is shown if there is one, and the state reaches End. OnGUI draws whichever
 * strings have been filled so far. Once End has waited MAX_TIME, the game moves to the level
 * countdown.
 */
using UnityEngine;

public class rmIxlaTecStateLevelCompleted : rmIxlaTecState {

  override public rmIxlaTecState.Id GetId() { return rmIxlaTecState.Id.LetsPlay; }

  protected enum SubState {
    None,
    ShowHitPercentage,
    ShowAccuracy,
    ShowGameHitPercentage,
    ShowGameAccuracy,
    Wait,
    DisplayUnlocks,
    End,
  };

  private SubState m_mode = SubState.ShowHitPercentage;
  private SubState m_nextMode = SubState.ShowHitPercentage;
  private string m_strHitPercentage = "";
  private string m_strAccuracy = "";
  private string m_strGameHitPercentage = "";
  private string m_strGameAccuracy = "";
  private float m_timer;
  /// <summary>
  /// Timer units allowed for each count-up and for the End wait. DisplayUnlocks lengthens it.
  /// </summary>
  private float MAX_TIME = 2.0f;
  /// <summary>
  /// Last multiple of ten that played the count-up sound. It starts at -1 so that 0% can still
  /// trigger the sound.
  /// </summary>
  private int m_saveNum = -1;
  private string m_strUnlockDesc;
  private rmIxlaTecRoundData m_roundData;     

  public rmIxlaTecStateLevelCompleted(rmIxlaTecRoundData data) {
    m_roundData = data;
  }

  public override void Open() {
		m_game.StopMusic(1.1f);
    CheckUnlocks();
  }

  public override void Close() {
	HidePanel();
  }

  /// <summary>
  /// Only positive codes that have a description are considered. If the flag is already set, the
  /// description is cleared so no fly-in message appears. Otherwise the flag is OR'd in and the
  /// game is saved once.
  /// </summary>
  private void CheckUnlocks() {
    int unlockCode = m_roundData.m_unlockCode;
    if (unlockCode > 0) {
      m_strUnlockDesc = m_dbase.GetUnlockDesc(unlockCode);
      if (!string.IsNullOrEmpty(m_strUnlockDesc)) {
        int unlockFlag = m_dbase.GetUnlockFlagFromId(unlockCode);
        if ((rmIxlaTecGameStats.m_unlocks & unlockFlag) == 0) {
          rmIxlaTecGameStats.m_unlocks |= unlockFlag;
          m_game.SaveGame();
        }
        else {
          m_strUnlockDesc = null;
        }
      }
    }
  }

	private float QuarticEaseInOut(float s, float e, float t) {		
    float c = e - s;
		if (t < 0.5f) return (c / 2.0f) * t * t * t * t + s;
		t -= 1.0f;
		return -c / 2.0f * (t * t * t * t - 2.0f) + s;
	}

  /// <summary>
  /// Every transition goes through Wait. At the 1.8× timer rate, its 0.5 threshold is about 0.28 s
  /// of real time.
  /// </summary>
  private void SetMode(SubState mode) {	
    m_nextMode = mode;
    m_mode = SubState.Wait;
    m_timer = 0;
  }

  /// <summary>
  /// The prefix is padded to 10 characters and then the floored percentage is appended. For
  /// example, "HITS" with 73% becomes "HITS      73%". A zero total yields 0%. When t reaches 1 the
  /// state advances to nextState.
  /// </summary>
  protected string GetPercentString(string strPrefix, int totalCount, int count, SubState nextState, float t = 1.0f)	{
    float percent = 0;
    if (totalCount > 0) {    
      percent = t * rmUtil.GetPercent(totalCount, count);
    }

    while (strPrefix.Length < 10) {
      strPrefix += " ";
    }

    percent = Mathf.Floor(percent);
		string str = strPrefix + (int)percent + "%";
    if (t >= 1.0f) {
      SetMode(nextState);
    }
	
	int n = (int)percent;
	// Plays the count-up sound each time the value lands on a new multiple of ten.
	if ((n % 10) == 0 && n != m_saveNum) {
      m_saveNum = n;
	  m_game.PlaySfx(m_game.m_soundCountUp, 1.0f);
	}

    return str;
  }

  protected void UpdateCountUp() {
    // With MAX_TIME at 2, each count-up takes about 2 / 1.8 ≈ 1.1 s.
    m_timer += Time.deltaTime * 1.8f;
    float t = Mathf.Min(1.0f, m_timer / MAX_TIME);

    switch (m_mode) {
     case SubState.ShowHitPercentage:
       // The hit total is misses plus hits. Accuracy below counts shots minus missed shots.
       m_strHitPercentage = GetPercentString("HITS", rmIxlaTecGameStats.m_levelMissCount + rmIxlaTecGameStats.m_levelHitCount, rmIxlaTecGameStats.m_levelHitCount, 
        SubState.ShowAccuracy, t);
       break;

     case SubState.ShowAccuracy:
       m_strAccuracy = GetPercentString("ACCURACY", rmIxlaTecGameStats.m_levelShotCount, rmIxlaTecGameStats.m_levelShotCount - rmIxlaTecGameStats.m_levelShotMissCount,
         SubState.ShowGameHitPercentage, t);
       break;

     case SubState.ShowGameHitPercentage:
       m_strGameHitPercentage = GetPercentString("HITS", rmIxlaTecGameStats.m_totalMissCount + rmIxlaTecGameStats.m_totalHitCount, rmIxlaTecGameStats.m_totalHitCount, 
         SubState.ShowGameAccuracy, t);
       break;

     case SubState.ShowGameAccuracy:
       m_strGameAccuracy = GetPercentString("ACCURACY", rmIxlaTecGameStats.m_totalShotCount, rmIxlaTecGameStats.m_totalShotCount - rmIxlaTecGameStats.m_totalShotMissCount, 
         SubState.DisplayUnlocks, t);
       break;

     case SubState.Wait:
       if (m_timer >= 0.5f) {
         m_mode = m_nextMode;
         m_timer = 0;
       }
       break;

     // Showing a message adds 5.2 to MAX_TIME and resets the timer, so End waits 7.2 units (about
     // 4 s) instead of 2.
     case SubState.DisplayUnlocks:
       if (m_strUnlockDesc != null) {
         rmUiFlyInMessage f = new rmUiFlyInMessage(m_strUnlockDesc, 0.3f, 3.5f);
         f.SetParent(m_scene);
         MAX_TIME += 5.2f;
         m_timer = 0;
       }
			 m_mode = SubState.End;					 
			 break;
    }
  }

  public override void Update() {
    UpdateCountUp();
    if (m_scene != null) {
      m_scene.Update(Time.deltaTime);
    }

    // Setting the mode to None stops the next-state request from being repeated on later frames.
    if (m_mode == SubState.End && m_timer > MAX_TIME) {
    m_game.SetNextState(new rmIxlaTecStateLevelCountdown(), true);
	m_mode = SubState.None;
    AddRotata();
    }
  }

  private void BlitTextCentered(int y, string str) { m_game.m_ledMainBoard.BlitTextCentered(y, str, m_game.m_fontTiny, 0.0f, 1.0f, 4.0f, 1.0f); }
  private void BlitText(int x, int y, string str) { m_game.m_ledMainBoard.BlitText(x, y, str, m_game.m_fontTiny, 0.0f, 1.0f, 4.0f, 1.0f); }

  public override void OnGUI() {
    GUI.skin = m_game.m_guiSkin;
    GUI.depth = 6;
    rmUi.SetViewMatrix(1.0f);

    int x = 5;
    int y = 10;
    int STEP = 8;

    RenderScore(rmIxlaTecGameStats.m_lastLevelMode);
    // The round number is shown one-based.
    BlitTextCentered(y, "Round " + (m_roundData.m_level + 1)); y += STEP;		
    BlitTextCentered(y, "Completed"); y += STEP; y += STEP;
    BlitText(x, y, m_strHitPercentage); y += STEP;																													 
		BlitText(x, y, m_strAccuracy); y += STEP; y += STEP;	
		// The "Totals" header appears only once the game-total count-up has started. Empty strings
		// draw nothing, so the row layout stays fixed.
		if (!string.IsNullOrEmpty(m_strGameHitPercentage)) {
			BlitText(x, y, "Totals"); y += STEP;
		}
		BlitText(x, y, m_strGameHitPercentage); y += STEP;
		BlitText(x, y, m_strGameAccuracy); y += STEP;

    if (m_scene != null) {
      m_scene.Render();
    }
  }

  public override void OnEscape() {
    m_game.PushState(new rmIxlaTecStatePause(true));
  }
}
