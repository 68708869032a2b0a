/*
 * An event with the id QuestStepCompleted that carries a current id and a next id, both set once
 * at construction.
 */
using UnityEngine;

public class rmEventQuestStepCompleted : rmEvent 
{
	private int m_currId;
	private int m_nextId; 
	
	public rmEventQuestStepCompleted( int currId, int nextId ) : base( rmEventId.QuestStepCompleted )
	{
		m_currId = currId;
		m_nextId = nextId;
	}
	
	public int GetCurrId()
	{
		return m_currId;
	}
	
	public int GetNextId()
	{
		return m_nextId;
	}
}
