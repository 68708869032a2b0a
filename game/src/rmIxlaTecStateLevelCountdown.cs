/*
 * Runs the intro before a round. Open builds round data from the database level, spawns timed slam
 * texts for "ROUND", for the round number shown and spoken bit by bit in binary, and for the mode
 * name with its speech, then saves. Every created text increments m_count, and the callback given
 * to each text decrements it. When one text remains the console prints load lines; when none
 * remain the texts are destroyed and the game moves to the in-level state with the same round
 * data. Focus changes show or hide the texts, and Escape pushes the pause state.
 */
using System.Collections.Generic;
using UnityEngine;

public class rmIxlaTecStateLevelCountdown : rmIxlaTecState
{
    private int m_count;
    private rmIxlaTecRoundData m_levelData;
    public override Id GetId()
    {
        return Id.LetsPlay;
    }
    private List<rmSlamText> m_textList = new List<rmSlamText>();

    public rmIxlaTecStateLevelCountdown()
    {
    }

    public override void Open()
    {
        m_levelData = new rmIxlaTecRoundData(rmSingleton<rmIxlaTecDbase>.Get().GetLevel());
        // The speed modifier comes from the saved stats, so it carries into the in-level state
        // that receives m_levelData.
        m_levelData.m_speedModifier = rmIxlaTecGameStats.m_levelSpeedMod;
        SpawnSlamText();
        m_game.m_displays.SetActive(true);
        m_game.StopMusic(1.1f);

        // The level is recorded and saved before the intro plays, not only when the round starts.
        rmIxlaTecGameStats.m_lastLevelPlayed = rmSingleton<rmIxlaTecDbase>.Get().GetLevel();
        m_game.SaveGame();
    }

    public override void OnInFocus()
    {
        foreach (rmSlamText t in m_textList)
        {
            t.gameObject.SetActive(true);
        }
    }

    public override void OnOutFocus()
    {
        foreach (rmSlamText t in m_textList)
        {
            t.gameObject.SetActive(false);
        }
    }

    protected void SpawnSlamText()
    {
        // Both arrays are indexed by m_levelData.m_type, so that value must fall in 0 to 5.
        var modes = new[] {"BIN", "OCT", "DEC", "HEX", "ASCII", "ASCII"};

        var levelSounds = new[]
        {
            m_game.m_soundSpeachBinary, m_game.m_soundSpeachZero,
            m_game.m_soundSpeachDecimal, m_game.m_soundSpeachHexedecimal,
            m_game.m_soundSpeachAscii, m_game.m_soundSpeachAscii
        };

        int modeIndex = (int)m_levelData.m_type;
        // Levels count from 0, so level 0 is announced as round 1.
        int round = rmSingleton<rmIxlaTecDbase>.Get().GetLevel() + 1;
        string str = "";

        // "ROUND" is not centred and sits at x = 2, appearing at 1.5 seconds.
        CreateSlamText("ROUND", m_game.m_soundSpeachRound, 1.5f, new Vector3(2, 8, 0), false);
        float dlDelay = 2.0f;

        int r;
        // Finds the highest set bit from 32 down. Round 6 (binary 110) starts at r = 4 and speaks
        // "one, one, zero". A round above 63 loses its high bits, so a multiple of 64 shows no
        // digits.
        for (r = 32; r > 0 && 0 == (round & r); r >>= 1) ;
        // Each bit makes an empty, spoken-only text, 0.5 seconds apart. For round 6 the bits speak
        // at 2.0, 2.5 and 3.0, and dlDelay ends at 3.5.
        for (; r > 0; r >>= 1)
        {
            if (0 == (round & r))
            {
                CreateSlamText("", m_game.m_soundSpeachZero, dlDelay, new Vector3(64, 25, 0));
                str += "0";
            }
            else
            {
                CreateSlamText("", m_game.m_soundSpeachOne, dlDelay, new Vector3(64, 25, 0));
                str += "1";
            }
            dlDelay += 0.5f;
        }

        // The whole binary string appears at 2.0 seconds, silently, while the bits are spoken.
        CreateSlamText(str, null, 2.0f, new Vector3(64, 26, 0));

        CreateSlamText(modes[modeIndex], null, 2.5f, new Vector3(0, 44, 0));
        // For round 6 this makes the mode name's speech play at 4.0 seconds.
        dlDelay += 0.5f;

        CreateSlamText("", levelSounds[modeIndex], dlDelay, new Vector3(0, 70, 0));
    }

