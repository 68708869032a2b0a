/*
 * Draws the fade as a black translucent rectangle over a set screen area, skipped while the story
 * cut scene flag is on.
 */
using UnityEngine;

public class rmScreenPanel : rmScreenEffectFade
{
	public int	m_panelWidth;
	public int	m_panelHeight;
	public int	m_panelXpos;
	public int	m_panelYpos;

	public void Init( int x, int y, int w, int h, float alpha)
	{
		m_panelWidth = w;
		m_panelHeight = h;
		m_panelXpos = x;
		m_panelYpos = y;
		
		SetDestAlpha( alpha, true );

		transform.position = new Vector3( x,y,0);
	}
	
	//
	// See parent for API
	//
	public override void OnGUI()
	{
		if ( ( ! rmStoryPanel.m_cutSceneOn ) 
		    && (m_currAlpha > 0.0f)
		    && (null != rmScreenEffectFade.m_fadeTexture)
			)
	  	{
       		rmUi.SetViewMatrix(1.0f);
			// Depth 7 puts the panel behind the full-screen fade at depth 5, since lower GUI
			// depths draw on top.
			GUI.depth = 7;
			GUI.color = new Color(0.0f, 0.0f, 0.0f, m_currAlpha );
			GUI.DrawTexture( new Rect( m_panelXpos, m_panelYpos, m_panelWidth, m_panelHeight ), m_fadeTexture );
		}	
	}
}
