/*
 * Hi-score panel. GetRanking deletes every child, rebuilds the title and RESET button, requests
 * story and arcade rankings from the game and shows a timer. Each reply arrives at its own
 * callback, which places a section header, passes the JSON to ProcessRankingCallBack and then
 * hides the timer. A reply counts only when its success field reads "true": message "Rank" adds
 * the player's own row, and "RankList" adds one row per player every 160 pixels until the section
 * is full. m_scoreY is the running y cursor, reset by each callback.
 */
using UnityEngine;
using System.Collections.Generic;
using fastJSON;

// hi scores for both Arcade and Story modes
public class rmUiHiScores : rmUiPanel
{
	rmIxlaTecGame	m_game;
	rmUiLabel			m_label;
	bool				m_resetScores;

	float 				m_scoreY = 10;
	/// <summary>
	/// The arcade section starts at this y, and the story list stops before it.
	/// </summary>
	float 				m_arcadeYPos = 1000;

	rmUiButtonOnClickDelegate	m_buttonHighScoreCallback;
	rmUiPanel					m_headerPanel;

	public rmUiHiScores(rmIxlaTecGame game, bool resetScores, rmUiButtonOnClickDelegate cb) : base(580,2000,new Color(0.07f,0.2f,0.3f,0.85f))
	{
		m_game = game;
		m_resetScores = resetScores;
		m_buttonHighScoreCallback = cb;
		SetMover(new rmUIObjectMoverSwipe(1,-1600,-400));

	}

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	protected virtual void Init()
	{
		m_scoreY = 10;
		m_scoreY = AddTitle(m_scoreY,"WORLD WIDE HI-SCORES");
		
		rmUiButton but2 = new rmUiButton("RESET",500,80,m_buttonHighScoreCallback);
		but2.SetPosition(40,GetHeight() - 100);
		but2.SetParent(this,true);		
	}

	float AddTitle(float ypos,string str)
	{
		m_label = new rmUiLabel(str,540,200,false);
		m_label.SetPosition(GetWidth()/2,ypos);
		m_label.SetCentered(true);
		m_label.SetParent(this);
		m_label.SetFontSize(30);
		m_label.SetColor(Color.white);
		return ypos + 60;
	}

	float AddHeader(float ypos,string str)
	{
		// There are 35 pixels of gap above the header panel and 50 below it: a section at 100 puts
		// the header at 135 and the first row at 185.
		ypos += 35;
		m_headerPanel = new rmUiPanel(540,45,new Color(0,0,0,0.6f));
		m_headerPanel.SetPosition(20, ypos);
		m_headerPanel.SetParent(this,true);
		
		m_label = new rmUiLabel(str,540,200,false);
		m_label.SetPosition(10,5);
		m_label.SetParent(m_headerPanel);
		m_label.SetFontSize(30);
		m_label.SetColor(Color.cyan);
		return ypos + 50;
	}

	float AddDetailLine(float ypos,string str,string str2)
	{
		m_label = new rmUiLabel(str.ToUpper(),540,600,false);
		m_label.SetPosition(10,ypos);
		m_label.SetParent(this);
		m_label.SetFontSize(22);
		m_label.SetColor(Color.white);
		if(str2 != null)
		{
			m_label = new rmUiLabel(str2.ToUpper(),540,600,false);
			m_label.SetPosition(250,ypos);
			m_label.SetParent(this);
			m_label.SetFontSize(22);
			m_label.SetColor(Color.white);		
		}

		return ypos + 30;
	}

	public void ArcadeRankingCallBack(string result)
	{
		m_scoreY = m_arcadeYPos;
		m_scoreY = AddHeader(m_scoreY, "Arcade");
		ProcessRankingCallBack(result,true);

		m_game.HideTimer();
	}

	// send data back up to rankings screen...
	public void RankingCallBack(string result)
	{
		m_scoreY = 100;
		m_scoreY = AddHeader(m_scoreY, "UberCom 1101");
		ProcessRankingCallBack(result,false);

		m_game.HideTimer();
	}

