/*
 * A singleton store for quest data kept in two rmTable files, with one row per quest and one row
 * per quest step. Startup calls InitQuestBase, which loads each table; if a load fails, it creates
 * that table with its schema, seeds default rows and saves it. Quests and steps form linked lists
 * through their NextId columns, and 0 ends a list; a quest's StepId points at its first step.
 * Lookups scan from the first record with the table's cursor, so each Find call moves that shared
 * cursor, and interleaved scans disturb each other.
 */
using System;
using System.IO;
using UnityEngine;

public class rmDbase : rmSingleton<rmDbase> 
{
	private string m_strQuestTableName = "rmQuest.dat";
	private string m_strQuestStepTableName = "rmQuestStep.dat";
	private rmTable m_questTable;
	private rmTable m_questStepTable;
	
	public rmTable GetQuestTable()
	{
		return m_questTable;
	}
	
	public rmTable GetQuestStepTable()
	{
		return m_questStepTable;
	}
	
	public void InitQuestBase()
	{
		m_questTable = new rmTable();
		m_questStepTable = new rmTable();
		// Any failed load is handled like a missing file: the table is rebuilt from scratch and
		// seeded instead of an error being reported.
		if( !m_questTable.Load( m_strQuestTableName ) )
		{
			rmTableField[] fields = { new rmTableField( "Id", 1, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "StepId", 2, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "NextId", 3, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "Title", 4, rmTableField.FieldType.AlphaNumeric, 64, false ),
				new rmTableField( "LogText", 5, rmTableField.FieldType.AlphaNumeric, 256, false ),
			    new rmTableField( "Reward", 6, rmTableField.FieldType.AlphaNumeric, 32, false )
			};
			
			m_questTable.Create( m_strQuestTableName, fields );
			// Seeds quest 1. Its StepId of 1 starts at the first seeded step, and its NextId of 0
			// means there is no follow-up quest.
			AddQuest( 1, 1, 0, "Heal the corrupted area", "Your quest is to heal the corrupted area", "Gold" );	
			
			m_questTable.Save( m_strQuestTableName );
		}
		
		if( !m_questStepTable.Load( m_strQuestStepTableName ) )
		{
			rmTableField[] fields = { new rmTableField( "Id", 1, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "NextId", 2, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "Title", 3, rmTableField.FieldType.AlphaNumeric, 64, false ),
				new rmTableField( "StartText", 4, rmTableField.FieldType.AlphaNumeric, 256, false ),
				new rmTableField( "EndText", 5, rmTableField.FieldType.AlphaNumeric, 256, false ),
				new rmTableField( "ListenAction", 6, rmTableField.FieldType.AlphaNumeric, 32, false ),
				new rmTableField( "ListenName", 7, rmTableField.FieldType.AlphaNumeric, 32, false ),
				new rmTableField( "ListenParam", 8, rmTableField.FieldType.AlphaNumeric, 32, false ),
				new rmTableField( "ListenCount", 9, rmTableField.FieldType.Numeric, 4, false ),
				new rmTableField( "SigObject", 10, rmTableField.FieldType.AlphaNumeric, 32, false ),
				new rmTableField( "SigAction", 11, rmTableField.FieldType.AlphaNumeric, 32, false ),
				new rmTableField( "StartTextSpeakerId", 12, rmTableField.FieldType.Numeric, 2, false ),
				new rmTableField( "EndTextSpeakerId", 13, rmTableField.FieldType.Numeric, 2, false ),
				new rmTableField( "Reward", 14, rmTableField.FieldType.AlphaNumeric, 256, false ),
				new rmTableField( "Poi", 15, rmTableField.FieldType.AlphaNumeric, 32, false )
			};
			
			m_questStepTable.Create( m_strQuestStepTableName, fields );
			
			// One record object is reused for all three seeds. Each AddQuestStep call passes the
			// field values as they are at that moment, so overwriting them afterwards leaves
			// earlier rows as they were. Speaker ids, Reward and Poi keep their default values.
			rmQuestStepRec rec = new rmQuestStepRec();
			rec.m_id = 1;
			// The seeded steps chain 1 -> 2 -> 3, and the NextId of 0 on step 3 ends the quest.
			rec.m_nextId = 2;
			rec.m_strTitle =  "Heal the crystal part 1";
			rec.m_strListenToAction = "OnHeal";
			rec.m_strListenToName = "CorruptionCrystalFire";
			rec.m_strListenToParam = "";
			rec.m_listenToCount = 1;
			rec.m_onSuccessRecipientName = "";
			rec.m_onSuccessAction = "None";
			rec.m_strStartText = "Oh, look at that area. It looks corrupted.\nMaybe you could heal it?";
			rec.m_strEndText = "Well done, 2 more to go ";			
			AddQuestStep( rec );

			rec.m_id = 2;
			rec.m_nextId = 3;
			rec.m_strTitle =  "Heal the crystal part 2";
			rec.m_strListenToAction = "OnHeal";
			rec.m_strListenToName = "CorruptionCrystalFire";
			rec.m_strListenToParam = "";
			rec.m_listenToCount = 1;
			rec.m_onSuccessRecipientName = "";
			rec.m_onSuccessAction = "None";
			rec.m_strStartText = "";
			rec.m_strEndText = "Another one bytes the dust!";			
			AddQuestStep( rec );
			
			rec.m_id = 3;
			rec.m_nextId = 0;
			rec.m_strTitle =  "Heal the crystal part 3";
			rec.m_strListenToAction = "OnHeal";
			rec.m_strListenToName = "CorruptionCrystalFire";
			rec.m_strListenToParam = "";
			rec.m_listenToCount = 1;
			rec.m_onSuccessRecipientName = "";
			rec.m_onSuccessAction = "None";
			rec.m_strStartText = "Only one more to go!";
			rec.m_strEndText = "Oh boy, that is much better.. \nTHANKYOU! :)";			
			AddQuestStep( rec );
			
			m_questStepTable.Save( m_strQuestStepTableName );
		}
	}
	
