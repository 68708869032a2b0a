/*
 * Implements interrupt bonuses that act on the shot spawner or level. The owner calls OnStart once
 * to apply the effect, then calls Execute each frame until IsDone reports true. RamFlush halves
 * the RAM level and finishes at once. AutoFire turns on level auto-fire and counts down its
 * duration on the IRQ time board. Punchin leaves the base no-op behaviour. SetParent shows the
 * bonus model under a transform, or hides it when given null.
 */
using UnityEngine;


public class rmIrqBonus {

	public enum Id {
		SlowMo,
		RamFlush,
		BusFlush,
		Punchin,
	}

	protected GameObject m_myModel;
	protected bool m_isDone;
	protected rmDigitalShotSpawner m_shotSpawner;
	protected rmIxlaTecGame m_game;
	protected float m_timer;
	protected Color m_color = Color.green;

	public rmIrqBonus(rmDigitalShotSpawner shotSpawner, GameObject myModel )
	{
		m_shotSpawner = shotSpawner;
		m_isDone = false;
		m_myModel = myModel;
		// The game is fetched once at construction, so subclasses use this reference in OnStart
		// and Execute.
		m_game = rmIxlaTecGame.Get ();
	}

	public GameObject CloneModel()
	{
		// Returns a new instance, leaving m_myModel itself for SetParent to place.
		return GameObject.Instantiate(m_myModel) as GameObject;
	}

	public bool IsDone()
	{
		return m_isDone;
	}
	
	public void SetParent( Transform parent )
	{
		if (m_myModel!=null) {
			if ( null==parent ) {
				m_myModel.SetActive( false );
			} else {
				m_myModel.SetActive(true);
			}

			// Resetting local position and scale plus world rotation makes the model sit at the
			// parent's origin, whatever transform it had before.
			m_myModel.gameObject.transform.parent = parent;
			m_myModel.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );
			m_myModel.gameObject.transform.localScale = new Vector3(1,1,1 );
			m_myModel.gameObject.transform.rotation = Quaternion.identity;
		}
	}

	public virtual void OnStart()
	{
	}

	public virtual void Execute()
	{
	}

	public virtual string GetTitle()
	{
		return "Base Irq";
	}

	public virtual Color GetColor()
	{
		return m_color;
	}


}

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
			// Adding the negative half halves the level: 80 becomes 40.
			m_shotSpawner.AddRamLevel( -m_shotSpawner.GetRamLevel()/2.0f );
		}

		// The bonus is marked done immediately, so its Execute is not needed.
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

public class rmIrqBonusAutoFire : rmIrqBonus
{
	rmIxlaTecStateInLevel m_level;
	float m_duration;

	/// <summary>
	/// For its duration the level plays itself, firing at the lowest shot as the demo does.
	/// </summary>
	public rmIrqBonusAutoFire( rmIxlaTecStateInLevel l, rmDigitalShotSpawner s, GameObject myModel, float duration ) : base(s, myModel)
	{
		m_level = l;
		m_duration = duration;
	}

	public override void OnStart()
	{
		m_game.PlaySfx( m_game.m_soundIrq, 1 );
		m_level.SetAutoFire( m_duration );
		m_timer = m_duration;
	}

	public override string GetTitle()
	{
		return "Auto Fire";
	}

	public override void Execute()
	{
		m_timer -= Time.deltaTime;
		// The bonus finishes on the frame the timer goes below zero, so no final empty fill is
		// drawn.
		if (m_timer<0.0f) {
			m_isDone = true;
			return;
		}

		// The board shows the remaining fraction: a duration of 10 with 2.5 left fills 0.25.
		m_game.m_ledIrqTimeBoard.Fill( m_timer/m_duration, m_color );
	}
}
