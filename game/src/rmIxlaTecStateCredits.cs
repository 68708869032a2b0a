using UnityEngine;

/// <summary>
/// Scrolling credits state. Open shows the credit displays and starts at y 100, and each Update
/// lowers m_ypos and redraws the whole list from that offset. y is chained through RenderHeader and
/// RenderDetailLine, which return the next y. When the list's running y passes -100, the state pops
/// itself through OnEscape, and Close hides the displays again.
/// </summary>
public class rmIxlaTecStateCredits : rmIxlaTecState
{
  /// <summary>
  /// Kept as a float so the small per-frame scroll accumulates; it is cast to int each frame.
  /// </summary>
  float  m_ypos = 0.0f;
  Texture2D m_logo = null;
  rmUiLedDisplay m_display;
  
    public override rmIxlaTecState.Id GetId()
    {
        return rmIxlaTecState.Id.LetsPlay;
    }


    #region button callbacks
    void ButtonOkCallback(rmUiButton but)
    {
        // Also reached with a null button from Update when the scroll ends.
        this.OnEscape();
    }
    #endregion

    public override void Open()
    {
        m_game.m_displaysCredit.SetActive(true);
        m_display = m_game.m_ledCreditBoard;
        m_logo = m_game.m_logoSmallTexture;
        m_ypos = 100;
    }


    public override void Close()
    {
        m_game.m_displaysCredit.SetActive(false);
    }
    
    public int RenderHeader(int x, int y, string str)
    {
        // Lines above -20 are skipped, but y still advances, so everything below keeps its layout.
        if ( y > -20 )
        {
            float w =  m_display.TextWidth(str, m_game.m_fontSmall, 2, 1, 0);
            // The x argument is replaced by a centered x.
            x = (int)(m_display.m_pixWidth - w)/2;
            m_display.BlitText(x,y, str, m_game.m_fontSmall, 2, 1, 0, 1);
            // A second draw one pixel to the right thickens the header.
            m_display.BlitText(x+1,y, str, m_game.m_fontSmall, 2, 1, 0, 1);
        }
        return y+15;
    }

    public int RenderDetailLine(int x, int y, string str)
    {
         // Same clipping and centering as RenderHeader, with the tiny font and an 8-pixel step.
         if ( y > -20 )
        {
            float w =  m_display.TextWidth(str, m_game.m_fontTiny, 1, 1, 0);
            x = (int)(m_display.m_pixWidth - w)/2;
            m_display.BlitText(x,y, str, m_game.m_fontTiny,1, 1, 0, 1);
        }
        return y+8;
    }

    public override void Update()
    {
        if (m_scene != null)
            m_scene.Update(Time.deltaTime);

        if ( null != m_display )
        {
            // 12 times 1.2 scrolls 14.4 pixels per second, about 0.24 per frame at 60 frames per
            // second.
            m_ypos -= Time.deltaTime*12.0f * 1.2f;

            int x = 5;

            int y = (int)m_ypos;

            // The title block is drawn at fixed x without the -20 check, and y then skips 56 past
            // it.
            m_display.BlitText(28, y, "One\nOne", m_game.m_fontBig, 1, -5, 14, 1);
            m_display.BlitText(19, y+24, "Zero", m_game.m_fontBig, 1, -5, 14, 1);
            m_display.BlitText(28, y+36, "One", m_game.m_fontBig, 1, -5, 14, 1);
            y += 56;
            y = RenderDetailLine(0, y, "Copyright 2016");
            y += 8;

            y = RenderDetailLine(0, y, "Brought to you");
            y = RenderDetailLine(0, y, "by");
            y += 20;

            // 70 pixels are reserved below the logo image.
            m_display.RenderImage(0, y, m_logo, 1.0f);
            y+=70;

            y = RenderDetailLine(22, y, " www.gamestudio.example");
            y += 40;

            y = RenderHeader(x, y, "PROGRAMMING");
            y = RenderHeader(x, y, "AND");
            y = RenderHeader(x, y, "DESIGN");
            y = RenderDetailLine(x, y, "Alex Carter");
            y+=20;

            y = RenderHeader(x, y, "ART");
            y = RenderDetailLine(x, y, "Sam Taylor");
            y+=20;

            y = RenderHeader(x, y, "MUSIC");
            y = RenderDetailLine(x, y, "\"Fighting Robots\"");
            y = RenderDetailLine(x, y, "by");
            y = RenderDetailLine(x, y, "MerGc Team");
            y += 10;

            y = RenderDetailLine(x, y, "\"Tenth Nail\"");
            y = RenderDetailLine(x, y, "\"Space Synth Extreme\"");
            y = RenderDetailLine(x, y, "\"Menus Background\"");
            y = RenderDetailLine(x, y, "by");
            y = RenderDetailLine(x, y, "Craze Music\nProductions");
            y += 16;

            y = RenderDetailLine(x, y, "\"Lost In Space\"");
            y = RenderDetailLine(x, y, "by");
            y = RenderDetailLine(x, y, "BeatDock");
            y = RenderDetailLine(x, y, "www.freesfx.co.uk");
            y += 20;

            y = RenderHeader(x, y, "SPECIAL");
            y = RenderHeader(x, y, "THANKS");
            y = RenderDetailLine(x, y, "Chris Morgan");
            y = RenderDetailLine(x, y, "Jamie Lee");
            y = RenderDetailLine(x, y, "Robin Hayes");
            y = RenderDetailLine(x, y, "Pat Quinn");
            y = RenderDetailLine(x, y, "and");
            y = RenderDetailLine(x, y, "Fatty the cat");
            y += 30;

            m_display.BlitText(0, y, " Thanks for playing our\n         game", m_game.m_fontTiny, 1, 1, 0, 1);

            // y is now just below the last line, so this fires once the whole list has scrolled
            // above -100.
            if ( y < -100 )
                ButtonOkCallback(null);
        }
    }

    public override void OnGUI()
    {
        rmUi.SetViewMatrix(1);

        if (m_scene != null)
        {
            m_scene.Render();
        }
    }

    #region virtuals
    public override void OnEscape()
    {
        // Returns to whichever state was below this one.
        m_game.PopState();       
    }

    #endregion virtuals
}
