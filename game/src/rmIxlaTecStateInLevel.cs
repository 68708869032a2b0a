/*
 * Runs one round of play. Open builds the round: a three-slot bonus stack, three electro lines, a
 * shot spawner chosen from the level type and mode, and pixel rain. Update then drives the round
 * each frame, and Close undoes it. Touch zones or arrow keys, or the autoplay routine, append '0'
 * and '1' characters to a register of at most eight characters. DoMov compares that register with
 * the lowest shot, scores hits with a multiplier of up to 3, may push a bonus, and clears the
 * register; DoIrq pops the top bonus and starts it. A rage meter fills on some hits, boosts the
 * spawner when full and tints the main LED board. Update ends the round when the spawner reports
 * maximum RAM or reports that it is done.
 */
using System;
using System.Collections.Generic;
using galleRex;
using UnityEngine;
using Random = UnityEngine.Random;

public class rmIxlaTecStateInLevel : rmIxlaTecState
{
    //------------------------------------------------------------------
    private const int MAX_MULTIPLIER = 3;

    public AudioClip m_music;

    /// <summary>
    /// Binary input typed so far, as '0' and '1' characters. It starts null; IncReg keeps only the
    /// last eight characters, and DoMov resets it to an empty string after every move.
    /// </summary>
    private string m_register;

    /// <summary>
    /// The three lines drawn at the RAM level. Open also adds them to m_ramLines, which
    /// UpdateRamLine repositions and recolours each frame.
    /// </summary>
    private rmElectroLine m_electroLine1;
    private rmElectroLine m_electroLine2;
    private rmElectroLine m_electroLine3;

    /// <summary>
    /// Set in Open from the level type and mode. It stays null if none of the branches matches,
    /// which is why DoMov, UpdateRamLine, AbortRound and Update test it before use.
    /// </summary>
    protected rmDigitalShotSpawner m_shotSpawner;

    private Vector2 m_touchStartPosition = new Vector2();
    private List<rmElectroLine> m_ramLines;

    /// <summary>
    /// Stack of collected bonuses with the top at index 0, sized 3 in Open. When all slots are
    /// full, IrqPush drops the bottom entry.
    /// </summary>
    private rmIrqBonus[] m_currIrq;
    /// <summary>
    /// Bonuses started by DoIrq, newest first. Update calls Execute on each entry that is not yet
    /// done.
    /// </summary>
    private List<rmIrqBonus> m_currExecutingIrq;

    private rmIxlaTecRoundData m_levelData;

    private rmUiLedDisplay m_display;

    private float m_irqTextXpos;
    private float m_irqTextScrollSpeed = 10;

    /// <summary>
    /// UpdateRamLine lerps m_ramColor from start to end by the fraction of RAM used. Shot lines,
    /// pixel rain and the RAM edge markers reuse m_ramColor.
    /// </summary>
    private Color m_ramColourStart = Color.green;
    private Color m_ramColourEnd = Color.red;
    private Color m_ramColor = Color.green;

    /// <summary>
    /// The rage tint lerps the board base colour from the min colour toward half-strength red. The
    /// saved base colour is restored in Close.
    /// </summary>
    private Color m_rageMinColour;
    private Color m_rageMaxColour;
    private Color m_rageSaveBaseColour;

    /// <summary>
    /// Touch zones in game coordinates. GetInput counts a button as hit inside either of its
    /// rectangles or within the radius of its centre. Because the large IRQ rectangle (y 0 to 800)
    /// overlaps the zero and one rectangles (from y 690), the test order decides which action wins.
    /// </summary>
    private Rect m_zeroRect = new Rect(-10f, 690, 225f, 160);
    private Rect m_oneRect = new Rect(425, 690, 225, 160);
    private Rect m_moveRect = new Rect(216, 690, 335, 160);
    private Rect m_zeroRect2 = new Rect(0, 770, 128, 210);
    private Rect m_oneRect2 = new Rect(512, 770, 128, 210);
    private Rect m_moveRect2 = new Rect(142, 860, 170, 100);
    private Rect m_irqRect = new Rect(0, 0, 640, 800);
    private Vector3 m_zeroButPos = new Vector3(125, 844);
    private Vector3 m_oneButPos = new Vector3(520, 844);
    private Vector3 m_moveButPos = new Vector3(320, 910);
    private float m_zeroOneButRadius = 55;
    private float m_movButRadius = 160;
    protected rmPixelRain m_pr;
    /// <summary>
    /// Initialised from demo mode in Open and toggled with the A key.
    /// </summary>
    private bool m_autoPlay;
    /// <summary>
    /// Seconds of auto-fire remaining, set through SetAutoFire. While it is positive, Update counts
    /// it down and runs UpdateAutoPlay.
    /// </summary>
    private float m_autoFire;

