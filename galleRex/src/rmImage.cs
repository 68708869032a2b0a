/*
 * Draws a texture with Unity's immediate-mode GUI at the GameObject's position, anchored by one of
 * nine handle points and scaled by a per-image factor. SetTexture takes the size from the texture
 * and SetHandle turns that size into a draw offset, so the offset has to be recomputed whenever
 * the width, height or handle change. Each OnGUI sets the view scale through rmUi, refreshes the
 * inverse scale and draws with the image's colour and alpha. The hit tests and GetScreenRect apply
 * the same offset and scale to find the image's box, and the pixel getters copy texture data into
 * byte arrays.
 */
using UnityEngine;

public class rmImage : MonoBehaviour
{
    public enum Handle
    {
        TopLeft,
        TopMiddle,
        TopRight,

        MiddleLeft,
        Middle,
        MiddleRight,

        BottomLeft,
        BottomMiddle,
        BottomRight,
    };

    public Texture2D m_texture = null;

    public Handle m_currHandle = Handle.TopLeft;

    public float m_alpha = 1.0f;
    public float m_scale = 1.0f;

    public bool m_standAlone = false;

    public Color m_color = new Color(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Inverse of m_scale, kept so that DrawImage can multiply; it is 0 when the scale is zero or
    /// negative.
    /// </summary>
    float m_ooScale = 1.0f;

    protected float m_xoffset = 0;
    protected float m_yoffset = 0;
    protected float m_width = 0;
    protected float m_height = 0;

    int m_depth = 1;

    public void Init(Texture2D tex, Handle handle, int depth)
    {
        // The texture must be set first: SetTexture fills in the width and height that SetHandle
        // needs, and with no texture the offset is zero.
        SetTexture(tex);
        SetHandle(handle);

        m_depth = depth;
    }

    public float GetHeight()
    {
        return (m_height);
    }

    public float GetWidth()
    {
        return (m_width);
    }

    public void Start()
    {
        if (m_standAlone)
        {
            Init(m_texture, m_currHandle, m_depth);
            SetScale(m_scale);
        }
    }

    public virtual void OnGUI()
    {
        rmUi.SetViewMatrix(m_scale);
        // Refreshed every frame because m_scale is public and can change without going through
        // SetScale.
        if (m_scale > 0.0f)
        {
            m_ooScale = 1.0f / m_scale;
        }
        else
        {
            m_ooScale = 0.0f;
        }

        // Alpha is copied into the tint each frame, so m_alpha overrides any alpha set directly in
        // m_color.
        m_color.a = m_alpha;

        GUI.depth = m_depth;

        Color c = GUI.color;
        GUI.color = m_color;

        DrawImage(transform.position.x, transform.position.y);

        GUI.color = c;
    }

    public void DestroyMe()
    {
        Destroy(gameObject);
    }

    public bool HitTest(Vector3 screenPos)
    {
        Vector2 mp = rmUi.ScreenToGame(new Vector2(screenPos.x, screenPos.y));

        // The box corner is the position plus the handle offset, both scaled. Position (100,100)
        // with the Middle handle on a 64x32 texture at scale 2 gives offset (-32,-16) times 2, so
        // the box runs from (36,68) to (164,132), edges included.
        Vector2 ps = new Vector2(transform.position.x + m_xoffset * m_scale, transform.position.y + m_yoffset * m_scale);
        Vector2 pe = new Vector2(ps.x + m_scale * m_width, ps.y + m_scale * m_height);

        if (mp.x < ps.x)
            return (false);
        if (mp.y < ps.y)
            return (false);
        if (mp.x > pe.x)
            return (false);
        if (mp.y > pe.y)
            return (false);

        return (true);
    }

    public bool HitTestGamePos(Vector2 gamePos)
    {
        Vector2 ps = new Vector2(transform.position.x + m_xoffset * m_scale, transform.position.y + m_yoffset * m_scale);
        Vector2 pe = new Vector2(ps.x + m_scale * m_width, ps.y + m_scale * m_height);

        if (gamePos.x < ps.x)
            return (false);
        if (gamePos.y < ps.y)
            return (false);
        if (gamePos.x > pe.x)
            return (false);
        if (gamePos.y > pe.y)
            return (false);

        return (true);
    }

    public Rect GetScreenRect()
    {
        Vector2 ps = new Vector2(transform.position.x + m_xoffset * m_scale, transform.position.y + m_yoffset * m_scale);
        // pe holds the scaled size rather than a corner. Both it and the corner pass through
        // rmUi.GameToScreen before becoming the Rect.
        Vector2 pe = new Vector2(m_scale * m_width, m_scale * m_height);
        ps = rmUi.GameToScreen(ps);
        pe = rmUi.GameToScreen(pe);

        Rect r = new Rect(ps.x, ps.y, pe.x, pe.y);
        return (r);
    }


    ///////////////////////////////////

    public void SetScale(float scale)
    {
        m_scale = scale;
        // A zero or negative scale gives an inverse of 0, so DrawImage then draws at the handle
        // offset alone and ignores the transform position.
        if (m_scale > 0.0f)
        {
            m_ooScale = 1.0f / scale;
        }
        else
        {
            m_ooScale = 0.0f;
        }
    }

    public void SetHandle(Handle handle)
    {
        m_currHandle = handle;

        if (m_texture != null)
        {
            float w = m_width;
            float h = m_height;

            switch (handle)
            {
                case Handle.TopLeft:
                    m_xoffset = 0;
                    m_yoffset = 0;
                    break;

                case Handle.TopMiddle:
                    // Middle columns shift left by half the width and right columns by the full
                    // width, and rows do the same with the height; BottomRight on 64x32 gives
                    // (-64,-32).
                    m_xoffset = -(w * 0.5f);
                    m_yoffset = 0;
                    break;

                case Handle.TopRight:
                    m_xoffset = -w;
                    m_yoffset = 0;
                    break;

                case Handle.MiddleLeft:
                    m_xoffset = 0;
                    m_yoffset = -(h * 0.5f);
                    break;

                case Handle.Middle:
                    m_xoffset = -(w * 0.5f);
                    m_yoffset = -(h * 0.5f);
                    break;

                case Handle.MiddleRight:
                    m_xoffset = -w;
                    m_yoffset = -(h * 0.5f);
                    break;

                case Handle.BottomLeft:
                    m_xoffset = 0;
                    m_yoffset = -h;
                    break;

                case Handle.BottomMiddle:
                    m_xoffset = -(w * 0.5f);
                    m_yoffset = -h;
                    break;

                case Handle.BottomRight:
                    m_xoffset = -w;
                    m_yoffset = -h;
                    break;

            }
        }
        else
        {
            m_xoffset = 0;
            m_yoffset = 0;
        }
    }

    public void SetWidthHeight(float w, float h)
    {
        m_width = w;
        m_height = h;
        SetHandle(m_currHandle);
    }

    public void DrawImage(float xpos, float ypos)
    {
        if (null != m_texture)
        {
            // The position is divided by the scale before the unscaled offset is added: at scale
            // 2, position (100,50) with Middle on 64x32 draws at (50-32, 25-16) = (18,9).
            xpos *= m_ooScale;
            ypos *= m_ooScale;

            xpos += m_xoffset;
            ypos += m_yoffset;

            GUI.DrawTexture(new Rect(xpos, ypos, m_width, m_height), m_texture);
        }
    }

    public void SetTexture(Texture2D tex)
    {
        m_texture = tex;

        if (tex != null)
        {
            m_width = tex.width;
            m_height = tex.height;

            SetHandle(m_currHandle);

            if (m_standAlone == false)
            {
                name = "rmImage_" + tex.name;
            }
        }
        else
        {
            m_width = 0;
            m_height = 0;
            m_xoffset = 0;
            m_yoffset = 0;

            name = "rmImage";
        }
    }

    private byte ColourToByte(float c)
    {
        // Truncates: 1.0 gives 255 and 0.5 gives 127.
        return ((byte)(c * 255));
    }

    public byte[] GetRGBData()
    {
        // Returns null when there is no texture; otherwise three bytes per pixel in GetPixels
        // order, with alpha dropped.
        byte[] rgbData = null;
        if (m_texture != null)
        {
            Color[] colourArray = m_texture.GetPixels();

            rgbData = new byte[colourArray.Length * 3];

            int count = 0;
            foreach (Color col in colourArray)
            {
                rgbData[count++] = ColourToByte(col.r);
                rgbData[count++] = ColourToByte(col.g);
                rgbData[count++] = ColourToByte(col.b);
            }
        }
        return (rgbData);
    }

    public byte[] GetRGBAData()
    {
        byte[] rgbData = null;
        if (m_texture != null)
        {
            // Four bytes per pixel, taken straight from Color32, so there is no float conversion
            // or truncation.
            Color32[] colourArray = m_texture.GetPixels32();

            rgbData = new byte[colourArray.Length * 4];

            int count = 0;
            foreach (Color32 col in colourArray)
            {
                rgbData[count++] = col.r;
                rgbData[count++] = col.g;
                rgbData[count++] = col.b;
                rgbData[count++] = col.a;
            }
        }

        return (rgbData);
    }

};
