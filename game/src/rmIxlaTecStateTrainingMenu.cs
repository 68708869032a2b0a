/*
 * Training menu offering binary, decimal, hex and ASCII drills. Open stacks four buttons and
 * starts the rain effect. Picking a button or pressing escape first sends every button home, then
 * queues the next state. That is a training level built from the current level's round data and
 * the chosen mode, or the main menu.
 */
using UnityEngine;

public class rmIxlaTecStateTrainingMenu : rmIxlaTecState
{
    public override Id GetId()
    {
        return Id.LetsPlay;
    }

    public override void Open()
    {
     float yinc = 200;
     // Each AddButton returns the y position for the next button, so call order sets the on-screen
     // order, starting at 200.
     yinc = AddButton(yinc, "BINARY", true, true, m_scene , new rmUiButtonOnClickDelegate(ButtonCallback));
     yinc = AddButton(yinc, "DECIMAL", false, true, m_scene, new rmUiButtonOnClickDelegate(ButtonCallback));
     yinc = AddButton(yinc, "HEXIDECIMAL", true, true, m_scene, new rmUiButtonOnClickDelegate(ButtonCallback));
     yinc = AddButton(yinc, "ASCII", false, true, m_scene, new rmUiButtonOnClickDelegate(ButtonCallback));

     m_game.StartRain(3, 6, 999999);

    }

    public override void Close()
    {
    }

    /// <summary>
    /// Regaining focus swaps the in-game displays for the menu displays.
    /// </summary>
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

    }

    public override void OnGUI()
    {
        rmUi.SetViewMatrix(1);
        GUI.depth = 1000;
        m_scene.Render();

    }

    public override void ButtonCallback(rmUiButton button)
    {
        HideButtons();

        // Labels are compared as strings, so they must match the AddButton text exactly, including
        // the spelling "HEXIDECIMAL".
        if (button.GetLabel() == "BINARY")
        {
            m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmIxlaTecDbase.Get ().GetLevel ()),rmLevelMode.TrainingBinary), true);
        }
        else if (button.GetLabel() == "DECIMAL")
        {
            m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmIxlaTecDbase.Get().GetLevel()), rmLevelMode.TrainingDecimal), true);
        }
        else if (button.GetLabel() == "HEXIDECIMAL")
        {
            m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmIxlaTecDbase.Get().GetLevel()), rmLevelMode.TrainingHex), true);
        }
        else if (button.GetLabel() == "ASCII")
        {
            m_game.SetNextState(new rmIxlaTecStateInTrainingLevel(new rmIxlaTecRoundData(rmIxlaTecDbase.Get().GetLevel()), rmLevelMode.TrainingAscii), true);
        }
    }

    public override void OnEscape()
    {
        HideButtons();
        m_game.SetNextState(new rmIxlaTecStateMainMenu(), true);
    }

    /// <summary>
    /// Walks the scene's children through sibling links and moves only the buttons home. Other UI
    /// objects are left in place.
    /// </summary>
    public void HideButtons()
    {
        for (rmUiObject child = m_scene.GetChild(); child != null; child = child.GetSibling())
        {
            if (child is rmUiButton)
            {
                rmUiButton button = child as rmUiButton;
                button.MoveToHome();
            }
        }
    }
};
