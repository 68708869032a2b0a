/*
 * Carries a quest story's text and the id of the character who speaks it, as an rmEvent tagged
 * QuestStoryRead; both are set once and only read afterwards.
 */
using UnityEngine;

public class rmEventQuestStoryRead : rmEvent
{
	//-------------
	public rmEventQuestStoryRead(string strStory, rmStoryManager.CharacterId speakerId) : base(rmEventId.QuestStoryRead) {
		m_strText = strStory;
		m_speakerId = speakerId;
	}

	//-------------
	public string		GetText() { return m_strText; }
	public rmStoryManager.CharacterId GetSpeakerId() { return m_speakerId; }

	private string		m_strText;
	private rmStoryManager.CharacterId m_speakerId;
}