    private IrqStackView m_stackView;

    /// <summary>
    /// With an increase of 1.25 and a maximum of 16, about 13 qualifying hits fill the meter. The
    /// meter drains by 0.25 per second, so it takes more hits when they are spread out.
    /// </summary>
    private float m_rageLevel;
    private float m_rageIncRate = 1.25f;
    private float m_rageMaxLevel = 16;
    private float m_rageDecayRatePerSecond = 0.25f;
    private float m_lastRage;
    /// <summary>
    /// DoMov adds rage only when more than this many seconds have passed since m_lastRage.
    /// UpdateRage refreshes m_lastRage every frame while the spawner is boosted.
    /// </summary>
    private float m_timeBetweenRages = 2.5f;
    /// <summary>
    /// Phase in radians for the pulse shown at full rage. It advances by 10 per second and is reset
    /// below full rage.
    /// </summary>
    private float m_rageSineWave;
    private rmSoundObj m_rageSound;
    /// <summary>
    /// The t last applied to the board colour. Starting at -1 guarantees that the first UpdateRage
    /// repaints, because any t from 0 to 1 differs from it by more than 0.05.
    /// </summary>
    private float saveT = -1;

    private float m_autoPlayNextShotTimer;


    //------------------------------------------------------------------
    public override rmIxlaTecState.Id GetId()
    {
        return rmIxlaTecState.Id.LetsPlay;
    }

    /// <summary>
    /// Only stores the round data; all other round state is built in Open.
    /// </summary>
    public rmIxlaTecStateInLevel(rmIxlaTecRoundData levelData)
    {
        m_levelData = levelData;
        Debug.Log("MOD AAAAAA!!! = " + levelData.m_speedModifier);
        Debug.Log("MOD AAAAAA@@@ = " + m_levelData.m_speedModifier);
    }

    public void SetAutoFire(float t)
    {
        m_autoFire = t;
    }

    //------------------------------------------------------------------
    protected virtual void IrqPush(rmIrqBonus b)
    {
        if (m_currIrq[0] != null)
        {
            m_currIrq[0].SetParent(null);
        }

        for (int i = m_currIrq.Length - 1; i > 0; i--)
        {
            m_currIrq[i] = m_currIrq[i - 1];
        }

        m_currIrq[0] = b;

        if (m_currIrq[0] != null)
        {
            m_stackView.PushBonus(b);
            m_currIrq[0].SetParent(m_game.m_powerUp.transform);
        }
    }

    //------------------------------------------------------------------
    private rmIrqBonus IrqPeek()
    {
        return m_currIrq[0];
    }

    //------------------------------------------------------------------
    private rmIrqBonus IrqPop()
    {
        rmIrqBonus ret = null;
        if (m_currIrq[0] != null)
        {
            ret = m_currIrq[0];
            m_stackView.PopBonus();
            ret.SetParent(null);
            for (int i = 0; i < m_currIrq.Length - 1; i++)
            {
                m_currIrq[i] = m_currIrq[i + 1];
            }

            m_currIrq[m_currIrq.Length - 1] = null;

            if (m_currIrq[0] != null)
            {
                m_currIrq[0].SetParent(m_game.m_powerUp.transform);
            }
        }

        return ret;
    }

    private int m_scoreMultiplyer = 1;

