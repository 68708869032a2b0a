using UnityEngine;
using System;
using System.Collections.Generic;

using JSON = fastJSON.JSON;

/// <summary>
/// Game-over screen on the main LED board, driven by m_gameOverTimer, which counts seconds since
/// the last Update began. After 1.4 seconds it plays the sound and does a one-time fade blit of
/// GAME OVER, starts pixel rain and shows a random quip. From 5 seconds, every frame fade-blits the
/// score, hits and accuracy, plus the online rank and a blinking HI-SCORE label for a new high
/// score. At 20 seconds or on any input it moves to the main menu. Open turns off frame clearing so
/// fade blits build up, and Close turns it back on.
/// </summary>
public class rmIxlaTecStateGameOver : rmIxlaTecStateLevelCompleted
{
    public override rmIxlaTecState.Id GetId()
    {
        return rmIxlaTecState.Id.LetsPlay;
    }

    /// <summary>
    /// One-shot flag so the GAME OVER blit, sound and quip happen once.
    /// </summary>
    private bool m_doFadeBlit = true;
    private rmPixelRain m_pr;
    /// <summary>
    /// Empty until RankingCallBack runs; the rank lines stay hidden while it is empty.
    /// </summary>
    private string m_strRank = "";
    private bool m_achievedHiScore = false;
    private float m_gameOverTimer = 0.0f;

    /// <summary>
    /// DoFadeBlit picks one of these at random.
    /// </summary>
    private string[] m_strQuips = new string[]
    {
        "ha haar, are you a two bit operator?",
        "Did you byte off more than you can chew?",
        "Let byte gones be Byte gones!",
        "bit, bit, bit, byte, byte, byte.",
        "Did you get on the wrong databus?",
        "DataBus Da Mov!",
        "Careful, I byte!",
        "Syntax error!",
        "I bet that Hertz!",
        "To free or not to free that is the question!?",
        "You're no Big Endian",
        "3583 Bytes Free"
    };

    public rmIxlaTecStateGameOver(rmIxlaTecRoundData data) : base(data)
    {
    }

    public override void Open()
    {
        m_game.m_displays.SetActive(true);

        m_game.m_ledMainBoard.m_clearFrames = false;

        m_pr = new rmPixelRain(m_game.m_ledMainBoard, m_game.m_fontTiny, 64, 20, 700, 1, true);
        m_pr.SetTop(0);
        m_pr.SetParent(m_scene);
        m_pr.SetBaseColour(new Color(0,1,1,0.1f));
        m_pr.SetBlendMode(rmUiLedDisplay.BlendMode.Alpha);

        // Records the new high score, requests the ranking, whose reply arrives later in
        // RankingCallBack, and saves.
        if (rmIxlaTecGameStats.IsBeatingHiScore())
        {
            m_achievedHiScore = true;
            rmIxlaTecGameStats.UpdateHiScore();

            m_game.GetRanking(rmIxlaTecGameStats.m_lastLevelMode, rmIxlaTecGameStats.m_lastDifficulty, false, true, RankingCallBack);
            m_game.SaveGame();
        }
    }

    public override void Close()
    {
        m_game.m_ledMainBoard.ResetFadeTimes();
        m_game.m_ledInputBoard.ResetFadeTimes();

        m_game.m_ledMainBoard.m_clearFrames = true;
        m_game.ConsoleClear();
    }

 // displays last score
    void RenderEndgameScore(bool renderTime)
    {
        // In time mode the seconds lasted are drawn at x 17; otherwise the low 16 bits of the
        // score are drawn as switch sprites.
        rmUiLedDisplay disp = m_game.m_ledMainBoard;

        int x = disp.m_pixWidth - 4, y = 70;

        if (renderTime)
        {
            x = 17;
            disp.BlitText(x, y, rmUtil.GetTimeString((int)rmIxlaTecGameStats.m_secondsLasted), m_game.m_fontTiny, 1, 1, 0, 1);
            return;
        }
        int score = rmIxlaTecGameStats.m_score;

        rmSpriteAnimFrame onFrame = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchUp);
        rmSpriteAnimFrame offFrame = m_game.m_fontTiny.GetFrame((uint)rmIxlaTecCharSpriteSet.Type.majorSwitchDown);

        int width = 0;
        // The first pass only measures: set bits use the switch-down frame, clear bits use the
        // switch-up frame plus a 1-pixel gap.
        for ( int i=0 ; i<16 ; ++i )
        {
            if ( (score & 1) != 0 )
            {
                width += offFrame.m_width;
            }
            else
            {
                width += onFrame.m_width + 1;
            }
            score >>= 1;
        }
        // The shifts consumed the copy, so the score is reloaded for the drawing pass.
        score = rmIxlaTecGameStats.m_score;

       // Drawing runs right to left from the right end of the centered span, so bit 0 is
       // rightmost; e.g. with both frames 3 wide and score 5, width is 2*3 + 14*4 = 62, and on a
       // 64-pixel board x starts at 1 + 62 = 63.
       x = ((disp.m_pixWidth - width)/2)+width;

