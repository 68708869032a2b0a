/*
 * Holds all game statistics as static state: per-round counters, running totals for the game, a 2
 * by 3 table of high score records indexed by level mode and difficulty, and settings kept between
 * sessions. Startup must run before any high score access, because the table is null until then.
 * Initialise resets a game, and OnStartRound and OnEndRound bracket each round, with the end
 * folding round counters into the totals. UpdateHiScore writes the last result into the record for
 * the current mode and difficulty. GetSaveGameData and SetFromSaveData convert the table and save
 * fields to an encoded string and back, through two Serialise overloads that must handle the same
 * fields in the same order.
 */
using System;
using UnityEngine;

//-------------------------------------------------------------------------------------
// Class that tracks timings and scores for the level 
//-------------------------------------------------------------------------------------
public class rmIxlaTecGameStats
{
    /// <summary>
    /// Allocates a fresh record for every mode and difficulty slot and discards any earlier
    /// records. Mode and difficulty enum values must stay within 0-1 and 0-2 to index this table.
    /// </summary>
    static public void Startup()
    {
        m_hiScores = new rmHiScoreRec[2, 3];
        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                m_hiScores[i, j] = new rmHiScoreRec();
            }
        }
    }
    /// <summary>
    /// Resets both round and total counters for a new game but leaves the high score table and
    /// saved settings untouched.
    /// </summary>
    static public void Initialise()
    {
        m_score = 0;
        m_levelHitCount = 0;
        m_levelMissCount = 0;
        m_levelSpawnCount = 0;
        m_levelShotCount = 0;
        m_levelShotMissCount = 0;
        m_round = 0;

        m_totalHitCount = 0;
        m_totalMissCount = 0;
        m_totalShotCount = 0;
        m_totalShotMissCount = 0;
        m_totalSpawnCount = 0;

        m_secondsLasted = 0.0f;
        m_lastLevelFileName = "";
    }

    static public void OnStartRound()
    {
        // Round numbering starts at 1 because the counter is incremented before any play; only the
        // per-round counters and the timer are cleared.
        ++m_round;
        m_levelHitCount = 0;
        m_levelMissCount = 0;
        m_levelSpawnCount = 0;
        m_levelShotCount = 0;
        m_levelShotMissCount = 0;
        m_secondsLasted = 0.0f;
    }
    static public void OnEndRound()
    {
        // Meant to run once per round, since a second call adds the same round's counts to the
        // totals again.
        m_totalHitCount += m_levelHitCount;
        m_totalMissCount += m_levelMissCount;
        m_totalShotCount += m_levelShotCount;
        m_totalShotMissCount += m_levelShotMissCount;
        m_totalSpawnCount += m_levelSpawnCount;
    }

    static public bool IsArcadeMode()
    {
        return (m_lastLevelMode == rmLevelMode.Arcade);
    }
    
    /// <summary>
    /// Endless arcade compares seconds survived with the stored score, while story compares points.
    /// A tie counts as beating it, and any other mode gives false.
    /// </summary>
    static public bool IsBeatingHiScore()
    {
        bool isHi = false;
        if (m_lastLevelMode == rmLevelMode.Arcade)	// Ie Endless
        {
            isHi = (m_secondsLasted >= m_hiScores[(int)m_lastLevelMode, (int)m_lastDifficulty].m_score);
        }
        else if (m_lastLevelMode == rmLevelMode.Story)
        {
            isHi = (m_score >= m_hiScores[(int)m_lastLevelMode, (int)m_lastDifficulty].m_score);
        }
        return isHi;
    }
    /// <summary>
    /// Overwrites the record without checking that the new result is better. Arcade stores
    /// truncated seconds, so 61.8 becomes 61. Percentages use the game totals: 20 shots with 5
    /// missed gives GetPercent(20, 15) for accuracy.
    /// </summary>
    static public void UpdateHiScore()
    {
        rmHiScoreRec hs = m_hiScores[(int)m_lastLevelMode, (int)m_lastDifficulty];
        if (hs != null)
        {
            if (m_lastLevelMode == rmLevelMode.Arcade)	// Ie Endless
            {
                hs.m_score = (int)m_secondsLasted;                
            }
            else if (m_lastLevelMode == rmLevelMode.Story)
            {
                hs.m_score = m_score;
            }
            hs.m_hits = rmUtil.GetPercent(m_totalSpawnCount, m_totalHitCount);
            hs.m_accuracy = rmUtil.GetPercent(m_totalShotCount, m_totalShotCount - m_totalShotMissCount);
            hs.m_difficulty = m_lastDifficulty;
        }
    }

    static public void SetTestVars()
    {
        // Fills slot [0, 0] with fixed sample values; the m_difficulty set here is not part of the
        // saved data.
        const int LOOK_UP_INDEX = 0;
        rmHiScoreRec hs = m_hiScores[LOOK_UP_INDEX, 0];
        hs.m_score = 150;
        hs.m_hits = 85;
        hs.m_accuracy = 65;
        hs.m_difficulty = rmIxlaTecDifficultyLevel.Easy;
    }

    //-------------------------------------------------------------------------------------
    // Save Game Data
    //-------------------------------------------------------------------------------------
    static public void ResetSaveGameData()
    {
        // Restores the save fields to defaults, but m_arcadeCount and m_unlocks are not reset
        // here. Startup replaces every high score record with a new one.
        m_lastLevelPlayed = 0;
        m_attempts = 0;
        m_continueCount = 0;
        m_lastDifficulty = rmIxlaTecDifficultyLevel.Easy;
        m_lastLevelMode = rmLevelMode.Arcade;
        m_levelSpeedMod = 1.0f;
        Startup();
    }
    /// <summary>
    /// Decodes the string and loads it through the reader overload. Returns false when decoding
    /// yields null or the versions differ. Records are filled in place, so Startup must have run
    /// first.
    /// </summary>
    static public bool SetFromSaveData(string mimeData)
    {
        bool ok = false;
        byte[] array = rmUtil.Mime64Decode(mimeData);
        // Logs the full encoded data at warning level on every load.
        UnityEngine.Debug.LogWarning("Setting save data " + mimeData.Length + "\n" + mimeData);

        if (array != null)
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array))
            {
                if (memoryStream != null)
                {
                    using (System.IO.BinaryReader ser = new System.IO.BinaryReader(memoryStream))
                    {
                        if (ser != null)
                        {
                            ok = Serialise(ser);
                        }
                    }
                }
            }
        }
        return ok;
    }
    /// <summary>
    /// Encodes whatever the writer overload produced; the empty string is only the starting value.
    /// </summary>
    static public string GetSaveGameData()
    {
        string mimeData = "";
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            if (memoryStream != null)
            {
                using (System.IO.BinaryWriter ser = new System.IO.BinaryWriter(memoryStream))
                {
                    if (ser != null)
                    {
                        Serialise(ser);
                        byte[] array = memoryStream.ToArray();
                        mimeData = rmUtil.Mime64Encode(array);
                    }
                }
            }
        }
        return mimeData;
    }
    /// <summary>
    /// Layout is the version, then the six records in mode-major order (score, hits, accuracy
    /// each), then eight save fields with enums written as ints. The reader must mirror this
    /// exactly, and it reads hits and accuracy back as singles.
    /// </summary>
    static private void Serialise(System.IO.BinaryWriter ser)
    {
        ser.Write(m_version);

        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                rmHiScoreRec hs = m_hiScores[i, j];
                ser.Write(hs.m_score);
                ser.Write(hs.m_hits);
                ser.Write(hs.m_accuracy);
            }
        }
        ser.Write(m_attempts);
        ser.Write(m_lastLevelPlayed);
        ser.Write(m_continueCount);
        ser.Write(m_arcadeCount);
        ser.Write(m_unlocks);
        ser.Write((int)m_lastDifficulty);
        ser.Write(m_levelSpeedMod);
        ser.Write((int)m_lastLevelMode);
    }

    /// <summary>
    /// Uses the same labels as the load log, for showing the current save fields as text.
    /// </summary>
    static public string GetString()
    {
        string str = "";
        str += "att   " + m_attempts + "\n";
        str += "llp   " + m_lastLevelPlayed + "\n";
        str += "contc " + m_continueCount + "\n";
        str += "arcc  " + m_arcadeCount + "\n";
        str += "unlock" + m_unlocks + "\n";
        str += "diff  " + m_lastDifficulty + "\n";
        str += "spmod " + m_levelSpeedMod + "\n";
        str += "mode  " + m_lastLevelMode + "\n";
        return str;
    }

    /// <summary>
    /// On a version mismatch nothing past the version is read and the current state is kept. On a
    /// match the records are overwritten in place, so a short stream leaves them partly loaded when
    /// the reader throws at end of data.
    /// </summary>
    static private bool Serialise(System.IO.BinaryReader ser)
    {
        int serversion = ser.ReadInt32();
        string str = "v " + m_version + " sv" + serversion + "\n";

        if (m_version == serversion)
        {
            for (int i = 0; i < 2; ++i)
            {
                str += "Game Type " + i + "\n";
                for (int j = 0; j < 3; ++j)
                {
                    str += "  Difficulty " + j + "\n";
                    rmHiScoreRec hs = m_hiScores[i, j];
                    hs.m_score = ser.ReadInt32();
                    hs.m_hits = ser.ReadSingle();
                    hs.m_accuracy = ser.ReadSingle();
                    str += "     Score" + hs.m_score + "\n";
                    str += "     Hits" + hs.m_hits + "\n";
                    str += "     Acc" + hs.m_accuracy + "\n";
                }
            }
            str += "Other data\n";

            m_attempts = ser.ReadInt32();
            m_lastLevelPlayed = ser.ReadInt32();
            m_continueCount = ser.ReadInt32();
            m_arcadeCount = ser.ReadInt32();
            m_unlocks = ser.ReadInt32();
            m_lastDifficulty = (rmIxlaTecDifficultyLevel)ser.ReadInt32();
            m_levelSpeedMod = ser.ReadSingle();
            m_lastLevelMode = (rmLevelMode)ser.ReadInt32();
            str += "att   " + m_attempts + "\n";
            str += "llp   " + m_lastLevelPlayed + "\n";
            str += "contc " + m_continueCount + "\n";
            str += "arcc  " + m_arcadeCount + "\n";
            str += "unlock" + m_unlocks + "\n";
            str += "diff  " + m_lastDifficulty + "\n";
            str += "spmod " + m_levelSpeedMod + "\n";
            str += "mode  " + m_lastLevelMode + "\n";
        }
        // The trace is logged whether or not the version matched.
        UnityEngine.Debug.Log(str);
        return m_version == serversion;
    }

    // Data
    static public int m_version = 2;

    static public int m_score = 0;
    static public int m_levelHitCount = 0;
    static public int m_levelMissCount = 0;
    static public int m_levelShotCount = 0;
    static public int m_levelShotMissCount = 0;
    static public int m_levelSpawnCount = 0;
    static public int m_round = 0;

    static public int m_totalHitCount = 0;
    static public int m_totalMissCount = 0;
    static public int m_totalShotCount = 0;
    static public int m_totalShotMissCount = 0;
    static public int m_totalSpawnCount = 0;

    static public float m_secondsLasted = 0.0f;
    static public int m_unlocks = 0;

    /// <summary>
    /// Stays null until Startup runs.
    /// </summary>
    static public rmHiScoreRec[,] m_hiScores = null;

    // Save Game Data
    static public int m_lastLevelPlayed = 0;
    static public rmIxlaTecDifficultyLevel m_lastDifficulty = rmIxlaTecDifficultyLevel.Easy;
    static public rmLevelMode m_lastLevelMode = rmLevelMode.Arcade;
    static public int m_attempts = 0;
    static public int m_continueCount = 0;
    static public int m_arcadeCount = 0;
    static public float m_levelSpeedMod = 1.0f;
    /// <summary>
    /// Initialise sets this to an empty string.
    /// </summary>
    static public string m_lastLevelFileName = null;
};