    //------------------------------------------------------------------
    public override void Open()
    {
        m_ramLines = new List<rmElectroLine>();
        m_currExecutingIrq = new List<rmIrqBonus>();
        // IrqPush and IrqPop use Length, so this size alone sets the stack depth.
        m_currIrq = new rmIrqBonus[3];

        m_game.StartRain(3, 6, 999999);

        // The stack view gets one node per power-up node in the game.
        m_stackView = new IrqStackView();
        for (int i = 0; i < m_game.m_powerUpNodes.Length; i++)
        {
            m_stackView.AddNode(m_game.m_powerUpNodes[i]);
        }

        HidePanel();
        rmIxlaTecGameStats.OnStartRound();

        // These endpoints only seed the lines; UpdateRamLine replaces the positions every frame.
        float screeny = 0;
        m_electroLine1 = new rmElectroLine(new Color(0, 1.0f, 0, 1.0f), 50, new Vector3(-25, 0.3f, screeny),
            new Vector3(25, 0.3f, screeny));
        m_electroLine2 = new rmElectroLine(new Color(0, 1.0f, 0, 1.0f), 50, new Vector3(25, 0.1f, screeny),
            new Vector3(-25, 0.1f, screeny));
        m_electroLine3 = new rmElectroLine(new Color(1.0f, 1.0f, 0, 1.0f), 50, new Vector3(-25, 0.2f, screeny), new Vector3(25, 0.2f, screeny));

        m_ramLines.Add(m_electroLine1);
        m_ramLines.Add(m_electroLine2);
        m_ramLines.Add(m_electroLine3);


        m_display = m_game.m_ledMainBoard;

        rmLevelMode mode = rmIxlaTecGameStats.m_lastLevelMode;
        // The ASCII end type overrides the mode. For any other type the mode chooses the spawner.
        if (m_levelData.m_type == rmIxlaTecRoundData.ShotType.EndAscii)
        {
            m_shotSpawner = new rmDigitalShotSpawnerAscii(m_levelData);
        }
        else if (mode == rmLevelMode.Arcade)
        {
            m_shotSpawner = new rmDigitalShotSpawnerArcade(m_levelData);
        }
        else if (mode == rmLevelMode.Story)
        {
            m_shotSpawner = new rmDigitalShotSpawner(m_levelData);
        }
        else if (mode == rmLevelMode.TrainingDecimal)
        {
            m_shotSpawner = new rmDigitalShotSpawnerTrainingDecimal(m_levelData);
        }
        else if (mode == rmLevelMode.TrainingHex)
        {
            m_shotSpawner = new rmDigitalShotSpawnerTrainingHex(m_levelData);
        }
        else if (mode == rmLevelMode.TrainingAscii)
        {
            m_shotSpawner = new rmDigitalShotSpawnerTrainingAscii(m_levelData);
        }
        else if (mode == rmLevelMode.TrainingBinary)
        {
            m_shotSpawner = new rmDigitalShotSpawnerTrainingBin(m_levelData);
        }

        // The rage tint starts from the board's current base colour. The same colour is saved so
        // that Close can restore it.
        m_rageMinColour = m_display.m_baseColour;
        m_rageSaveBaseColour = m_display.m_baseColour;
        m_rageMaxColour = Color.red * 0.5f;

        // The pixel rain runs on the main display; RamYPos later moves its top to the RAM row
        // every frame.
        m_pr = new rmPixelRain(m_display, m_game.m_fontTiny, 33.0f, 128.0f, 800, 2.0f);
        m_pr.SetParent(m_scene);
        m_pr.SetTop(m_display.m_pixHeight);
        m_pr.Start(10, 40, 999999, 0);

        m_autoPlay = m_game.m_demoModeOn;


        // On Hard difficulty the RAM colour starts orange instead of green.
        if (rmIxlaTecGameStats.m_lastDifficulty == rmIxlaTecDifficultyLevel.Hard)
        {
            m_ramColourStart = new Color(1.0f, 0.5f, 0.0f);
        }
    }

    public override void OnInFocus()
    {
        // Picks a random music track for the round.
        int num = m_game.m_music.Length;
        int rand = (int) rmUtil.RandRange(0, num);
        // If the random index reaches num, the top of the range, index 0 is used so the lookup
        // stays in bounds.
        if (rand >= num)
        {
            Debug.LogError("Music Idx " + rand + " len:" + num);

            rand = 0;
        }
        else
        {
            Debug.Log("Music Idx " + rand + " len:" + num);
        }

        m_music = m_game.m_music[rand];

        m_game.PlayMusic(m_music, 1);

        m_game.m_displays.SetActive(true);

        m_game.m_ledMainBoard.DirtyAll();

        Debug.Log("MUSIC " + m_music.name);
    }

    /// <summary>
    /// Restores the board colour and stops the rage loop. It then pops every stacked bonus, so each
    /// is detached from the power-up transform and the stack view.
    /// </summary>
    public override void Close()
    {
        m_game.StopRain(0);
        rmIxlaTecGameStats.OnEndRound();

        m_display.m_baseColour = m_rageSaveBaseColour;
        StopRageSound();

        while (IrqPeek() != null)
        {
            IrqPop();
        }
    }

    //------------------------------------------------------------------
    public override void OnOutFocus()
    {
        rmSoundManager sm = rmSoundManager.Get();
        sm.PopMusic(m_music, 0.1f);

        m_game.m_ledMainBoard.DirtyAll();
    }