    /// <summary>
    /// Counts toward m_count like a slam text but is not added to m_textList, so Close and the
    /// callback do not destroy it.
    /// </summary>
    protected rmSlideyText CreateSlideyText(string str, AudioClip sound, float delay, Vector3 spos, Vector3 epos)
    {
        if (null == str)
        {
            return null;
        }

        rmSlideyText t = null;
        ++m_count;
        GameObject o = new GameObject();
        if (null != o)
        {
            t = o.AddComponent<rmSlideyText>();
            if (null != t)
            {
                t.Init(m_game.m_ledMainBoard, m_game.m_fontLarge, str, new rmUiGenericDelegate(ExpandImageDoneCallback), sound, delay, spos, epos, 2.5f);
            }
            o.transform.parent = m_game.transform;
        }

        return t;
    }

    protected rmSlamText CreateSlamText(string str, AudioClip sound, float delay, Vector3 spos, bool xCenter = true)
    {
        if (null == str)
        {
            return null;
        }

        rmSlamText t = null;
        ++m_count;

        // Centres on the board using the same font passed to Init. A 20-pixel text on a 128-pixel
        // board starts at x = 54.
        if (xCenter)
        {
            float x = m_game.m_ledMainBoard.TextWidth(str, m_game.m_fontSix);
            spos.x = (m_game.m_ledMainBoard.m_pixWidth - x) / 2;
        }

        GameObject o = new GameObject();
        if (null != o)
        {
            o.name = "SlamText_" + str;
            t = o.AddComponent<rmSlamText>();
            if (null != t)
            {
                // Start and end positions are both spos, so the text slams in place without
                // sliding.
                t.Init(m_game.m_ledMainBoard, m_game.m_fontSix, str, new rmUiGenericDelegate(ExpandImageDoneCallback), sound, delay, spos, spos, 2.5f);
                m_textList.Add(t);
            }
            o.transform.parent = m_game.transform;
        }

        return t;
    }

    public override void Close()
    {
        // Clears the main board's monochrome flag on leaving this state.
        m_game.m_ledMainBoard.m_monoCrhome = false;
        foreach (rmSlamText t in m_textList)
        {
            Object.Destroy(t.gameObject);
        }
    }

    public override void Update()
    {
    }

    public override void OnGUI()
    {
        // No score is drawn before the first round.
        if (rmSingleton<rmIxlaTecDbase>.Get().GetLevel() > 0)
        {
            RenderScore(rmIxlaTecGameStats.m_lastLevelMode);
        }
    }

    protected override void ExpandImageDoneCallback()
    {
        int curLevel = rmSingleton<rmIxlaTecDbase>.Get().GetLevel();

        // Each finished text lowers the count; reaching zero means every text has finished.
        if (--m_count == 0)
        {
            foreach (var t in m_textList)
            {
                Object.Destroy(t.gameObject);
            }
            // Clearing the list keeps Close from destroying the same objects a second time.
            m_textList.Clear();

            if (curLevel == 0)
            {
                // Attempts are counted only when the intro is for the first level.
                ++rmIxlaTecGameStats.m_attempts;
            }

            rmIxlaTecGameStats.m_lastLevelPlayed = curLevel;
            m_game.SaveGame();

            m_game.SetNextState(new rmIxlaTecStateInLevel(m_levelData), false);

            AddRotata();
        }
        else if (1 == m_count)
        {
            // Printed once, when exactly one text is still pending; the number is the round, for
            // example 1 on level 0.
            m_game.Console("LDA," + (curLevel + 1));
            m_game.Console("JSR,#LOAD");
        }
    }

    public override void OnEscape()
    {
        m_game.PushState(new rmIxlaTecStatePause(true));
    }
}
