/*
 * Holds the parameters of one round, loaded for a level from the database singleton. Init first
 * sets the database's current level, and every getter after it reads that level, so that call must
 * come first. Fields Init does not load, such as m_minRam, m_speedModifier, m_rows, m_ramStep and
 * m_bonusChance, keep their initializer values. The level type string is mapped to ShotType by
 * prefix.
 */
using System;

public class rmIxlaTecRoundData
{
    public enum ShotType
    {
        Binary,
        Octal,
        Decimal,
        Hexidecimal,
        Ascii,
        EndAscii,
        Max
    }

    /// <summary>
    /// Set from the level type string; Max when no prefix matches.
    /// </summary>
    public rmIxlaTecRoundData.ShotType m_type;

    public string m_name = "";
    public float m_timeLeft;
    public float m_minSpeed = 0.5f;
    public float m_maxSpeed = 0.5f;
    public float m_minSpawnTime = 1.0f;
    public float m_maxSpawnTime = 4.0f;
    public int m_minDigits = 2;
    public int m_maxDigits = 6;
    public int m_columns = 10;
    public int m_digitsLeft;
    public int m_unlockCode;
    public int m_level;
    public float m_maxRam = 16;
    public float m_minRam = 5;
    public float m_speedModifier = 1.0f;
    public int m_rows = 32;
    public float m_ramStep = 6; 		// how much more is need per level
    public float m_bonusChance = 0.90f;

    public rmIxlaTecRoundData(int level)
    {
        Init(level);
    }

    public void Init(int level)
    {
        // Must precede the getters below, which all read the level set here.
        rmSingleton<rmIxlaTecDbase>.Get().SetLevel(level);

        m_name = rmSingleton<rmIxlaTecDbase>.Get().GetLevelName();
        m_type = GetTypeFromString(rmSingleton<rmIxlaTecDbase>.Get().GetLevelType());
        m_minSpeed = rmSingleton<rmIxlaTecDbase>.Get().GetLevelDropRateMin();
        m_maxSpeed = rmSingleton<rmIxlaTecDbase>.Get().GetLevelDropRateMax();
        m_minSpawnTime = rmSingleton<rmIxlaTecDbase>.Get().GetLevelSpawnRateMin();
        m_maxSpawnTime = rmSingleton<rmIxlaTecDbase>.Get().GetLevelSpawnRateMax();
        m_minDigits = rmSingleton<rmIxlaTecDbase>.Get().GetLevelNumDigitsMin();
        m_maxDigits = rmSingleton<rmIxlaTecDbase>.Get().GetLevelNumDigitsMax();
        m_columns = rmSingleton<rmIxlaTecDbase>.Get().GetLevelNumColumns();
        m_timeLeft = rmSingleton<rmIxlaTecDbase>.Get().GetLevelTimePerRound();
        m_digitsLeft = rmSingleton<rmIxlaTecDbase>.Get().GetLevelDigitCount();
        m_maxRam = rmSingleton<rmIxlaTecDbase>.Get().GetLevelRamMax();
        m_unlockCode = rmSingleton<rmIxlaTecDbase>.Get().GetLevelUnlockCode();
        m_level = level;

    }

    private ShotType GetTypeFromString(string str)
    {
        // Lower-casing and trimming let " Hexadecimal" match "hex" and map to Hexidecimal, index
        // 3.
        str = str.ToLower().Trim();

        // Array order must match the enum order, since the index of the first matching prefix is
        // cast to ShotType; "end" gives EndAscii.
        string[] prefixes = new string[] { "bin", "oct", "dec", "hex", "ascii", "end" };

        int num = 0;
        foreach (string s in prefixes)
        {
            if (str.StartsWith(s))
                return (ShotType)num;
            num++;
        }
        // Reached for empty or unrecognised strings.
        return rmIxlaTecRoundData.ShotType.Max;
    }
}
