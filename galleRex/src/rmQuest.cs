using UnityEngine;

// a quest is made up of several quest steps. see rmQuestStep for a description of a quest step.
// once a quest has reached the final step and the objective has been met, the quest is marked as complete

public class rmQuest : rmEventListener {

	#region members

	private const float rmQUEST_WAIT_TIME = 0.5f;

	/// <summary>
	/// -1 means nothing is pending and 0 means the quest is finished; any other value is a step id.
	/// Update acts on it.
	/// </summary>
	public int							m_nextStepToLoad = -1;		// the id for the next quest step that needs to be loaded

	private rmQuestStep					m_currStep;					// the current step in the quest
	private string						m_strTitle;					// the quest tittle
	private string						m_strLogText;				// the text seen in the quest log
	private string						m_strReward;				// the Text shown when the quest has been successfully completed

	private int							m_questId;					// this quest's id
	private int							m_nextQuestId;				// the next quest id in the series. The next quest to load when this one finishes

	private bool						m_isComplete;

	private float						m_waitTimer;				// if not 0, we wait for this many seconds to process the next event.

	private bool						m_isSideQuest;				// is this a standalone quest

	private rmQuestRewardManager		m_rewardManager;

	private rmStoryTextParser			m_storyParser;
	#endregion

	#region accessors

	// return this quest's id
	public int GetQuestId() { return m_questId; }

	// return the next quest's id
	public int GetNextQuestId() { return m_nextQuestId; }

	public bool IsSideQuest() { return m_isSideQuest; }

	public string GetPoiName() {
		if(null != m_currStep) {
			return m_currStep.GetPoi();
		}
		return null;
	}

	public rmQuestStep GetCurrentStep() { return m_currStep; }

	#endregion

	#region accessors

	public override void Awake() {
		base.Awake();
		SetListenGroup(rmEventGroup.Quest);
	}

	public rmQuestStep Init(rmQuestRec rec, rmQuestRewardManager rewardManager, rmStoryTextParser p) {
		m_strLogText = rec.m_strLogText;
		m_strReward = rec.m_strReward;
		m_strTitle = rec.m_strTitle;
		m_questId = rec.m_id;
		m_nextQuestId = rec.m_nextId;
		// A title starting with "*" marks a side quest. This is checked before the story parser
		// rewrites the title.
		m_isSideQuest = (m_strTitle.StartsWith("*"));
		m_rewardManager = rewardManager;
		m_storyParser = p;
		if(null != m_storyParser) {
			m_strLogText = m_storyParser.Processline(m_strLogText);
			m_strTitle = m_storyParser.Processline(m_strTitle);
		}
		// A step id with no record leaves m_currStep null and returns null.
		return LoadNextStep(rec.m_startQuestStepId);
	}

	public void DoSuccessfulQuest() {
		m_isComplete = true;
	}

	public bool IsSubjectOfInterest(string strName) {
		bool retVal = false;
		if(null != m_currStep && strName.Equals(m_currStep.GetListenName())) {
			retVal = true;
		}
		return retVal;
	}

	public override void Update() {
		base.Update();
		// While the timer is still counting down, any pending step load is put off.
		if(m_waitTimer > 0.0f) {
			m_waitTimer -= Time.deltaTime;
		} else {
			if(m_nextStepToLoad != -1) {
				if(m_nextStepToLoad == 0) {
					DoSuccessfulQuest();
				} else {
					LoadNextStep(m_nextStepToLoad);
				}
			}
		}
	}

	// return true if this quest is complete and should be ended
	public bool IsComplete() { return m_isComplete; }

	public string GetReward() { return m_strReward; }

	// Load the next quest step
	private rmQuestStep LoadNextStep(int stepId) {
		rmQuestStep retVal = null;
		rmQuestStepRec rec = rmSingleton<rmDbase>.Get().FindQuestStep(stepId);
		if(null != rec) {
			rmQuestStep step = rmObj.New<rmQuestStep>();
			if(null != step) {
				step.Init(rec, m_storyParser);
				m_currStep = step;
				retVal = step;
				// It is reset only once a step is created, so a failed lookup is tried again on
				// every Update.
				m_nextStepToLoad = -1;
			}
		}
		return retVal;
	}

	// called as the quest ends. unload the monitored quest steps
	public override void OnDestroy() {
		if(null != m_currStep) {
			rmObj.Delete(m_currStep);
			m_currStep = null;
		}
		base.OnDestroy();
	}

	// return this quest's description
	public string GetLogText() {
		return m_strLogText;
	}

	// return this quest's title
	public string GetTitle() {
		return m_strTitle;
	}

	public override void ProcessEvent(rmEvent theEvent) {
		base.ProcessEvent(theEvent);

		if(theEvent.GetId() == rmEventId.QuestStepCompleted) {
			rmEventQuestStepCompleted completeEvent = (rmEventQuestStepCompleted)theEvent;
			// Events for any other step are ignored, so a step can be completed only once.
			if(null != m_currStep && m_currStep.GetStepId() == completeEvent.GetCurrId()) {
				if(null != m_rewardManager) {
					// The reward is granted before the step is deleted, because it is read from
					// the step.
					m_rewardManager.ProcessReward(m_currStep.GetReward());
				}
				m_nextStepToLoad = completeEvent.GetNextId();
				rmObj.Delete(m_currStep);
				m_currStep = null;
			}
		}
	}
	#endregion
}
