/*
 * Draws a labeled IMGUI window at its world position whose contents are the render of its own
 * rmUiScene; children added to it are parented to that scene, not to the window.
 */
using UnityEngine;

public class rmUiWindow : rmUiSurface
{
	private rmUiScene m_scene = new rmUiScene();
	
	public rmUiWindow( int width, int height, string strTitle) : base(width, height)
	{
		m_strLabel = strTitle;
	}

	public override void Render()
	{		
		GUI.Window(m_id, new Rect(m_worldPos.x, m_worldPos.y, m_width, m_height),
						         DrawWindow, m_strLabel);
	}
	
	public void DrawWindow(int id)
	{
		if(m_scene != null)
		{
			m_scene.Render();
		}
	}

	protected override bool AddChild(rmUiObject addMe)
	{
		return addMe.SetParent(m_scene);
	}
}
