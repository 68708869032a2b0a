/*
 * A surface that slides along one axis between its home position and home plus m_maxExtent. Each
 * move installs a Lerp or EaseOut mover from the current local position to the target; the base
 * Update drives it, and OnArrived passes arrival to the delegate. Releasing the surface toggles
 * between the two ends.
 */
using System;
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmUiSlidingSurface : rmUiSurface
{

    public enum SlideDirection
    {
        Vertical,
        Horizontal,
    }

    public enum MoveType
    {
        Lerp,
        EaseOut,
    }

    public delegate void OnArrivedDelegate(rmUiSlidingSurface surface);

    protected MoveType      m_moveType;
    protected SlideDirection m_slideDirection = SlideDirection.Horizontal;
    protected float         m_maxExtent;    
    protected float         m_speed;    
    protected Vector2       m_homePosition;
    protected Vector2       m_destPosition;
    protected OnArrivedDelegate m_arrivedCallback;

    ///////////////////////////////
    public  rmUiSlidingSurface( int width, int height, float maxExtent, SlideDirection dir)  
        : base(width,height)
    {
       m_maxExtent = maxExtent;
       m_slideDirection = dir;
       // Sets the speed from the extent given here, so a slide across the full extent takes half a
       // second.
       SetSlideToDestinationTime(0.5f);
    }

    public void SetMaxExtent(float extent)
    {
        m_maxExtent = extent;
    }

    public override void OnArrived()
    {
        if (null != m_arrivedCallback)
            m_arrivedCallback(this);
    }

    public void SetArrivedDelegate( OnArrivedDelegate cb )
    {
        m_arrivedCallback = cb;
    }

    public void SetSlideToDestinationTime( float seconds )
    {
        // Example: extent 200 over 0.5 seconds gives 400 pixels per second. The speed is computed
        // once, so a later SetMaxExtent keeps the old speed until this is called again.
        SetSlideSpeed(Mathf.Abs(m_maxExtent) / seconds);
    }

    protected void SetSlideSpeed( float pixelsPerSecond )
    {
        m_speed = pixelsPerSecond;
    }

    public void SetHomePosition(Vector2 homePos, bool setPos = true)
    {
        m_homePosition = homePos;
        // With setPos false only the home is recorded and the surface stays where it is.
        if (setPos)
        {
            m_destPosition = homePos;
            SetPosition(homePos.x,homePos.y);
        }
    }

    public void MoveToHome()
    {
        MoveToDest( m_homePosition );
    }

    void MoveToDest( Vector2 dest )
    {
        m_destPosition = dest;
        float dist = ( m_localPos - m_destPosition).magnitude;
        // Duration comes from distance and speed: from (0, 0) to (200, 0) at 400 per second takes
        // 0.5 seconds. The mover type is whatever MoveToExtent last set, Lerp by default.
        float time =  dist / m_speed;
        if (m_moveType == MoveType.Lerp )
            SetMover(new rmUiObjectMoverLerp(m_destPosition, m_localPos, time));
        else if  (m_moveType == MoveType.EaseOut)
            SetMover(new rmUiObjectMoverEaseOut(m_destPosition, m_localPos, time));
    }

    void MoveToDest( Vector2 dest, float overTime )
    {
        m_destPosition = dest;
        if (m_moveType == MoveType.Lerp )
            SetMover(new rmUiObjectMoverLerp(m_destPosition, m_localPos, overTime));
        else if  (m_moveType == MoveType.EaseOut)
            SetMover(new rmUiObjectMoverEaseOut(m_destPosition, m_localPos, overTime));
    }

    public virtual void MoveToExtent( MoveType moveType = MoveType.Lerp )
    {
        Vector2 V = new Vector2();
        if (m_slideDirection == SlideDirection.Horizontal)        
            V.x = 1.0f; 
        else
            V.y = 1.0f;

        // The vector is already unit length. Example: home (50, 20), extent 200, horizontal gives
        // a target of (250, 20).
        V.Normalize();
        V.x *= m_maxExtent; V.y *= m_maxExtent;
        V += m_homePosition;
        m_moveType = moveType;
        MoveToDest( V );
    }

    public bool IsHome()
    {
        float dist = (m_homePosition - m_localPos).magnitude;
        // Within 0.01 units counts as home.
        if (dist < 0.01f)
            return true;
        return false;
    }

    public virtual void SlideMe()
    {
        // A surface anywhere away from home, stopped or moving, is sent home; only one at home
        // slides out.
        if (IsHome())
            MoveToExtent();
        else
            MoveToHome();
    }

    public override void OnRelease( float x, float y )       
    {
        base.OnRelease(x,y);
        SlideMe();
    }

    public virtual void OnOutFocus()            {}  //STUB
    public virtual void OnInFocus()             {}  //STUB
    public virtual void OnEscape()              {}  //STUB 
}
