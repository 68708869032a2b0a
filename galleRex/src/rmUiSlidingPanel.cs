/*
 * UI surface that slides along one axis between a home position and an extent position. The extent
 * is offset from home by m_maxExtent along x or y, so a negative value slides toward smaller
 * coordinates. Each move hands a lerp mover a duration equal to the distance divided by a
 * pixels-per-second speed. A release toggles between the two positions. SetHomePosition should be
 * called before MoveToExtent or SlideMe, since both measure from m_homePosition.
 */
using UnityEngine;


public class rmUiSlidingPanel : rmUiSurface
{
	public enum					SlideDirection
	{
		Vertical,
		Horizontal
	}

	public delegate void		OnArrivedDelegate(rmUiSlidingPanel panel);

	float						m_maxExtent;
	float						m_speed;
	Vector2						m_homePosition;
	Vector2						m_destPosition;
	SlideDirection				m_slideDirection = SlideDirection.Horizontal;
	OnArrivedDelegate			m_arrivedCallback;

	//-----------------------------------------------------------------------------------
	public rmUiSlidingPanel(int width, int height, Color color, float maxExtent, SlideDirection dir) : base(width, height)
	{
		m_maxExtent = maxExtent;
		m_slideDirection = dir;
		// The speed is computed from the extent passed here. For example, extent 100 gives 100 /
		// 0.5 = 200 px/s. A later SetMaxExtent does not change the speed.
		SetSlideToDestinationTime(0.5f);

		// A 2x2 image in the given color, then sized to the panel's width and height.
		CreateImage(2, 2, color);
		SetWidth(width);
		SetHeight(height);
	}

	//-----------------------------------------------------------------------------------
	public void SetMaxExtent(float extent)
	{
		m_maxExtent = extent;
	}

	//-----------------------------------------------------------------------------------
	public override void	OnArrived()
	{
		if (m_arrivedCallback != null)
		{
			m_arrivedCallback(this);
		}
	}
	
	//-----------------------------------------------------------------------------------
	public void	SetArrivedDelegate(OnArrivedDelegate cb)
	{
		m_arrivedCallback = cb;
	}

//-----------------------------------------------------------------------------------
	public void SetSlideToDestinationTime(float seconds)
	{
		// Speed is chosen so that a full home-to-extent slide takes the given number of seconds.
		SetSlideSpeed(Mathf.Abs(m_maxExtent) / seconds);
	}
	
	//-----------------------------------------------------------------------------------
	protected void SetSlideSpeed(float pixelsPerSecond)
	{
		m_speed = pixelsPerSecond;
	}

	//-----------------------------------------------------------------------------------
	public void SetHomePosition(Vector2 homePos, bool setPos = true)
	{
		m_homePosition = homePos;
		// With setPos false, only home is recorded, and the panel's position and destination stay
		// as they are.
		if (setPos == true)
		{
			m_destPosition = homePos;
			SetPosition(homePos.x, homePos.y);
		}
	}

	//-----------------------------------------------------------------------------------
	public void	MoveToHome()
	{
		MoveToDest(m_homePosition);
	}

	//-----------------------------------------------------------------------------------
	void MoveToDest(Vector2 dest)
	{
		m_destPosition = dest;
		Vector2 d = m_localPos - m_destPosition;
		float dist = d.magnitude;
		// Time comes from the current distance, so a partial slide is shorter. For example, 400
		// units at 1200 px/s takes 0.33 s.
		float time = dist / m_speed;
		SetMover(new rmUiObjectMoverLerp(m_destPosition, m_localPos, time));
	}

	//-----------------------------------------------------------------------------------
	public void MoveToExtent(bool instant = false)
	{
		Vector2 d = new Vector2();

		if (m_slideDirection == SlideDirection.Horizontal)
		{
			d.x = 1.0f;
		}
		else
		{
			d.y = 1.0f;
		}

		// The axis vector already has length 1, so Normalize leaves it unchanged. For example,
		// home (40, 20), vertical, extent -800 gives (40, -780).
		d.Normalize();
		d *= m_maxExtent;
		d += m_homePosition;

		if (instant == true)
		{
			// Instant mode writes m_localPos directly, starts no mover, and leaves m_destPosition
			// unchanged.
			m_localPos = d;
		}
		else
		{
			MoveToDest(d);
		}
	}

	//-----------------------------------------------------------------------------------
	public bool IsHome()
	{
		Vector2 d = m_homePosition - m_localPos;
		float dist = d.magnitude;
		// Within 0.01 units counts as home, which absorbs float error at the end of a lerp.
		if (dist < 0.01f)
		{
			return true;
		}

		return false;
	}

	//-----------------------------------------------------------------------------------
	public bool IsExtent()
	{
		Vector2 d = new Vector2();

		if (m_slideDirection == SlideDirection.Horizontal)
		{
			d.x = 1.0f;
		}
		else
		{
			d.y = 1.0f;
		}

		d.Normalize();
		d *= m_maxExtent;
		d += m_homePosition;

		// Like IsHome, this compares the local position.
		Vector2 val = m_localPos - d;
		float dist = val.magnitude;
		if (dist < 0.01f)
		{
			return true;
		}

		return false;
	}

	//-----------------------------------------------------------------------------------
	public virtual void SlideMe()
	{
		// Any position other than home, including mid-slide toward the extent, sends the panel
		// back home.
		if (IsHome() == true)
		{
			MoveToExtent();
		}
		else
		{
			MoveToHome();
		}
	}

	//-----------------------------------------------------------------------------------
	public override void OnRelease(float x, float y)
	{
		base.OnRelease(x, y);
		
		// The slide toggle runs after the base class's release handling.
		SlideMe();
	}

	//-----------------------------------------------------------------------------------
	public virtual void OnOutFocus()
	{
	}

	//-----------------------------------------------------------------------------------
	public virtual void OnInFocus()
	{
	}


	//-----------------------------------------------------------------------------------
	public virtual void OnEscape()
	{
	}
}
