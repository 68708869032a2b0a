/*
 * Training spawners that keep at most one shot alive, with a fixed speed of 2 and a fixed spawn
 * timer of 1.5. The ASCII trainer serves the capital letters A to Z in order, and its Rewind steps
 * the index back together with the base spawner. The binary trainer uses the same one-at-a-time
 * gate but builds numeric shots from the inherited m_nums and m_numIdx.
 */
using UnityEngine;


public class rmDigitalShotSpawnerTrainingAscii : rmDigitalShotSpawner
{
	float m_maxRampUpTime;
	float m_t;
	float s_t;

	protected int[] m_nums;
	protected int	m_numIdx;

	public rmDigitalShotSpawnerTrainingAscii(rmIxlaTecRoundData leveldata) : base(leveldata)
	{
		m_maxRampUpTime = leveldata.m_timeLeft; 
		m_waitTime = 2;

		m_nums = new int[26];
		// Codes 65..90 give 26 letters; m_numIdx counts them here, 26 is reported as digits left,
		// and the index is then reset to 0 for spawning.
		for(int i= 65; i < 91; i++)
		{
			m_nums[m_numIdx++] = i;
		}

		leveldata.m_digitsLeft = m_numIdx;
		m_numIdx = 0;

		m_data.m_ramStep = 0;
	}

	public override void Rewind(int val)
	{
		// The step is clamped at zero: with m_numIdx 2 and val 5, the base rewinds 2 and the index
		// goes back to the first letter.
		if(m_numIdx - val < 0)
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
		m_currSpeed = 2;	
	}

	// constant high rate
	protected override void UpdateSpawnTimer()
	{
		m_spawnTimer = (0.5f + (1));
	}
	
	protected override rmDigitalShot SpawnDigit()
	{
		
		rmDigitalShot d = null;

		// While a shot is still active the method returns null instead of a new shot.
		if(m_activeList.Count > 0)
			return null;


		int c = 0;
		if(m_numIdx < m_nums.Length)
		{
			c = m_nums[m_numIdx++];
		}
		
		
		UnityEngine.Debug.Log("SPAWNING " + c);
		d = new rmDigitalShotAscii(m_font,(char)c);

		return d;
	}

	public override void  Update(float dt)
	{		
		m_t = 		    Mathf.Min(1,m_timeAlive/m_maxRampUpTime);
		s_t = Mathf.Min(1,m_timeAlive/(m_maxRampUpTime*2));
		m_speedBoost = 0.9999f;

		base.Update(dt);
	}
}

public class rmDigitalShotSpawnerTrainingBin : rmDigitalShotSpawnerTrainingDecimal
{
	public rmDigitalShotSpawnerTrainingBin(rmIxlaTecRoundData leveldata) : base(leveldata)
	{
		
	}

	protected override void UpdateFallRate()
	{
		m_currSpeed = 2;

	}
	
	// 
	protected override void UpdateSpawnTimer()
	{
		m_spawnTimer = (0.5f + (1));
	}
	
	protected override rmDigitalShot SpawnDigit()
	{
		rmDigitalShot d = null;

		if(m_activeList.Count > 0)
			return null;

		int c = 0;
		if(m_numIdx < m_nums.Length)
		{
			c = m_nums[m_numIdx++];
		}
		
		UnityEngine.Debug.Log("SPAWNING " + c);

		// Builds a numeric shot from the next value, behind the same one-shot gate as the ASCII
		// trainer.
		d = new rmDigitalShot(m_font,3,c);

		return d;
	}
}
