using UnityEngine;

/// <summary>
/// All events derive from rmEvent, generally valuetypes should be avoided as they are stored on the heap, messing up
/// gc behaviour. References types to those values should be used instead.
/// </summary>
public class rmEventQuest : rmEvent
{
    /// <summary>
    /// Holds the action, object name, string param and int param that together describe a quest
    /// event, always under the QuestEvent id.
    /// </summary>
    private string    m_action;
    private string    m_objName;
    private string    m_objParam;
    private int       m_intParam;

    /// <summary>
    /// Ctor, all building blocks for event
    /// </summary>
    public rmEventQuest(string action, string name, string param, int intParam=0) : base( rmEventId.QuestEvent )
    {
      m_action = action;
      m_objName = name;
      m_objParam = param;
      m_intParam = intParam;
    }

    /// <summary>
    /// Get the event action details
    /// </summary>
    public string  GetAction() { return m_action; }
    /// <summary>
    /// Get the details ob the objprcessing this action
    /// </summary>
    public string  GetObjName() { return m_objName; }
    /// <summary>
    /// Get the param details for that obj
    /// </summary>
    public string  GetObjParam() { return m_objParam; }
    /// <summary>
    /// Get any properties as ints
    /// </summary>
    public int GetIntParam() { return m_intParam; }

}
