/*
 * A clickable immediate-mode GUI button that is a sliding surface with zero extent. Render draws
 * it at its world position with scaled size and, on a click, plays its click sound and calls the
 * callback.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmUiButton : rmUiSlidingSurface
{
    protected rmUiButtonOnClickDelegate m_onClickCallback;
    protected int            m_fontSize;  


    /// <summary>
    /// Copied into m_sfxClick by the constructor, so SetMasterClickSound only affects buttons
    /// created after it; SetClickSound overrides one button.
    /// </summary>
    protected static AudioClip m_sfxMasterClick=null;   
    protected AudioClip m_sfxClick=null;
    //////////////////////////////////////////////////
    public rmUiButton(string strName, int width, int height, rmUiButtonOnClickDelegate onClickCallback )
        : base( width, height, 0, SlideDirection.Horizontal)
    {
        m_strLabel = strName;
        m_onClickCallback = onClickCallback;
        m_sfxClick = m_sfxMasterClick;
    }

    public override void OnDestroy()    //can not depend on the other modules OnDestroy being called first !!!   
    {
        m_sfxClick = null;
        base.OnDestroy();       //will call base classes even if the 'other' classes are not explicitly 'destroyed'
    }

    public static void SetMasterClickSound( AudioClip c )
    {
        m_sfxMasterClick = c;
    }

    public void SetClickSound( AudioClip c )
    {
        m_sfxClick = c;
    }

    public override void OnOver( float x, float y )
    {

    }
    /// <summary>
    /// These empty overrides replace the base handlers, so releasing a button does not run the
    /// sliding surface's SlideMe.
    /// </summary>
    public override void OnRelease( float x, float y )
    {   

    }

    public override void OnExit( float x, float y )
    {

    }

    public override void Render()
    {
        if (m_fontSize > 0)             
           rmUi.PushFontSize( m_fontSize );
        // GUI.Button is evaluated first, so the button is drawn even without a callback, but a
        // click then plays no sound and calls nothing. The font size is pushed and popped only
        // when positive, keeping the pair balanced.
        if (GUI.Button(new Rect(m_worldPos.x, m_worldPos.y, GetWidth(), GetHeight()), m_strLabel ) && null != m_onClickCallback)  
        {
            if (null != m_sfxClick)
                rmSingleton<rmSoundManager>.Get().Play(m_sfxClick, false, 1.0f);
            m_onClickCallback(this);
        }
        if (m_fontSize > 0)              
           rmUi.PopFontSize();
    }

    public void  SetFontSize( int size)
    {
        m_fontSize = size;
    }

    public override rmRect GetBoundingBox()
    {
        // The box sits at the origin with the scaled size and ignores any handle offset.
        return new rmRect { x = 0.0f, y = 0.0f, w = GetWidth(), h = GetHeight() };
    }

}
