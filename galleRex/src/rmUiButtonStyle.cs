/*
 * Draws a button from a GUIStyle and sizes it from the style's normal background texture, when
 * there is one. A click plays the button's own click sound, if any, then calls the callback.
 * Rendering tints with the object's colour and goes through rmUi.DrawStyledButton.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmUiButtonStyle : rmUiButton
{

    private GUIStyle    m_style;
    private Texture2D   m_normalImage;
    

    /////////////////////////////
    public rmUiButtonStyle(GUIStyle style, rmUiButtonOnClickDelegate onClickCallback ) 
        : base(null, 0, 0, onClickCallback )
    {

        m_style = style;
        m_normalImage = GetTexture(style);
        // Without a background texture, width and height stay at the zero passed to the base
        // constructor.
        if (m_normalImage != null)  
        {
            m_width = m_normalImage.width;
            m_height = m_normalImage.height;
        }
    }

    public override void Render()
    {                                                             
        GUI.color = m_color;
        // The GUI tint set here is reset to white afterwards.
        if (true == rmUi.DrawStyledButton(m_worldPos.x, m_worldPos.y, m_style, false, false) && null != m_onClickCallback)  //! false here
        {
            if (null != m_sfxClick)
                rmSingleton<rmSoundManager>.Get().Play(m_sfxClick, false, 1.0f);
            m_onClickCallback(this);
        }
        GUI.color = Color.white;
    }

    /// <summary>
    /// Returns null when the style or its normal state is null.
    /// </summary>
    Texture2D GetTexture(GUIStyle style)
    {
        Texture2D t = null;

        if (null != style)
        {
            if (null != style.normal)
               t = style.normal.background;
        }
        return t;
    }

    public override rmRect GetBoundingBox()
    {
        return new rmRect { x = 0.0f, y = 0.0f, w = GetWidth(), h = GetHeight() };
    }

    public override void OnDestroy()
    {
        // Clears this class's references before the base teardown runs.
        m_style = null;
        m_normalImage = null;
        base.OnDestroy();
    }
}
