/*
 * Event objects carry an id plus whatever data their kind needs, and each subclass fixes its id in
 * the base constructor call. Callers read the id with GetId, test group membership by shared bits,
 * then use the subclass getters. Input events keep raw screen positions and convert them through
 * rmUi only when a normalised value is asked for. Swipe events add a duration for a speed, and the
 * released event reuses the selected event's data, swapping only the id afterwards.
 */
using UnityEngine;

///////////////////////////////
// Events
///////////////////////////////

public class rmEvent
{
    /// <summary>
    /// Set once in the constructor; only subclasses can change it, as rmEventInputObjectReleased
    /// does.
    /// </summary>
    protected rmEventId m_id;

    public rmEvent(rmEventId id)
    {
        m_id = id;
    }

    public virtual void Execute()
    {
    }

    public rmEventId GetId()
    {
        return (m_id);
    }

    public bool IsInGroup(rmEventGroup group)
    {
        // True when the id and the group share any set bit, so a group value with several bits
        // matches ids in any of them, and a group of 0 never matches.
        int thisId = (int)m_id;
        int comparegroup = (int)group;

        if ((thisId & comparegroup) == 0)
            return (false);
        return (true);
    }
}

/////////////////////////////

public class rmEventMouseOver : rmEvent
{
    private int m_objId;

    public rmEventMouseOver(int instanceId)
        : base(rmEventId.MouseOver)
    {
        m_objId = instanceId;
    }

    public int GetObjId()
    {
        return (m_objId);
    }
}

/////////////////////////////

public class rmEventMouseOff : rmEvent
{
    private int m_objId;

    public rmEventMouseOff(int instanceId)
        : base(rmEventId.MouseOff)
    {
        m_objId = instanceId;
    }

    public int GetObjId()
    {
        return (m_objId);
    }
}

/////////////////////////////////////////

public class rmEventInput : rmEvent
{
    protected int m_objId;

    protected Vector2 m_rawScreenStartPos;
    protected Vector2 m_rawScreenEndPos;

    public rmEventInput(Vector2 rawScreenStartPos, Vector2 rawScreenEndPos, int objId, rmEventId evId)
        : base(evId)
    {
        m_rawScreenStartPos = rawScreenStartPos;
        m_rawScreenEndPos = rawScreenEndPos;

        m_objId = objId;
    }

    public Vector2 GetNormalisedStartPoint()
    {
        return (rmUi.GetNormalisedScreenPos(m_rawScreenStartPos));
    }

    public Vector2 GetNormalisedEndPoint()
    {
        return (rmUi.GetNormalisedScreenPos(m_rawScreenEndPos));
    }

    public int GetObjId()
    {
        return (m_objId);
    }

    public Vector2 GetScreenPos()
    {
        // Returns the raw end position, which for single-point events is the same as the start.
        return (m_rawScreenEndPos);
    }
}

////////////////////////////////

public class rmEventInputDrag : rmEventInput
{
    /// <summary>
    /// Drag, up and down events pass their one position as both start and end, and objId defaults
    /// to -1 when no object is given.
    /// </summary>
    public rmEventInputDrag(Vector2 rawScreenPos, int objId = -1)
        : base(rawScreenPos, rawScreenPos, objId, rmEventId.InputDrag)
    {
    }
}

////////////////////////

public class rmEventInputUp : rmEventInput
{
    public rmEventInputUp(Vector2 rawScreenPos, int objId = -1)
        : base(rawScreenPos, rawScreenPos, objId, rmEventId.InputUp)
    {
    }
}

////////////////////////

public class rmEventInputDown : rmEventInput
{
    public rmEventInputDown(Vector2 rawScreenPos, int objId = -1)
        : base(rawScreenPos, rawScreenPos, objId, rmEventId.InputDown)
    {
    }
}

////////////////////////

public class rmEventInputSwipe : rmEventInput
{
    private float m_time;

    public rmEventInputSwipe(Vector2 rawScreenStartPos, Vector2 rawScreenEndPos, float time, int objId = -1)
        : base(rawScreenStartPos, rawScreenEndPos, objId, rmEventId.InputSwipe)
    {
        m_time = time;
    }
    
    public float GetNormalisedSwipeDist()
    {
        Vector2 swipevec = GetNormalisedEndPoint() - GetNormalisedStartPoint();
        return (swipevec.magnitude);
    }

    public Vector2 GetNormalisedSwipeDir()
    {
        return (GetNormalisedEndPoint() - GetNormalisedStartPoint());
    }

    public float GetVelocity()
    {
        // Uses the raw screen distance, not the normalised one: from (0,0) to (30,40) over a time
        // of 0.5 gives 50 / 0.5 = 100. A zero time gives float infinity, or NaN when both points
        // match.
        Vector2 swipevec = m_rawScreenEndPos - m_rawScreenStartPos;

        float fSwipeDist = swipevec.magnitude;

        float velocity = fSwipeDist / m_time;
        return (velocity);
    }
}

/////////////////////////

public class rmEventInputObjectSelected : rmEventInput
{
    private rmObj m_selectedObject;

    /// <summary>
    /// The object must not be null, because its instance id is read while the base constructor
    /// runs.
    /// </summary>
    public rmEventInputObjectSelected(rmObj selectedObject, Vector2 rawScreenPos)
        : base(rawScreenPos, rawScreenPos, selectedObject.GetInstanceID(), rmEventId.OnSelected)
    {
        m_selectedObject = selectedObject;
    }

    public rmObj GetObj()
    {
        return (m_selectedObject);
    }
}

/////////////////////////

public class rmEventInputObjectReleased : rmEventInputObjectSelected
{
    public rmEventInputObjectReleased(rmObj selectedObject, Vector2 rawScreenPos)
        : base(selectedObject, rawScreenPos)
    {
        // Overwrites the OnSelected id set by the base constructor, so this event carries the
        // selected object and position under the released id.
        m_id = rmEventId.OnReleased;
    }
}
