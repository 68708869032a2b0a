using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared story text line: queued lines show one after another, each fading out over its
/// seconds, and the object removes itself once the queue is empty.
/// </summary>
public class rmTextLine : rmText2d
{
	static public rmTextLine s_instance;

	Queue<string> m_lines = new Queue<string>();
	Queue<float> m_lineSecs = new Queue<float>();
	float m_lineTimer;

	public void AddLine(string str, float secs)
	{
		m_lines.Enqueue(str);
		m_lineSecs.Enqueue(secs);
	}

	public override void Update()
	{
		base.Update();

		m_lineTimer -= Time.deltaTime;
		if (m_lineTimer > 0.0f)
			return;

		if (m_lines.Count > 0)
		{
			Print(m_lines.Dequeue());
			m_charPerSecondTime = 0.0f;
			m_lineTimer = m_lineSecs.Dequeue();
			SetAlpha(1.0f);
			SetDestAlpha(0.0f, m_lineTimer);
		}
		else
		{
			s_instance = null;
			Destroy(gameObject);
		}
	}
}
