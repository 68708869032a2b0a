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
	/// <summary>
	/// Named with a leading "S", unlike GetText.
	/// </summary>
	public rmStoryManager.CharacterId SGetSpeakerId() { return m_speakerId; }

	private string		m_strText;
	private rmStoryManager.CharacterId m_speakerId;
}
