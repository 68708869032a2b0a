using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles storymode quests.
/// </summary>
public class rmQuestManager : rmSingleton<rmQuestManager> {
  
	private List<rmQuest> m_activeQuests;
	private Stack<int> m_nextQuestIds;
	private int m_masterQuestId;
	private int m_masterQuestStepId;
	private rmQuestRewardManager m_rewardManager;
	private rmStoryTextParser m_storyParser;
	
	/// <summary>
	/// Startup the quest system
	/// </summary>
	public override void Startup()
	{
		base.Startup ();
		
		m_activeQuests = new List<rmQuest>();
		m_nextQuestIds = new Stack<int>();
		m_rewardManager = new rmQuestRewardManager();
		
		// For fresh start
		SetActive(false);
		
		// Need to do this to avoid id clashes with stuff we load in
		m_masterQuestId = rmSingleton<rmDbase>.Get().GetLastQuestId() + 100;
		// Both id counters start 100 above the highest id the database reports, so quests and
		// steps built at runtime get ids clear of anything loaded in.
		m_masterQuestStepId = rmSingleton<rmDbase>.Get().GetLastQuestStepId() + 100;
	}
	
	/// <summary>
	/// Shutdown the quest system
	/// </summary>
	public override void Shutdown()
	{
		// Cleanup refs to quest objects
		foreach( rmQuest quest in m_activeQuests )
			rmObj.Delete(quest);
		// The lists are cleared and then nulled, so any call after Shutdown fails until Startup
		// runs again.
		m_nextQuestIds.Clear();
		m_activeQuests.Clear();
		m_nextQuestIds = null;
		m_activeQuests = null;
		
		base.Shutdown ();
	}
	
	public void SetRewardManager(rmQuestRewardManager man)
	{
		m_rewardManager = man;
	}
	
	public void SetStoryParser(rmStoryTextParser p)
	{
		m_storyParser = p;
	}
	
	/// <summary>
	/// Determines whether the specified subject (name) is subject of interest.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified subject (name) is subject of interest; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='strName'>
	/// The subject name.
	/// </param>
	public bool IsSubjectOfInterest(string strName)
	{
		foreach( rmQuest quest in m_activeQuests )
			if(quest.IsSubjectOfInterest(strName))
				return true;
		return false;
	}
	
	#region External getters used to pull quest data for ui
	
	public rmQuest[] GetActiveQuests(int maxRecords)
	{
		return GetActiveQuests(maxRecords, true, true);
	}
	
	public rmQuest[] GetActiveSideQuests(int maxRecords)
	{
		return GetActiveQuests(maxRecords, true, false);
	}
	
	public rmQuest[] GetActiveMajorQuests(int maxRecords)
	{
		return GetActiveQuests(maxRecords, false, false);
	}
	
	/// <summary>
	/// Gets the currently active quests
  /// </summary>
	/// <param name="maxRecords">
	/// The max records to return, must supply a value greater than zero
	/// </param>
	/// <param name="getAll">
	/// Get both major and side quests, if true getSideQuestsOnly value is ignored
	/// </param>
	/// <param name="getSideQuestsOnly">
	/// Only get side quests
	/// </param>
	/// <returns>
	/// An array of current quests. The array will have a size that is the minimum of the number
	/// count of current quests and maxRecords. null if no quests, the number of records which may
	/// be less than maxRecords. Records are either major or side quests, depending on teh getSideQuestsOnly
	/// value, unless getAll is true,  in which case major and side quests are returned.
	/// </returns>
	private rmQuest[] GetActiveQuests(int maxRecords, bool getSideQuestsOnly, bool getAll = false)
	{
		rmQuest [] theQuests = null;
		int tot = 0;
	
		foreach(rmQuest quest in m_activeQuests)
		{
			// With getAll true the side-quest flag is never looked at. Otherwise a quest counts
			// only when its IsSideQuest() matches getSideQuestsOnly.
			if(getAll || getSideQuestsOnly == quest.IsSideQuest())
				++tot;
		}
		
		// If nothing matches, the result is null, not an empty array, so callers must check for
		// null.
		if(tot > 0)
		{
			// The array is sized min(matches, maxRecords). For example, 5 matches with maxRecords
			// 3 gives 3 entries, and the first three matches in list order fill it. A negative
			// maxRecords makes the array allocation throw.
			int count = System.Math.Min(tot, maxRecords);
			int idx = 0;
			theQuests = new rmQuest[count];
			foreach(rmQuest quest in m_activeQuests)
			{
				if(getAll || getSideQuestsOnly == quest.IsSideQuest())
				{
					if(idx >= count)
						break;
					theQuests[idx++] = quest;
				}
			}
		}
		
		return theQuests;
	
	}
	
