/*
 * Timed bonus: each time its countdown expires, it scores the spawner's lowest shot through the
 * level, bursts the shot's text and rearms for 0.2 seconds, finishing once no eligible shot
 * remains.
 */
using UnityEngine;
using fastJSON;

public class rmIrqBonusBusFlush : rmIrqBonus 
{
	rmIxlaTecStateInLevel m_level;

	public rmIrqBonusBusFlush(rmDigitalShotSpawner s, rmIxlaTecStateInLevel l, GameObject myModel) : base(s, myModel)
	{
		m_level = l;

		m_color = Color.yellow;
	}

	public override void OnStart()
	{

	}

	public override string GetTitle()
	{
		return "Bus Flush";
	}

	// permanently fixes the lowest shot
	public override void Execute()
	{


		m_timer -= Time.deltaTime;

		if ( m_timer <= 0 )
		{
			// reset timer
			rmDigitalShot shot = m_shotSpawner.GetLowestShot();
			// A shot at y 0 or below ends the bonus instead of being scored.
			if ( null != shot && shot.m_pos.y > 0 )	// Don't ever do level 1 shots
			{
				m_level.DoSuccessfulShot(shot, 5);
				shot.ExplodeText();
				m_timer = 0.2f;
			}
			else
			{
				m_isDone = true;
			}
		}
	}



}
