/*
 * Training spawner that sends the values 0 to 255 in order, one shot at a time, at a fixed fall
 * speed and spawn timer. m_numIdx first serves as the write cursor while filling the table, then
 * as the read cursor for spawning, and Rewind moves it back.
 */
using UnityEngine;

[System.Serializable]
public class rmDigitalShotSpawnerTrainingDecimal : rmDigitalShotSpawner
{
    float m_maxRampUpTime; 
    float m_t;
    float s_t;
    protected int[] m_nums;
    protected int m_numIdx;

    public rmDigitalShotSpawnerTrainingDecimal(rmIxlaTecRoundData leveldata)
        : base(leveldata)
    {
        m_maxRampUpTime = leveldata.m_timeLeft;
        m_waitTime = 2;
        m_nums = new int[0x100];
        for (int i = 0; i < 0x100; i++)
        {
            m_nums[m_numIdx++] = i;
        }
        // m_numIdx is 256 here, the number of values written. It is then reset so spawning starts
        // at 0.
        leveldata.m_digitsLeft = m_numIdx;
        m_numIdx = 0;
        m_data.m_ramStep = 0;
    }

    public override void Rewind(int val)
    {
        // Clamps the rewind at the start: with index 3, Rewind(5) rewinds the base by 3 and sets
        // the index to 0.
        if (m_numIdx - val < 0)
        {
            base.Rewind(m_numIdx);
            m_numIdx = 0;
        }
        else
        {
            base.Rewind(val);
            m_numIdx -= val;
        }
    }

    protected override void UpdateFallRate()
    {
        m_currSpeed = 2f;
    }

    protected override void UpdateSpawnTimer()
    {
        m_spawnTimer = 1.5f;
    }

    protected override rmDigitalShot SpawnDigit()
    {
        // Only one shot may be on screen, so nothing spawns until the active list empties.
        if (m_activeList.Count > 0)
        {
            return null;
        }
       
         rmDigitalShot shot = null;
        int val = 0;
        // Once all 256 values are used, val stays 0 and shots of 0 keep spawning.
        if (m_numIdx < m_nums.Length)
        {
            val = m_nums[m_numIdx++];
        }

        Debug.Log("SPAWNING " + val);
        shot = new rmDigitalShotDecimal(m_font, 3, val);
      
        return shot;
    }

    public override void Update(float dt)
    {
        // m_t reaches 1 after m_maxRampUpTime seconds alive, and s_t after twice that.
        m_t = Mathf.Min(1, m_timeAlive / m_maxRampUpTime);
        s_t = Mathf.Min(1, m_timeAlive / (m_maxRampUpTime * 2f));

        m_speedBoost = 0.9999f;
        base.Update(dt);
    }


}
