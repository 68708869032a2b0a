using System.Globalization;

/// <summary>
/// The game's level database: one table of levels, loaded from a CSV text asset, with one row per
/// level. The current level is the table's current record.
/// </summary>
public class rmIxlaTecDbase : rmSingleton<rmIxlaTecDbase>
{
	private rmTable m_levelTable;
	private int m_level;

	public override void Startup()
	{
		base.Startup();
		// A table is loaded at once, so the training modes have a level to read before any game
		// has started.
		InitDatabase();
	}

	public void InitDatabase()
	{
		LoadLevelTable( "LevelData.csv" );
		SetLevel( 0 );
	}

	public void LoadLevelTable( string file )
	{
		m_levelTable = new rmTable();
		m_levelTable.LoadCSV( file );
	}

	public void SetLevel( int level )
	{
		m_level = level;
		m_levelTable.Seek( rmTable.SeekOpt.Start, m_level );
	}

	public int GetLevel()
	{
		return m_level;
	}

	/// <summary>
	/// Returns the new level, which is 0 after the last row of the table.
	/// </summary>
	public int IncLevel()
	{
		int level = m_level + 1;
		if( level >= m_levelTable.GetRecordCount() )
		{
			level = 0;
		}
		SetLevel( level );
		return m_level;
	}

	private float GetFloat( string field )
	{
		return float.Parse( m_levelTable.GetString( field ), CultureInfo.InvariantCulture );
	}

	public string GetLevelName()			{ return m_levelTable.GetString( "Name" ); }
	public string GetLevelType()			{ return m_levelTable.GetString( "Type" ); }
	public float GetLevelDropRateMin()		{ return GetFloat( "DropRateMin" ); }
	public float GetLevelDropRateMax()		{ return GetFloat( "DropRateMax" ); }
	public float GetLevelSpawnRateMin()		{ return GetFloat( "SpawnRateMin" ); }
	public float GetLevelSpawnRateMax()		{ return GetFloat( "SpawnRateMax" ); }
	public int GetLevelNumDigitsMin()		{ return m_levelTable.GetInt( "NumDigitsMin" ); }
	public int GetLevelNumDigitsMax()		{ return m_levelTable.GetInt( "NumDigitsMax" ); }
	public int GetLevelNumColumns()			{ return m_levelTable.GetInt( "NumColumns" ); }
	public float GetLevelTimePerRound()		{ return GetFloat( "TimePerRound" ); }
	public int GetLevelDigitCount()			{ return m_levelTable.GetInt( "DigitCount" ); }
	public float GetLevelRamMax()			{ return GetFloat( "RamMax" ); }
	public int GetLevelUnlockCode()			{ return m_levelTable.GetInt( "UnlockCode" ); }
	public int GetLevelDigitValueCap()		{ return m_levelTable.GetInt( "DigitValueCap" ); }

	/// <summary>
	/// The text flown in when a level with this unlock code is completed; null for any other code.
	/// </summary>
	public string GetUnlockDesc( int id )
	{
		switch( id )
		{
			case 2: return "DECIMAL TRAINING UNLOCKED";
			case 4: return "HEXIDECIMAL TRAINING UNLOCKED";
			case 8: return "ASCII TRAINING UNLOCKED";
		}
		return null;
	}

	/// <summary>
	/// The bit in rmIxlaTecGameStats.m_unlocks that the training menu tests: the codes are the
	/// bits themselves.
	/// </summary>
	public int GetUnlockFlagFromId( int id )
	{
		switch( id )
		{
			case 2:
			case 4:
			case 8:
				return id;
		}
		return 0;
	}
}
