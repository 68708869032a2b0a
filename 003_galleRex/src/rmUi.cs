using System;
using UnityEngine;

// Movin' and shakin'
public class rmUiObjectScaler : rmUiObject
{
  private float  m_timeAlive = 0.0f;
  private rmUiObject  m_myObject = null;

  private float  m_destScale = 1;
  private float  m_startScale;
  private float  m_overTime = 1;

  public rmUiObjectScaler(float startScale, float destScale, float overTime, rmUiObject parent) 
  {
    m_destScale = destScale;
    m_overTime = overTime;
    m_startScale = startScale;
    AttachTo(parent);
  }

  public void AttachTo(rmUiObject parent)
  {
    SetParent( parent );
    m_myObject = parent;
  }

  public override void Update(float dt)
  {
    this.m_timeAlive += dt;

    // Progress is clamped to 0..1, so a large dt or a zero overTime lands exactly on destScale.
    float p = Mathf.Clamp01 ( m_timeAlive / m_overTime );

    if(m_myObject != null)
    {
      m_myObject.SetScale( Mathf.Lerp(m_startScale, m_destScale, p) );
    }

    // Clamp01 returns exactly 1 once time runs out, so this exact comparison is reliable and the
    // scaler removes itself on its final step.
    if(p == 1.0f)
    {
      DeleteMe();
    }

    base.Update(dt);
  }
}



public class rmUiObjectMover 
{
  protected Vector2 m_destPos;
  protected bool    m_active;

  private bool   m_isDisabled;

  public rmUiObjectMover(Vector2 destPos)
  {
    m_destPos = destPos;
    m_active = true;
  }

  public virtual void Disable(bool val) { m_isDisabled = val; }
  public bool IsDisabled() { return m_isDisabled; }

  public virtual bool Update(float dt, ref Vector2 currPos)
  {
    // Return true to fire event
    return false;
  }

  public bool IsAtDest(Vector2 currPos)
  {
    // Arrival means within 0.01 units, since 0.01 squared is 0.0001.
    if( (m_destPos - currPos).sqrMagnitude < 0.0001f )
      return true;

    return false;
  }
}

public class rmUiObjectMoverLerp : rmUiObjectMover
{
  private float   m_timeToDest;
  private float   m_currTime;
  private Vector2 m_startPos = new Vector2();

  /// <summary>
  /// The Vector3 start position is converted to a Vector2, so z is dropped.
  /// </summary>
  public rmUiObjectMoverLerp(Vector2 destPos, Vector3 currPos, float timeToDest) : base(destPos)
  {
    m_startPos = currPos;
    m_timeToDest = timeToDest;
    m_currTime = 0.0f;
  }

  // Must return true to fire event
  public override bool Update(float dt, ref Vector2 currPos)
  {
    bool bFireEvent = false;
    if(m_active)
    {
      m_currTime += dt;

      // Arrival is checked before moving, so the event fires one Update after the position reaches
      // the destination.
      if( IsAtDest(currPos) )
      {
        m_active = false;
        bFireEvent = true;
      }
      else
      {
        // Progress is not clamped. Past timeToDest, Vector2.Lerp clamps its t to 1, which lands
        // exactly on the destination.
        currPos = Vector2.Lerp( m_startPos, m_destPos, m_currTime / m_timeToDest);
      }
    }
    return(bFireEvent);
  }
}



public class rmUiObjectMoverEaseOut : rmUiObjectMover
{
  private float   m_timeToDest;
  private float   m_currTime;
  private Vector2 m_startPos =new Vector2();

  public rmUiObjectMoverEaseOut(Vector2 destPos, Vector3 currPos, float timeToDest) : base(destPos)
  {
    m_startPos = currPos;
    m_timeToDest = timeToDest;
    m_currTime = 0.0f;
  }

  // Must return true to fire event
  public override bool Update(float dt, ref Vector2 currPos)
  {
    bool bFireEvent = false;
    if(m_active)
    {
      m_currTime += dt;

      if( IsAtDest(currPos) )
      {
        m_active = false;
        bFireEvent = true;
      }
      else
      {
        float lerpAmount = m_currTime / m_timeToDest;
        currPos.x = rmUtil.QuarticEaseOut(m_startPos.x, m_destPos.x, lerpAmount);
        currPos.y = rmUtil.QuarticEaseOut(m_startPos.y, m_destPos.y, lerpAmount);
      }
    }
    return(bFireEvent);
  }
}


public class rmUiObjectMoverDelta : rmUiObjectMover
{
  private float  m_speed;

  public rmUiObjectMoverDelta(Vector2 destPos, float speed) : base(destPos)
  {
    m_speed = speed;
  }

  // Must return true to fire event
  public override bool Update(float dt, ref Vector2 currPos)
  {
    bool bFireEvent = false;
    if(m_active)
    {
      Vector2 delta = m_destPos - currPos;
      if( IsAtDest(currPos) )
      {
        m_active = false;
        bFireEvent = true;
      }
      else
      {
        // Each step covers the fraction speed*dt of the remaining gap. With speed 5 at dt 0.02, a
        // 100-unit gap closes by 10, so the motion slows as it nears the target.
        delta *= m_speed * dt;
        currPos = currPos + delta;
      }
    }
    return(bFireEvent);
  }
}

public class rmUiObjectMoverShakeRotation : rmUiObjectMover
{
  private float  m_timeToShake;
  private float  m_currTime;
  private float  m_startRot;
  
  float m_degrees;
  rmUiSurface m_targetSurface;
  
  public rmUiObjectMoverShakeRotation(float degrees, float timeToShake, rmUiSurface targetSurface) : base(Vector2.zero)
  {
    m_targetSurface = targetSurface;
    // The starting rotation is captured once so the surface is restored to it exactly when the
    // shake ends.
    m_startRot = targetSurface.GetZRotation();
    m_timeToShake = timeToShake;
    m_currTime = 0.0f;
    m_degrees = degrees;
  }

  // Must return true to fire event
  public override bool Update(float dt, ref Vector2 currPos)
  {
    bool bFireEvent = false;
    if(m_active)
    {
      m_currTime += dt;

      float lerpAmount = Mathf.Clamp01( m_currTime / m_timeToShake );

      if( lerpAmount == 1.0f)
      {
        m_active = false;
        m_targetSurface.SetZRotation( m_startRot );
        // Finishing a shake never fires the event; it always returns false.
        bFireEvent = false;
      }
      else
      {
        // The random swing narrows linearly to 0. With 10 degrees halfway through, the offset
        // falls in ±5.
        float reverseLerp = 1f - lerpAmount;
        m_targetSurface.SetZRotation( m_startRot + UnityEngine.Random.Range( -m_degrees * reverseLerp, m_degrees * reverseLerp ) );
        
      }
    }
    return(bFireEvent);
  }
}
