/*
 * On-screen message log built on a vertical sliding panel. Added lines are kept up to a maximum
 * count, age on each update, fade out linearly, and are removed once they reach m_maxTime seconds.
 * The panel is placed near the screen's bottom-left and starts sliding toward its extent. A
 * release toggles it between home and extent through the base class.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------------------
public class rmUiConsole : rmUiSlidingPanel
{
	class rmUiConsoleRec
	{
		public float	m_age;
		public string	m_line;
		
		public rmUiConsoleRec(string line)
		{
			m_line = line;
			m_age = 0;
		}
	}

	int m_maxLines;
	float m_maxTime = 5.0f;
	List<rmUiConsoleRec> m_lines = new List<rmUiConsoleRec>();
	List<rmUiConsoleRec> m_delLines = new List<rmUiConsoleRec>();
	
	//-----------------------------------------------------------------------------------
	public rmUiConsole(int maxLines) : base(1, 1, new Color(0.3f, 0.0f, 0.3f, 0.0f), -100.0f, SlideDirection.Vertical)
	{
		m_maxLines = maxLines;

		float left = rmUi.GetScreenLeft() + 40;
		float bottom = rmUi.GetScreenBottom() + 20;

		SetHomePosition(new Vector2(left, bottom));
		// With home set first, the extent is home plus (0, -800).
		SetMaxExtent(-800.0f);
		// This replaces the 200 px/s speed that the base constructor derived from its -100 extent.
		// At 1200 px/s, a full 800-unit slide takes about 0.67 s.
		SetSlideSpeed(1200.0f);
		MoveToExtent();
	}

	//-----------------------------------------------------------------------------------
	public void AddLine(string line)
	{
		// At capacity the oldest line, at index 0, is dropped before the new one is added.
		if(m_lines.Count == m_maxLines)
		{
			m_lines.RemoveAt(0);			
		}
		
		m_lines.Add(new rmUiConsoleRec(line));
		Debug.LogWarning(line);
	}
	
	//-----------------------------------------------------------------------------------
	public override void Update(float dt)
	{
		base.Update(dt);
		// Expired records are gathered first, because removing from m_lines inside this foreach
		// would throw.
		foreach (rmUiConsoleRec rec in m_lines)
		{
			rec.m_age += dt;
			if (rec.m_age >=m_maxTime)
			{
				m_delLines.Add(rec);
			}
		}

		if(m_delLines.Count > 0)
		{
			foreach(rmUiConsoleRec rec in m_delLines)
			{
				m_lines.Remove(rec);
			}
			
			m_delLines.Clear();
		}
	}
	
	//-----------------------------------------------------------------------------------
	public override void Render()
	{
		base.Render();
		
		float x = m_localPos.x;
		float y = m_localPos.y;

		if(m_lines.Count > 0)
		{
			for (int c = 0; c < m_lines.Count; c++)
			{
				rmUiConsoleRec rec = m_lines[c];
				// Alpha falls linearly from 1 to 0 over m_maxTime. For example, age 2 s of 5 gives
				// 0.6.
				float alpha = Mathf.Clamp01(rec.m_age / m_maxTime);
				alpha = 1 - alpha;
				GUI.color = new Color(1, 1, 1, alpha);
				rmUi.BlitText(x, y, 0.5f, rec.m_line, 1f, 1f, 0f);
				// Lines are drawn oldest first, each one 35 units further along y.
				y +=35;
			}
			// Restores the GUI color so that later GUI drawing is not faded.
			GUI.color = Color.white;
		}
	}
	
	//-----------------------------------------------------------------------------------
	public override void OnArrived()
	{
	}
	
	//-----------------------------------------------------------------------------------
	public override void OnRelease(float x, float y)
	{
		base.OnRelease(x, y);
	}
}
