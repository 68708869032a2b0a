/*
 * Menu-display screen that shows the RESET and OK actions. RESET clears the stored game stats and
 * saves at once. OK and escape both pop back to the state underneath.
 */
using UnityEngine;


public class rmIxlaTecStateHiScore : rmIxlaTecState
{
    public override Id GetId()
    {
        return Id.LetsPlay;
    }

    private string STR_RESET = "RESET";
    private string STR_CONTINUE = "OK";

    public override void Open()
    {
        m_game.m_displaysMenu.SetActive(true);
    }

    public override void Close()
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
        // Buttons are matched by label text, so these strings must equal the labels shown.
        if (button.GetLabel() == STR_RESET)
        {
            rmIxlaTecGameStats.ResetSaveGameData();
            m_game.SaveGame();
        }
        else if (button.GetLabel() == STR_CONTINUE )
        {
            OnEscape();
        }
    }

    public override void OnEscape()
    {
       
        m_game.PopState();
    }
};