	/// <summary>
	/// Refuses an id that already exists and returns false, leaving that row unchanged. Otherwise
	/// it appends a new record and fills its columns as text.
	/// </summary>
	public bool AddQuest( int id, int stepId, int nextId, string strTitle, string strLogText, string strReward )
	{
		bool bSuccess = false;
		if( m_questTable.FindRecord( "Id", id.ToString() ) == null )
		{
			m_questTable.CreateRecord();
			m_questTable.Set( "Id", id.ToString() );
			m_questTable.Set( "StepId", stepId.ToString() );
			m_questTable.Set( "NextId", nextId.ToString() );
			m_questTable.Set( "Title", strTitle );
			m_questTable.Set( "LogText", strLogText );
			m_questTable.Set( "Reward", strReward );
			
			bSuccess = true;
		}
		return bSuccess;
	}
	
	
	/// <summary>
	/// Set writes to the table's current record, so this relies on FindRecord leaving the cursor on
	/// the matching row. Returns false when no quest has that id.
	/// </summary>
	public bool SetQuestNextId( int id, int nextId )
	{
		bool bSuccess = false;
		if( m_questTable.FindRecord( "Id", id.ToString() ) != null )
		{
			m_questTable.Set( "NextId", nextId.ToString() );
			bSuccess = true;
		}
		return bSuccess;
	}
	
	/// <summary>
	/// Same pattern on the step table: it relinks step id to nextId and returns false when the step
	/// is absent.
	/// </summary>
	public bool SetQuestNextStepId( int id, int nextId )
	{
		bool bSuccess = false;
		if( m_questStepTable.FindRecord( "Id", id.ToString() ) != null )
		{
			m_questStepTable.Set( "NextId", nextId.ToString() );
			bSuccess = true;
		}
		return bSuccess;
	}
	
	/// <summary>
	/// Returns 0 before InitQuestBase has created the table.
	/// </summary>
	public int GetNumQuests()
	{
		if( m_questTable != null )
		{
			return m_questTable.GetRecordCount();
		}
		return 0;
	}
	
	/// <summary>
	/// Reads the Id of the record in the last position, which is not necessarily the largest id.
	/// Returns 0 when the table does not exist yet.
	/// </summary>
	public int GetLastQuestId()
	{
		int id = 0;
		if( m_questTable != null )
		{
			m_questTable.Seek( rmTable.SeekOpt.End, 0 );		
			id = m_questTable.GetInt( "Id" );
		}
		return id;
	}
	
	public int GetLastQuestStepId()
	{
		int id = 0;
		if( m_questStepTable != null )
		{
			m_questStepTable.Seek( rmTable.SeekOpt.End, 0 );		
			id = m_questStepTable.GetInt( "Id" );
		}
		return id;
	}


	/// <summary>
	/// Trims the search name and compares it exactly with each stored title after trailing white
	/// space is removed; an empty char array makes TrimEnd strip white space. Quests added by
	/// rmQuestScriptParser have titles that start with "*", so callers must include it. Returns 0
	/// when no title matches.
	/// </summary>
	public int FindQuestId( string startQuestName  )
	{
		startQuestName = startQuestName.Trim();
		m_questTable.Seek( rmTable.SeekOpt.Start, 0 );		
		string questTitle = m_questTable.GetString( "Title" ).TrimEnd(new char[] {});
		while( !startQuestName.Equals( questTitle ) )
		{
			if( !m_questTable.Next() )
			{
				return 0;
			}
			questTitle = m_questTable.GetString( "Title" ).TrimEnd(new char[] {});
		}
		return m_questTable.GetInt( "Id" );
		
	}

