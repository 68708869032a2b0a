 /*
  * Base for the game's screen states. The constructor creates the rmUiScene, and Init stores the
  * game and skin and fetches the database singleton. Subclasses override the virtual hooks, which
  * are empty or only log here: opening, closing, per-frame Update and OnGUI, focus, escape and
  * button presses. Helpers that read m_game, such as StartPixelRain, RenderScore and
  * CreateExpandImage, need Init to have run first. Buttons, pixel rain and quips are parented to
  * m_scene, so a state reaches them by updating and rendering that scene; float text and expand
  * images are not parented to it.
  */
 using System;
using UnityEngine;
using fastJSON;

public class rmIxlaTecState
{
    protected rmIxlaTecGame         m_game;
    protected rmIxlaTecDbase        m_dbase;
    protected bool                      m_active;
    protected GUISkin                   m_skin;
    protected rmUiScene                 m_scene;

    private rmPixelRain m_pixelRain;

    public enum Id {
        None,
        Idle,
        LetsPlay,
        WhatToDo,
        CountDown,
        Begin,
        InGame,
        InGameShow,
        EndGame,
        WellDone,
        Factoid,
        Options,
        MapPopup
    };

    public rmIxlaTecState()
    {
        m_scene = new rmUiScene();
    }

    public void SetActive( bool val)
    {
        m_active = val;
    }

    public bool IsActive()
    {
        return m_active;
    }

    public rmUiScene GetScene()
    {
        return m_scene;
    }

    public virtual Id GetId()
    {
        return Id.None;
    }

    public virtual void ButtonCallback(rmUiButton button)
    {

    }

    public virtual void OnCreditsAwarded()
    {

    }

    /// <summary>
    /// Builds a 500x80 button at row ypos that slides in to the horizontal centre, and returns
    /// ypos+100 for the next button. A null cb falls back to the overridable ButtonCallback, and a
    /// null parent to m_scene.
    /// </summary>
    protected float AddButton(float ypos, string strLabel, bool zoomRight, bool doMove, rmUiObject parent = null, rmUiButtonOnClickDelegate cb = null)
    {
        int width = 500;
        int height = 80;
        float offset = height + 20;
        Vector2 screenCenter = rmUi.GetScreenCenter();
        float xpos = screenCenter.x - width / 2;

        
        if (cb == null)
            cb = ButtonCallback;

        if (parent == null)
            parent = m_scene;

        rmUiButton temp = new rmUiButton(strLabel, width, height, cb);
        temp.SetParent(parent);

        // Home is just off one screen edge, and the extent is the offset from home to the centred
        // x. On a 1280-wide screen xpos is 640-250=390, so zoomRight gives home -500 and extent
        // 890, and otherwise home is 1280 and extent -890; both end at 390. Without doMove the
        // button stays off screen.
        if (zoomRight)
        {
            temp.SetHomePosition(new Vector2(-width, ypos), true);    
            temp.SetMaxExtent(xpos + width);    // Centre aligned
        }
        else
        {
            temp.SetHomePosition(new Vector2(rmUi.GetScreenWidth(), ypos), true);
            temp.SetMaxExtent(xpos - rmUi.GetScreenWidth());    // Centre aligned
        }

        temp.SetSlideToDestinationTime(0.5f);
        
        if ( doMove)
          temp.MoveToExtent( rmUiSlidingSurface.MoveType.Lerp);

        return ypos + offset;
    }

    public void StartPixelRain()
    {
        m_pixelRain = new rmPixelRain(m_game.m_ledMenu, m_game.m_fontTiny,
                                        9f, 150f,
                                        5, 1f, true);
        m_pixelRain.SetParent(m_scene);
        m_pixelRain.SetTop(0);
        m_pixelRain.SetBaseColour(new Color(0f, 1f, 1f, 0.5f));

        m_pixelRain.Start(15f, 40f, 1000f, 15f);
    }


    /// <summary>
    /// Running Init again sets m_active back to true and fetches the database singleton again.
    /// </summary>
    public void Init(rmIxlaTecGame g, GUISkin s) 
    {
        m_game = g;
        m_skin = s;
        m_dbase = rmSingleton<rmIxlaTecDbase>.Get();
        m_active = true;                    // Is active by default
    }

    public virtual void Open()
    {
        
    }

    public virtual void Close()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void OnGUI()
    {

    }
    
    public virtual void OnOutFocus()
    {
        Debug.Log("OOOUUUTT");
    }

    public virtual void OnInFocus()
    {
        Debug.Log("IIINNNNN");
    }

    public void SetSkin(GUISkin theSkin)
    {
        m_skin = theSkin;
    }

    public void SetGame( rmIxlaTecGame theGame)
    {
        m_game = theGame;
    }

    public rmIxlaTecGame GetGame()
    {
        return m_game;
    }

    public void PlayMenuMusic()
    {
        rmIxlaTecGame.Get().PlayMusic(m_game.m_menuMusic, 1f);
    }

    protected virtual void ExpandImageDoneCallback()
    { }

    public virtual void OnEscape()
    { }

    protected void SayQuip( string strQuip)
    {
        rmUiScrollyText scrolly = new rmUiScrollyText( m_game.m_ledInputBoard, strQuip, -25f, 0f);
        scrolly.SetParent(m_scene);
    }

    public virtual void OnAplicationPaused()
    { }

    /// <summary>
    /// Made through rmObj.New and never parented to m_scene. CenterX runs after Print, so it works
    /// on the text already set.
    /// </summary>
    public rmFloatText CreateFloatText(float x, float y, string str, bool centerX = false)
    {
        rmFloatText floatText = rmObj.New<rmFloatText>();
        floatText.Print(str);
        floatText.transform.position = new Vector3(x, y, 0f);
        if (centerX)
            floatText.CenterX();

        return floatText;
    }

