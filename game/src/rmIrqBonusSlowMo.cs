/*
 * Runs a slow-motion bonus. OnStart sets the duration to 10 seconds regardless of the constructor
 * argument and applies a 0.25 boost to the spawner for that long. Execute then shows the remaining
 * fraction in blue on the IRQ time board until the timer runs out.
 */
using UnityEngine;

public class rmIrqBonusSlowMo : rmIrqBonus {

	float m_maxSlow = 5;

	public rmIrqBonusSlowMo( rmDigitalShotSpawner s, GameObject myModel, float maxSlow ) : base(s, myModel)
	{
		m_maxSlow = maxSlow;
		m_color = Color.cyan;
	}
	
	public override void OnStart()
	{
		m_game.PlaySfx( m_game.m_soundIrq, 1 );
		m_maxSlow = 10;
		m_shotSpawner.SetBoost(0.25f, m_maxSlow);
		m_timer = m_maxSlow;
	}
	
	public override string GetTitle()
	{
		return "Slo Mo";
	}
	
	public override void Execute()
	{
		m_timer -= Time.deltaTime;
		if (m_timer<0.0f) {
			m_isDone = true;	
			return;
		}

		float pct = (m_timer/m_maxSlow);
		m_game.m_ledIrqTimeBoard.Fill( pct, Color.blue );
	}
	
}