	/// <summary>
	/// Gets the active points of interest.
	/// </summary>
	/// <returns>
	/// The active points of interest.
	/// </returns>
	/// <param name='maxRecords'>
	/// Max records.
	/// </param>
	private string[] GetActivePointsOfInterest(int maxRecords, bool isSide, bool getAll = false)
	{
		string [] theQuests = null;
		int tot = 0;
	
		foreach(rmQuest quest in m_activeQuests)
		{
			if(getAll || isSide == quest.IsSideQuest())
			{
				// Quests with no point-of-interest name are skipped in both passes, so the count
				// and the fill stay in step.
				if(quest.GetPoiName() != null)
					++tot;
			}
		}
		
		if(tot > 0)
		{
			int count = System.Math.Min(tot, maxRecords);
			int idx = 0;
			theQuests = new string[count];
			foreach(rmQuest quest in m_activeQuests)
			{
				if(getAll || isSide == quest.IsSideQuest())
				{
					if(quest.GetPoiName() != null)
					{
						if(idx >= count)
							break;
						theQuests[idx++] = quest.GetPoiName();
					}
				}
			}
		}
		
		return theQuests;
	
	}
	
	#endregion
	
	/// <summary>
	/// Loads the quest.
	/// </summary>
	/// <returns>
	/// The first step in the quest.
	/// </returns>
	/// <param name='questId'>Quest identifier.</param>
	private rmQuestStep LoadQuest(int questId)
	{
		rmQuestRec rec = rmSingleton<rmDbase>.Get().FindQuest(questId);
		rmQuestStep step = null;
		
		// A quest id missing from the database switches the whole manager off. Update then does
		// nothing until SetActive is called again.
		if(rec != null)
		{
			rmQuest quest = rmObj.New<rmQuest>();
			if(null != quest)
			{	
				m_activeQuests.Add(quest);
				step = quest.Init(rec, m_rewardManager, m_storyParser);
			}
		}
		else
		{	// We have no quests, turn off system for further processing
			SetActive(false);
		}
		
		return step;
	}
	
	public void SetNextQuestId(int id)
	{
		// Zero and negative ids are dropped, because Update treats 0 from GetNextQuestId as "queue
		// empty". A queued quest switches the manager on.
		if(id > 0)
		{
			m_nextQuestIds.Push(id);
			SetActive(true);
		}
	}
	
	private int GetNextQuestId()
	{
		int nextQuestId = 0;
		
		if(null != m_nextQuestIds && m_nextQuestIds.Count > 0 )
			nextQuestId = m_nextQuestIds.Pop();
		
		return nextQuestId;
	}
	
	/// <summary>
	/// Does whatever we need to do to complete the quest and queues the next quest, if any
	/// </summary>
	private void DoSuccessfulQuest(rmQuest q)
	{
		// Reward user?
		if(null != q)
		{
			if(m_rewardManager != null)
				m_rewardManager.ProcessReward(q.GetReward());
	
			// Something to start next?
			SetNextQuestId(q.GetNextQuestId());
		}
	}
	
	/////////////////////////////////////////////////
	
	/// <summary>
	/// Nukes whatever is active and kicks of the quest the specified questId
	/// </summary>
	public rmQuestStep JumpToQuest(int questId)
	{
		// An id of 0 or less leaves the current quests untouched and returns null.
		if(questId > 0)
		{
			// Destroy current quests
			foreach( rmQuest quest in m_activeQuests )
				rmObj.Delete(quest);
			
			// The clear event only goes into the event manager's queue, so listeners see it on
			// that manager's next Update, after the new quest has already loaded.
			rmSingleton<rmEventManager>.Get().CreateEvent(new rmEvent(rmEventId.QuestStoryClear));
			
			m_activeQuests.Clear();
			
			// Now set next quest id
			return LoadQuest(questId);
		}
		return null;
	}
	/////////////////////////////////////////////////
	
