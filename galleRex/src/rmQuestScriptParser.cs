/*
 * Reads a comma-separated quest script and writes its quests and steps into rmDbase, linking them
 * as it goes. ADDQUEST starts a quest in memory only. The quest row is written when its first
 * ADDQSTEP arrives, and each later step is appended by pointing the previous step's NextId at it.
 * Consecutive quests are linked through NextId. ADDQCHAIN splices in another script's quests
 * through a nested parser, while ADDQFORK loads a script through rmQuestManager without linking
 * it. New ids come from rmQuestManager counters, so nested scripts continue the same numbering.
 */
using System;


class rmQuestScriptParser : rmScriptParser
{
	public const string STR_QUEST_CMD_ADDQUEST = "ADDQUEST";
	public const string STR_QUEST_CMD_ADDQUEST_STEP = "ADDQSTEP";
	public const string STR_QUEST_CMD_ADDQUEST_CHAIN = "ADDQCHAIN";
	public const string STR_QUEST_CMD_ADDQUEST_FORK = "ADDQFORK";
	
	private rmQuestManager m_qManager;
	private rmDbase m_dbase;
	private rmQuestRec m_currQuest;
	private rmQuestStepRec m_currStep;
	private rmQuestRec m_firstQuest;
	
	internal rmQuestScriptParser()
	{
	}

