using UnityEngine;

//
// Help the user find the next objective in the story
//
public class rmEventLookAt : rmEvent
{
	/// <summary>
	/// Carries the object the player should look at next.
	/// </summary>
	public rmEventLookAt( GameObject o) : base(rmEventId.LookAt)
	{
		m_obj = o;
	}
	
	public GameObject GetObj()
	{
		return m_obj;
	}
	
	private GameObject m_obj;
	
}
