using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------
//	Keeps a stack of rmState objects made by class name. Only the top one is in focus; focus moves
//	on the next Update, so a pop followed by a push gives the new state focus once.
//---------------------------------------------------------------
public class rmStateManager : rmSingleton<rmStateManager>
{
	private List<rmState> m_stateStack = new List<rmState>();
	private rmState m_currentState;

	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public override void Shutdown()
	{
		while (m_stateStack.Count > 0)
			PopState(null);
	}

	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public void Update()
	{
		rmState state = null;
		if (m_stateStack.Count > 0)
			state = m_stateStack[m_stateStack.Count - 1];
		if (state != m_currentState)
		{
			if (m_currentState != null)
			{
				m_currentState.SetInFocus(false);
				m_currentState.OnOutFocus();
			}

			m_currentState = state;

			if (m_currentState != null)
			{
				m_currentState.SetInFocus(true);
				m_currentState.OnInFocus();
			}
		}
	}

	//---------------------------------------------------------------
	//	stateName is the class name of an rmState subclass.
	//---------------------------------------------------------------
	public void PushState(string stateName)
	{
		rmState state = rmObj.New(stateName) as rmState;
		if (state != null)
		{
			state.Startup();
			m_stateStack.Add(state);
		}
	}

	//---------------------------------------------------------------
	//	Pops the top state, or the given one wherever it is, and destroys it.
	//---------------------------------------------------------------
	public void PopState(rmState state = null)
	{
		if (m_stateStack.Count == 0)
			return;
		if (state == null)
			state = m_stateStack[m_stateStack.Count - 1];

		m_stateStack.Remove(state);
		if (state == m_currentState)
		{
			state.SetInFocus(false);
			state.OnOutFocus();
			m_currentState = null;
		}
		state.Shutdown();
		rmObj.Delete(state);
	}
}
