using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As MonoBehaviour works best as the owner of a Component, whereby it says this script is to run in
/// the hierarchy of another object, ie another component or a gameobject with a transform, the idea for
/// an event system is to run atop MonoBehaviour using the inheritance mechanism.
/// </summary>
public class rmEventManager : rmSingleton<rmEventManager>
{
    private List<rmEventListener>  m_listeners;
    private List<rmEventListener>  m_newListeners;
    private List<rmEventListener>  m_delListeners;

    // Double buffered events to avoid recursive processing
    private List<rmEvent>          m_events;
    /// <summary>
    /// Two lists alternate as the queue. Events created while dispatching land in the other list
    /// and are handled on the next Update.
    /// </summary>
    private List<rmEvent>          m_eventsA;
    private List<rmEvent>          m_eventsB;

    // Constructor
    public rmEventManager () : base() { }

    /// <summary>
    /// Create, nothing special
    /// </summary>
    public void CreateEvent(rmEvent theEvent)
    {
        m_events.Add(theEvent);
    }

    /// <summary>
    /// Register a rmEventListener object to receive incoming events
    /// </summary>
    public void RegisterListener(rmEventListener listener)
    {
      // Duplicate registration requests are dropped. The listener only joins the live list on the
      // next Update.
      if(-1 == m_newListeners.FindIndex((rmEventListener l) => {return l == listener;}))
        m_newListeners.Add(listener);
    }

    /// <summary>
    /// De-Register a previous registered listener
    /// </summary>
    public void DeRegisterListener(rmEventListener listener)
    {
        // Removal is deferred, so deregistering during ProcessEvent does not change m_listeners
        // while DispatchEvents is iterating it. A registration still pending is dropped.
        m_newListeners.Remove(listener);
        m_delListeners.Add(listener);
    }
    
    /////////////////////////////////////////////////
	// Updates
	/////////////////////////////////////////////////
    private void DispatchEvents()
    {
      // Swap event groups to avoid trying to update while processing anything
      List<rmEvent> eventList = m_events;
      // The queue switches to whichever list is not being dispatched, and that list is cleared
      // before any listener runs.
      if(m_eventsB == m_events)
        m_events = m_eventsA;
      else 
        m_events = m_eventsB;

      m_events.Clear();
      
      foreach( rmEvent eventItem in eventList )
      {
        foreach( rmEventListener l in m_listeners )
        {
          // The event id is cast straight to rmEventGroup, so event ids and group values must line
          // up.
          if(l.IsInListenGroup( (rmEventGroup)eventItem.GetId() ) )
            l.ProcessEvent(eventItem);
        }           
      }
    }

    /// <summary>
    /// Process listeners that are asking to be deregistered.
    /// </summary>
    private void ProcessDelListeners()
    {
      if(m_delListeners.Count > 0)
      {
        foreach( rmEventListener l in m_delListeners )
          m_listeners.Remove(l);
        m_delListeners.Clear();
      }
    }
  
    /// <summary>
    /// Process listeners that are asking to be registered.
    /// </summary>
    private void ProcessNewListeners()
    {
      if(m_newListeners.Count > 0)
      {
        foreach( rmEventListener l in m_newListeners )
        {
          // Add them if they don't already exist
          if(-1 == m_listeners.FindIndex((rmEventListener lFind) => {return lFind == l;}))
            m_listeners.Add(l);
        }
        m_newListeners.Clear();
      }
    }
  
    /// <summary>
    /// Apply listener changes and dispatch pending events
    /// </summary>
    public void Update()
    {
      // Removals run before additions, so a listener removed and then added again since the last
      // Update stays registered.
      ProcessDelListeners();

      ProcessNewListeners();

      DispatchEvents();
      
      // A second pass applies deregistrations made during dispatch before the frame ends.
      ProcessDelListeners();
    }
  
    /// <summary>
    /// Return the current set of registered listeners
    /// </summary>
    public List<rmEventListener> GetListeners()
    {
      List<rmEventListener> list = new List<rmEventListener>(m_listeners.Count);

      // The copy leaves out listeners pending removal; m_listeners itself is not changed, as this
      // may be called from ProcessEvent while DispatchEvents is iterating it.
      foreach( rmEventListener l in m_listeners )
      {
        if(!m_delListeners.Contains(l))
          list.Add(l);
      }
      return list;
    }

    /// <summary>
    /// Startup
    /// </summary>
    public override void Startup()
    {
      // CreateEvent and RegisterListener throw if called before Startup creates these lists.
      m_listeners = new List<rmEventListener>();
      m_newListeners = new List<rmEventListener>();
      m_delListeners = new List<rmEventListener>();
      m_eventsA = new List<rmEvent>();
      m_eventsB = new List<rmEvent>();
      m_events = m_eventsA;
    }

    /// <summary>
    /// Shutdown
    /// </summary>
    public override void Shutdown()
    {
      ProcessDelListeners();
    
      if(null != m_listeners)
      {
        m_listeners.Clear();
        m_listeners = null;
      }

      m_delListeners = null;
      m_newListeners = null;
      
      m_events = null;
      m_eventsA = null;
      m_eventsB = null;
    }
}