	/// <summary>
	/// Scans linearly from the first record and returns null when no row has questId. Text columns
	/// lose trailing white space before they are copied into the record.
	/// </summary>
	public rmQuestRec FindQuest( int questId )
	{
		m_questTable.Seek( rmTable.SeekOpt.Start, 0 );		
		int id = m_questTable.GetInt( "Id" );
		while( id != questId )
		{
			if( !m_questTable.Next() )
			{
				return null;
			}
			id = m_questTable.GetInt( "Id" );
		}
		return new rmQuestRec()
		{
			m_id = m_questTable.GetInt( "Id" ),
			m_startQuestStepId = m_questTable.GetInt( "StepId" ),
			m_nextId = m_questTable.GetInt( "NextId" ),
			m_strTitle = m_questTable.GetString( "Title" ).TrimEnd(new char[] {}),
			m_strLogText = m_questTable.GetString( "LogText" ).TrimEnd(new char[] {}),
			m_strReward = m_questTable.GetString( "Reward" ).TrimEnd(new char[] {})
		};
	}
	
	/// <summary>
	/// Same scan over the step table, returning null when stepId is absent. Reward and Poi are
	/// copied without trimming, unlike the other text columns.
	/// </summary>
	public rmQuestStepRec FindQuestStep( int stepId )
	{
		m_questStepTable.Seek( rmTable.SeekOpt.Start, 0 );		
		int id = m_questStepTable.GetInt( "Id" );
		while( id != stepId )
		{
			if( !m_questStepTable.Next() )
			{
				return null;
			}
			id = m_questStepTable.GetInt( "Id" );
		}
		
			return new rmQuestStepRec()
		{
			m_id = m_questStepTable.GetInt( "Id" ),
			m_nextId = m_questStepTable.GetInt( "NextId" ),
			m_strTitle =  m_questStepTable.GetString( "Title" ).TrimEnd(new char[] {}),
			m_strListenToAction = m_questStepTable.GetString( "ListenAction" ).TrimEnd(new char[] {}),
			m_strListenToName = m_questStepTable.GetString( "ListenName" ).TrimEnd(new char[] {}),
			m_strListenToParam = m_questStepTable.GetString( "ListenParam" ).TrimEnd(new char[] {}),
			m_listenToCount = m_questStepTable.GetInt( "ListenCount" ),
			m_strStartText = m_questStepTable.GetString( "StartText" ).TrimEnd(new char[] {}),
			m_strEndText= m_questStepTable.GetString( "EndText" ).TrimEnd(new char[] {}),
			m_onSuccessRecipientName = m_questStepTable.GetString( "SigObject" ).TrimEnd(new char[] {}),
			m_onSuccessAction =  m_questStepTable.GetString( "SigAction" ).TrimEnd(new char[] {}),
			m_startTextSpeakerId = m_questStepTable.GetInt( "StartTextSpeakerId" ),
			m_endTextSpeakerId = m_questStepTable.GetInt( "EndTextSpeakerId" ),
			m_strReward = m_questStepTable.GetString( "Reward" ),
			m_strPoi = m_questStepTable.GetString( "Poi" )
		};
	}
	
	/// <summary>
	/// Returns false for a null record or an id that is already present. Every column, the numeric
	/// ones included, is written as text through ToString.
	/// </summary>
	public bool AddQuestStep( rmQuestStepRec rec  )
	{
		bool bSuccess = false;
		if( ( null != rec ) && (m_questStepTable.FindRecord( "Id", rec.m_id.ToString() ) == null ) )
		{
			m_questStepTable.CreateRecord();
			m_questStepTable.Set( "Id", rec.m_id.ToString() );
			m_questStepTable.Set( "NextId", rec.m_nextId.ToString() );
			m_questStepTable.Set( "Title", rec.m_strTitle );
			m_questStepTable.Set( "StartText", rec.m_strStartText );
			m_questStepTable.Set( "EndText", rec.m_strEndText );
			m_questStepTable.Set( "ListenAction", rec.m_strListenToAction );
			m_questStepTable.Set( "ListenName", rec.m_strListenToName );
			m_questStepTable.Set( "ListenParam", rec.m_strListenToParam );
			m_questStepTable.Set( "ListenCount", rec.m_listenToCount.ToString() );
			m_questStepTable.Set( "SigObject", rec.m_onSuccessRecipientName );
			m_questStepTable.Set( "SigAction", rec.m_onSuccessAction.ToString() );
			m_questStepTable.Set( "StartTextSpeakerId", rec.m_startTextSpeakerId.ToString() );
			m_questStepTable.Set( "EndTextSpeakerId", rec.m_endTextSpeakerId.ToString() );
			m_questStepTable.Set( "Reward", rec.m_strReward );
			m_questStepTable.Set( "Poi", rec.m_strPoi );
			bSuccess = true;
		}
		return bSuccess;
	}
	
	/// <summary>
	/// Loads or builds the quest tables as part of singleton startup, after the base class's own
	/// startup has run.
	/// </summary>
	public override void Startup()
	{
		base.Startup();
		rmDbase.Get().InitQuestBase();
	}
	
	public void Serialise( BinaryWriter ser )
	{
	}
	
	public void Serialise( BinaryReader ser )
	{
	}
	
	public void SaveDelta()
	{
	}
}
