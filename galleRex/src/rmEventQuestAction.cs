/*
 * Quest event that carries an id, an action name and an optional recipient name.
 */
using UnityEngine;

public class rmEventQuestAction : rmEvent
{	
	private int m_currId;
	private string m_strRecipientName;
	private string m_strAction;

	public rmEventQuestAction(int currId, string strAction, string strRecipientName)
		: base( rmEventId.QuestAction)
	{
		m_currId = currId;
		m_strRecipientName = strRecipientName;
		m_strAction = strAction;
	}
	
	public int GetCurrId()
	{
		return m_currId;
	}
	
	/// <summary>
	/// A null recipient addresses every listener; otherwise only the exact name matches.
	/// </summary>
	public bool IsForMe(string name)
	{
		if ((null != m_strRecipientName) && (!name.Equals(m_strRecipientName)))
			return false;
			
		return true;
	}
	
	public string GetAction()
	{
		return m_strAction;
	}
}
