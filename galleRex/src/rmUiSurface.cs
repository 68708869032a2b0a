/*
 * A UI node that draws a texture with immediate-mode GUI. Width and height are stored unscaled and
 * multiplied by m_scale when read; the handle decides, through m_positionOffset, whether the world
 * position is the top-left corner or the centre. Render sets GUI.depth from the tree depth and
 * draws the image tinted by m_color, either axis-aligned with the offset or rotated about the
 * world position. Setting an image by texture, resource path or a filled new texture also sets the
 * size to the texture's.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmUiSurface : rmUiObject
{
    public enum rmUiHandle
    {
        TopLeft,
        Center,
    };

    protected Texture2D         m_image;
    protected string            m_strLabel;

    protected float             m_width;         
    protected float             m_height;
    protected float             m_zRotationDegrees;
    protected rmUiHandle        m_handle;        
    /// <summary>
    /// Example: a Center handle on a 100 by 50 surface at scale 1 gives (-50, -25); TopLeft gives
    /// zero.
    /// </summary>
    protected Vector2           m_positionOffset = Vector2.zero;
  

    //////////////////  
    public rmUiSurface() : this( 0, 0 )
    {
    }

    public rmUiSurface( float width, float height )
    {
        m_image = null;
        m_width = width;
        m_height = height;
    }

    public override void OnDestroy() //only explicitly called                                
    {
        m_image = null;
    }

    void SetFadeTimer(  float fadeTimer )
    {
        m_fadeTimer = fadeTimer;
    }

    public void CenterMeOnScreen(bool vcenter, bool hcenter)
    {
        float width, height, x, y;
        // Uses the scaled size and sets the local position, ignoring the handle offset; an axis
        // not asked for keeps its value.
        width = rmUi.GetScreenRight() - rmUi.GetScreenLeft();
        height = rmUi.GetScreenBottom() - rmUi.GetScreenTop();
        x = m_localPos.x;
        y = m_localPos.y;       
        // Example: a screen 800 wide and a surface 200 wide give x = (800 - 200) * 0.5 = 300.
        if (hcenter)
            x = (width - GetWidth()) * 0.5f;
        if (vcenter)
            y = (height - GetHeight()) * 0.5f;
        m_localPos.x = x;
        m_localPos.y = y;
    }

    public void SetHandle( rmUiHandle handle )
    {
        m_handle = handle;
        // The offset uses the current scale; GetBoundingBox reads the last computed offset, which
        // the unrotated Render path refreshes each frame.
        CalcPositionOffset();
    }

    public string GetLabel()
    {
        return (m_strLabel);
    }

    public void SetLabel( string txt )
    {
        m_strLabel = txt;
    }

    public Texture2D GetImage()
    {
        return m_image;
    }

    public float GetZRotation()
    {
        return m_zRotationDegrees;
    }

    public void SetZRotation(float degrees )
    {
        m_zRotationDegrees = degrees;
    }

    public void SetImage( Texture2D texture )
    {
        m_image = texture;
        // A null texture clears the image but keeps the size; a texture replaces any size set
        // before.
        if (null != m_image)
        {
            m_width = m_image.width;
            m_height = m_image.height;
        }
    }

    public virtual void ShakeRotation( float degrees, float durationSeconds )
    {
        SetMover( new rmUiObjectMoverShakeRotation( degrees, durationSeconds, this) );
    }

    public Texture2D CreateImage( int width, int height, Color color ) 
    {
        return CreateImage( width, height, rmUtil.ColorToColor32( color ) );
    }

    public Texture2D CreateImage( int width, int height )
    {
        return CreateImage( width, height, Color.magenta );
    }

    public Texture2D CreateImage( int width, int height, Color32 color )
    {
        Texture2D t = new Texture2D( width, height );
        // Fills every pixel with the colour and uploads it with Apply, then makes the texture this
        // surface's image.
        Color32[] pixels = t.GetPixels32();
        if (null != pixels)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color;
            t.SetPixels32(pixels);
            t.Apply();
        }
        SetImage( t );
        return m_image;
    }

    public void SetWidth( float w )
    {
        m_width = w;
    }

    public void SetHeight( float h )
    {
        m_height = h;
    }

    public virtual float GetWidth()
    {
        return m_width * m_scale;
    }

    public virtual float GetHeight()
    {
        return m_height * m_scale;
    }

    public bool LoadImage( string imageFileName )
    {
        bool ok = false;
        // Resources.Load looks the path up among the project resources; if nothing is found or it
        // is not a Texture2D, false is returned and the image is unchanged.
        Texture2D t = Resources.Load(imageFileName) as Texture2D;
        if (null != t)
        {
            ok = true;
            SetImage( t ); 
        }
        return (ok);
    }

    public override rmRect GetBoundingBox()
    {                                                   
        // Without an image there is no box, so GetWorldBoundingBox returns null too.
        if (null != m_image)    
            return new rmRect { x = 0.0f + m_positionOffset.x,
                                y = 0.0f + m_positionOffset.y, 
                                w = GetWidth(), 
                                h = GetHeight() };
        else
            return null;
    }

    void RenderRotated( float z )
    {
        // The GUI matrix is saved and restored around the rotation so later GUI drawing is not
        // rotated. The rectangle is unscaled and centred on the origin, with
        // rmUi.RotateAroundPivot given the world position and scale; the handle offset is not used
        // here.
        Matrix4x4 matrix = GUI.matrix;                            
        float width = m_width * 0.5f;                             
        float height = m_height * 0.5f;                           

        rmUi.RotateAroundPivot(m_zRotationDegrees, m_worldPos, false, m_scale );           
        GUI.color = (m_color);
        GUI.DrawTexture(
            new Rect(-width, -height, m_width, m_height), //and we will be centered around 0,0                
            m_image
        );

        GUI.color = Color.white;
        GUI.matrix = matrix;
    }

    public void CalcPositionOffset()
    {
       if (m_handle == rmUiHandle.Center)
           m_positionOffset = new Vector2(GetWidth() * -0.5f, GetHeight() * -0.5f);
       else
           m_positionOffset = Vector2.zero;
    }

    public override void Render()
    {
        GUI.depth = GetDepth(); //order of rendering!

        if (m_image != null)
        { 
            if (m_zRotationDegrees != 0.0f)
            {
                RenderRotated( m_zRotationDegrees );
            }
            else
            {            
                CalcPositionOffset();

                GUI.color = (m_color);

                GUI.DrawTexture(                                            
                    new Rect(m_worldPos.x + m_positionOffset.x, 
                             m_worldPos.y + m_positionOffset.y, 
                             GetWidth(), 
                             GetHeight() ),
                    m_image
                );

                // Resets the tint so later GUI calls are not coloured by this surface.
                GUI.color = Color.white;
            }
        }
    }

}
