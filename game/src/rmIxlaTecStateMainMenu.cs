using UnityEngine;
using System;

public class rmIxlaTecStateMainMenu : rmIxlaTecState {
  private rmUiHiScores m_hiObj;
  private rmUiObject m_mainButtons;
  private rmUiObject m_continueButtons;
  private rmUiObject m_highScoreButtons;
  private rmUiObject m_trainingButtons;
  private rmUiObject m_areYouSureButtons;

  override public rmIxlaTecState.Id GetId() { return rmIxlaTecState.Id.LetsPlay; }
  string STR_BEAT_THE_MACHINE = "UBERCOM 1101";
  string STR_BIT_BLAST = "ARCADE";
  string STR_HI_SCORE = "HI SCORES";
  string STR_HELP = "HELP";
  string STR_TRAINING = "TRAINING";
  string STR_EARN_CREDITS = "GET CREDITS";
  string STR_OPTIONS = "OPTIONS";
  string STR_CREDITS = "CREDITS";
  string STR_RESTART = "NEW GAME";
  string STR_CONTINUE = "CONTINUE ";
  string STR_RESET = "RESET";
  string STR_OK = "OK";
  string STR_TABLE = "ASCII TABLE";

  private void CreateHiScoreObj(bool resetScores) {
	if (m_hiObj != null) {
	  m_hiObj.SetParent(null);
      m_hiObj = null;
	}
														  
	m_hiObj = new rmUiHiScores(m_game, resetScores, ButtonHighScoreCallback);
	m_hiObj.SetParent(m_highScoreButtons.GetChild());
	m_hiObj.SetPosition(-35, -450);
														
  }

  public override void Open() {
	float y = 400;
	
	m_mainButtons = new rmUiObject();
	
	if (m_game.HasCredits()) {
      y = AddButton(y, STR_BIT_BLAST, true, true, m_mainButtons);
      y = AddButton(y, STR_BEAT_THE_MACHINE, false, true, m_mainButtons);
    }
    else {
      y = AddButton(y, STR_EARN_CREDITS, true, true, m_mainButtons);
    }
    
    y = AddButton(y, STR_HI_SCORE, false, true, m_mainButtons);
    y = AddButton(y, STR_TRAINING, true, true, m_mainButtons);
	y = AddButton(y, STR_HELP, false, true, m_mainButtons);

	y = 400;

	m_continueButtons = new rmUiObject();
	y = AddButton(y, STR_RESTART, false, false, m_continueButtons, ButtonContinueCallback);
    y = AddButton(y, STR_CONTINUE + (rmIxlaTecGameStats.m_lastLevelPlayed + 1), true, false, m_continueButtons, ButtonContinueCallback);
    
    m_mainButtons.SetParent(m_scene);
	m_continueButtons.SetParent(m_scene);
	m_continueButtons.SetIgnoreTreeAll(true);

	y = 400;

	m_highScoreButtons = new rmUiObject();
	m_highScoreButtons.SetParent(m_scene);
	m_highScoreButtons.SetIgnoreTreeAll(true);

	y = 480;

	y = AddButton(y, "test", false, false, m_highScoreButtons);
	m_highScoreButtons.GetChild().SetRenderActive(false);
	CreateHiScoreObj(false);

	y = 610;

	m_areYouSureButtons = new rmUiObject();
	m_areYouSureButtons.SetParent(m_scene);
	m_areYouSureButtons.SetIgnoreTreeAll(true);

	y = AddButton(y, "YES", false, false, m_areYouSureButtons, ButtonAreYouSureCallback);
    y = AddButton(y, "NO", false, false, m_areYouSureButtons, ButtonAreYouSureCallback);																		
	rmUiAreYouSure ays = new rmUiAreYouSure();
	ays.SetParent(m_areYouSureButtons.GetChild());
	ays.SetPosition(-50, -210);

    y = 400;
    bool odd = false;

    m_trainingButtons = new rmUiObject();
    m_trainingButtons.SetParent(m_scene);
    m_trainingButtons.SetIgnoreTreeAll(true);

    y = AddButton(y, "BINARY", odd, false, m_trainingButtons, TrainingButtonCallback);

    if ((rmIxlaTecGameStats.m_unlocks & 2) != 0) {
      odd = !odd;
      y = AddButton(y, "DECIMAL", odd, false, m_trainingButtons, TrainingButtonCallback);
    }

    if ((rmIxlaTecGameStats.m_unlocks & 4) != 0) {
      odd = !odd;
      y = AddButton(y, "HEXIDECIMAL", odd, false, m_trainingButtons, TrainingButtonCallback);
    }

    if ((rmIxlaTecGameStats.m_unlocks & 8) != 0) {
      odd = !odd;
      y = AddButton(y, "ASCII", odd, false, m_trainingButtons, TrainingButtonCallback);
    }

    odd = !odd;
    y = AddButton(y, STR_TABLE, odd, false, m_trainingButtons, TrainingButtonCallback);

	PlayMenuMusic();
	StartPixelRain();
  }

