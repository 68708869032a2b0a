using System;
using System.Collections.Generic;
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


/// <summary>
/// Maps the native game space set by SetNative (e.g. 640x960, y down) onto the screen through
/// GUI.matrix, and draws text with the glyph frames of the font set by SetFont.
/// </summary>
public static class rmUi
{
  public enum ScreenMajorDimension
  {
    D_WIDTH,
    D_HEIGHT,
  };

  static float m_nativeWidth = 640.0f;
  static float m_nativeHeight = 960.0f;
  static ScreenMajorDimension m_majorDim;
  static bool m_keepAspect;

  // Screen pixels per game unit, and where game 0,0 sits on the screen.
  static float m_scaleX = 1.0f;
  static float m_scaleY = 1.0f;
  static Vector2 m_offset = Vector2.zero;

  static rmSpriteAnim m_font;
  static Stack<int> m_fontSizes = new Stack<int>();

  public static void SetNative(float width, float height, ScreenMajorDimension majorDim)
  {
    m_nativeWidth = width;
    m_nativeHeight = height;
    m_majorDim = majorDim;
  }

  public static void KeepAspect(bool keep)
  {
    m_keepAspect = keep;
  }

  /// <summary>
  /// Stretches the game space over the screen, or, keeping the aspect, fits the major dimension
  /// and centres the other.
  /// </summary>
  public static void CalcScreenScales()
  {
    m_scaleX = Screen.width / m_nativeWidth;
    m_scaleY = Screen.height / m_nativeHeight;
    m_offset = Vector2.zero;
    if (m_keepAspect)
    {
      if (m_majorDim == ScreenMajorDimension.D_WIDTH)
        m_scaleY = m_scaleX;
      else
        m_scaleX = m_scaleY;
      m_offset = new Vector2((Screen.width - m_nativeWidth * m_scaleX) * 0.5f, (Screen.height - m_nativeHeight * m_scaleY) * 0.5f);
    }
  }

  public static void SetFont(rmSpriteAnim font)
  {
    m_font = font;
  }

  // Only the click sound has a user: it becomes the buttons' master click.
  public static void InitSounds(AudioClip click, AudioClip other)
  {
    rmUiButton.SetMasterClickSound(click);
  }

  // Game units drawn at scale times their size.
  public static void SetViewMatrix(float scale = 1.0f)
  {
    GUI.matrix = Matrix4x4.TRS(new Vector3(m_offset.x, m_offset.y, 0), Quaternion.identity, new Vector3(m_scaleX * scale, m_scaleY * scale, 1));
  }

  /// <summary>
  /// No scaling, but a rect drawn at pos lands where game pos is on the screen; sizes go through
  /// MultScaleX/Y.
  /// </summary>
  public static void SetViewMatrixNoScaling(Vector2 pos)
  {
    GUI.matrix = Matrix4x4.TRS(new Vector3(m_offset.x + pos.x * (m_scaleX - 1), m_offset.y + pos.y * (m_scaleY - 1), 0), Quaternion.identity, new Vector3(1, 1, 1));
  }

  public static float MultScaleX(float v)
  {
    return v * m_scaleX;
  }

  public static float MultScaleY(float v)
  {
    return v * m_scaleY;
  }

