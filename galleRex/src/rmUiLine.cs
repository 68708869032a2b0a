/*
 * Panel that ignores the mouse and draws its image stretched to its scaled width and height at its
 * world position, tinted by its color.
 */
using UnityEngine;

public class rmUiLine : rmUiPanel {

  public rmUiLine(int width, int height, Color color) : base(width, height, color) {
    SetIgnoreMouse( true );
  }

  //--------------------------------
  // Render an image on screen from 0,0 to width height
  //--------------------------------
  public override void Render () {

    rmUi.SetViewMatrixNoScaling( m_worldPos );
    
    if ( null != m_image ) {
      GUI.color = m_color;
      GUI.DrawTexture( new Rect( m_worldPos.x ,
        m_worldPos.y,
        rmUi.MultScaleX( GetWidth() ),
        rmUi.MultScaleY( GetHeight() ) ), m_image );
      // Resetting to white stops the tint from affecting later GUI drawing.
      GUI.color = Color.white;
    }

    rmUi.SetViewMatrix();
  }
}
