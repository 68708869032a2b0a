using UnityEngine;

public class rm3dTextTest : MonoBehaviour
{

    MeshRenderer m_renderer;
    Vector2 m_offset;
    
    public RenderTexture m_TargetTexture;


    public void Awake()
    {
        m_renderer = gameObject.GetComponent<MeshRenderer>();
        m_offset = new Vector2();
    }

    bool done;

    public void Update ()
    {
        // Scrolls the texture downward and wraps the offset into the range 0 to 1 so it never
        // grows without bound.
        m_offset.y -= Time.deltaTime*0.2f;
        if (m_offset.y < 0)
        {
            m_offset.y += 1;
        }

        if (m_renderer != null)
        {
            m_renderer.material.mainTextureOffset = m_offset;
        }
    }

    void OnGUI()
    {
        // The text is drawn into the render texture only once; it then persists in the texture.
        if (!done && Event.current.type == EventType.Repaint)
        {
            done = true;
            // Preparing render texture for GUI rendering
            BeginRenderTextureGUI(m_TargetTexture);

            // Actual GUI drawing code below
            GUI.Label(new Rect(0,100,512,512), "110010 101 101001 010 1001 010010 10 10 010001 ");
            
            // Finalizing render texture for GUI rendering
            EndRenderTextureGUI();
        }
    }

    RenderTexture m_PreviousActiveTexture;

     protected void BeginRenderTextureGUI(RenderTexture targetTexture)
    {
        // We can only use GL render functions during onGUI rendering pass
        if (Event.current.type != EventType.Repaint) return;
        
        rmUi.SetViewMatrix();
        
        // Save currently active render texture
        // In case other scripts are rendering something in target render texture
        m_PreviousActiveTexture = RenderTexture.active;
        
        // With no target the previous active texture is still recorded, so the End call restores
        // it unchanged.
        if (targetTexture != null)
        {
            // Make render texture active, so we can draw into it
            RenderTexture.active = targetTexture;
            
            // Clear render texture with "black with alpha == 0" pixels
            GL.Clear(false, true, new Color(0.0f, 0.0f, 0.0f, 0.0f));
        }
    }

    protected void EndRenderTextureGUI()
    {
        // We can only use GL render functions during onGUI rendering pass
        if (Event.current.type != EventType.Repaint) return;
        
        // Clear currently active render texture
        RenderTexture.active = m_PreviousActiveTexture;
    }
}
