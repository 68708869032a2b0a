/*
 * Shows the help screen as a game state: a panel with the story, the instructions and a
 * colour-coded list of IRQ powerups, plus a Credits button unless opened from in-game play. Open
 * builds the label tree under a root moved by a swipe mover. Update advances that tree each frame,
 * OnGUI renders it, and Close hides it. Focus changes dim and restore the main camera light and
 * switch the menu displays on and off. Credits are pushed on top of this state, while escape or
 * the quit button replace it with the main menu.
 */
using System;
using UnityEngine;

//-------------------------------------------------------------------------------------
// State for 'Help' 
//-------------------------------------------------------------------------------------
public class rmIxlaTecStateHelp : rmIxlaTecState
{
    public override Id GetId() { return Id.LetsPlay; }
    /// <summary>
    /// The callback identifies the button by comparing label text, so the button text and this
    /// constant must match.
    /// </summary>
    string STR_CREDITS = "Credits";
    public const string STR_STORY = "UberCom 1101 is trying to infiltrate all devices in it's quest to take over the world. One device at a time.\n\nCan you stop UberCom 1101 before it's too late? Sure you can! It's as easy as one, one, zero one!";
    rmUiButton m_buttonQuit;
    rmUiButton m_buttonCredits;
    bool m_calledFromIngame = false;
    /// <summary>
    /// When true, Open does not create the Credits button.
    /// </summary>
    public rmIxlaTecStateHelp(bool calledFromIngame)
    {
        m_calledFromIngame = calledFromIngame;
    }

    private void ButtonOkCallback(rmUiButton but)
    {
        // Credits is recognised by its label and quit by reference. Credits is pushed so this
        // state stays underneath, while quit swaps to a new main menu.
        if (but.GetLabel().Equals(STR_CREDITS))
        {
            m_game.PushState(new rmIxlaTecStateCredits());
        }
        else if (but == m_buttonQuit)
        {
            m_game.SetNextState(new rmIxlaTecStateMainMenu());
        }
    }

    /// <summary>
    /// Holds the light intensity from before this state dimmed it. OnOutFocus restores the 1.0
    /// default if OnInFocus never ran.
    /// </summary>
    float m_saveIntensity = 1.0f;
    

    public override void OnInFocus()
    {
        m_game.m_displaysMenu.SetActive(true);

        // Saved before dimming so the exact previous intensity comes back when focus is lost.
        m_saveIntensity = Camera.main.light.intensity;
        Camera.main.light.intensity = 0.3f;
    }
    public override void OnOutFocus()
    {
        m_game.m_displaysMenu.SetActive(false);

        Camera.main.light.intensity = m_saveIntensity;
    }

    public override void OnEscape()
    {
        // Escape always leads to a new main menu, even when help was opened from in-game.
        m_game.SetNextState(new rmIxlaTecStateMainMenu());
    }

