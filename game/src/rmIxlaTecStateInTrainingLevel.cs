/*
 * A training variant of the in-level state. The constructor stores the training mode in
 * rmIxlaTecGameStats, and RenderClue reads it back each frame to choose the label and which hints
 * to draw. A successful shot only plays a sound, writes two console lines and flags the shot for
 * removal. Bonus pushes are ignored, and the interrupt action rewinds the spawner by one step.
 * Update draws the clue, updates the RAM line and rewind value, and queues the main menu once the
 * spawner reaches maximum RAM or is done.
 */
using UnityEngine;

public class rmIxlaTecStateInTrainingLevel : rmIxlaTecStateInLevel {

    float m_rewindAmount;
    string m_lastStringBinVal;

    public override Id GetId()
    {
        return Id.LetsPlay;
    }

    int m_lastSpawnVal = -1;
    /// <summary>
    /// RenderClue indexes this array with the integer value of m_lastLevelMode, so mode values 0 to
    /// 2 give an empty label and 3 to 6 give the named ones.
    /// </summary>
    string[] m_names = { "", "", "", "BINARY", "DECIMAL", "HEXIDECIMAL" ,"ASCII"};

    public rmIxlaTecStateInTrainingLevel(rmIxlaTecRoundData levelData,rmLevelMode mode)
        : base(levelData) {
        rmIxlaTecGameStats.m_lastLevelMode = mode;
    }
    public override void OnInFocus()
    {
        m_game.PlayMusic(m_game.m_trainingMusic, 1.0f);
        m_game.m_displays.SetActive(true);
        m_game.m_ledMainBoard.DirtyAll();
    }
    
    /// <summary>
    /// The override is empty, so bonus interrupts never queue anything in training.
    /// </summary>
    protected override void IrqPush(rmIrqBonus b) { }

    public override void OnEscape()
    {
        m_game.SetNextState(new rmIxlaTecStateMainMenu(), true);
    }

    public override void OnAplicationPaused()
    {
        m_game.PushState(new rmIxlaTecStatePause(true));
    }

    protected override void DoIrq() {
        // Casting 1.0 to int rewinds exactly one step. UpdateRewindAmount then lowers the value by
        // 2 per second, so it falls to zero after about half a second.
        m_rewindAmount = 1.0f;
        m_shotSpawner.Rewind((int)m_rewindAmount);
        CreateFloatText(15.0f, 40.0f, "REWIND", true);
    }

    void UpdateRewindAmount() {
        if (m_rewindAmount>0.0f) {
            m_rewindAmount-=2.0f*Time.deltaTime;
        }
    }

    public override void DoSuccessfulShot(rmDigitalShot s, int multiplyerOverload = 0) {
        m_game.PlaySfx(m_game.m_soundMovSuccess, 1.0f);
        m_game.Console("LDA,0");
        m_game.Console("JSR,#68");
        s.m_killMe = true;
    }


    public override void Update()
    {
        RenderClue();
        UpdateRamLine();
        UpdateRewindAmount();

        if (m_shotSpawner != null)
        {
            // The next state is only queued here, so the spawner still updates and renders for the
            // rest of this frame.
            if (m_shotSpawner.IsAtMaxRam() || m_shotSpawner.IsDone())
            {
                m_game.SetNextState(new rmIxlaTecStateMainMenu(),true);
                AddRotata();
            }
            m_shotSpawner.Update(Time.deltaTime);
            m_shotSpawner.Render();
        }
        GetInput();

        UpdateRage();

        if (m_scene != null)
        {
            m_scene.Update(Time.deltaTime);
        }
    }

    protected void RenderClue() {

        // Immediate mode is turned on for all of the clue drawing and turned off again at the end
        // of this method.
        m_game.m_ledMainBoard.SetImmediateMode(true);
        rmDigitalShot lowest = m_shotSpawner.GetLowestShot();
        bool showSpawn = false;
        if (lowest != null) {
            int temp = lowest.m_val;
            string s = "";
            // The spawn hints are shown only while the lowest shot's y is above half the board's
            // pixel height.
            if (lowest.m_pos.y > m_game.m_ledMainBoard.m_pixHeight / 2) {
                showSpawn = true;
            }
            // The value and its binary string are kept when no shot exists. As a result, the -1
            // check below only hides the hints before the first shot.
            m_lastSpawnVal = temp;
            // Bits are prepended from the lowest one up, stopping once the rest is zero, for at
            // most 16 digits. For example, 5 gives "1", then "01", then "101". A value of 0 gives
            // "0".
            for (int i = 0; i < 16; i++) {
                if ((temp & 1) != 0) {
                    s = "1" + s;
                } else {
                    s = "0" + s;
                }
                temp >>= 1;
                if (temp == 0) {
                    break;;
                } 
            }
            m_lastStringBinVal = s;
        }

        // Each text is drawn twice, one row apart: first in c, then in the brighter d, with the
        // second pass drawn over the first.
        Color c = m_game.m_ledMainBoard.m_baseColour * 1.5f;
        Color d = m_game.m_ledMainBoard.m_baseColour * 2.5f;

        rmLevelMode mode = rmIxlaTecGameStats.m_lastLevelMode;
        string str = m_names[(int)mode];

        m_game.m_ledMainBoard.SetColor(c);
        m_game.m_ledMainBoard.BlitTextCentered(4.0f, str, m_game.m_fontSmall);

        m_game.m_ledMainBoard.SetColor(d);
        m_game.m_ledMainBoard.BlitTextCentered(5.0f, str, m_game.m_fontSmall);


        if (m_lastSpawnVal != -1) {
            if (showSpawn) {

                // The decimal value is drawn in every mode except decimal, and the binary string
                // in every mode except binary.
                if (mode!= rmLevelMode.TrainingDecimal) {
                    m_game.m_ledMainBoard.SetColor(c);
                    m_game.m_ledMainBoard.BlitTextCentered(12.0f, "" + m_lastSpawnVal, m_game.m_fontSmall);

                    m_game.m_ledMainBoard.SetColor(d);
                    m_game.m_ledMainBoard.BlitTextCentered(13.0f, "" + m_lastSpawnVal, m_game.m_fontSmall);
                }

                if (mode != rmLevelMode.TrainingBinary) {
                    rmUiLedDisplay disp = m_game.m_ledScoreBoard;

                    // On the score board, the string is drawn in black one row below a white copy.
                    disp.SetColor(Color.black);
                    disp.BlitTextCentered(2.0f, m_lastStringBinVal, m_game.m_fontTiny, 0.0f, 0.0f, 4.0f, 1.0f);
                    disp.SetColor(Color.white);
                    disp.BlitTextCentered(1.0f, m_lastStringBinVal, m_game.m_fontTiny, 0.0f, 0.0f, 4.0f, 1.0f);

                    disp = m_game.m_ledMainBoard;
                    disp.SetColor(c);
                    disp.BlitTextCentered(74.0f, m_lastStringBinVal ?? "", m_game.m_fontSix,-1);

                    disp.SetColor(d);
                    disp.BlitTextCentered(75.0f, m_lastStringBinVal ?? "", m_game.m_fontSix, -1);
                }
            }
        }
        m_game.m_ledMainBoard.SetImmediateMode(false);
    }

    public override void OnGUI()
    {
        GUI.skin = m_game.m_guiSkin;
        GUI.depth = 6;

        rmUi.SetViewMatrix(1.0f);

        RenderRegister();
        RenderProgress();

        if (m_scene != null) m_scene.Render();

    }
}
