/*
 * Pause screen state. The constructor starts a cyan pixel-rain effect on the main LED board, and
 * Open slides in Resume and Quit buttons only when the pause came from in-game. Update steps the
 * scene and writes "PAUSED" down the board on every call; every 0.6 seconds it also sends either a
 * blank line or a short code-like listing to the game console. Quit clears the top state and
 * queues the main menu, while Resume and Escape pop this state.
 */
using UnityEngine;

public class rmIxlaTecStatePause : rmIxlaTecState
{
    private rmUiButton m_buttonStart;
    private rmUiButton m_buttonQuit;

    private bool m_calledFromIngame;

    private rmUiLedDisplay m_disp;

	protected rmPixelRain m_pr;

	public override rmIxlaTecState.Id GetId ()
	{
		return rmIxlaTecState.Id.LetsPlay;
	}

    public rmIxlaTecStatePause(bool calledFromIngame)
	{
		m_game = rmIxlaTecGame.Get();
        m_calledFromIngame = calledFromIngame;

		m_disp = m_game.m_ledMainBoard;

		m_pr = new rmPixelRain(m_game.m_ledMainBoard,m_game.m_fontTiny,32,150,5,2,true);
		m_pr.SetParent(m_scene);
		m_pr.SetTop(0);
		m_pr.SetBaseColour(new Color(0,1,1,0.5f));
		m_pr.Start(15,40,1000,15);		
	}

	private void ButtonOkCallback(rmUiButton but) 
	{

		if (but == m_buttonQuit)
		{
			m_game.ClearTopState();
			m_game.SetNextState(new rmIxlaTecStateMainMenu());
		}
		else
        {
            // Both branches pop the state, so Resume behaves the same whichever way the pause was
            // opened.
            if(m_calledFromIngame)
            {
                m_game.PopState();
            }
			else
			{
				m_game.PopState();
			}
        }
	}

	public override void    OnInFocus()
	{

	}

	public override void    OnOutFocus()
	{

	}
	
	public override void OnEscape()
	{
        m_game.PopState();
	}

	public override void	Open()
	{
   		ShowPanel();

   		int w = 400;
        int h = 60;
        float ny = h+20;
        float cy = rmUi.GetScreenHeight() - ny;
        float t = 0.5f;
        float xNewPos  = (rmUi.GetScreenWidth()-w)/2;

        if(m_calledFromIngame)
        {        
               
            // The buttons stack upward from the bottom: on a 720-high screen cy starts at 640,
            // Resume sits at 560 and Quit goes back to 640.
            cy -= ny;

            m_buttonStart = new rmUiButton("Resume",w,h,ButtonOkCallback);
            m_buttonStart.SetParent (m_scene);
            // Resume starts off the left edge and Quit off the right; each mover is given the
            // centred target (440 on a 1280-wide screen), the start position and 0.5.
            m_buttonStart.SetPosition (-w,cy);
            m_buttonStart.SetMover(new rmUiObjectMoverLerp(new Vector2(xNewPos , cy), m_buttonStart.m_localPos, t));
            cy+= ny;

            m_buttonQuit = new rmUiButton("Quit",w,h,ButtonOkCallback);
            m_buttonQuit.SetParent (m_scene);
	        m_buttonQuit.SetPosition (rmUi.GetScreenWidth(), cy);
            m_buttonQuit.SetMover(new rmUiObjectMoverLerp(new Vector2(xNewPos , cy), m_buttonQuit.m_localPos, t));
        }

	}	
	
	public override void 	Close()
	{

    	HidePanel();

		m_game.m_displaysMenu.SetActive(false);
	}

	void BlitChat(float y,string c,bool shadow)
	{
		if(!shadow)
		{
			m_disp.SetColor(Color.grey);
			m_disp.BlitTextCentered(y,c,m_game.m_fontBig,1.0f,-5f,14f,1f);
			y--;
		}		
		m_disp.SetColor(Color.white);
		m_disp.BlitTextCentered(y,c,m_game.m_fontBig,1.0f,-5f,14f,1f);

	}

	float m_timer;
	public override void	Update()
	{
		if(m_scene != null)
		{
			m_scene.Update(Time.deltaTime);
		}

		BlitChat(10,"P",false);
		BlitChat(22,"A",false);
		BlitChat(34,"U",false);
		BlitChat(46,"S",false);
		BlitChat(58,"E",false);
		BlitChat(70,"D",false);

		// m_timer starts at zero, so the first Update already prints to the console.
		m_timer -= Time.deltaTime;
		if(m_timer < 0 )
		{
			float f = rmUtil.Rand();
			if(f > 0.8f)
			{
				f = rmUtil.Rand();
				if(f > 0.6f)
				{
					m_game.Console("LDA,#0");
					m_game.Console("JSR,LVL");
				}
				else
				{
					m_game.Console("LDA,X)");
					m_game.Console("CPA,$FF");
					m_game.Console("BNE,CHKINP");
				}
			}
			else
			{
				m_game.Console("");
			}

			m_timer = 0.6f;
		}


	}

	// < 2D  > 
	public override void	OnGUI()
	{
		rmUi.SetViewMatrix(1);
		GUI.depth = 1000;

		if(m_scene != null)
		{
			m_scene.Render();
		}

	}	
}
