/*
 * Base class for game states run by rmStateManager, listening to the Quest event group. Startup
 * hides the state's object. OnInFocus shows it and registers it with the event manager, and
 * OnOutFocus hides it and deregisters it, so the state is hooked to events while it is in focus.
 */
using UnityEngine;

//---------------------------------------------------------------
//	
//---------------------------------------------------------------
public class rmState : rmEventListener
{
	private bool m_isInFocus = false;
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		SetListenGroup(rmEventGroup.Quest);
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	protected void PushNextState(string strNextState, bool popMe = true)
	{
		// By default the current state is popped first, so the next state replaces it instead of
		// stacking on top of it.
		if (popMe)
			rmSingleton<rmStateManager>.Get().PopState(null);

		rmSingleton<rmStateManager>.Get().PushState(strNextState);
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public override void Update()
	{

	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public void SetInFocus(bool val)
	{
		// This only records the flag; showing the object and registering it happen in OnInFocus.
		m_isInFocus = val;
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public bool IsInFocus()
	{
		return m_isInFocus;
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public virtual void Startup()
	{
		// States start hidden and stay hidden until they are brought into focus.
		gameObject.SetActive(false);
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public virtual void Shutdown()
	{
		
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public virtual void OnInFocus()
	{
		gameObject.SetActive(true);
		// This registration pairs with DeRegisterListener in OnOutFocus, so overrides should call
		// both base methods to keep the pair balanced.
		rmSingleton<rmEventManager>.Get().RegisterListener(this);
	}
	
	//---------------------------------------------------------------
	//	
	//---------------------------------------------------------------
	public virtual void OnOutFocus()
	{
		gameObject.SetActive(false);
		rmSingleton<rmEventManager>.Get().DeRegisterListener(this);
	}
}