    /// <summary>
    /// Returns an ordinal such as 1ST, 2ND, 3RD or 12TH. Values whose last two digits are 4 to 20
    /// always take TH, which covers 11, 12 and 13 (and 111, 112 and 113).
    /// </summary>
    protected string GetRankString( int r)
    {
        if ( r == 99999)
        {
            rmScoreSound m = new rmScoreSound();
            m.SetParent( m_scene);
            return "";
        }

        string rank = r.ToString();

        // Traced: 21 leaves a remainder of 21, which is outside 4..20, and ends in 1, giving 21ST.
        // 102 leaves 2, giving 102ND, and 40 falls through to TH. A negative rank keeps a negative
        // remainder, so -1 becomes -1ST.
        if ((r % 100 > 3) && (r % 100 < 21))
            rank += "TH";
        else if (rank.EndsWith("1"))
            rank += "ST";
        else if (rank.EndsWith("2"))
            rank += "ND";
        else if (rank.EndsWith("3"))
            rank += "RD";
        else
            rank += "TH";

        return rank;
    }

    /// <summary>
    /// Green marks a run that is beating the high score; the final SetColor(white) keeps that tint
    /// off later blits.
    /// </summary>
    protected void RenderScore(rmLevelMode gameMode)
    {
        rmUiLedDisplay board = m_game.m_ledScoreBoard;

        if (gameMode == rmLevelMode.Story)
        {
            // The time is drawn first in black at row 2, then in the result colour at row 1, which
            // leaves a dark shadow one pixel under the digits.
            board.SetColor(Color.black);
            board.BlitText(17, 2, rmUtil.GetTimeString((int)rmIxlaTecGameStats.m_secondsLasted) , m_game.m_fontTiny, 1f, 1f, 0f, 1f);
            if (rmIxlaTecGameStats.IsBeatingHiScore())
                board.SetColor(Color.green);
            else
                board.SetColor(Color.white);
            board.BlitText(17, 1, rmUtil.GetTimeString((int)rmIxlaTecGameStats.m_secondsLasted), m_game.m_fontTiny, 1f, 1f, 0f, 1f);
        }
        else
        {
            // The score appears as 16 binary slots, with the lowest bit rightmost at pixWidth-4
            // and each higher bit 4 pixels to the left. Only the low 16 bits show, so 65536 looks
            // like 0.
            int score = rmIxlaTecGameStats.m_score;
            int dw = 4;
            int xPos = m_game.m_ledScoreBoard.m_pixWidth - dw;

            rmSpriteAnimFrame fontOn = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchUp);
            rmSpriteAnimFrame fontOff = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchDown);
            
            if (rmIxlaTecGameStats.IsBeatingHiScore())
                board.SetColor(Color.green);
            
            for (int i=0; i < 16; i++)
            {
                // A set bit draws the majorSwitchDown frame and a clear bit the majorSwitchUp
                // frame. A score of 5 (binary 101) puts the down frame in the rightmost and
                // third-from-right slots.
                if ((score & 1) != 0)
                {
                    board.RenderImage(xPos, 2, fontOff.m_width, fontOff.m_height, fontOff.m_rawPixelData, 1.0f);
                }
                else
                {
                    board.RenderImage(xPos, 2, fontOn.m_width, fontOn.m_height, fontOn.m_rawPixelData, 1.0f);
                }

                score = score >> 1;
                xPos -= dw;
            }
        }
        board.SetColor(Color.white);
    }

    protected void AddRotata()
    {
        // rmRoPotata spins the main LED board and then destroys the object it sits on, so it gets
        // an object of its own.
        new GameObject("RoPotata").AddComponent<rmRoPotata>();
    }

    /// <summary>
    /// Returns null for a null texture. Otherwise the image is centred by its middle handle and
    /// parented to the game's transform. It is given the virtual ExpandImageDoneCallback, so a
    /// subclass override is the one it receives.
    /// </summary>
    protected rmExpandImage CreateExpandImage(Texture2D tex, AudioClip sound, float delay)
    {
        if (null == tex)
            return null;

        rmExpandImage main = null;

        GameObject obj = new GameObject();

        if (null != obj)
        {
            main = obj.AddComponent<rmExpandImage>();
            if (null != main)
            {
                main.Init(tex, ExpandImageDoneCallback, sound, delay, 4f, 2f);
                main.SetHandle(rmImage.Handle.Middle);
                main.transform.position = new Vector3( rmUi.GetScreenWidth() / 2f,
                                                        rmUi.GetScreenHeight() / 2f,
                                                        0f);
            }
            obj.transform.parent = m_game.transform;
        }

        return main;
    }

    

    /// <summary>
    /// The two null checks are independent, so a missing power-up does not stop the panel from
    /// showing.
    /// </summary>
    public void ShowPanel()
    {
        if (m_game.m_powerUp != null)
            m_game.m_powerUp.gameObject.SetActive(false);

        if (m_game.m_panel != null)
            m_game.m_panel.gameObject.SetActive(true);
    }

    public void HidePanel()
    {
        if (m_game.m_panel != null)
            m_game.m_panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// GUI.Window only works when called from OnGUI. DoTestWindow draws nothing, so only the titled
    /// 600x800 frame appears.
    /// </summary>
    public void RenderTestWindow()
    {
        float w = 600;
        float h = 800;
        float x = (rmUi.GetScreenWidth() - w) / 2;
        float y = (rmUi.GetScreenHeight() - h) / 2;

        GUI.Window(999, new Rect(x, y, w, h), DoTestWindow, "Console");
    }

    public void DoTestWindow(int windowId)
    {
    }
}
