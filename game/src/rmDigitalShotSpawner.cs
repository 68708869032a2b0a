/*
 * Drives one round of falling shots: spawns them on a random timer, moves them down, detects the
 * ones that reach the RAM line, and exposes speed, RAM and progress values. After an initial 2 s
 * delay, Update calls UpdateShots, UpdateSpawner, UpdateRam and UpdateBoost in that order. RAM
 * rises from the bottom of the board, and a shot counts as missed once it passes y = m_maxRam -
 * m_ramLevel. The miss is queued in m_ramToAdd and applied by UpdateRam later in the same frame.
 * The round's digit budget lives in m_data.m_digitsLeft, which spawning counts down and which
 * Rewind and SetDone change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class rmDigitalShotSpawner
{
    protected List<rmDigitalShot> m_activeList;
    /// <summary>
    /// Shots to remove are gathered here during the foreach over m_activeList, because removing
    /// from a List while enumerating it would throw.
    /// </summary>
    protected List<rmDigitalShot> m_delList;
    protected rmIxlaTecRoundData m_data;
    protected rmDigiFont m_font;

    protected Vector3 m_spawnPos = new Vector3(0, 0, 0);
    protected float m_spawnTimer;
    /// <summary>
    /// 1 is normal speed, above 1 is a boost and below 1 a slow-down. Any value other than 1 also
    /// switches shots from stepped to continuous movement.
    /// </summary>
    protected float m_speedBoost = 1.0f;
    /// <summary>
    /// Time since the last one-cell step in stepped movement.
    /// </summary>
    protected float m_shotStepMoveTimer;
    protected float m_ramLevel;
    protected float m_ramToAdd;
    /// <summary>
    /// Seconds before the first update does anything.
    /// </summary>
    protected float m_waitTime = 2.0f;
    protected int m_totalSpawnCount;
    protected float m_currSpeed;
    protected float m_speedBoostTime;
    protected float m_timeAlive;



    public const float CELL_SIZE = 6;
    private const int MAX_COLUMNS = 10;


    public rmDigitalShotSpawner(rmIxlaTecRoundData levelData)
    {
        m_data = levelData;
        m_activeList = new List<rmDigitalShot>(100);
        m_delList = new List<rmDigitalShot>(100);
        m_font = new rmDigiFont();
        m_currSpeed = m_data.m_minSpeed;
        m_ramLevel = m_data.m_minRam;
        Debug.Log("MOD = " + m_data.m_speedModifier);
    }


    public int GetSpawnCount()
    {
        return (m_totalSpawnCount);
    }

    public float GetCurrSpeed()
    {
        // Base speed scaled by the current boost and the round's modifier.
        return (m_currSpeed * m_speedBoost * m_data.m_speedModifier);
    }

    public float GetRamLevel()
    {
        return (m_ramLevel);
    }

    public virtual float GetTimeAlive()
    {
        return (m_timeAlive);
    }

    public float GetRamPercentUsed()
    {
        // A fraction, not a percentage. With the clamp in UpdateRam it ranges from m_minRam /
        // m_maxRam up to 1.
        return (m_ramLevel / m_data.m_maxRam);
    }

    public void AddRamLevel(float val)
    {
        // Only queued; the level changes when UpdateRam runs.
        m_ramToAdd += val;
    }

    public bool IsAtMaxRam()
    {
        if (m_ramLevel >= m_data.m_maxRam)
        {
            return (true);
        }
        else
        {
            return (false);
        }
    }

    /// <summary>
    /// Applies queued changes, negative ones included, clamps the level to m_minRam..m_maxRam, and
    /// clears the queue.
    /// </summary>
    public void UpdateRam()
    {
        m_ramLevel += m_ramToAdd;
        if (m_ramLevel < m_data.m_minRam)
        {
            m_ramLevel = m_data.m_minRam;
        }
        if (m_ramLevel >= m_data.m_maxRam)
        {
            m_ramLevel = m_data.m_maxRam;
        }
        m_ramToAdd = 0;
    }

    public void IncRam(float amount)
    {
        AddRamLevel(amount);
    }


   public virtual void Rewind(int val)
   {
        m_data.m_digitsLeft += val;
    }



    /// <summary>
    /// At normal speed, shots jump one CELL_SIZE cell each time 1 / speed seconds have passed, so
    /// at speed 2 they drop 6 units every 0.5 s. While boosted or slowed they move every frame by
    /// speed * CELL_SIZE * dt: the same average rate without the steps.
    /// </summary>
    private void UpdateShots(float dt)
    {
        bool updateShot = false;
        float dist = CELL_SIZE;

        float speed = GetCurrSpeed();
        if (m_speedBoost != 1.0f)
        {
            updateShot = true;
            dist = (speed * CELL_SIZE) * dt;
            m_shotStepMoveTimer = 0;
        }
        else
        {
            m_shotStepMoveTimer += dt;
            if (m_shotStepMoveTimer >= 1 / speed)
            {
                m_shotStepMoveTimer = 0;
                updateShot = true;
                rmIxlaTecGame.Get().Console(" ");
            }
        }

        foreach (rmDigitalShot s in m_activeList)
        {
            if (s.m_killMe)
            {
                m_delList.Add(s);
            }
            else
            {
                if (updateShot)
                {
                    s.MoveMe(dist);
                }
                s.Update(dt);

                // A shot whose position plus 5 crosses the RAM line explodes and queues m_ramStep
                // more RAM. Because of the m_ramToAdd check, a nonzero step allows at most one
                // miss per frame. Other shots past the line are caught on later frames.
                if (s.m_pos.y + 5 > m_data.m_maxRam - m_ramLevel && m_ramToAdd == 0.0f)      // AAAAGHGHGHGGH !!!!!  No more memory for the missed bit
                {
                    s.m_killMe = true;
                    s.ExplodeText();
                    rmIxlaTecGame.Get().PlaySfx(rmIxlaTecGame.Get().m_soundBitFail, 1.0f);
                    rmIxlaTecGameStats.m_levelMissCount++;
                    IncRam(m_data.m_ramStep);
                }

            }
        }
        // Removal happens after the loop, so shots killed this frame stay in the list until the
        // next call, and Render skips them.
        if (m_delList.Count > 0)
        {
            foreach (rmDigitalShot d in m_delList)
            {
                m_activeList.Remove(d);
            }
            m_delList.Clear();
        }
    }

    /// <summary>
    /// Returns the live shot furthest down the board, or null if none has y above zero.
    /// </summary>
    public rmDigitalShot GetLowestShot()
    {
        // Starting at 0 also skips shots still at the spawn row. On equal y the earlier entry,
        // which is the newer shot, wins.
        float maxY = 0;
        rmDigitalShot res = null;
        foreach (rmDigitalShot d in m_activeList)
        {
            if (d.m_pos.y > maxY && !d.m_killMe)
            {
                res = d;
               maxY = d.m_pos.y;
            }
        }

        return (res);
    }

    private int GetRandColumn(int len)
    {

        // Picks a start column that leaves room for len characters, then adds half the unused
        // columns so a narrower board sits centred within MAX_COLUMNS. With 8 columns the offset
        // is (10 - 8) / 2 = 1. The caller multiplies the result by CELL_SIZE.
        float tmp = rmUtil.RandRange(1, m_data.m_columns - len);
        int col = (int)tmp;
        col += (MAX_COLUMNS - m_data.m_columns) / 2;

        return (col);
    }

    public virtual bool IsDone()
    {
        if (m_data.m_digitsLeft == 0 && m_activeList.Count == 0)
        {
            return (true);
        }
        return (false);
    }

    public void SetDone()
    {
        m_data.m_digitsLeft = 0;
        m_activeList.Clear();
    }

    protected virtual void UpdateFallRate()
    {
        // Progress through the round is spawned / (spawned + left). With 5 spawned and 15 left,
        // norm is 0.25, and the speed is eased quartically that far from m_minSpeed toward
        // m_maxSpeed. UpdateSpawner calls this only while digits remain, so the divisor is not
        // zero there.
        float totalDigits = ((float)m_totalSpawnCount + (float)m_data.m_digitsLeft);
        float norm = (float)m_totalSpawnCount / totalDigits;

        m_currSpeed = rmUtil.QuarticEaseIn(m_data.m_minSpeed, m_data.m_maxSpeed, norm);
    }

    public int GetShotsLeft()
    {
        return (m_data.m_digitsLeft);
    }

    public float GetPercentShotsLeft()
    {
        // Percentage, from 0 to 100, of the level's digit count that remains.
        return (100.0f * ((float)m_data.m_digitsLeft / (float)rmIxlaTecDbase.Get().GetLevelDigitCount()));
    }

    protected virtual rmDigitalShot SpawnDigit()
    {
        rmDigitalShot newShot = null;
        // Ascii shots ignore numDigits. A type not listed returns null, and UpdateSpawner then
        // spawns nothing.
        int numDigits = (int)rmUtil.RandRange(m_data.m_minDigits, m_data.m_maxDigits + 1);

        switch (m_data.m_type)
        {
            case rmIxlaTecRoundData.ShotType.Ascii:
                newShot = new rmDigitalShotAscii(m_font, '0');
                break;
            case rmIxlaTecRoundData.ShotType.Binary:
                newShot = new rmDigitalShot(m_font, numDigits, -1);
                break;
            case rmIxlaTecRoundData.ShotType.Decimal:
                newShot = new rmDigitalShotDecimal(m_font, numDigits, -1);
                break;
            case rmIxlaTecRoundData.ShotType.Hexidecimal:
                newShot = new rmDigitalShotHex(m_font, numDigits, -1);
                break;

        }

        return (newShot);
    }



    protected virtual void UpdateSpawnTimer()
    {
        // Adds instead of assigning, so time overshot below zero shortens the next gap.
        m_spawnTimer += rmUtil.RandRange(m_data.m_minSpawnTime, m_data.m_maxSpawnTime);
    }

    private void UpdateSpawner(float dt)
    {
        // The countdown runs faster under a boost and slower when slowed, matching shot movement.
        m_spawnTimer -= ((dt * m_speedBoost) * m_data.m_speedModifier);
        if ((m_spawnTimer <= 0.0f) && m_data.m_digitsLeft > 0)
        {
            // The fall rate is updated before the counters change, so the first shot uses progress
            // 0.
            UpdateFallRate();
            UpdateSpawnTimer();


            // Time to spawn and there are still some left

            rmDigitalShot d = SpawnDigit();
            if (d != null)
            {
                rmIxlaTecGameStats.m_levelSpawnCount++;
                m_totalSpawnCount++;
                m_data.m_digitsLeft--;
                // SetData must come before positioning, because GetDigitsLen reads the display
                // string it creates. Setting Dropping directly skips the shot's MoveToColumn and
                // Wait phases. Inserting at the front keeps the newest shots first.
                d.SetData();
                d.m_pos = m_spawnPos;
                d.m_pos.x += CELL_SIZE * GetRandColumn(d.GetDigitsLen());
                d.m_speed = GetCurrSpeed();
                d.m_mode = rmDigitalShot.Mode.Dropping;
                m_activeList.Insert(0, d);
            }
        }
    }


    public void SetBoost(float speedBoost, float boostTime)
    {
        m_speedBoost = speedBoost;
        m_speedBoostTime = boostTime;
    }

    public void UpdateBoost(float dt)
    {
        // The boost ends on the first update after its time runs out, which resets the multiplier
        // to 1.
        if(m_speedBoostTime > 0)
        {
            m_speedBoostTime -= dt;
        }
        else
        {
            m_speedBoost = 1.0f;
        }
    }

    public bool IsBoosted()
    {
        if(m_speedBoost> 1.0f)
        {
            return true;
        }
        return false;
        
    }
    public bool IsSlowed()
    {
        if (m_speedBoost < 1.0f)
        {
            return true;
        }
        return false;

    }


    public virtual void Update(float dt)
    {
        if (m_waitTime > 0.0)
        {
            m_waitTime -= dt;
            return;
        }
        m_timeAlive += dt;
        // Shots are moved before spawning, so a new shot is not pushed in the frame it appears.
        // UpdateRam follows UpdateShots, so a miss counted this frame raises RAM before the next
        // frame's line test.
        UpdateShots(dt);
        UpdateSpawner(dt);
        UpdateRam();
        UpdateBoost(dt);
    }

    public void Render()
    {
        foreach (rmDigitalShot d in m_activeList)
        {
            d.Render();
        }
    }
}
