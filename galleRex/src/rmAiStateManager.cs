/*
 * Runs AI behaviour as a stack of states in which only the top state is current and updated. Each
 * state goes through Startup when pushed, Open when it reaches the top during Update, Close when
 * it leaves the top, and Shutdown when it is deleted. Popped states wait in a delete list and are
 * shut down on the next Update, after the focus switch, so a state is closed before it is shut
 * down. A state popped from below the top is only marked, and PopTopState removes it once it
 * surfaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

abstract public class rmAiStateManager
{
	protected rmAiState m_currentState;
	protected Stack<rmAiState> m_stateStack;

	/// <summary>
	/// Popped states wait here until ProcessDeleteList shuts them down, so a state is never shut
	/// down in the middle of the pop call.
	/// </summary>
	List<rmAiState> m_deleteList;

	public rmAiStateManager()
	{
		m_stateStack = new Stack<rmAiState>();
		m_deleteList = new List<rmAiState>();
	}

	~rmAiStateManager()
	{
		PopAllStates();
		ProcessDeleteList();
		m_stateStack = null;
		m_deleteList = null;
		m_currentState = null;
	}

	/// <summary>
	/// The stack top is compared with the last focused state. A push or pop therefore changes focus
	/// only on the next Update, and several pushes in one frame open only the final top.
	/// </summary>
	public virtual void Update(float dt)
	{
		rmAiState state = null;
		if (m_stateStack.Count>0)
			state = m_stateStack.Peek();
		if (state != m_currentState)
		{
			if (m_currentState != null)
			{
				m_currentState.SetInFocus(false);
				m_currentState.Close();
			}

			m_currentState = state;

			if (m_currentState != null)
			{
				m_currentState.SetInFocus(true);
				m_currentState.Open();
			}
		}
		ProcessDeleteList();

		if (m_currentState != null)
			m_currentState.Update();
	}


	/// <summary>
	/// Replaces the top state. On an empty stack the pop does nothing and the state is simply
	/// pushed.
	/// </summary>
	public void SetState( rmAiState state )
	{
		PopTopState();
		PushState(state);
	}

	public virtual void PushState(rmAiState state)
	{
		m_stateStack.Push(state);
		state.Startup();
	}

	/// <summary>
	/// A state that is not on top is only flagged with DeleteMe. The stack keeps it until
	/// PopTopState reaches it.
	/// </summary>
	public void PopState(rmAiState pState = null)
	{
		if (m_stateStack.Count==0)
			return;     // do not tell them
		if(pState == null)
		{
			// just pop the top
			PopTopState();
			return;
		}
		if (pState == m_stateStack.Peek())
		{
			PopTopState();
		}
		else
		{
			pState.DeleteMe();
		}

	}

	public void Shutdown()
	{
		PopAllStates();
		ProcessDeleteList();
		m_currentState = null;
	}

	/// <summary>
	/// Each state is popped top first, loses focus and is shut down at once, without going through
	/// the delete list.
	/// </summary>
	public void PopAllStates()
	{
		rmAiState psState = null;

		if (m_stateStack.Count==0)
			return;

		psState = m_stateStack.Peek();

		while (psState != null)
		{
			m_stateStack.Pop();

			psState.SetInFocus(false);
			psState.Shutdown();

			psState = (m_stateStack.Count > 0) ? m_stateStack.Peek() : null;
		}
	}

	protected void ProcessDeleteList()
	{
		if (m_deleteList.Count > 0)
		{
			foreach (rmAiState state in m_deleteList)
			{
				state.Shutdown();
			}
			m_deleteList.Clear();
		}
	}

	private void PopTopState()
	{
		rmAiState nextState;
		if (m_stateStack.Count==0)
			return;     // do not tell them

		// Example: with stack A (top), B (flagged), C, this moves A and then B to the delete list
		// and leaves C on top.
		m_deleteList.Add( m_stateStack.Pop() );
		if (m_stateStack.Count!=0)
		{
			nextState = m_stateStack.Peek();
			while (nextState != null)	// and pull off previously deaded ones
			{
				if (nextState.IsDeleteMe() == false)
						break;
				m_deleteList.Add(m_stateStack.Pop());
				if (m_stateStack.Count != 0)
					nextState = m_stateStack.Peek();
				else
					nextState = null;
			}
		}
	}

}
