/*
 * Moves a UI position up and down with vertical swipes that keep their momentum. Each Update turns
 * a long enough drag into a velocity, moves currPos.y by it, bounces softly off the min and max
 * bounds and lets friction slow the motion to a stop.
 */
using UnityEngine;

public class rmUIObjectMoverSwipe : rmUiObjectMover
{
	private float m_minYpos = 0;
	private float m_maxYpos = 1;
	private float m_velocity = 0;
	
	// numbers to config how the swiping works
	private float m_inputToVelocityRatio = 50.0f;
	private float m_maxVel= 1700.2f;
	
	//--------------------------------------------------
	//	
	//--------------------------------------------------
	public rmUIObjectMoverSwipe(float maxVelocity, float miny, float maxy)
		: base(new Vector2(0.0f, 0.0f))
	{			
		m_maxVel = 10000.0f;
		SetMinMax (miny, maxy);
		m_inputToVelocityRatio = 35.0f;
	}
	
	//--------------------------------------------------
	//	
	//--------------------------------------------------
	public void SetMinMax(float mn, float mx)
	{
		m_minYpos = mn;
		m_maxYpos = mx;	
	}

	//--------------------------------------------------
	//	
	//--------------------------------------------------
	public override void Disable(bool val)
	{
		base.Disable(val);
		
		m_velocity = 0;	
		rmInputManager.ResetTouch();
	}
	
	//--------------------------------------------------
	//	
	//--------------------------------------------------
	public override bool Update(float dt, ref Vector2 currPos)
	{
		if (IsDisabled())
		{
			m_velocity = 0;	
			return false;
		}

		//handle swipe input
		if (rmInputManager.GetTouchInput())
		{
			Vector2 start = rmUi.ScreenToGame(rmInputManager.GetTouchStart());
			Vector2 end = rmUi.ScreenToGame(rmInputManager.GetTouchEnd());
			Vector2 v = end - start;
			// Horizontal movement is dropped, so only the vertical length of the drag counts.
			v.x = 0;			
			float d = v.magnitude;
			
			// the drag distance needs to be greater than 4.1f to 'grab' the touch
			// fixed distance depending basically on device pixel density and input sensitivity. 
			if (d > 4.1f)
			{				
				if (end.y < start.y)
					d *= -1;
			
				// A 10-unit drag whose end lies above its start gives 10 × 35 = 350 units per
				// second, well inside the ±10000 clamp.
				m_velocity = d * m_inputToVelocityRatio;
			
				if (m_velocity > m_maxVel)
					m_velocity = m_maxVel;
				else if (m_velocity < -m_maxVel)
					m_velocity = -m_maxVel;
				// Resetting the touch keeps the same drag from being applied again on the next
				// frame.
				rmInputManager.ResetTouch();
			}

		}
		else if (rmInputManager.GetTouchDown())
		{
			// A new touch stops any running momentum, so the user can catch the moving content.
			rmInputManager.ResetTouch();
			m_velocity = 0;
		}
		
		if (m_velocity != 0)
		{
			currPos.y += m_velocity*Time.deltaTime;
			
			if (currPos.y < m_minYpos)
			{
				currPos.y = m_minYpos;
				// Hitting a bound reverses the motion at 6% of its speed, giving a small bounce
				// back inside the range.
				m_velocity *= -0.06f;
			}
			else if (currPos.y > m_maxYpos)
			{
				currPos.y = m_maxYpos;
				m_velocity *= -0.06f;
			}
		
			// Friction removes 1.2 × dt of the speed each frame, about 2% per frame at 60 fps;
			// below 0.01 the speed snaps to zero.
			m_velocity += -m_velocity*1.2f*Time.deltaTime;
			if (Mathf.Abs(m_velocity)<0.01f)
				m_velocity = 0;
		}
				
		return false;
	}
}
