/*
 * Runs an arcade shot spawner whose difficulty rises with time alive in the current level. Update
 * derives two ramp fractions: speed is full after the level's m_timeLeft, and digit count is full
 * after 2.5 times that. The overrides turn these ramps into fall speed, spawn interval and digit
 * count for the base spawner. Once the digit ramp passes 1.2, the spawner moves to the next level,
 * resets its ramps and adds the elapsed time to m_prevAlive, so GetTimeAlive stays cumulative
 * across levels.
 */
using UnityEngine;

public class rmDigitalShotSpawnerArcade : rmDigitalShotSpawner {

	
	float m_maxRampUpTime;
	float m_speedTime;
	float m_digitSizetime;
	float m_prevAlive;
	float m_multiplier = 1;
	float s_tt;

	public rmDigitalShotSpawnerArcade( rmIxlaTecRoundData leveldata ) : base(leveldata)
	{
		m_maxRampUpTime = leveldata.m_timeLeft;
		m_waitTime = 2.0f;
	}

	protected override void UpdateFallRate()
	{
		// Fall speed eases quadratically from the level's min to max speed as m_speedTime goes
		// from 0 to 1, then is scaled by m_multiplier.
		m_currSpeed = m_multiplier * rmUtil.QuadraticEaseIn( m_data.m_minSpeed, m_data.m_maxSpeed, m_speedTime);
	}
	protected override void UpdateSpawnTimer()
	{
		// Because the ease is fed 1-m_speedTime, the lower bound ms starts at m_maxSpawnTime and
		// falls toward m_minSpawnTime. The random interval therefore widens and shortens on
		// average. Dividing by m_multiplier shortens it further: 1.15 gives about 0.87 of the
		// interval.
		float ms = rmUtil.QuarticEaseIn( m_data.m_minSpawnTime, m_data.m_maxSpawnTime, 1.0f-m_speedTime );
		m_spawnTimer += rmUtil.RandRange( ms, m_data.m_maxSpawnTime)*(1/m_multiplier);
		Debug.Log("MS "+ms+" ST "+m_spawnTimer);
	}

	protected override rmDigitalShot SpawnDigit()
	{
		rmDigitalShot ret = null;
		float maxMax = rmUtil.CubicEaseOut( m_data.m_minDigits,m_data.m_maxDigits, m_digitSizetime );
		int dc = (int)rmUtil.RandRange( m_data.m_minDigits, maxMax );
		// A count above 4 is rerolled with 80% chance, up to 9 times. Large counts stay possible
		// but become rare.
		if ( dc>4 && rmUtil.Rand()<0.8f ) {
			int ct = 0;
			while ( dc >4 && ++ct<10)
				dc = (int)rmUtil.RandRange( m_data.m_minDigits, maxMax );
		}
		Debug.Log( " MD:"+maxMax+"MinD:"+m_data.m_minDigits+" MaxD:"+m_data.m_maxDigits+" T:"+m_digitSizetime );


		switch (m_data.m_type) {
		case rmIxlaTecRoundData.ShotType.Binary:
			ret = new rmDigitalShot(m_font, dc);
			break;
		case rmIxlaTecRoundData.ShotType.Decimal:
			ret = new rmDigitalShotDecimal(m_font, dc);
			break;
		case rmIxlaTecRoundData.ShotType.Hexidecimal:
			ret = new rmDigitalShotHex(m_font, dc);
			break;
		// Ascii creates no shot, so null is returned.
		case rmIxlaTecRoundData.ShotType.Ascii:
			break;
		}
		return ret;
	}

	public override void Update( float dt )
	{
		// With m_maxRampUpTime 60, speed reaches full after 60 s and digit count after 150 s. The
		// level advances when s_tt exceeds 1.2, at 180 s.
		m_speedTime = Mathf.Min( 1, (m_timeAlive/(m_maxRampUpTime)));
		s_tt = m_timeAlive/(m_maxRampUpTime*2.5f);
		m_digitSizetime = Mathf.Min( 1, s_tt );
		if (s_tt>1.2f) {
			Debug.Log( "TIME ALIVE "+m_timeAlive );
			loadNextLevel();
		}
		base.Update (dt);
	}

	public override float GetTimeAlive()
	{
		return m_timeAlive+m_prevAlive;
	}

	void loadNextLevel()
	{
		rmSingleton<rmIxlaTecDbase>.Get().IncLevel();
		m_data.Init(rmSingleton<rmIxlaTecDbase>.Get().GetLevel());
		// The multiplier grows by 15% only when the database reports level 0 after the increment.
		if (rmSingleton<rmIxlaTecDbase>.Get().GetLevel()==0) {
			m_multiplier *= 1.15f;
		}
		// Moving time alive into m_prevAlive restarts both ramps for the new level.
		m_prevAlive += m_timeAlive;
		m_timeAlive = 0.0f;
		m_maxRampUpTime = m_data.m_timeLeft;
		m_currSpeed = m_data.m_minSpeed;
	}
}
