/*
 * Screen that shows an ASCII table on the table LED board. Open swaps the menu displays for the
 * table displays and Close swaps them back, so the two must stay paired. Escape, or the OK
 * callback, returns to the main menu.
 */
using UnityEngine;

public class rmIxlaTecStateTable : rmIxlaTecState
{
    public override Id GetId() { return Id.LetsPlay; }

    public rmIxlaTecStateTable()
    {
    }

    public override void OnEscape()
    {
        m_game.SetNextState(new rmIxlaTecStateMainMenu(), true);
    }

    void ButtonOkCallback(rmUiButton but)
    {
        OnEscape();
    }

    public override void Open()
    {
        int width = 400;
        int height = 60;
        float offset = height + 20;
        float screenHeight = rmUi.GetScreenHeight();
        float xpos = (rmUi.GetScreenWidth() - width) / 2f;

        m_game.m_displaysMenu.SetActive(false);
        m_game.m_displaysTable.SetActive(true);

        rmUiObject singleMain = new rmUiObject();
        singleMain.SetPosition(0f, 300);
        singleMain.SetParent(m_scene);
        // The table is a child of this holder at y 300, so the swipe mover carries the table along
        // with it.
        singleMain.SetMover(new rmUIObjectMoverSwipe(100f, -12500f, 500f));

        rmUiAsciiTable temp = new rmUiAsciiTable(m_game.m_ledTableBoard, m_game.m_fontTiny);
        temp.SetParent(singleMain);
    }

    public override void Close()
    {
        m_game.m_displaysTable.SetActive(false);
        m_game.m_displaysMenu.SetActive(true);
    }

    public override void Update()
    {
        if (m_scene != null)
            m_scene.Update(Time.deltaTime);
    }

    public override void OnGUI()
    {
        rmUi.SetViewMatrix(1f);

        if (m_scene != null)
            m_scene.Render();
    }
}