	/// <summary>
	/// Updates the quest system
	/// </summary>
	public void Update()
	{
		if(!IsActive())
			return;
		
		// Check for any new quests to load
		for( int nextQuestId = GetNextQuestId(); nextQuestId != 0; nextQuestId = GetNextQuestId() )
			LoadQuest(nextQuestId);
			
		// Update quests
		if(null != m_activeQuests)
		{
			// Finished quests are collected and removed after the loop, because removing from
			// m_activeQuests while iterating it would break the foreach.
			List<rmQuest> deleteQuests = new List<rmQuest>();
			
			foreach( rmQuest quest in m_activeQuests )
			{
				// Each quest is updated before its completion check, so a quest that finishes this
				// frame is rewarded in the same frame.
				quest.Update();
				if( quest.IsComplete() )
				{
					deleteQuests.Add(quest);
					// Do whatever we do once a quest is done
					DoSuccessfulQuest(quest);
				}
			}
			
			// Destroy any complete quests
			if(deleteQuests.Count > 0)
			{
				foreach( rmQuest quest in deleteQuests )
				{
					m_activeQuests.Remove(quest);
					rmObj.Delete(quest);
				}	
				deleteQuests.Clear();
				deleteQuests = null;
			}
		}
	}
	
	/// <summary>
	/// Used internally by quest objects to get a unique quest id
	/// </summary>
	/// <returns>
	/// The and inc next quest identifier.
	/// </returns>
	public int GetAndIncNextQuestId()
	{
		// The counter returns the current value and then increments it. The first id handed out is
		// the database's last quest id + 100.
		int id = m_masterQuestId;

		m_masterQuestId ++;
		
		return id;
	}
	
	/// <summary>
	/// Used for loading scripted quests. Do not use for other quest management.
	/// </summary>
	/// <returns>
	/// The and inc next master quest identifier.
	/// </returns>
	public int GetAndIncNextQuestStepId()
	{
		int id = m_masterQuestStepId;
		
		m_masterQuestStepId ++;
		
		return id;
	}
	
	public rmQuestRec LoadQuestScript(string strScriptName, bool forkQuests = true)
	{
		rmQuestScriptParser parser = new rmQuestScriptParser();
		
		if(parser.Parse(strScriptName, this, rmSingleton<rmDbase>.Get()))
		{
			// With forkQuests on, the first quest is queued so Update starts it. With it off,
			// nothing is queued and the last parsed quest is returned instead.
			if(forkQuests)
			{
				rmQuestRec Q = parser.GetFirstQuest();
				if(Q != null)
				{
					// To the first quest
					SetNextQuestId(Q.m_id);
					// Returning early here skips clearing the parser reference, which has no
					// effect because the parser is a local.
					return Q;
				}
			}
			else
			{
				// If the parse succeeds but no first quest exists, execution falls through and
				// null is returned.
				return parser.GetLastQuest();
			}
		}
		parser = null;
		
		return null;
	}
	

}


/// <summary>  Storymode data reps 
/// </summary>
public class rmQuestRec
{
	public int m_id;
	public int m_startQuestStepId;
	public int m_nextId;
	public string	m_strTitle;
	public string  m_strLogText;
  	public string  m_strReward;
}

public class rmQuestStepRec
{
	public int		m_id	;
	public int		m_nextId;

	public string 	m_strTitle;
	public string		m_strStartText;
	public string 	m_strEndText;
	public string 	m_strListenToAction;
	public string 	m_strListenToName;
	public string		m_strListenToParam;
	public int			m_listenToCount;
	public string 	m_onSuccessRecipientName;
	public string  m_onSuccessAction;
	public int			m_startTextSpeakerId;
	public int			m_endTextSpeakerId;
	public string  m_strReward;
	public string  m_strPoi; //point of interest name, can be a string name or object name.
}
