/*
 * Base node of a UI tree. Children hang from m_child as a chain through m_sibling, each holding a
 * parent link and a depth one more than its parent's. Update advances an optional mover, which
 * writes the local position and triggers OnArrived when it reports arrival, and then runs the
 * alpha fade. Each tree edit first unlinks the node with DetachNodeHierarchy, which keeps the
 * node's own children, and then links it again. The update, render, tree, mouse and delete flags
 * are only stored and exposed here.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmUiObject
{
    /// <summary>
    /// Shared by all objects; the constructor pre-increments it, so the first object gets id 1 and
    /// each later one the next number.
    /// </summary>
    static  private int       m_masterId = 0;  //static!
    public        int           m_id;
    
    ////////////////
    private rmUiObject m_parent = null;
    /// <summary>
    /// First child and next sibling; a parent's children are the chain from m_child along
    /// m_sibling, ended by null.
    /// </summary>
    private rmUiObject m_child = null;
    private rmUiObject m_sibling = null;
    
    /// <summary>
    /// Set to the parent's depth plus one on attach and to 0 on detach; only the moved node
    /// changes, its descendants keep their values.
    /// </summary>
    private int   m_depth;           
    private bool m_dragableX;            
    private bool m_dragableY;            
    private string m_helpText;  

    private bool m_deleteMe;             
    private bool m_ignoreMouse;          
    private bool m_ignoreTreeUpdate;
    private bool m_ignoreTreeRender;

    private bool m_updateActive;
    private bool m_renderActive;

    /// <summary>
    /// Set only by SetParent(parent, true) with a non-null parent, and cleared whenever the node is
    /// detached, unless it is only moved within its parent's children.
    /// </summary>
    private bool  m_boundToParent;

    protected float m_scale;               
    protected Color         m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private rmUiObjectMover   m_mover = null;
    
    /// <summary>
    /// UpdateFading moves m_color.a from m_startAlpha to m_destAlpha as m_fadeTimer runs up to
    /// m_fadeTime.
    /// </summary>
    protected float m_destAlpha = 1.0f;    
    protected float m_startAlpha = 1.0f;   
    protected float m_fadeTimer;                    
    protected float m_fadeTime;                     

    public        Vector2         m_worldPos  = new Vector2();         
    /// <summary>
    /// Position relative to the parent; the scene adds it to the parent's position to set
    /// m_worldPos when it updates and draws the tree.
    /// </summary>
    public        Vector2         m_localPos =  new Vector2();   //this is set by mover!


///////////////////////////////////////////
    public rmUiObject()
    {
        m_scale = 1.0f;
        m_dragableX = false;
        m_dragableY = false;
        m_deleteMe = false;
        m_ignoreMouse = false;

        //allow this node to run if we are somehow
        //not updated as part of our parent's scene-graph update.
        m_updateActive = true;  

        //same concept as above.
        m_renderActive = true;  

        m_ignoreTreeUpdate = false;
        m_ignoreTreeRender = false;

        m_boundToParent = false;
        m_id = ++m_masterId;
    }

    public void SetAlpha( float alpha )
    {
        // Setting all three alphas at once ends any fade, so IsFading is false straight away.
        m_color.a = m_startAlpha = m_destAlpha = alpha;
    }

    public bool IsFading()
    {
        // Exact comparison works because UpdateFading sets the alpha to exactly m_destAlpha when
        // the fade ends.
        if (m_color.a == m_destAlpha)
            return false;
        return true;
    }

    public void SetDestAlpha( float alpha, float overTime )
    {
        m_destAlpha = alpha;            

        m_fadeTime = overTime;  
        // The fade starts from the current alpha, even mid-fade. With overTime 0, the first update
        // with positive dt divides to infinity, clamps to 1 and snaps to the target.
        m_startAlpha = m_color.a;  
        m_fadeTimer = 0.0f;             
    }

    protected virtual void UpdateFading( float dt )
    {
        if (m_destAlpha != m_color.a)   
        {
            m_fadeTimer += dt;                      
            // Example: from 1 to 0 over 2 seconds, after 0.5 seconds time is 0.25 and alpha 0.75;
            // once the timer reaches 2 the alpha is set exactly to 0, which stops the fade.
            float time = Mathf.Clamp01(m_fadeTimer / m_fadeTime);       
            if (time == 1.0f)                       
                m_color.a = m_destAlpha;                
            else                                    
                m_color.a = Mathf.Lerp(m_startAlpha, m_destAlpha, time);    
        }
    }

    public bool IsBoundToParent()
    {
        return m_boundToParent;
    }

    public void SetScale( float scale )
    {
        m_scale = scale;
    }

    public float GetScale()
    {
        return m_scale;
    }

    public void SetColor( Color c )
    {
        m_color = c;
    }

    public bool IsDragable()
    {
        return (m_dragableX || m_dragableY);
    }

    public bool IsDragX()
    {
        return m_dragableX;
    }

    public bool IsDragY()
    {
        return m_dragableY;
    }

    public bool IsOkToUpdate()
    {
        return m_updateActive;
    }

    public bool IsOkToRender()
    {
        return m_renderActive;
    }

    public bool IsIgnoreTreeUpdate()
    {
        return m_ignoreTreeUpdate;
    }

    public bool IsIgnoreTreeRender()
    {
        return m_ignoreTreeRender;
    }

    public void SetRenderActive( bool val )
    {
        m_renderActive = val;
    }

    public void SetUpdateActive( bool val )
    {
        m_updateActive = val;
    }

    public bool IsIgnoreTreeAll()
    {
        return (m_ignoreTreeUpdate | m_ignoreTreeRender);
    }

    public void SetIgnoreTreeAll( bool val )
    {
        m_ignoreTreeRender = m_ignoreTreeUpdate =val;
    }

    public void SetIgnoreTreeUpdate( bool val )
    {
        m_ignoreTreeUpdate = val;
    }

    public void SetIgnoreTreeRender( bool val )
    {
        m_ignoreTreeRender = val;
    }

    public bool IgnoreMouse()
    {
        return m_ignoreMouse;
    }

    public bool IsDeleteMe()
    {
        return m_deleteMe;
    }

    public void DeleteMe()
    {
        m_deleteMe = true;
    }

    public void SetIgnoreMouse( bool val )
    {
        m_ignoreMouse = val;
    }

    public void SetHelp( string help )
    {
        m_helpText = help;
    }

    public string GetHelp()
    {
        return m_helpText;
    }

    public void SetDragable( bool xaxis, bool yaxis )
    {
        m_dragableX = xaxis;
        m_dragableY = yaxis;
    }

    public void MovePosX( float x )
    {
        m_localPos.x += x;
    }

    public void MovePosY( float y )
    {
        m_localPos.y += y;
    }

    public void SetPosX( float x )
    {
        m_localPos.x = x;
    }

    public void SetPosY( float y )
    {
        m_localPos.y = y;
    }

    public void SetPosition( float x, float y )
    {
        SetPosX( x );
        SetPosY( y );
    }

    public void SetPosition( Vector2 pos )
    {
        SetPosX( pos.x );
        SetPosY( pos.y );
    }

    public float GetPosX()
    {
        return m_localPos.x;
    }

    public float GetPosY()
    {
        return m_localPos.y;
    }

    public float GetWorldPosX()
    {
        return m_worldPos.x;
    }

    public float GetWorldPosY()
    {
        return m_worldPos.y;
    }

    public rmUiObject GetParent()
    {
        return m_parent;
    }

    public rmUiObject GetSibling()
    {
        return m_sibling;
    }
    
    public rmUiObject GetChild()
    {
        return m_child;
    }

    public void SetDepth( int depth )
    {
        m_depth = depth;
    }

    public int GetDepth()
    {
        return m_depth;
    }

    public virtual rmRect GetBoundingBox()
    {
        // Null means no extent; the surface and button types override it with a box relative to
        // their own position.
        return null;
    }

    public virtual rmRect GetWorldBoundingBox()
    {
        // The world offset is truncated to int, so a world position of (10.7, 5.2) adds 10 and 5;
        // a null local box stays null.
        rmRect r = GetBoundingBox();
        if (null != r)
        {
            r.x += (int)m_worldPos.x; 
            r.y += (int)m_worldPos.y;
        }
        return r;
    }

    public virtual void OnSelect( float x, float y ) {}   
    public virtual void OnOver( float x, float y ) {}     
    public virtual void OnRelease( float x, float y ) {}  
    public virtual void OnExit( float x, float y ) {} 

    public virtual void Render()        {}
    public virtual void PreRender()     {}    
    public virtual void PostRender()    {}    

    public void SetMover( rmUiObjectMover mover )
    {
        m_mover = mover;
    }

    public virtual void OnArrived()                     {}          

    public void DisableMover( bool val )
    {
        if (null != m_mover)
            m_mover.Disable( val );
    }

    public virtual void Update(float dt)    
    {
        if (null != m_mover)
        {
            // A disabled mover leaves the position alone, but the fade still runs. The mover
            // writes m_localPos through ref, and a true result calls OnArrived.
            if (!m_mover.IsDisabled())
            {
                if (m_mover.Update( dt, ref m_localPos ))
                    OnArrived();
            }
        }
        UpdateFading(dt);                
    }

    private bool IsDescendentOf(rmUiObject node)
    {
        // True when node is an ancestor of this node; the walk starts at the parent, so a node is
        // not its own ancestor.
        for (rmUiObject parent = m_parent; parent != null; parent = parent.GetParent())
            if (node == parent)
                return true;

        return false;
    }

    public void AddObjectToFirstChild( rmUiObject node )
    {
        if (null != node)
        {
            // The node is first unlinked from wherever it was, so it never sits in two sibling
            // chains at once; a child of this node keeps its bind.
            bool bound = node.m_parent == this && node.IsBoundToParent();
            node.DetachNodeHierarchy();
            // Old siblings were cleared by the detach, so the node takes the old first child as
            // its sibling and becomes the new first child.
            if (null != m_child)            
            {
                node.m_sibling = m_child;
            }
            node.m_parent= this;        
            node.m_boundToParent = bound;
            node.SetDepth(GetDepth() + 1);
            m_child = node;
        }
    }

    public void SetToFirstChild()
    {
        if (null != m_parent)
            m_parent.AddObjectToFirstChild( this );
    }

    private void AddObjectToSecondLastChild( rmUiObject node )
    {
        if (null != node)
        {
            bool bound = node.m_parent == this && node.IsBoundToParent();
            node.DetachNodeHierarchy();
            node.m_boundToParent = bound;
            node.SetDepth(GetDepth() + 1);
            // Places the node just before the last child. With no children it becomes the only
            // one; with one child it goes in front. Example: for A, B, C the walk ends with prev
            // at B, giving A, B, node, C.
            if (null == m_child)            
            {
                m_child = node;
                node.m_parent = this;
            }
            else if (null == m_child.GetSibling())
            {
                node.m_sibling = m_child;
                m_child = node;
            }
            else
            {
                rmUiObject prev = m_child;
                for(rmUiObject it = prev.GetSibling(); it.GetSibling() != null; it=it.GetSibling())
                    prev = it;

                node.m_sibling = prev.m_sibling;
                prev.m_sibling = node;
            }

            // Sets the parent on the node and every sibling after it, which also covers the cases
            // above that did not set it.
            while (null != node) 
            {
                if (node.m_parent != this)  
                    node.m_parent = this;
                node = node.m_sibling;
            }
        }
    }

    public void SetToSecondLastChild()
    {
        if (null != m_parent)
            m_parent.AddObjectToSecondLastChild( this );
    }

    protected virtual bool AddChild(  rmUiObject addMe )
    {
        // Refuses when this node lies below addMe, since linking would make a cycle; nothing
        // changes then. addMe is not detached here; SetParent unlinks it first.
        if (IsDescendentOf(addMe))
            return false;

        // Appends at the end of the child chain, so the newest child comes last.
        if (null != m_child)
        {
            rmUiObject it = m_child;    
            while (null != it.GetSibling())
                it = it.GetSibling();
            it.m_sibling = addMe;
        }
        else
        {
            m_child = addMe;
        }

        // addMe may bring its own chain of siblings; all of them are re-parented to this node,
        // one level deeper than it.
        while (null !=  addMe)       
        {
            if (addMe.m_parent !=  this)   
                addMe.m_parent =  this;
            addMe.SetDepth(GetDepth() + 1);
            addMe = addMe.m_sibling;
        }

        return true;
    }

    public bool SetParent( rmUiObject newParent, bool bind )
    {
        // The inner call detaches first, which clears any bind, so calling this with bind false on
        // a bound node leaves it unbound.
        bool added = SetParent( newParent );
        if (added && bind && newParent != null)
            m_boundToParent = true;
        return added;
    }

    public bool SetParent( rmUiObject parent )
    {
        // Detaching happens even when the parent is unchanged, so setting the same parent again
        // moves the node to the end of its parent's children.
        if (GetParent() != null)                 
            DetachNodeHierarchy();

        if (null != parent)
        {
            // AddChild returns false if parent is one of this node's descendants. The node then
            // stays detached with depth 0, and that false is returned.
            return parent.AddChild( this );            
        }
        else
        {
            m_parent = null;
            m_depth = 0;
        }
        return true;
    }

    bool AddSibling(  rmUiObject addMe ) //must have parent
    {
        // Walks to the last sibling of this chain, links addMe there and gives it, and any
        // siblings it carries, this node's parent; depth is not changed.
        rmUiObject it = this;
        while (it.m_sibling != null)
            it = it.m_sibling;

        rmUiObject son = it.m_sibling;
        it.m_sibling = addMe;
        addMe.m_parent = m_parent;
        if (addMe.m_sibling != null)    
        {
            it = addMe.m_sibling;       
            while (it != null)      
            {
                it.m_parent = m_parent;
                it = it.m_sibling;
            }
        }
        else
           addMe.m_sibling = son;   

        return true;
    }

    rmUiObject FindPreviousSibling()
    {
        // Returns the child before this one, or null when this is the first child, has no parent
        // or is not in the parent's chain.
        if (m_parent != null)
        {
            rmUiObject it = m_parent.m_child;
            rmUiObject prev = null;
            while (it != null  && (it != this))
            {
                prev = it;
                it = it.m_sibling;
            }
            return prev;
        }
        return null;
    }

    rmUiObject FindNextSibling()
    {
        // Returns the next sibling, wrapping to the parent's first child after the last one; with
        // no parent and no sibling it returns this node. Example: for children A, B, C, C gives A.
        rmUiObject it = this;
        it = it.m_sibling;
        while (it != this)
        {
            if (it == null)
            {
                if (m_parent != null)
                    it = m_parent.m_child;
                if (null == it)
                    return this;
            }
            return it;
        }
        return it;
    }

    public bool DetachNodeHierarchy()   
    {
        // Unlinks only this node from its parent's chain: the previous sibling skips it, or the
        // parent's first child moves on when this was first. With no parent only the fields below
        // are reset.
        rmUiObject  prev = FindPreviousSibling();
        if (prev != null)
            prev.m_sibling = m_sibling;
        else if (m_parent != null && m_parent.m_child == this)  
            m_parent.m_child = m_sibling;
        if (IsBoundToParent())  
            m_boundToParent = false;
        m_sibling = null;        
        m_parent = null;

        SetDepth(0);       
        return true;
    }

    public rmUiObject GetRoot()
    {
        // Returns this node when it has no parent.
        rmUiObject parent=this;
        while (parent.GetParent() != null)
            parent = parent.GetParent();
        return parent;
    }

    public virtual void Dispose()    {}       
    public virtual void OnDestroy() {}
}
