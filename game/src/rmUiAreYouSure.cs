using UnityEngine;

/// <summary>
/// The question panel shown above the YES and NO buttons before the hi-scores are reset. It is
/// 100 wider than the 500 wide buttons, so an x of -50 centres it over them.
/// </summary>
public class rmUiAreYouSure : rmUiPanel
{
	public rmUiAreYouSure() : base( 600, 190, new Color( 0.07f, 0.2f, 0.3f, 0.85f ) )
	{
		rmUiLabel label = new rmUiLabel( "ARE YOU SURE?\n\nALL HI-SCORES WILL BE RESET", 560, 170, false );
		label.SetPosition( 300, 30 );
		label.SetCentered( true );
		label.SetFontSize( 30 );
		label.SetColor( Color.white );
		label.SetParent( this, true );
	}
}