  /// <summary>
  /// Moves the origin of the current GUI.matrix to pivot, turned by degrees and scaled, so a rect
  /// centred on 0,0 turns about the pivot. screenPos: the pivot is in screen pixels.
  /// </summary>
  public static void RotateAroundPivot(float degrees, Vector2 pivot, bool screenPos, float scale = 1.0f)
  {
    if (screenPos)
      pivot = ScreenToGame(pivot);
    GUI.matrix = GUI.matrix * Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, degrees), new Vector3(scale, scale, 1));
  }

  public static int GetScreenWidth()
  {
    return (int)m_nativeWidth;
  }

  public static int GetScreenHeight()
  {
    return (int)m_nativeHeight;
  }

  // The screen's edges in game units.
  public static float GetScreenLeft()
  {
    return -m_offset.x / m_scaleX;
  }

  public static float GetScreenRight()
  {
    return (Screen.width - m_offset.x) / m_scaleX;
  }

  public static float GetScreenTop()
  {
    return -m_offset.y / m_scaleY;
  }

  public static float GetScreenBottom()
  {
    return (Screen.height - m_offset.y) / m_scaleY;
  }

  public static Vector2 GetScreenCenter()
  {
    return new Vector2(m_nativeWidth * 0.5f, m_nativeHeight * 0.5f);
  }

  // Screen positions are input positions: pixels with y up.
  public static Vector2 ScreenToGame(Vector2 pos)
  {
    return new Vector2((pos.x - m_offset.x) / m_scaleX, (Screen.height - pos.y - m_offset.y) / m_scaleY);
  }

  public static Vector2 GameToScreen(Vector2 pos)
  {
    return new Vector2(pos.x * m_scaleX + m_offset.x, Screen.height - (pos.y * m_scaleY + m_offset.y));
  }

  // 0..1 across the screen.
  public static Vector2 GetNormalisedScreenPos(Vector2 pos)
  {
    return new Vector2(pos.x / Screen.width, pos.y / Screen.height);
  }

  // Sets label and button text size until the matching PopFontSize.
  public static void PushFontSize(int size)
  {
    GUIStyle button = GUI.skin.GetStyle("button");
    m_fontSizes.Push(GUI.skin.label.fontSize);
    m_fontSizes.Push(button.fontSize);
    GUI.skin.label.fontSize = size;
    button.fontSize = size;
  }

  public static void PopFontSize()
  {
    GUI.skin.GetStyle("button").fontSize = m_fontSizes.Pop();
    GUI.skin.label.fontSize = m_fontSizes.Pop();
  }

  /// <summary>
  /// Draws text left to right from x,y in the SetFont font, tinted r,g,b. Glyph frames start at
  /// '!' (33); frame 73 gives a space's width.
  /// </summary>
  public static void BlitText(float x, float y, float scale, string text, float r, float g, float b)
  {
    if (null == m_font)
      return;

    Color c = GUI.color;
    GUI.color = new Color(r, g, b, c.a);
    foreach (char ch in text)
    {
      rmSpriteAnimFrame f = m_font.GetFrame(ch == ' ' ? 73 : (uint)(ch - 33));
      if (null == f)
        continue;
      if (ch != ' ')
        GUI.DrawTextureWithTexCoords(new Rect(x + f.m_xoffset * scale, y + f.m_yoffset * scale, f.m_width * scale, f.m_height * scale), m_font.GetTexture(), f.m_unityRect, true);
      x += f.m_width * scale;
    }
    GUI.color = c;
  }

  // center: x,y is the middle of the image rather than its top left.
  public static void DrawImage(float x, float y, Texture2D image, bool center = false)
  {
    if (center)
    {
      x -= image.width * 0.5f;
      y -= image.height * 0.5f;
    }
    GUI.DrawTexture(new Rect(x, y, image.width, image.height), image);
  }

  /// <summary>
  /// Draws the style's background at x,y (or centred on x or y) and returns true when it is
  /// clicked.
  /// </summary>
  public static bool DrawStyledButton(float x, float y, GUIStyle style, bool centerX, bool centerY)
  {
    Texture2D t = style.normal.background;
    Rect r = new Rect(centerX ? x - t.width * 0.5f : x, centerY ? y - t.height * 0.5f : y, t.width, t.height);
    GUI.DrawTexture(r, t);
    return GUI.Button(r, "");
  }

  public static rmImage CreateImage(float x, float y, Transform parent, Texture2D image, rmImage.Handle handle, int depth)
  {
    GameObject go = new GameObject();
    go.transform.parent = parent;
    go.transform.position = new Vector3(x, y, 0);
    rmImage img = go.AddComponent<rmImage>();
    img.Init(image, handle, depth);
    return img;
  }
}
