/*
 * One step of a quest, listening to Quest-group events. Init loads the step from a record, passes
 * its texts through the parser and posts the start text as a story event. The step then waits for
 * that text's "OnRead" before it watches for a matching quest action, which must repeat
 * m_listenToCount times. On success it posts the end text, and once that is read it finishes.
 * Finishing sends the configured action to each listed recipient and posts a step-completed event
 * with the next step id. A missing text or action skips the matching wait.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class rmQuestStep:rmEventListener
{
    int m_stepId;

    string m_strStartText;
    string m_strEndText;

    string m_strListenToAction;
    string m_strListenToName;
    string m_strListenToParam;
    int m_listenToCount;
    /// <summary>
    /// Keeps the original count for GetListenToStartCount while m_listenToCount counts down.
    /// </summary>
    int m_listenToStartCount;

    int m_nextStepId;

    string m_strSigName;
    string m_strSigAction;

    int m_startTextSpeakerId;
    int m_endTextSpeakerId;

    string m_strReward;
    string m_strPoi;

    bool m_done;
    /// <summary>
    /// True while a posted story text has not yet been read; m_startTextRead lets the start text
    /// match only once.
    /// </summary>
    bool m_waitingForTextRead;
    bool m_startTextRead;

    public override void Awake()
    {
        base.Awake();
        SetListenGroup(rmEventGroup.Quest);
    }
    public String GetListenName()
    {
        return m_strListenToName;
    }
    public int GetNextStepId()
    {
        return m_nextStepId;
    }
    public bool IsDone()
    {
        return m_done;
    }

    public int GetListenToCount()
    {
        return m_listenToCount;
    }
    public int GetListenToStartCount()
    {
        return m_listenToStartCount;
    }

    public int GetStepId()
    {
        return m_stepId;
    }

    public string GetReward()
    {
        return m_strReward;
    }
    public string GetPoi()
    {
        return m_strPoi;
    }

    public void Init(rmQuestStepRec rec, rmStoryTextParser p)
    {
        if (rec != null)
        {
            // Nulls become empty strings so the Trim, Equals and Length calls below and in
            // ProcessEvent cannot fail; the reward and poi are copied as they are.
            if (rec.m_strListenToAction == null) rec.m_strListenToAction = "";
            if (rec.m_strListenToName == null) rec.m_strListenToName = "";
            if (rec.m_strListenToParam == null) rec.m_strListenToParam = "";
            if (rec.m_strEndText == null) rec.m_strEndText = "";
            if (rec.m_strStartText == null) rec.m_strStartText = "";
            if (rec.m_onSuccessRecipientName == null) rec.m_onSuccessRecipientName = "";
            if (rec.m_onSuccessAction == null) rec.m_onSuccessAction = "";

            m_strListenToAction = rec.m_strListenToAction.Trim();
            m_strListenToName = rec.m_strListenToName.Trim();
            m_strListenToParam = rec.m_strListenToParam.Trim();
            m_strEndText = rec.m_strEndText.Trim();
            m_strStartText = rec.m_strStartText.Trim();
            
            m_stepId = rec.m_id;
            m_nextStepId = rec.m_nextId;

            m_listenToCount = rec.m_listenToCount;
            m_listenToStartCount = rec.m_listenToCount;

            m_strSigName = rec.m_onSuccessRecipientName.Trim();
            m_strSigAction = rec.m_onSuccessAction.Trim();

            m_startTextSpeakerId = rec.m_startTextSpeakerId;
            m_endTextSpeakerId = rec.m_endTextSpeakerId;

            m_strReward = rec.m_strReward;
            m_strPoi = rec.m_strPoi;

            m_done = false;

            
            if (p != null)
            {
                // ProcessEvent compares "OnRead" parameters against these processed texts, not the
                // raw ones from the record.
                m_strEndText=p.Processline(m_strEndText);
                m_strStartText = p.Processline(m_strStartText);
            }
            // With start text, the step waits for it to be read. Without start text or an action,
            // the step succeeds at once and goes on to the end text.
            if (!SendStoryEvent(m_strStartText,(rmStoryManager.CharacterId)m_startTextSpeakerId))
            {
                if (!HasAction())
                {
                    DoSuccessfulStep();
                }
            }
        }
        
    }

    bool HasAction()
    {
        // An empty action or "None" means the step needs no action.
        if (m_strListenToAction != null && m_strListenToAction.Length > 0 && !m_strListenToAction.Equals("None"))
        {
            return true;
        }
        return false;
    }

    bool SendStoryEvent(String str, rmStoryManager.CharacterId speakerId)
    {
        bool sent = false;
        if (str != null && str.Length > 0)
        {
            rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuestStory(str, speakerId));
            m_waitingForTextRead = true;
            sent=true;
        }
        return sent;
    }

    void DoFinishStep()
    {
        // Once set, ProcessEvent ignores every later event for this step.
        m_done = true;
        SendEndStepEvent();
        rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuestStepCompleted(m_stepId, m_nextStepId));
    }

    void DoSuccessfulStep()
    {
        if (!SendStoryEvent(m_strEndText,(rmStoryManager.CharacterId)m_endTextSpeakerId))
        {
            DoFinishStep();
        }
    }
    void SendEndStepEvent()
    {
        if (m_strSigAction != null && !m_strSigAction.Equals("None") && m_strSigAction.Length > 0)
        {
           
            if (m_strSigName != null)
            {
                char[] delimitter = ";".ToCharArray();
                // Example: "DoorA;DoorB" sends two action events, one to "DoorA" and one to
                // "DoorB", and empty entries are dropped.
                String [] objSet = m_strSigName.Split(delimitter,StringSplitOptions.RemoveEmptyEntries);
                foreach (String ele in objSet)
                {
                    if (ele.Length > 0)
                    {
                        rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuestAction(m_stepId, m_strSigAction, ele.Trim()));
                    }
                }
            }
            else
            {
                rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuestAction(m_stepId, m_strSigAction, null));
            }
        }
    }
    bool CheckListenToMultiName(String objName)
    {
        char[] delimitter=";".ToCharArray();
        // Entries are compared exactly as split, without trimming, so the list should have no
        // spaces around ';'.
        String [] objSet = m_strListenToName.Split(delimitter,StringSplitOptions.RemoveEmptyEntries);
        foreach (String ele in objSet)
        {
            if (ele.Length > 0 && ele.Equals(objName))
            {
                return true;
            }
        }
        return false;
    }
    public bool ProcessQuestEvent(rmEventQuest eq)
    {
        String CARRYOVER = "GoldenTicket"; // NOTE: Two events in the IsntOverYet quest are created in a previous quest
        if (CARRYOVER.Equals(eq.GetAction()))
        {
            return true;
        }
        // Action, name and parameter are checked in that order, and an empty name or parameter
        // matches anything.
        if (!m_strListenToAction.Equals(eq.GetAction()))
        {
            return false;
        }

        if (m_strListenToName.Length>0 && !CheckListenToMultiName(eq.GetObjName()))
        {
            return false;
        }
        if (m_strListenToParam.Length > 0 && !m_strListenToParam.Equals(eq.GetObjParam()))
        {
            return false;
        }
        // The count drops only after every filter passes. With a count of 3, the first two matches
        // leave 2 and 1 and return false, and the third returns true; a count of 0 or 1 succeeds
        // on the first match.
        if (--m_listenToCount > 0)
        {
            return false;
        }
        return true;
    }

    public override void ProcessEvent(rmEvent theEvent)
    {
        if (m_done)
        {
            return;
        }
        bool goodEvent = false;
        if (theEvent.GetId() == rmEventId.QuestEvent)
        {
            rmEventQuest event_quest = (rmEventQuest)theEvent;
            if (m_waitingForTextRead)
            {
                 // While waiting for text, only "OnRead" events matter; other quest events are
                 // dropped and not counted toward the action.
                 if (event_quest.GetAction().Equals("OnRead"))
                {
                    // The start text matches only once, so if the start and end text are equal, the
                    // second read is the end text.
                    if (!m_startTextRead && m_strStartText.Equals(event_quest.GetObjParam()))
                    {
                        m_startTextRead = true;
                        m_waitingForTextRead = false;
                        // With an action, nothing succeeds yet, and later events go to
                        // ProcessQuestEvent.
                        if (!HasAction())
                        {
                            goodEvent = true;
                        }
                    }
                    else if (m_strEndText.Equals(event_quest.GetObjParam()))
                    {
                        m_waitingForTextRead = false;
                        DoFinishStep();
                    }
                }
            }
            else
            {
                 if (ProcessQuestEvent(event_quest))
                 {
                        
                     goodEvent = true;
                 }
            }
        }

        if (goodEvent)
        {
            // This posts the end text and waits for its read, or finishes at once if there is no
            // end text.
            DoSuccessfulStep();
        }
    }
}