    public override void Open()
    {
        ShowPanel();

        const int cButtonWidth = 400;
        const int cButtonHeight = 60;
        int screenWidth = rmUi.GetScreenWidth();

        string strControls = "\n\nUberCom 1101 will try to overflow your ram by continually sending you data. You must stop all incoming data from reaching your RAM line.\n\nTo destroy the incoming data, load the MOVE register using the 0 and 1 buttons and then press the MOVE button to obliterate the data.\n\nIn the unlikely event you enter the wrong data, press Move to clear the register. Beware though, your accuracy score will drop with every wrong entry.\n\nEvery correct Move will increase the score multiplier. But, miss one, the multiplier will reset back to one.\n\nIf your RAM overflows, it's Game Over for you and perhaps, the world!";


        string powUpText = "\n\nAll coloured data are IRQ Powerups, Destroying these will place an IRQ Powerup onto your stack\n\nAn Irq Powerup may be fired by pressing the main data screen.\n\nSome Irq Powerups include, \n\n";
        
        string powUpText01 = "RED - RAM FLUSH\n  Free some ram\n\n";
        string powUpText02 = "ORANGE - BUS FLUSH\n  Clear incoming data.\n\n";
        string powUpText03 = "BLUE - SLOW MO\n  Slow fall and spawn rates\n\n";
        string powUpText04 = "GREEN - AUTO FIRE\n  Auto play\n\n";
        string powUpExtra = "Strategically use your powerups to keep in the game";

        int panelWidth = 500;
        int bodyTextWidth = panelWidth + 50;
        rmUiObject root = new rmUiObject();
        // Centres the 550-wide body horizontally; on a 1280-wide screen x is (1280 - 550) / 2 =
        // 365.
        root.SetPosition((screenWidth-bodyTextWidth)/2, 400);    // align on 0.5f
        root.SetParent(m_scene);
        root.SetMover(new rmUIObjectMoverSwipe(1.0f, -1100, 400));

        {
            // The root variable is repointed to this 550 by 2000 translucent panel. Every later
            // label and button therefore becomes a child of the panel rather than of the moving
            // root.
            rmUiPanel panel = new rmUiPanel(bodyTextWidth, 2000, new Color(0.07f, 0.2f, 0.3f, 0.85f));
            panel.SetParent(root);
            root = panel;
        }

        Color titleColour = Color.cyan;

        int titleFontSize = 30;
        int bodyFontSize = 20;
        
        // STORY
        rmUiLabel panelInstructions = new rmUiLabel("STORY", panelWidth, 200, false);
        panelInstructions.SetPosition(20,10);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(titleFontSize);
        panelInstructions.SetColor(titleColour);

        panelInstructions = new rmUiLabel(STR_STORY.ToUpper(), panelWidth, 800, false);
        panelInstructions.SetPosition(30, 55);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(bodyFontSize);
        panelInstructions.SetColor(Color.white);
        
        // CONTROLS
        panelInstructions = new rmUiLabel("HOW TO PLAY", panelWidth, 200, false);
        panelInstructions.SetPosition(20, 320);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(titleFontSize);
        panelInstructions.SetColor(titleColour);

        // Shares its heading's y position; the two leading newlines in the text push the body
        // below the title.
        panelInstructions = new rmUiLabel(strControls.ToUpper(), panelWidth, 800, false);
        panelInstructions.SetPosition(30, 320);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(bodyFontSize);
        panelInstructions.SetColor(Color.white);
        
        // Powerups
        panelInstructions = new rmUiLabel("IRQ POWERUPS", panelWidth, 200, false);
        panelInstructions.SetPosition(20, 1140);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(titleFontSize);
        panelInstructions.SetColor(titleColour);

        panelInstructions = new rmUiLabel(powUpText.ToUpper(), panelWidth, 800, false);
        panelInstructions.SetPosition(30, 1140);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(bodyFontSize);
        panelInstructions.SetColor(Color.white);

        // Each powerup line is tinted to match the colour its text names, at hand-set y positions
        // down the panel.
        AddLine(1470, panelWidth, powUpText01, Color.red, root, bodyFontSize);
        AddLine(1530, panelWidth, powUpText02, new Color(1.0f, 0.45f, 0), root, bodyFontSize);
        AddLine(1590, panelWidth, powUpText03, new Color(0, 0.5f, 1.0f), root, bodyFontSize);
        AddLine(1675, panelWidth, powUpText04, new Color(0, 1.0f, 0), root, bodyFontSize);
        AddLine(1770, panelWidth, powUpExtra, Color.white, root, bodyFontSize);

        if (!m_calledFromIngame)
        {
            m_buttonCredits = new rmUiButton(STR_CREDITS, cButtonWidth, cButtonHeight, ButtonOkCallback);
            m_buttonCredits.SetParent(root);
            // Centred in the panel at x = (500 - 400) / 2 = 50, near the bottom of the 2000-high
            // panel.
            m_buttonCredits.SetPosition((panelWidth - cButtonWidth) / 2, 1900);
        }

        // Hides the in-game displays and shows the menu displays while help is open.
        m_game.m_displays.SetActive(false);
        m_game.m_displaysMenu.SetActive(true);
    }

    void AddLine(float y, int width, string text, Color c, rmUiObject root, int bodyFontSize)
    {
        // Uppercases the text like the other sections and places it at the fixed body indent of 30
        // with an 800 label height.
        rmUiLabel panelInstructions = new rmUiLabel(text.ToUpper(), width, 800, false);
        panelInstructions.SetPosition(30, y);
        panelInstructions.SetParent(root);
        panelInstructions.SetFontSize(bodyFontSize);
        panelInstructions.SetColor(c);
    }

    public override void Close()
    {
        HidePanel();

        // Turns off the menu displays but does not re-enable the in-game displays that Open
        // switched off.
        m_game.m_displaysMenu.SetActive(false);
    }

    public override void Update()
    {
        if (m_scene != null)
        {
            m_scene.Update(Time.deltaTime);
        }
    }
    public override void OnGUI()
    {
        // Sets the UI view matrix before drawing. A depth of 1000 places this GUI behind any GUI
        // drawn with a lower depth.
        rmUi.SetViewMatrix();
        GUI.depth = 1000;
        if (m_scene != null)
        {
            m_scene.Render();
        }
    }
}