        for ( int i=0 ; i<16 ; ++i )
        {
            if ( (score & 1) != 0 )
            {
                x -= offFrame.m_width;
                disp.RenderImage(x, y, offFrame.m_width, offFrame.m_height, offFrame.m_rawPixelData);
            }
            else
            {
                x -= onFrame.m_width + 1;
                disp.RenderImage(x, y, onFrame.m_width, onFrame.m_height, onFrame.m_rawPixelData);
            }
            score >>= 1;
        }
    }

    void DoFadeBlit()
    {
        if ( m_doFadeBlit && m_gameOverTimer > 1.4f )
        {
            m_doFadeBlit = false;
            m_game.PlaySfx(m_game.m_soundGameOver);
            // Fade blending at 1/8 makes the text build up over frames, since clearing is off.
            m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 1.0f/8.0f);
            m_game.m_ledMainBoard.BlitText(2,2, "GAME\nOVER", m_game.m_fontBig, 1, -5, 14, 1);
            m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal);
            m_pr.SetTop(0);
            m_pr.Start(20, 40, 5, 2);


            // Rand times 12 truncated gives the quip index.
            string quip = m_strQuips[ (int)(rmUtil.Rand()*m_strQuips.Length)];
            SayQuip(quip);
        }
    }

    void DoScoreBlit()
    {
        // Redrawn every frame after 5 seconds, so the fade blend keeps the board topped up.
        if ( m_gameOverTimer > 5.0f )
        {
            m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 1.0f/11.0f);

            if (m_achievedHiScore)
            {
                if ( String.IsNullOrEmpty(m_strRank) == false )
                {
                    m_game.m_ledMainBoard.BlitTextCentered(33, "RANK", m_game.m_fontSix, -1, 11, 0, 1);
                    m_game.m_ledMainBoard.BlitTextCentered(43, m_strRank, m_game.m_fontSix, -1, 11 , 0, 1);
                }

                // Toggles every quarter second: at 5.1 seconds int(20.4) is 20, which is even, so
                // it shows; at 5.3 it is 21, so it hides.
                if ( ((int)(m_gameOverTimer*4))%2 == 0)
                {
                    m_game.Console("NOP");
                    m_game.m_ledMainBoard.BlitText(4, 60, " HI-SCORE", m_game.m_fontSmall, 1, 1, 0, 1);
                }
            }
            else
            {
                m_game.m_ledMainBoard.BlitText(13, 60, " SCORE", m_game.m_fontSmall, 1, 1, 0, 1);
            }

            string hits = GetPercentString("HITS",rmIxlaTecGameStats.m_totalSpawnCount, rmIxlaTecGameStats.m_totalHitCount, SubState.End);
            // Accuracy counts hits as shots fired minus misses.
            string accuracy = GetPercentString("ACCURACY", rmIxlaTecGameStats.m_totalShotCount, rmIxlaTecGameStats.m_totalShotCount - rmIxlaTecGameStats.m_totalShotMissCount, SubState.End);

            m_game.m_ledMainBoard.BlitText(5, 80, hits, m_game.m_fontTiny, 0, 1, 4, 1);
            m_game.m_ledMainBoard.BlitText(5, 86, accuracy,m_game.m_fontTiny, 0, 1, 4, 1);
            RenderEndgameScore(rmIxlaTecGameStats.IsArcadeMode());

            m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal);
        }
    }

    public override void Update()
    {
        m_scene.Update(Time.deltaTime);
        m_gameOverTimer += Time.deltaTime;

        DoFadeBlit();

        DoScoreBlit();

        // After OnEscape the next Update passes both earlier thresholds too, so any pending fade
        // and score blits run once before leaving.
        if ( m_gameOverTimer > 20.0f || rmInputManager.DidUserInput() )
        {
            m_game.SetNextState( new rmIxlaTecStateMainMenu() );
        }
    }

    public override void OnEscape()
    {
        // Forces the timeout on the next Update instead of leaving at once.
        m_gameOverTimer = 1000.0f;
    }

    public void RankingCallBack(String result)
    {
        int rank = GetRankFromJson(result);
        // From now on DoScoreBlit shows the stored string whenever it is non-empty.
        m_strRank = GetRankString(rank);
    }

    public int GetRankFromJson( String result )
    {
        // Stays 9999 for empty input, a failed parse or cast, a missing key, or a reply whose
        // success or message does not match.
        int rank = 9999;
        if (String.IsNullOrEmpty(result) == false)
        {
            Debug.Log(result);

            Dictionary<string, object> message = null;

            try
            {
                message = (Dictionary<string, object>)JSON.Instance.Parse(result);

                if(message.ContainsKey("success") && message["success"].ToString().Equals("true"))
                {
                    // check the message
                    string responseMessage = message["message"].ToString();

                    if(responseMessage.Equals("Rank"))
                    {
                        rank = System.Convert.ToInt32(message["data"]);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        return rank;
    }

    // called constantly
    public override void OnGUI()
    {
        GUI.skin = m_game.m_guiSkin;
        GUI.depth = 6;

        rmUi.SetViewMatrix(1);
        // Draws the score for the last level mode before the scene renders over it.
        RenderScore(rmIxlaTecGameStats.m_lastLevelMode);

        m_scene.Render();
    }

}
