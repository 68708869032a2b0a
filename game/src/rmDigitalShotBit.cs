/*
 * Three shot variants show a value in decimal, hexadecimal or as a letter, while the player still
 * answers in binary. rmDigitalShotDecimal supplies the integer matching, the bit-array building
 * and the prime-based colouring that the hex and ASCII shots inherit. Those two change only how
 * the value is picked and printed.
 */
using UnityEngine;


public class rmDigitalShotDecimal : rmDigitalShot
{
    public rmDigitalShotDecimal(rmDigiFont font, int numDigits, int val = -1)
        : base(font, numDigits, val)
    {
        m_val = val;
        Debug.Log("CONSTRUCTOR  " + m_val); 

    }

    /// <summary>
    /// Reads the register as a binary number, most significant character first, with any character
    /// other than '1' counting as 0, and compares it with m_val. Unlike the base class, leading
    /// zeros don't matter, so "0101" and "101" both match 5.
    /// </summary>
    public override bool RegisterMatch(string strReg)
    {
        if (m_mode != Mode.Dropping)
        {
            return (false);
        }
        if (string.IsNullOrEmpty(strReg))
        {
            return (false);
        }

        char[] chArray = strReg.ToCharArray();
        int register = 0;
        for (int i = 0; i < chArray.Length; ++i)
        {
            register <<= 1;
            if (chArray[i]== '1' )
            {
                register |= 1;
            }
        }
        if (m_val != register)
        {
            return (false);
        }
        return (true);
    }

    /// <summary>
    /// Values 5, 7, 11 and 13 map to colour codes 2-5. Everything else, including 0, is plain.
    /// </summary>
    public override int IsSpecial()
    {
        if(m_val == 5)
        {
            return (2);
        }
        else if (m_val == 7)
        {
            return (3);
        }
        else if (m_val == 11)
        {
            return (4);
        }
        else if (m_val == 13)
        {
            return (5);
        }
        else
        {
            return (0);
        }
    }

    /// <summary>
    /// First counts the bits needed, at least one, so 0 becomes "0". It then fills the array from
    /// the last slot upward with successive low bits. For 11 that is four bits, written 1, 1, 0, 1
    /// from the end, giving "1011".
    /// </summary>
    protected override void CreateBinaryArray(int val)
    {
        int val2 = val;
        int numDigits = 0;
        do
        {
            val2 >>= 1;
            numDigits++;

        } while (val2 > 0);

        m_binaryData = new char[numDigits];
        m_strBinary = "";

        int i = numDigits - 1;
        do
        {
            if ((val & 1) != 0)
            {
                m_binaryData[i] = '1';
            }
            else
            {
                m_binaryData[i] = '0';
            }
            val >>= 1;
            i--;
        } while (i >= 0);

        foreach (char c in m_binaryData)
        {
            if (c == '0')
                m_strBinary += "0";
            else
                m_strBinary += "1";
        }

    }


    /// <summary>
    /// Draws a value below 10^numDigits, then reduces it modulo the level's value cap. With two
    /// digits and a cap of 16, a draw of 73 becomes 9.
    /// </summary>
    protected override string GetNextVal()
    {
        if (m_val == -1)
        {
            float p = Mathf.Pow(10, m_numDigits);
            int v = (int)(rmUtil.Rand() * p);

            // Cap the numbers based on LEVEL
            v = v % rmIxlaTecDbase.Get().GetLevelDigitValueCap();

            m_val = v;
        }

        string str = System.Convert.ToString(m_val);
        return (str);
    }
}


public class rmDigitalShotHex : rmDigitalShotDecimal
{
    public rmDigitalShotHex(rmDigiFont font, int numDigits, int val = -1)
        : base(font, numDigits, val)
    {
    }


    public override void Update(float dt)
    {
        base.Update(dt);
    }
    /// <summary>
    /// Prints at least two uppercase hex digits after "0x", so 10 shows as "0x0A". The bit array is
    /// built here for the log line, and SetData rebuilds it from the same m_val.
    /// </summary>
    protected override string GetNextVal()
    {
        string str = "0x";

        if (m_val == -1)
        {
            float cap = Mathf.Pow(16, m_numDigits);
            int t = (int)(rmUtil.Rand() * cap);

            // Cap the numbers based on LEVEL
            t = t % rmIxlaTecDbase.Get().GetLevelDigitValueCap();
            m_val = t;
        }
        str += (m_val).ToString("X2");
        CreateBinaryArray(m_val);
        Debug.Log("Hex spawned v:" + m_val + " S:" + str + " nd:" + m_numDigits + " Bin:" + m_strBinary);
        return (str);
    }
}

public class rmDigitalShotAscii : rmDigitalShotDecimal
{
    /// <summary>
    /// '0' requests a random letter in GetNextVal.
    /// </summary>
    char m_char = '0';

    public rmDigitalShotAscii(rmDigiFont font, char c = '0')
        : base(font, 1, -1)
    {
        m_char = c;
    }
    public override void Update(float dt)
    {
        base.Update(dt);
    }
    /// <summary>
    /// The value is the character code, so 'A' gives 65 and the bit string "1000001". The random
    /// letter comes from scaling rmUtil.Rand() by 26 and adding 'A'.
    /// </summary>
    protected override string GetNextVal()
    {
        string str = "";


        if (m_char == '0')
        {
            int t = (int)((rmUtil.Rand() * 26) + 'A');
            m_char = (char)t;
        }

        str += m_char.ToString();
        m_val = m_char;

        CreateBinaryArray(m_val);
        Debug.Log("Ascii spawned v:" + m_val + " S:" + str + " nd:" + m_numDigits + " Bin:" + m_strBinary);
        return (str);
    }
}