    //------------------------------------------------------------------
    void GetKeyInput()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            IncReg("0");
            m_game.PlaySfx(m_game.m_soundEnterZero, 0.2f);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            IncReg("1");
            m_game.PlaySfx(m_game.m_soundEnterOne, 0.2f);
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            DoMov();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            DoIrq();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            AbortRound();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            m_autoPlay = !m_autoPlay;
        }
    }

    void AddLines(Rect r)
    {
        rmLineRenderer lr = rmLineRenderer.Get();
        lr.AddLine(new Vector3(r.x, r.y, 0), new Vector3(r.xMax, r.y, 0), new Color(0, 1, 0, 1));
    }

    /// <summary>
    /// Inclusive distance test. A point at (125, 900) is 56 from the zero button centre (125, 844),
    /// which is more than 55, so it misses.
    /// </summary>
    private bool IsHit(Vector3 pos, Vector3 target, float radius)
    {
        bool ret = false;

        float m = (target - pos).magnitude;
        if (m <= radius)
        {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// On iOS and Android, only the first touch counts, and only on the frame it begins. A touch at
    /// game (300, 900) misses every zero and one zone and the move circle, but falls inside
    /// m_moveRect2, so it moves. Other platforms read the keyboard. Callers get Vector2.zero; input
    /// acts through IncReg, DoMov and DoIrq.
    /// </summary>
    protected Vector2 GetInput()
    {
        Vector2 halfGameCoord = Vector2.zero;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    m_touchStartPosition = Input.GetTouch(0).position;


                    Vector3 gameStart = rmUi.ScreenToGame(m_touchStartPosition);

                    if (m_zeroRect.Contains(gameStart) || m_zeroRect2.Contains(gameStart) ||
                        IsHit(gameStart, m_zeroButPos, m_zeroOneButRadius))
                    {
                        IncReg("0");
                        m_game.PlaySfx(m_game.m_soundEnterZero, 0.2f);
                    }
                    else if (m_oneRect.Contains(gameStart) || m_oneRect2.Contains(gameStart) ||
                             IsHit(gameStart, m_oneButPos, m_zeroOneButRadius))
                    {
                        IncReg("1");
                        m_game.PlaySfx(m_game.m_soundEnterOne, 0.2f);
                    }
                    else if (m_moveRect.Contains(gameStart) || m_moveRect2.Contains(gameStart) ||
                             IsHit(gameStart, m_moveButPos, m_movButRadius))
                    {
                        DoMov();
                    }
                    else if (m_irqRect.Contains(gameStart))
                    {
                        DoIrq();
                    }
                }
            }
        }
        else
        {
            GetKeyInput();
        }


        return halfGameCoord;
    }

    public override void OnEscape()
    {
        // Pushes a pause state over this one; OnAplicationPaused reuses it.
        m_game.PushState(new rmIxlaTecStatePause(true));
    }

    public override void OnAplicationPaused()
    {
        OnEscape();
    }

    //------------------------------------------------------------------
    protected virtual void DoIrq()
    {
        if (IrqPeek() != null)
        {
            if (m_currExecutingIrq != null)
            {
                rmIrqBonus irq = IrqPop();
                m_currExecutingIrq.Insert(0, irq);
                irq.OnStart();

                m_game.Console("PLA");
                m_game.Console("JSR,#" + irq.GetTitle());

                rmFloatText txt = CreateFloatText(10, 50, irq.GetTitle(), true);
                if (null != txt)
                {
                    txt.SetColor(irq.GetColor());
                }
            }
        }
        else
        {
            m_game.PlaySfx(m_game.m_soundIrqEmptyShot, 1.0f);
        }
    }

    //------------------------------------------------------------------
    private void SetIrqBonus(rmIrqBonus irq)
    {
    }

    /// <summary>
    /// Spawns one rmShotLine per digit, starting 2 pixels right of the shot and stepping 6 pixels.
    /// For example, x 10 with 3 digits gives lines at x 12, 18 and 24. Each line runs from the
    /// shot's y to the display height. explode is true for hits and false for misses.
    /// </summary>
    private void DrawShotLines(Vector3 spos, int len, bool explode)
    {
        float x = spos.x + 2;
        float y = spos.y;
        for (int i = 0; i < len; i++)
        {
            rmShotLine l = rmObj.New<rmShotLine>();
            if (null != l)
            {
                l.Init(new Vector2(x,y),new Vector2(x,m_display.m_pixHeight),m_display,explode, m_ramColor);
            }
            x += 6;
        }
    }

    //------------------------------------------------------------------
    private void UpdateIrq(rmDigitalShot s)
    {
        // Values 2 to 8 push a new bonus: 2 is RAM flush, 3 is bus flush, 5 is auto-fire with 10,
        // and 4, 6, 7 and 8 are slow-mo with 5, 9, 11 and 13. A value above 8 only logs and plays
        // the collect sound.
        int bonus = s.IsSpecial();

        if (bonus > 1)
        {
            m_game.Console("LDA," + bonus);
            m_game.Console("PHA");
           
            m_game.PlaySfx(m_game.m_soundIrqCollected, 1.0f);
            switch (bonus)
            {
                case 1:
                    IrqPush(new rmIrqBonusSlowMo(m_shotSpawner, m_game.m_powerUpDataSlow, 10.0f));
                    break;
                case 2:
                    IrqPush(new rmIrqBonusRamFlush(m_shotSpawner, m_game.m_powerUpRamFlush));
                    break;
                case 3:
                    IrqPush(new rmIrqBonusBusFlush(m_shotSpawner, this, m_game.m_powerUpBusFlush));
                    break;
                case 4:
                    IrqPush(new rmIrqBonusSlowMo(m_shotSpawner, m_game.m_powerUpDataSlow, 5.0f));
                    break;
                case 5:
                    IrqPush(new rmIrqBonusAutoFire(this, m_shotSpawner, m_game.m_powerUpAutoFire, 10));
                    break;
                case 6:
                    IrqPush(new rmIrqBonusSlowMo(m_shotSpawner, m_game.m_powerUpDataSlow, 9.0f));
                    break;
                case 7:
                    IrqPush(new rmIrqBonusSlowMo(m_shotSpawner, m_game.m_powerUpDataSlow, 11.0f));
                    break;

                case 8:
                    IrqPush(new rmIrqBonusSlowMo(m_shotSpawner, m_game.m_powerUpDataSlow, 13.0f));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the shot value times the multiplier to the score; a non-zero overload replaces the
    /// streak multiplier. Three value-5 hits in a row score 5, 10 and 15, and a fourth scores 15
    /// again.
    /// </summary>
    public virtual void DoSuccessfulShot(rmDigitalShot s, int multiplyerOverload = 0)
    {
        m_game.PlaySfx(m_game.m_soundMovSuccess, 1.0f);
        int multiplyer = m_scoreMultiplyer;
        if (multiplyerOverload != 0)
        {
            multiplyer = multiplyerOverload;
        }

        rmIxlaTecGameStats.m_score += s.m_val * multiplyer;

        m_game.Console("LDA," + multiplyer);
        m_game.Console("JSR,#68");

        // Tested against the streak multiplier, not the overload. Only hits made while a streak is
        // running show the "X" text and pass -0.5 to AddRamLevel.
        if (m_scoreMultiplyer > 1)
        {
            CreateFloatText(s.m_pos.x, s.m_pos.y, "X" + multiplyer, false);

            m_shotSpawner.AddRamLevel(-0.5f);
        }

        rmIxlaTecGameStats.m_levelHitCount++;

        m_scoreMultiplyer++;
        if (m_scoreMultiplyer > MAX_MULTIPLIER)
        {
            m_scoreMultiplyer = MAX_MULTIPLIER;
        }

        s.m_killMe = true;
    }

    public float GetRagePercent()
    {
        return m_rageLevel / m_rageMaxLevel;
    }


    //------------------------------------------------------------------
    protected virtual void DoMov()
    {
        if (null != m_shotSpawner)
        {
            rmDigitalShot s = m_shotSpawner.GetLowestShot();

            rmIxlaTecGameStats.m_levelShotCount++;

            m_game.Console("LDA,X");
            m_game.Console("JSR,MOVE");

            if (null != s)
            {
                bool hit = s.OnHit(m_register);
                if (hit)
                {
                    DoSuccessfulShot(s);

                    // Rage rises only when all of these hold: RAM is below half the display
                    // height, the shot's y is below half the board height, the cooldown has passed
                    // and the spawner is not boosted. Mathf.Min keeps the level at or below the
                    // maximum, so UpdateRage's equality test can match.
                    if ((m_shotSpawner.GetRamLevel() < m_display.m_pixHeight / 2) &&
                        (s.m_pos.y < m_game.m_ledMainBoard.m_pixHeight / 2) &&
                        (Time.time - m_lastRage > m_timeBetweenRages) &&
                        (!m_shotSpawner.IsBoosted()))

                    {
                        m_rageLevel += m_rageIncRate;
                        m_rageLevel = Mathf.Min(m_rageLevel, m_rageMaxLevel);
                    }

                    UpdateIrq(s);

                    DrawShotLines(s.m_pos, s.GetDigitsLen(), true);
                }
                else
                {
                    // A miss breaks the streak, so the next hit scores x1 again.
                    m_scoreMultiplyer = 1;

                    m_game.Console("LDA,#0");
                    m_game.Console("JSR,BADMOV");

                    // Miss lines appear only when something was typed.
                    if (!string.IsNullOrEmpty(m_register))
                    {
                        DrawShotLines(s.m_pos, s.GetDigitsLen(), false);
                    }

                    rmIxlaTecGameStats.m_levelShotMissCount++;

                    m_game.PlaySfx(m_game.m_soundMovFail, 1.0f);
                }
            }
            else
            {
                m_game.Console("LDA,#0");
                m_game.Console("JSR,BADMOV");
            }
        }

        m_register = "";
    }


    //------------------------------------------------------------------
    protected virtual void IncReg(string val)
    {
        if ((null == m_register) || (m_register.Length == 0))
        {
            m_game.Console("LDA," + val);
        }
        else
        {
            m_game.Console("ROL,X");
            m_game.Console("LDA,X");
            m_game.Console("ORA," + val);
        }

        m_game.Console("STA,X");

        m_register += val;
        
        int len = m_register.Length;
        
        if (len > 8)
        {
            m_register = m_register.Substring(len -8, 8);
        }
    }

    /// <summary>
    /// Clears the reference so that StartRageSound can create a fresh loop later.
    /// </summary>
    private void StopRageSound()
    {
        if (null != m_rageSound)
        {
            m_rageSound.Stop();
            m_rageSound = null;
        }
    }

    /// <summary>
    /// Starts the loop only if none is playing, so calling this every frame at full rage keeps a
    /// single loop.
    /// </summary>
    private void StartRageSound()
    {
        if (null == m_rageSound)
        {
            m_rageSound = m_game.PlaySfxLoop(m_game.m_soundRageLoop, 1.0f);
        }
    }

    /// <summary>
    /// While the spawner reports a boost, rage is pinned at maximum and m_lastRage is refreshed.
    /// This holds the pulse for the whole boost and delays new rage gains until 2.5 seconds after
    /// the boost ends.
    /// </summary>
    public void UpdateRage()
    {
        if (m_shotSpawner.IsBoosted())
        {
            m_rageLevel = m_rageMaxLevel;
            m_lastRage = Time.time;
        }

        float t = m_rageLevel / m_rageMaxLevel;

        // At full rage and not yet boosted, this starts a boost with a random factor and duration.
        // t then pulses: 1 - sin(phase) lies between 0 and 2 and is mapped into 0 to 1. The min
        // colour is lowered to 0.7 of the max, so the board swings between dim red and red.
        if (m_rageLevel == m_rageMaxLevel)
        {
            if (!m_shotSpawner.IsBoosted())
            {
                m_shotSpawner.SetBoost(rmUtil.RandRange(1.1f, 1.55f), rmUtil.RandRange(3.5f, 6.5f));
                StartRageSound();
            }

            t = 1.0f - Mathf.Sin(m_rageSineWave);
            t = (t + 1) / 2;
            m_rageSineWave += 10 * Time.deltaTime;
            m_rageMinColour = m_rageMaxColour * 0.7f;
        }
        else
        {
            m_rageSineWave = 0;
            m_rageMinColour = m_rageSaveBaseColour;
            StopRageSound();
        }

        // Repaints only when t has moved by more than 0.05, which limits DirtyAll calls on the
        // board.
        if (Mathf.Abs(t - saveT) > 0.05f)
        {
            saveT = t;
            m_game.m_ledMainBoard.m_baseColour.r = rmUtil.QuarticEaseIn(m_rageMinColour.r, m_rageMaxColour.r, t);
            m_game.m_ledMainBoard.m_baseColour.g = rmUtil.QuarticEaseIn(m_rageMinColour.g, m_rageMaxColour.g, t);
            m_game.m_ledMainBoard.m_baseColour.b = rmUtil.QuarticEaseIn(m_rageMinColour.b, m_rageMaxColour.b, t);
            
            m_game.m_ledMainBoard.DirtyAll();
        }

        // Decay runs after the colour update. Once the boost ends, the level drops below maximum
        // on the next frame, and the pulse and sound stop.
        if (m_rageLevel > 0)
        {
            m_rageLevel -= m_rageDecayRatePerSecond * Time.deltaTime;
            m_rageLevel = Mathf.Max(m_rageLevel, 0);
        }
    }


    /// <summary>
    /// Converts the RAM level, counted up from the bottom, into a pixel row counted from the top; a
    /// height of 100 with a RAM level of 30 gives row 70. It moves the rain top to that row, draws
    /// 5-pixel markers at both edges and returns a world point that many spacings down from the
    /// display origin.
    /// </summary>
    private Vector3 RamYPos()
    {
        float ramy = m_display.m_pixHeight - m_shotSpawner.GetRamLevel();

        m_pr.SetTop(ramy);

        Vector3 p1 = m_display.transform.position;
        Vector3 up = m_display.transform.up * -1;
        p1 += up * m_display.m_xSpacing * (ramy + 1.45f);

        m_game.m_ledMainBoard.DrawHLine(0, (int) (ramy), 5, m_ramColor);
        m_game.m_ledMainBoard.DrawHLine(m_display.m_pixWidth - 5, (int) (ramy), m_display.m_pixWidth, m_ramColor);

        return p1;
    }

    //------------------------------------------------------------------
    protected void UpdateRamLine()
    {
        Vector3 gp1 = RamYPos();
        Vector3 gp2 = gp1;

        if (null != m_shotSpawner)
        {
            m_ramColor = Color.Lerp(m_ramColourStart, m_ramColourEnd, m_shotSpawner.GetRamPercentUsed());
            m_pr.SetBaseColour(m_ramColor);
        }

        foreach (rmElectroLine line in m_ramLines)
        {
            gp1.x = -21;
            gp2.x = 22;

            line.SetColour(m_ramColor);
            line.SetPos(gp1, gp2);
            line.Update();
        }
    }

    /// <summary>
    /// Bound to the Q key; it calls SetDone on the spawner.
    /// </summary>
    private void AbortRound()
    {
        if (null != m_shotSpawner)
        {
            m_shotSpawner.SetDone();
        }
    }

    /// <summary>
    /// Index of the next character of the target shot's binary string that autoplay will type.
    /// </summary>
    private int m_autoPlayDigit = 0;

    /// <summary>
    /// Acts once per random 0.1 to 0.25 second interval. The delay is added to the timer rather
    /// than assigned, so overshoot carries into the next interval.
    /// </summary>
    public void UpdateAutoPlay()
    {
        m_autoPlayNextShotTimer -= Time.deltaTime;
        if (m_autoPlayNextShotTimer <= 0)
        {
            rmIrqBonus powerup = null;
            m_autoPlayNextShotTimer += rmUtil.RandRange(0.1f, 0.25f);

            // Slow-mo and auto-fire bonuses are started at once. RAM flush waits until RAM passes
            // half the display height.
            if (IrqPeek() != null)
            {
                powerup = IrqPeek();
                if ((powerup is rmIrqBonusRamFlush) && (m_shotSpawner.GetRamLevel() > m_display.m_pixHeight / 2))
                {
                    DoIrq();
                    return;
                }
                else if (powerup is rmIrqBonusSlowMo)
                {
                    DoIrq();
                    return;
                }
                else if (powerup is rmIrqBonusAutoFire)
                {
                    DoIrq();
                    return;
                }
            }

            rmDigitalShot sot = m_shotSpawner.GetLowestShot();
            if (null != sot)
            {
                // While bus flush is on top, autoplay types nothing. It fires the bonus once the
                // lowest shot is within 20 pixels of the RAM row.
                if (powerup is rmIrqBonusBusFlush)
                {
                    float ramp = m_display.m_pixHeight - m_shotSpawner.GetRamLevel();

                    if ((ramp - sot.m_pos.y) < 20)
                    {
                        DoIrq();
                    }
                    return;
                }

                // Moves when the register matches the key, when it is no longer a prefix of the
                // key, or when the digit index has run past the key. Otherwise it types the next
                // digit; for key "101" it types 1, 0, 1 and then moves. An empty register is a
                // prefix of any key.
                string key = new string(sot.m_binaryData);

                if (m_register == key)
                {
                    m_autoPlayDigit = 0;
                    DoMov();
                }
                else if ((m_register != null) && !key.StartsWith(m_register))
                {
                    m_autoPlayDigit = 0;
                    DoMov();
                }
                else
                {
                    if (m_autoPlayDigit >= key.Length)
                    {
                        m_autoPlayDigit = 0;
                        DoMov();
                    }
                    else
                    {
                        string chr = key.Substring(m_autoPlayDigit, 1);
                        IncReg(chr);
                        m_autoPlayDigit++;
                    }
                }
            }
        }
    }

    //------------------------------------------------------------------
    public override void Update()
    {
        // If autoplay and auto-fire are both active, UpdateAutoPlay runs twice in a frame and its
        // timer counts down twice as fast.
        UpdateRamLine();

        if (m_autoPlay)
        {
            UpdateAutoPlay();
        }

        if (m_autoFire > 0)
        {
            m_autoFire -= Time.deltaTime;
            UpdateAutoPlay();
        }

        if (null != m_shotSpawner)
        {
            // Maximum RAM means game over: the rain moves to the new state's scene and stops, and
            // the remaining digits count as misses. A finished spawner leads to the win state when
            // IncLevel returns 0, and to level completed otherwise. In both cases the rest of this
            // frame still runs.
            if (m_shotSpawner.IsAtMaxRam())
            {
                rmIxlaTecStateGameOver over = new rmIxlaTecStateGameOver(m_levelData);
                m_pr.SetParent(over.GetScene());
                m_pr.Stop(0);
                m_game.SetNextState(over);

                rmIxlaTecGameStats.m_levelMissCount += m_levelData.m_digitsLeft;

                AddRotata();
            }
            else if (m_shotSpawner.IsDone())
            {
                if (rmIxlaTecDbase.Get().IncLevel() == 0)
                {
                    m_game.SetNextState(new rmIxlaTecStateGameWin(m_levelData), true);
                }
                else
                {
                    m_game.SetNextState(new rmIxlaTecStateLevelCompleted(m_levelData), true);
                }

                AddRotata();
            }

            rmIxlaTecGameStats.m_secondsLasted = m_shotSpawner.GetTimeAlive();

            m_shotSpawner.Update(Time.deltaTime);
            m_shotSpawner.Render();
        }

        // The power-up display is shown only while a bonus is stacked.
        if (IrqPeek() != null)
        {
            m_irqTextXpos -= m_irqTextScrollSpeed * Time.deltaTime;

            m_game.m_powerUp.SetActive(true);
        }
        else
        {
            m_game.m_powerUp.SetActive(false);
        }

        GetInput();

        // Finished bonuses stay in the list and are only skipped.
        if (m_currExecutingIrq.Count > 0)
        {
            foreach (rmIrqBonus i in m_currExecutingIrq)
            {
                if (!i.IsDone())
                {
                    i.Execute();
                }
            }
        }

        UpdateRage();

        if (null != m_scene)
        {
            m_scene.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Right-aligns the register on the input board at 6 pixels per character, so "101" starts 18
    /// pixels from the right edge.
    /// </summary>
    public void RenderRegister()
    {
        if (!string.IsNullOrEmpty(m_register))
        {
            float regx = m_game.m_ledInputBoard.m_pixWidth - m_register.Length * 6;
            m_game.m_ledInputBoard.BlitText(regx, 1, m_register);
        }
    }

    /// <summary>
    /// Treats the spawner value as a percentage of shots left and fills rows upward from the bottom
    /// in proportion to shots done. With 75 left and a 40-row board, the bottom 10 rows turn red.
    /// </summary>
    public void RenderProgress()
    {
        float perLeft = m_shotSpawner.GetPercentShotsLeft();
        float decperLeft = 1.0f - 0.01f * perLeft;
        int y = (int) (decperLeft * m_game.m_ledProgBoard.m_pixHeight);

        int x = 0;
        int ys = m_game.m_ledProgBoard.m_pixHeight - 1;
        int xe = m_game.m_ledProgBoard.m_pixWidth - 1;
        for (int h = 0; h < y; h++)
        {
            m_game.m_ledProgBoard.DrawHLine(x, ys, xe, Color.red);
            ys--;
        }
    }

    public void RenderIrq()
    {
    }


    /// <summary>
    /// Sets the skin, depth and view matrix before drawing the score, register and progress.
    /// </summary>
    public override void OnGUI()
    {
        GUI.skin = m_game.m_guiSkin;
        GUI.depth = 6;
        rmUi.SetViewMatrix(1.0f);

        RenderScore(rmIxlaTecGameStats.m_lastLevelMode);

        RenderRegister();
        RenderProgress();
    }
}
