/*
 * Panel that passes a selection to a caller-supplied delegate, handing it this panel so one
 * handler can serve several panels.
 */
using UnityEngine;

public class rmUiClickablePanel : rmUiPanel {
  rmUiClickablePanelOnClickDelegate m_callback;

  //--------------------------------
  public rmUiClickablePanel(int width, int height, Color color, rmUiClickablePanelOnClickDelegate calback) :
  base(width, height, color) {
    m_callback = calback;
  }

  //--------------------------------
  public rmUiClickablePanel(Texture2D image, rmUiClickablePanelOnClickDelegate calback) :
  base(0,0, Color.white) {
    SetImage( image );
    m_callback = calback;
  }

  //--------------------------------
  public override void OnSelect (float x, float y) {
    // With no delegate, selection does nothing.
    if ( m_callback != null ) {
      m_callback( this );
    }
  }
}
