/*
 * Story-mode difficulty menu. Open slides three buttons into a container under m_scene and starts
 * pixel rain. A press resets the run stats, picks a speed modifier by button label, loads the
 * level table at level 0, charges one credit and hands over to the level countdown. While focused
 * it shows the menu displays in place of the game displays, and escape returns to the main menu.
 */
using System;
using UnityEngine;

public class rmIxlaTecStateStoryDifficulty : rmIxlaTecState
{
    rmUiObject          m_mainButtons;
    public override Id GetId() { return Id.LetsPlay; }

    string STR_BUTTON_EASY = "EASY";
    string STR_BUTTON_NORMAL = "NORMAL";
    string STR_BUTTON_HARD = "HARD";



    public rmIxlaTecStateStoryDifficulty()
    {
    }

    public override void Open()
    {
        m_mainButtons = new rmUiObject();

        // AddButton returns the next row, so the buttons sit at 430, 530 and 630. EASY slides in
        // from the right edge, while NORMAL and HARD come in from the left.
        float ypos = 430;
        ypos = AddButton(ypos, STR_BUTTON_EASY, false, true, m_mainButtons);
        ypos = AddButton(ypos, STR_BUTTON_NORMAL, true, true, m_mainButtons);
        ypos = AddButton(ypos, STR_BUTTON_HARD, true, true, m_mainButtons);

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
        // Pressing L increments the level on the shared database.
        if (Input.GetKeyDown(KeyCode.L))
        {
            rmSingleton<rmIxlaTecDbase>.Get().IncLevel();
        }
    }

    public override void OnGUI()
    {
        rmUi.SetViewMatrix(1f);
        GUI.depth = 1000;

        m_scene.Render();
    }

    /// <summary>
    /// Walks the container's child-and-sibling chain and sends only rmUiButton children back to
    /// their off-screen home.
    /// </summary>
    public void HideMainButtons()
    {
        rmUiObject temp = m_mainButtons.GetChild();

        while (temp != null)
        {
            if (temp is rmUiButton)
            {
                rmUiButton button = temp as rmUiButton;
                button.MoveToHome();
            }
            temp = temp.GetSibling();
        }
    }

    public override void ButtonCallback(rmUiButton button)
    {
        // Initialise runs first so that the fields set below override its values. A label matching
        // none of the three leaves the speed modifier and difficulty as Initialise set them. Easy
        // scales speed by 0.85 and Hard by 1.15.
        rmIxlaTecGameStats.Initialise();
        rmIxlaTecGameStats.m_lastLevelFileName = "LevelData.csv";

        if (button.GetLabel().Equals(STR_BUTTON_EASY))
        {
            rmIxlaTecGameStats.m_levelSpeedMod = 0.85f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Easy;
        }
        else if (button.GetLabel().Equals(STR_BUTTON_NORMAL))
        {
            rmIxlaTecGameStats.m_levelSpeedMod = 1f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Normal;
        }
        else if (button.GetLabel().Equals(STR_BUTTON_HARD))
        {
            rmIxlaTecGameStats.m_levelSpeedMod = 1.15f;
            rmIxlaTecGameStats.m_lastDifficulty = rmIxlaTecDifficultyLevel.Hard;
        }

        rmIxlaTecGameStats.m_lastLevelPlayed = 0;
        rmIxlaTecGameStats.m_continueCount = 0;
        rmIxlaTecGameStats.m_lastLevelMode = rmLevelMode.Story;

        rmSingleton<rmSoundManager>.Get().StopMusic(1.1f);

        rmSingleton<rmIxlaTecDbase>.Get().LoadLevelTable(rmIxlaTecGameStats.m_lastLevelFileName);
        rmSingleton<rmIxlaTecDbase>.Get().SetLevel(0);

        // The next state is queued first, then the credit is spent and the game saved, and the
        // buttons slide away last.
        m_game.SetNextState(new rmIxlaTecStateLevelCountdown(), true);
        m_game.IncCredits(-1);
        m_game.SaveGame();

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