	// multiple entries
    void ProcessPlayer(float y,bool isArcade,Dictionary<string, object> s)
    {
		rmRankScore rank = null;

		if(isArcade)
		{
			rank = new rmRankScoreArcade(0,0,0,0,Color.white);
		}
		else
		{
			rank = new rmRankScoreStory(0,0,0,0,Color.white);
		}
		
		try
		{
			rank.LoadFromDictionary(s);
			// The row is parented only after loading succeeds, so a row whose dictionary throws is
			// logged and left out.
			rank.SetParent(this);
			rank.SetPosition(20,y);			

		}
		catch (System.Exception e)
		{
    		Debug.LogWarning(e.ToString());
		}
    }

	void AddOldRank(float y,int rank,bool isArcade)
	{
		rmRankScore r = null;
		if(isArcade)
		{
			r = new rmRankScoreArcade(9,rank,9,9,Color.white);
		}
		else
		{
			r = new rmRankScoreStory(99,rank,99,99,Color.white);
		}

		r.SetParent(this);
		r.SetPosition(20,y);
		r.SetToOwner();
		r.Init();
	}

    public int ProcessRankingCallBack(string result,bool isArcade)
    {
    	int 				myrank = 0; // zero (number)  indicates not in top 20
    	Dictionary<string, object> root = null;

	    if(!string.IsNullOrEmpty(result))
	    {
	    	Debug.Log(result);
	        try
	        {
	            root = (Dictionary<string, object>)fastJSON.JSON.Instance.Parse(result);

	            if( root.ContainsKey("success") && root["success"].ToString().Equals("true") == true)
	            {		
	            	string msg = root["message"].ToString();
	            	if(msg.Equals("Rank"))
	            	{
	            		// deliver special message
	            		// to show myself moved up in the HIGH SCORE Table
	            		myrank = System.Convert.ToInt32(root["data"]);
	            		if(isArcade)
	            		{
	            			m_scoreY = 400;
	            			// m_headerPanel is the arcade header that ArcadeRankingCallBack added
	            			// just before this call; it is moved to 55 pixels above the own-rank
	            			// row at 400.
	            			m_headerPanel.SetPosY(m_scoreY-55);
	            		}

	            		AddOldRank(m_scoreY,myrank,isArcade);
	            		m_scoreY += 160;
	            	}
	            	else
	            	if(msg.Equals("RankList"))
	            	{
						
						Dictionary<string, object> data = (Dictionary<string, object>)root["data"];
						List<object> arr = (List<object>)data["list"];
	
						foreach(var p in arr)
						{
							// A table shows the rows that fit in its part of the panel: the story table
							// above the arcade table, the arcade table above RESET.
							if(m_scoreY + 150 > (isArcade ? GetHeight() - 100 : m_arcadeYPos))
								break;
							// Story rows land at 185, 345, 505, 665 and 825, since 985 + 150
							// passes 1000; on a 2000-high panel the arcade rows start at 1085 and
							// stop after 1725.
							ProcessPlayer(m_scoreY,isArcade,(Dictionary<string, object>)p);
							m_scoreY += 160;
						}
	            	}
	            }
	        }
	        catch (System.Exception e)
	        {
	        	// A failed parse or cast is only logged; rows already added stay on the panel.
	        	Debug.LogWarning(e.ToString());
	        }
		}

		return myrank;
	}

	public void GetRanking()
	{
		// removes all UI elements...
		rmUiScene.DeleteTree(GetChild());
		// Init restores the title and RESET button that DeleteTree just removed.
		Init();

		// Request ranking data from REST api
		m_game.GetRanking(rmLevelMode.Story, rmIxlaTecDifficultyLevel.Easy, m_resetScores, false, RankingCallBack);
		m_game.GetRanking(rmLevelMode.Arcade, rmIxlaTecDifficultyLevel.Easy, m_resetScores, false, ArcadeRankingCallBack);
		m_game.ShowTimer(null,1.5f);
	}
}
