/*
 * Lets keyboard input move and rotate an empty GameObject created in Start, and uses that object's
 * transform as the GL model matrix when drawing the line requests held by the assigned
 * rmLineRenderer. Update reads input each frame, and OnRenderObject then renders the pending lines
 * and frees them, so lines must be requested again every frame to stay visible.
 */
using UnityEngine;

public class rmLineRendererObj : MonoBehaviour {

  float         m_speed = 100f;
  GameObject    m_gg;
  GUIStyle      m_labelStyle;
  GUIStyle      m_linkStyle;
  int           m_frmCount;
  float         m_totalTime;
  rmLineRenderer  m_lineRenderer = null;

  // Use this for initialization
  void Start () {
    m_labelStyle = new GUIStyle();
    m_labelStyle.normal.textColor = Color.black;
    m_linkStyle = new GUIStyle();
    m_linkStyle.normal.textColor = Color.blue;

    m_gg = new GameObject("m_gg");
    m_gg.name = "LINE OBJ";
  }

  public void SetLineRenderer( rmLineRenderer r ) {
    m_lineRenderer = r;
  }

  void processInput() {
    // Scaling by deltaTime keeps speed independent of frame rate: at 100 per second and 60 fps, a
    // held key rotates about 1.67 degrees or moves about 1.67 units per frame.
    float delT = m_speed * Time.deltaTime;
    // Every control below acts only while a Shift key is held.
    if ( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift )) {
      if ( Input.GetKey(KeyCode.UpArrow) ) {
        m_gg.transform.Rotate( -delT, 0, 0 );
      }
      if ( Input.GetKey(KeyCode.DownArrow) ) {
        m_gg.transform.Rotate( delT, 0, 0 );
      }

      if ( Input.GetKey(KeyCode.LeftArrow) ) {
        m_gg.transform.Rotate( 0, -delT, 0 );
      }
      if ( Input.GetKey(KeyCode.RightArrow) ) {
        m_gg.transform.Rotate( 0, delT, 0 );
      }

      Vector3 p = m_gg.transform.position;
      if ( Input.GetKey(KeyCode.A) ) {
        p.z += delT;
      }
      if ( Input.GetKey(KeyCode.Z) ) {
        p.z -= delT;
      }

      if ( Input.GetKey(KeyCode.O) ) {
        p.y += delT;
      }
      if ( Input.GetKey(KeyCode.L) ) {
        p.y -= delT;
      }
      m_gg.transform.position = p;

      if ( Input.GetKeyDown(KeyCode.C) ) {
        m_gg.transform.rotation = Quaternion.identity;
      }
    }
  }
  //----------------------------------------
  void Update () {

    processInput();
    m_frmCount++;
    m_totalTime += Time.deltaTime;
  }

  //----------------------------------------
  void OnRenderObject(){
    GL.PushMatrix();
    // Lines are drawn in m_gg's local space, so moving or rotating m_gg moves the whole drawing.
    GL.MultMatrix( m_gg.transform.transform.localToWorldMatrix );

    if ( null != m_lineRenderer ) {
      m_lineRenderer.Render();
      m_lineRenderer.FreeAll();  // free all of the rendering line requests, leaving the allocated line quads up for pooling
    }

    GL.PopMatrix();
  }

  void OnGUI() {
  }
}
