/*
 * Base game-object and event-listener components. rmObj keeps a bit set of state flags and saves
 * or loads them through paired Serialise overloads. Its static New and Delete helpers create or
 * destroy a whole GameObject carrying the component, and they hang new objects under a shared root
 * parent when one has been set. rmEventListener adds a bit set of event groups, registers itself
 * with rmEventManager in Start and deregisters in OnDestroy, so it can only receive events between
 * those two calls.
 */
using System;
using System.IO;
using UnityEngine;

///////////////////////////////
// Basic Classes used to build basic game engine
///////////////////////////////

///////////////////////////////
// Game Object
///////////////////////////////

public class rmObj : MonoBehaviour
{
    public const int rmOBJ_FLAG_DELETEME = 0x00000001;
    public const int rmOBJ_FLAG_UPDATE = 0x00000002;
    public const int rmOBJ_FLAG_RENDER = 0x00000004;
    public const int rmOBJ_FLAG_PAUSED = 0x00000008;
    /// <summary>
    /// New objects start with update and render set and delete-me clear.
    /// </summary>
    private int m_flags = rmOBJ_FLAG_UPDATE | rmOBJ_FLAG_RENDER;

    //
    // Default, but switchable on the fly parent object.
    //
    private static GameObject m_rootParentObj = null;

    //
    // Flags
    //
    public bool TestFlag(int flag)
    {
        // The mask matches if any one of its bits is set, so TestFlag(rmOBJ_FLAG_UPDATE |
        // rmOBJ_FLAG_PAUSED) is true for the default flags.
        if ((flag & m_flags) == 0)
            return (false);
        return (true);
    }

    public void SetFlag(int flag)
    {
        m_flags |= flag;
    }

    public void ClearFlag(int flag)
    {
        m_flags &= ~flag;
    }

    public bool IsDeleteMe()
    {
        return (TestFlag(rmOBJ_FLAG_DELETEME));
    }

    public void DeleteMe()
    {
        // Only sets the flag; the object is not destroyed here.
        SetFlag(rmOBJ_FLAG_DELETEME);
    }

    //
    // MonoBehaviour inherited functions.
    //
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnBecameVisible()
    {
        // Unity stops calling Update on a disabled component, so updates run only while some
        // camera sees this object's renderer.
        enabled = true;
    }

    public virtual void OnBecameInvisible()
    {
        enabled = false;
    }


    //
    // Helper
    //
    public void SetParent(rmObj theParent)
    {
        transform.parent = theParent.transform;
    }

    public void SetParent(Transform theParent)
    {
        transform.parent = theParent;
    }

    //
    // Saving/Loading
    //
    public virtual void Serialise(BinaryWriter ser)
    {
        // Writes the flags as a 4-byte int. The reader overload must read the same bytes in the
        // same order, because rmSaveGameManager stores all objects back to back with no
        // separators.
        ser.Write(m_flags);
    }

    public virtual void Serialise(BinaryReader ser)
    {
        m_flags = ser.ReadInt32();
    }

    //
    //  Static helpers to construct and destroy new objects
    //
    public static rmObj New(string objectName)
    {
        rmObj theObject = null;

        // A null name returns null without creating anything.
        if (objectName != null)
        {
            // Assume it's a subclass of rmObj, but doesn't actually have to be.
            GameObject go = new GameObject();
            // A named type that does not derive from rmObj takes the else branch below.
            Component c = go.AddComponent(objectName);
            if (c is rmObj)
            {
                // Only an rmObj component keeps its GameObject, which is named after the type
                // string and placed under the root parent.
                c.gameObject.name = objectName;
                theObject = (rmObj)c;
                AddChildToRoot(theObject);
            }
            else
            {
                // This isn't an rmObj so destroy the new gameObject.
                MonoBehaviour.Destroy(go);
            }
        }

        return (theObject);
    }

    public static T New<T>() where T : rmObj
    {
        GameObject go = new GameObject();
        T theObject = go.AddComponent<T>();
        if (null != theObject)
        {
            // The GameObject's name comes from the component's ToString.
            go.name = theObject.ToString();
            AddChildToRoot(theObject);
        }
        else
        {
            // This isn't an rmObj so destroy the new gameObject.
            MonoBehaviour.Destroy(go);
        }

        return (theObject);
    }

    public static void Delete(rmObj obj)
    {
        if (null != obj)
        {
            if (obj.gameObject != null)
            {
                // Destroys the whole GameObject, not only this component. Unity carries out the
                // destroy at the end of the frame, so the object still exists until then.
                MonoBehaviour.Destroy(obj.gameObject);
            }
        }
    }

    public static void SetRootParent(GameObject rootParent)
    {
        m_rootParentObj = rootParent;
    }

    public static void AddChildToRoot(rmObj child)
    {
        if (null != child && null != m_rootParentObj)
        {
            child.transform.parent = m_rootParentObj.transform;
        }
    }

    public static void AddChildToRoot(GameObject go)
    {
        if (null != go && null != m_rootParentObj)
        {
            go.transform.parent = m_rootParentObj.transform;
        }
    }
}

////////////////////////////////////
//
// Game event listener component
//
////////////////////////////////////
public class rmEventListener : rmObj
{
    /// <summary>
    /// Zero means the listener is in no group, so IsInListenGroup returns false for every group.
    /// </summary>
    rmEventGroup m_listenGroup = 0;

    //
    // Interface
    //
    public virtual void ProcessEvent(rmEvent theEvent)
    {
    }

    public void SetListenGroup(rmEventGroup group)
    {
        // Adds bits rather than replacing the set: setting group A and then group B leaves both.
        m_listenGroup |= group;
    }

    public void ClearListenGroup(rmEventGroup group)
    {
        m_listenGroup &= ~group;
    }

    public rmEventGroup GetListenGroup()
    {
        return (m_listenGroup);
    }

    public bool IsInListenGroup(rmEventGroup group)
    {
        if ((m_listenGroup & group) == 0)
            return (false);
        return (true);
    }

    //
    // MonoBehaviour
    //
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        // Registration waits for Start, and this call does not register the listener if no event
        // manager exists yet.
        if (rmEventManager.Get() != null)
        {
            rmEventManager.Get().RegisterListener(this);
        }
        base.Start();
    }

    public virtual void Update()
    {
    }

    public override void OnDestroy()
    {
        // Matches the registration in Start so the listener is removed when the component is
        // destroyed.
        if (rmEventManager.Get() != null)
        {
            rmEventManager.Get().DeRegisterListener(this);
        }

        base.OnDestroy();
    }
}
