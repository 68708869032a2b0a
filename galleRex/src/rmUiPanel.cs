using UnityEngine;

/// <summary>
/// Panel drawn from a generated texture or from a given image.
/// </summary>
public class rmUiPanel : rmUiSurface {


  //--------------------------------
  public rmUiPanel(int width, int height, Color color) : base(width, height) {

    Resize( width, height, color );
  }

  //--------------------------------
  public rmUiPanel(Texture2D image) : base() {
    SetImage( image );
  }

  //--------------------------------
  /// <summary>
  /// Resize the specified width, height and color.
  /// </summary>
  /// <param name="width">Width.</param>
  /// <param name="height">Height.</param>
  /// <param name="color">Color.</param>
  public void Resize( float width, float height, Color color ) {

    // A 2x2 texture of the color is made and stretched to the requested width and height, so no
    // full-size texture is needed.
    CreateImage( 2, 2, color );
    SetWidth( width );
    SetHeight( height );
  }
}