	/// <summary>
	/// Format: ADDQFORK,name. Succeeds when the manager returns a quest for the script. The current
	/// quest and step stay as they were, so this parser does not link the forked quests into its
	/// chain.
	/// </summary>
	private bool ProcessQuestFork( string[] tokens )
	{
		if( tokens.Length != 2 )
		{
			LogError( "Err Quest fork invalid params 2:" + tokens.Length );
			return false;
		}
		
		rmQuestRec rec = m_qManager.LoadQuestScript( GetString( tokens[1] ), true );
		if( rec != null )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Format: ADDQCHAIN,name. Loads the named script, points the current quest's NextId at its
	/// first quest, then continues from its last quest.
	/// </summary>
	private bool ProcessQuestChain( string[] tokens )
	{
		if( tokens.Length != 2 )
		{
			LogError( "Err Quest chain invalid params 2:" + tokens.Length );
			return false;
		}
		
		rmQuestScriptParser chain = new rmQuestScriptParser();
		// The nested parser shares the manager and the database, so its ids follow on from this
		// script's. A failed parse, or a script in which no quest got a step, gives null.
		rmQuestRec rec = chain.Parse( GetString( tokens[1] ), m_qManager, m_dbase ) ? chain.GetFirstQuest() : null;
		if( rec != null )
		{
			if( m_currQuest != null )
			{				
				m_currQuest.m_nextId = rec.m_id;
				if( !m_dbase.SetQuestNextId( m_currQuest.m_id, rec.m_id ) )
				{
					LogError( "Err Quest not in database! " + m_currQuest.m_strTitle );
					return false;
				}
			}
			
			m_currQuest = chain.GetLastQuest();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Format: ADDQUEST,title,reward,logtext. The title is stored with a leading "*". The quest is
	/// not written to the database here; ProcessStep writes it when its first step arrives.
	/// </summary>
	private bool ProcessQuest( string[] tokens )
	{		
		if( tokens.Length != 4 )
		{
			LogError( "Err Quest invalid params 4:" + tokens.Length );
			return false;
		}
		
		rmQuestRec qrec = new rmQuestRec();
		qrec.m_id = m_qManager.GetAndIncNextQuestId();
		qrec.m_nextId = 0;
		qrec.m_startQuestStepId = 0;
		qrec.m_strTitle = "*" + GetString( tokens[1] );
		qrec.m_strReward = GetString( tokens[2] );
		qrec.m_strLogText = GetString( tokens[3] );
		
		if( m_currQuest != null )
		{
			m_currQuest.m_nextId = qrec.m_id;
			// Linking needs the previous quest's row to exist. A quest with no steps followed by
			// another ADDQUEST or ADDQCHAIN therefore stops parsing.
			if( !m_dbase.SetQuestNextId( m_currQuest.m_id, qrec.m_id ) )
			{
				LogError( "Err Quest not in database! " + m_currQuest.m_strTitle );
				return false;
			}
		}
		
		m_currQuest = qrec;
		// Clearing the step makes the next ADDQSTEP the first step of this quest.
		m_currStep = null;
		
		return true;
	}
	
	private bool ProcessStep( string[] tokens )
	{
		rmQuestStepRec qsrec = new rmQuestStepRec();
		
		if( m_currQuest == null )
		{
			LogError( "Quests must be before steps in script" );
			return false;
		}
		
		// Expects the command plus 13 fields: title, listen action, listen name, listen param,
		// listen count, start text, end text, success recipient, success action, start and end
		// speaker ids, reward and poi.
		if( tokens.Length != 14 )
		{
			LogError( "Err Quest Step invalid params 13:" + tokens.Length );
			return false;
		}		
		
		qsrec.m_id = m_qManager.GetAndIncNextQuestStepId();
		qsrec.m_nextId = 0;
		qsrec.m_strTitle = GetString( tokens[1] );
		qsrec.m_strListenToAction = GetString( tokens[2] );
		qsrec.m_strListenToName = GetString( tokens[3] );
		qsrec.m_strListenToParam = GetString( tokens[4] );
		qsrec.m_listenToCount = GetInt( tokens[5] );
		qsrec.m_strStartText = GetString( tokens[6] );
		qsrec.m_strEndText = GetString( tokens[7] );
		qsrec.m_onSuccessRecipientName = GetString( tokens[8] );
		qsrec.m_onSuccessAction = GetString( tokens[9] );		
		qsrec.m_startTextSpeakerId = GetInt( tokens[10] );		
		qsrec.m_endTextSpeakerId = GetInt( tokens[11] );
		qsrec.m_strReward = GetString( tokens[12] );
		qsrec.m_strPoi = GetString( tokens[13] );

		// On the first step, the quest's start step is fixed and the quest row is written with
		// NextId 0. A following ADDQUEST or ADDQCHAIN fills in that NextId later.
		if( m_currStep == null )
		{
			// first step in quest
			if( m_firstQuest == null )
			{
				// Only the first quest that receives a step is remembered, and GetFirstQuest
				// returns it to a chaining parent.
				m_firstQuest = m_currQuest;
			}

			m_currQuest.m_startQuestStepId = qsrec.m_id;
			m_dbase.AddQuest( m_currQuest.m_id, m_currQuest.m_startQuestStepId, m_currQuest.m_nextId, 
				m_currQuest.m_strTitle, m_currQuest.m_strLogText, m_currQuest.m_strReward );
		}
		else
		{
			m_currStep.m_nextId = qsrec.m_id;
			if( !m_dbase.SetQuestNextStepId( m_currStep.m_id, qsrec.m_id ) )
			{
				Log( "Err Quest step not in database! " + m_currStep.m_strTitle );
				return false;
			}		
		}
		
		// The new step is stored with NextId 0 until the next step of the same quest relinks it.
		m_dbase.AddQuestStep( qsrec );
		m_currStep = qsrec;
		return true;
	}

	/// <summary>
	/// Unknown commands are logged and skipped, so parsing continues. Only a failing known command
	/// returns false, which stops ProcessFile.
	/// </summary>
	protected override bool ProcessTokens( string[] tokens )
	{
		if( tokens != null && tokens.Length > 0 )
		{
			string command = tokens[0];
			
			if( command.Equals( STR_QUEST_CMD_ADDQUEST_STEP ) )
			{
				if( !ProcessStep( tokens ) )
				{
					Log( "Err failed to load step" );
					return false;
				}
			}
			else
			if( command.Equals( STR_QUEST_CMD_ADDQUEST ) )
			{
				if( !ProcessQuest( tokens ) )
				{
					Log( "Err failed to load quest" );
					return false;
				}
			}
			else
			if( command.Equals( STR_QUEST_CMD_ADDQUEST_CHAIN ) )
			{
				if( !ProcessQuestChain( tokens ) )
				{
					Log( "Err failed to load quest chain" );
					return false;
				}
			}
			else
			if( command.Equals( STR_QUEST_CMD_ADDQUEST_FORK ) )
			{
				if( !ProcessQuestFork( tokens ) )
				{
					Log( "Err failed to load quest fork" );
					return false;
				}
			}
			else
			{
				Log( "Unknown command in QUEST script" + command );
			}
		}
		return true;
	}	

	public bool Parse( string scriptName, rmQuestManager qManager, rmDbase dbase  )
	{
		m_qManager = qManager;
		m_dbase = dbase;
		
		return ParseScript( scriptName );
	}
	
	/// <summary>
	/// Requires at least one quest with a step. Otherwise m_firstQuest is null and this throws.
	/// </summary>
	public int GetFirstQuestId()
	{
		return m_firstQuest.m_id;
	}

	public rmQuestRec GetFirstQuest()
	{
		return m_firstQuest;
	}
	
	/// <summary>
	/// Returns the quest started most recently, or the last quest of the most recent chain. A
	/// chaining parent continues from this quest.
	/// </summary>
	public rmQuestRec GetLastQuest()
	{
		return m_currQuest;
	}	
}