  public override void OnCreditsAwarded() {
	m_scene = new rmUiScene();
  	Open();
  } 

  public override void Close() {	
  }

  override public void OnInFocus() {
	m_game.m_displays.SetActive(false);
    m_game.m_displaysMenu.SetActive(true);
  }

  override public void OnOutFocus() {
	m_game.m_displaysMenu.SetActive(false);
  } 

  public override void Update() {	
    m_scene.Update(Time.deltaTime);
#if UNITY_EDITOR
    if (Input.GetKeyDown(KeyCode.P)) {
	  rmIxlaTecGameStats.ResetSaveGameData();
	  m_game.SaveGame();
    }
#endif
  }

  public override void OnGUI() {
    rmUi.SetViewMatrix(1.0f);
    GUI.depth = 1000;
    m_scene.Render();

    if (m_game.HasFullVersion() == false) {
	  float y = rmUi.GetScreenBottom() - 50;
      float x = 150;
      rmUi.BlitText(x, y, 1.2f, "CREDITS " + m_game.GetCredits(), 1.0f, 1.0f, 0f);
	}
  }

  public void HideMainButtons() {
    for (rmUiObject temp = m_mainButtons.GetChild(); temp != null; temp = temp.GetSibling()) {
      if (temp is rmUiButton) {
        rmUiButton r = temp as rmUiButton;
	    r.MoveToHome();
      }
	}  
  }

  public override void ButtonCallback(rmUiButton button) {
    if (button.GetLabel().Equals(STR_BEAT_THE_MACHINE)) {																  
      rmSingleton<rmIxlaTecDbase>.Get().InitDatabase();
	  rmIxlaTecGameStats.Initialise();
																						  
      if (rmIxlaTecGameStats.m_lastLevelPlayed != 0) {
        new SwitcherRooney(m_mainButtons, m_continueButtons).SetParent(m_scene);
      }
      else {																			
        m_game.SetNextState(new rmIxlaTecStateStoryDifficulty(), true);
      }
    }
    else if (button.GetLabel().Equals(STR_BIT_BLAST)) {
      m_game.SetNextState(new rmIxlaTecStateArcadeDifficulty(), true);
      HideButtons();
    }
	else if (button.GetLabel().Equals(STR_OPTIONS)) {
	  m_game.PushState(new rmIxlaTecStateOptions());
    }
    else if (button.GetLabel().Equals(STR_TRAINING)) {
      new SwitcherRooney(m_mainButtons, m_trainingButtons).SetParent(m_scene);
    }
    else if (button.GetLabel().Equals(STR_HELP)) {
      m_game.SetNextState(new rmIxlaTecStateHelp(false), true);
    }
    else if (button.GetLabel().Equals(STR_CREDITS)) {
      m_game.PushState(new rmIxlaTecStateCredits());
	}
	else if (button.GetLabel().Equals(STR_HI_SCORE)) {
	  new SwitcherRooney(m_mainButtons, m_highScoreButtons).SetParent(m_scene);
	  m_hiObj.GetRanking();
	  m_hiObj.SetPosY(-450);
	}
	else if (button.GetLabel().Equals(STR_EARN_CREDITS)) {																						
      m_game.BroadcastMessage("ShowAd");
    }
  }																	 

  public void ButtonContinueCallback(rmUiButton button) {
    if (button.GetLabel() == STR_RESTART) {
      rmIxlaTecGameStats.m_lastLevelPlayed = 0;
      rmIxlaTecGameStats.m_continueCount = 0;
      m_game.SetNextState(new rmIxlaTecStateStoryDifficulty(), true);
    }
    else {																						
      rmIxlaTecGameStats.m_continueCount++;
      m_game.IncCredits(-1);
      m_game.SaveGame();
	  m_game.StopMusic(1.1f);
      rmIxlaTecGameStats.m_lastLevelFileName = "LevelData.csv";
      rmIxlaTecGameStats.m_lastLevelMode = rmLevelMode.Story;
      rmSingleton<rmIxlaTecDbase>.Get().LoadLevelTable(rmIxlaTecGameStats.m_lastLevelFileName);
      rmSingleton<rmIxlaTecDbase>.Get().SetLevel(rmIxlaTecGameStats.m_lastLevelPlayed);

      m_game.SetNextState(new rmIxlaTecStateLevelCountdown(), true);
    }
  }

