/*
 * An event with the id QuestStory that carries a text and a speaker's character id, both fixed at
 * construction and read through getters.
 */
using UnityEngine;

public class rmEventQuestStory : rmEvent 
{
	private string m_strText;
	private rmStoryManager.CharacterId m_speakerId;
	
	public rmEventQuestStory( string strStory, rmStoryManager.CharacterId speakerId ) : base( rmEventId.QuestStory )
	{
		m_strText = strStory;
		m_speakerId = speakerId;
	}
	
	public string GetText()
	{
		return m_strText;
	}
	
	public rmStoryManager.CharacterId GetSpeakerId()
	{
		return m_speakerId;
	}
}
