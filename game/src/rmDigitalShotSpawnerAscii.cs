/*
 * Spawns falling ASCII characters that spell a fixed series of phrases in order, skipping spaces.
 * The constructor reports the count of non-space characters as the round's digits left. Update
 * sets a 0..1 ramp from time alive over round time, and the fall-rate and spawn-timer overrides
 * ease their values with it.
 */
using UnityEngine;
using System.Collections.Generic;


public class rmDigitalShotSpawnerAscii : rmDigitalShotSpawner
{
	float m_maxRampUpTime;
	float m_t;
	float s_t;

	List<string> m_strList = new List<string>();
	string[] m_phrases = new string[]{"OICU","YOU CANNOT WIN","GIVE UP NOW","TWO BIT OPERATOR","THAT MEGA HERTZ","BYTE ME","BIT BIT BIT BYTE BYTE BYE..."};

	int		m_strIdx;
	string	currString;
	int		currStringIdx;

	
	public rmDigitalShotSpawnerAscii(rmIxlaTecRoundData leveldata) : base(leveldata)
	{
		m_maxRampUpTime = leveldata.m_timeLeft; 
		m_waitTime = 2;
		
		m_strIdx = 0;
		currString = m_phrases[m_strIdx];
		currStringIdx = 0;
		
		int sumLen = 0;
		// Spaces are subtracted because SpawnDigit never spawns them; for example "BYTE ME" counts
		// 6.
		foreach(string s in m_phrases)
		{
			sumLen += s.Length;

			for(int i=0;i< s.ToCharArray().Length;i++)
			{
				if(s.ToCharArray()[i] == ' ')
					sumLen--;
			}
		}

		leveldata.m_digitsLeft = sumLen;
	}
	
	protected override void UpdateFallRate()
	{

		m_currSpeed = rmUtil.QuadraticEaseIn(m_data.m_minSpeed,m_data.m_maxSpeed,m_t);		
	}

	// 
	protected override void UpdateSpawnTimer()
	{
		float t = rmUtil.QuarticEaseIn(m_data.m_minSpawnTime,m_data.m_maxSpawnTime,1 - m_t);
		m_spawnTimer += rmUtil.RandRange(t,m_data.m_maxSpawnTime);
	}
	
	protected override rmDigitalShot SpawnDigit()
	{
		
		rmDigitalShot d = null;

		// pick a char
		char n;

		int c;
		do
		{
			// Character code 32 is a space; the loop advances past spaces, so only visible
			// characters are spawned.
			c = 32;

			n = currString[currStringIdx++];
		} while(c == n);

		if(currStringIdx == currString.Length)
		{
			if((++m_strIdx) < m_phrases.Length)
			{
				currString = m_phrases[m_strIdx];
				currStringIdx = 0;
				// At the end of a phrase the spawn timer is set to 3 before the next phrase
				// starts.
				m_spawnTimer = 3;
			}
		}
		UnityEngine.Debug.Log("CCCC=" + n);
		d = new rmDigitalShotAscii(m_font,n);

		return d;
	}

	public override void  Update(float dt)
	{		
		// m_t reaches 1 once time alive equals the round's starting time.
		m_t = 		    Mathf.Min(1,m_timeAlive/m_maxRampUpTime);
		s_t = Mathf.Min(1,m_timeAlive/(m_maxRampUpTime*2));
		m_speedBoost = 0.9999f;

		base.Update(dt);
	}
}
