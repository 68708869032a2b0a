using UnityEngine;

// Interrupt bonuses
public class rmIrqBonusRamFlush : rmIrqBonus
{
	public rmIrqBonusRamFlush( rmDigitalShotSpawner s, GameObject myModel ) : base(s, myModel)
	{
		m_color		= Color.red;
	}
	public override void OnStart()
	{
		m_game.PlaySfx(m_game.m_soundIrq,1.0f);
		if( null != m_shotSpawner )
		{
			// Takes away half the current RAM level; a level of 40 drops to 20.
			m_shotSpawner.AddRamLevel( -m_shotSpawner.GetRamLevel()/2.0f );
		}

		// Done is set at once, so the bonus acts only at start and Execute has nothing to do.
		m_isDone = true;
	}

	public override string GetTitle()
	{
		return "Ram Flush";
	}
	public override void Execute()
	{
	}
}

public class rmIrqBonusPunchin : rmIrqBonus
{
	public rmIrqBonusPunchin( rmDigitalShotSpawner s, GameObject myModel ) : base(s, myModel)
	{
	}

	public override void Execute()
	{
	}
}
