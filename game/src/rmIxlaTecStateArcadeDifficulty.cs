/*
 * A difficulty menu that starts an arcade round. Open stacks the buttons under m_mainButtons and
 * parents them to m_scene, so Update and OnGUI drive and draw them through the scene. When a
 * button is pressed, ButtonCallback resets the stats, records the speed modifier and difficulty,
 * and loads level 0 of the infinite table. It then spends a credit, saves, queues an
 * rmIxlaTecStateInLevel carrying the speed modifier, and slides the buttons home. Escape goes back
 * to the main menu.
 */
using UnityEngine;

public class rmIxlaTecStateArcadeDifficulty : rmIxlaTecState
{
    public override Id GetId()
    {
        return Id.LetsPlay;
    }

    rmUiObject m_mainButtons;

    string STR_BUTTON_EASY = "EASY";
    string STR_BUTTON_NORMAL = "NORMAL";
    string STR_BUTTON_HARD = "HARD";


    public rmIxlaTecStateArcadeDifficulty()
    {


    }


    public override void Open()
    {
        // Each AddButton call returns a y value that is fed into the next call, starting from 430.
        float y = 430.0f;
        m_mainButtons = new rmUiObject();

        y = AddButton(y, STR_BUTTON_EASY, false, true, m_mainButtons);
        y = AddButton(y, STR_BUTTON_HARD, true, true, m_mainButtons);

        m_mainButtons.SetParent(m_scene);

        StartPixelRain();
    }

    public override void Close()
    {

    }

    public override void OnInFocus()
    {

        m_game.m_displays.SetActive(false);
        m_game.m_displaysMenu.SetActive(true);
    }

    public override void OnOutFocus()
    {
        m_game.m_displaysMenu.SetActive(false);
    }

    public override void Update()
    {
        m_scene.Update(Time.deltaTime);
        // Pressing L raises the database level while this menu is open; a later button press still
        // sets the level back to 0.
        if (Input.GetKeyDown(KeyCode.L)) {
            rmSingleton<rmIxlaTecDbase>.Get().IncLevel();
        }
    }

    public override void OnGUI()
    {
        rmUi.SetViewMatrix(1);
        GUI.depth = 1000;
        m_scene.Render();
    }

   public void HideMainButtons()
    {
        // The children are walked as a linked list through GetSibling, and any child that is not
        // an rmUiButton is skipped.
        for (rmUiObject o = m_mainButtons.GetChild(); o != null; o = o.GetSibling())
        {
            if (o is rmUiButton)
            {
                rmUiButton b = o as rmUiButton;
                b.MoveToHome();

            }
        }
    }

    public override void ButtonCallback(rmUiButton button)
    {
        // The stats are initialised before the branch below writes the speed modifier and
        // difficulty, so those writes land after the reset.
        rmIxlaTecGameStats.Initialise();

        if (button.GetLabel().Equals(STR_BUTTON_EASY))
        {
            // The modifier scales the level speed around the normal value of 1.0: easy is 0.85,
            // which is 15% lower, and hard is 1.15.
            rmIxlaTecGameStats.m_levelSpeedMod = 0.85f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Easy;

        }
        else if (button.GetLabel().Equals(STR_BUTTON_NORMAL))
        {
            rmIxlaTecGameStats.m_levelSpeedMod = 1.0f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Normal;
        }
        else if (button.GetLabel().Equals(STR_BUTTON_HARD))
        {
            rmIxlaTecGameStats.m_levelSpeedMod = 1.15f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Hard;
        }

        rmSingleton<rmSoundManager>.Get().StopMusic(1.1f);
        // The table is loaded before SetLevel(0), and the round data below reads that level back
        // through GetLevel.
        rmSingleton<rmIxlaTecDbase>.Get().LoadLevelTable("LevelData_infinite.csv");
        rmSingleton<rmIxlaTecDbase>.Get().SetLevel(0);
        rmIxlaTecGameStats.m_arcadeCount++;
        rmIxlaTecGameStats.m_lastLevelMode = rmLevelMode.Arcade;
        // Each arcade start costs one credit, and the save right after it keeps the new credit and
        // stat values.
        m_game.IncCredits(-1);
        m_game.SaveGame();

        rmIxlaTecRoundData data = new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel());
        data.m_speedModifier = rmIxlaTecGameStats.m_levelSpeedMod;
        m_game.SetNextState(new rmIxlaTecStateInLevel(data), true);
        HideButtons();
    }

    public override void OnEscape()
    {
        m_game.SetNextState(new rmIxlaTecStateMainMenu(), true);
    }

    void HideButtons()
    {
        HideMainButtons();
    }

}
