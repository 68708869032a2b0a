using UnityEngine;

/// <summary>
/// A centred message that flies in from the right over flyTime seconds, holds for holdTime
/// seconds, flies out to the left over flyTime seconds and then deletes itself.
/// </summary>
public class rmUiFlyInMessage : rmUiObject
{
	private float m_flyTime;
	private float m_holdTime;
	private float m_timer;

	public rmUiFlyInMessage( string str, float flyTime, float holdTime )
	{
		m_flyTime = flyTime;
		m_holdTime = holdTime;

		rmUiLabel label = new rmUiLabel( str, 600, 100, true );
		label.SetCentered( true );
		label.SetFontSize( 30 );
		label.SetColor( Color.yellow );
		label.SetParent( this, true );

		SetPosition( rmUi.GetScreenWidth() * 1.5f, rmUi.GetScreenHeight() * 0.5f );
	}

	public override void Update( float dt )
	{
		m_timer += dt;
		// t runs 0 to 1 on the way in, stays at 1 while holding and runs 1 to 2 on the way out.
		float t = Mathf.Min( 1.0f, m_timer / m_flyTime );
		if( m_timer > m_flyTime + m_holdTime )
		{
			t += ( m_timer - m_flyTime - m_holdTime ) / m_flyTime;
		}

		SetPosX( rmUi.GetScreenWidth() * ( 1.5f - t ) );

		if( t >= 2.0f )
		{
			DeleteMe();
		}
	}
}