  public void ButtonHighScoreCallback(rmUiButton button) {
	if (button.GetLabel() == STR_RESET) 	{					 
	  new SwitcherRooney(m_highScoreButtons, m_areYouSureButtons).SetParent(m_scene);
	}
	else if (button.GetLabel() == STR_OK) {
      new SwitcherRooney(m_highScoreButtons, m_mainButtons).SetParent(m_scene);
	}
  }

  public void ButtonAreYouSureCallback(rmUiButton button) {
	if (button.GetLabel() == "YES") {
	  rmIxlaTecGameStats.ResetSaveGameData();
	  m_game.SaveGame();
  	  CreateHiScoreObj(true);
  	  m_hiObj.GetRanking();
	}

	new SwitcherRooney(m_areYouSureButtons, m_highScoreButtons).SetParent(m_scene);
  }


  protected class SwitcherRooney : rmUiObject { 
    rmUiObject m_root1; 
    rmUiObject m_root2; 																 

    public SwitcherRooney(rmUiObject root1, rmUiObject root2)  {
	  m_root1 = root1;
	  m_root2 = root2;
	  Hide();
    }

    public override void Update(float dt) {
    }

    void OnArrived(rmUiSlidingSurface surface) {
	  m_root1.SetIgnoreTreeAll(true);
	  Show();
	  DeleteMe();
    }

    public void Hide() {
	  bool bOnce = false;
      for (rmUiObject temp = m_root1.GetChild(); temp != null; temp = temp.GetSibling()) {
        if (temp is rmUiButton) {
          rmUiButton r = temp as rmUiButton;
          if (!bOnce) {
      	    r.SetArrivedDelegate(OnArrived);
      	    bOnce = true;
      	  }
       	  r.MoveToHome();
	    }
	  }
    }

    public void Show() {
	  m_root2.SetIgnoreTreeAll(false);
	  for (rmUiObject temp = m_root2.GetChild(); temp != null; temp = temp.GetSibling()) {
	    if (temp is rmUiButton) {
	      rmUiButton r = temp as rmUiButton;
	  	  r.SetArrivedDelegate(null);
	      r.MoveToExtent(rmUiSlidingSurface.MoveType.Lerp);
		}
      }	 
    }
  };

  public override void OnEscape() {
	if ((m_continueButtons.GetChild() as rmUiButton).IsHome() == false) {
	  new SwitcherRooney(m_continueButtons, m_mainButtons);
	}	
	else if ((m_highScoreButtons.GetChild() as rmUiButton).IsHome() == false) {
		new SwitcherRooney(m_highScoreButtons, m_mainButtons);
		m_game.HideTimer();
	}
	else if ((m_areYouSureButtons.GetChild() as rmUiButton).IsHome() == false) {
		new SwitcherRooney(m_areYouSureButtons, m_highScoreButtons);
	}
	else if ((m_trainingButtons.GetChild() as rmUiButton).IsHome() == false) {
	  new SwitcherRooney(m_trainingButtons, m_mainButtons);
	}											
	else {
#if !UNITY_FLASH
      Application.Quit();
#endif
	}
  }

  private void HideButtons() { HideMainButtons(); }

  public void TrainingButtonCallback(rmUiButton button) {
    HideButtons();
	rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Easy;

    if (button.GetLabel() == "BINARY") {
      m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel()), rmLevelMode.TrainingBinary), true);
    }
    else if (button.GetLabel() == "DECIMAL") {
      m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel()), rmLevelMode.TrainingDecimal), true);
    }
		else if (button.GetLabel() == "HEXIDECIMAL") {
      m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel()), rmLevelMode.TrainingHex), true);
    }
		else if (button.GetLabel() == "ASCII") {
			m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel()), rmLevelMode.TrainingAscii), true);
		}
		else if (button.GetLabel() == STR_TABLE) {
      m_game.SetNextState(new rmIxlaTecStateTable(), true);
		}						
  }
}
