/*
 * Wraps Unity's Input behind a static on/off switch and tracks a single touch or mouse drag as
 * start and end screen positions. While SetActive(false) is in force, every axis, button, key and
 * mouse query returns zero or false, so callers can freeze player input without checking a flag
 * themselves. Drag tracking is driven by calling GetTouchInput, or DidUserInput, each frame, which
 * updates the shared start, end and down state; ResetTouch collapses the drag to the current
 * pointer position.
 */
using UnityEngine;
												
public class rmInputManager
{
	/// <summary>
	/// Screen positions in pixels, shared by every caller of this static class.
	/// </summary>
	private static Vector2 m_touchStartPosition = new Vector2();
	private static Vector2 m_touchEndPosition = new Vector2();
	private static bool m_touchDown = false;
	/// <summary>
	/// Gates the query wrappers below; the touch tracking methods do not read it.
	/// </summary>
	private static bool s_active = true;

	public static void SetActive(bool val)
	{
		s_active = val;
	}

	public static float GetAxis(string n)
	{
		if(!s_active)
		{
			return 0.0f;
		}

		return Input.GetAxis(n);
	}
	
	public static float GetAxisRaw(string n)
	{
		if(!s_active)
		{
			return 0.0f;
		}

		return Input.GetAxisRaw(n);
	}
	
	public static bool GetButton(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetButton(n);
	}

	public static bool GetButtonDown(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetButtonDown(n);
	}
	
	public static bool GetButtonUp(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetButtonUp(n);
	}
	
	public static bool GetKey(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKey(n);
	}
	
	public static bool GetKeyDown(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKeyDown(n);
	}
	
	public static bool GetKeyUp(string n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKeyUp(n);
	}

	public static bool GetKey(KeyCode n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKey(n);
	}

	public static bool GetKeyDown(KeyCode n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKeyDown(n);
	}

	public static bool GetKeyUp(KeyCode n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetKeyUp(n);
	}

	/// <summary>
	/// Not gated by s_active, so it clears axes even while input is switched off.
	/// </summary>
	public static void ResetInputAxes()
	{
		Input.ResetInputAxes();
	}

	public static float MousePosX()
	{
		if(!s_active)
		{
			return 0.0f;
		}

		return Input.mousePosition.x;
	}
	
	public static float MousePosY()
	{
		if(!s_active)
		{
			return 0.0f;
		}

		return Input.mousePosition.y;
	}
	
	public static bool GetMouseButton(int n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetMouseButton(n);
	}
	
	public static bool GetMouseButtonUp(int n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetMouseButtonUp(n);
	}
	
	public static bool GetMouseButtonDown(int n)
	{
		if(!s_active)
		{
			return false;
		}

		return Input.GetMouseButtonDown(n);
	}

	public static bool DidUserInput() 
	{
		return GetTouchInput();	
	}
		
	//
	// Return the first place the player interacted with the game
	//
	public static Vector2 GetTouchStart() 
	{
		return m_touchStartPosition;	
	}
	
	public static bool GetTouchDown()
	{
		return m_touchDown;
	}
	
	/// <summary>
	/// Sets start and end to the current pointer, so end minus start reads zero until new movement,
	/// and clears the down flag.
	/// </summary>
	public static void ResetTouch()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			m_touchEndPosition = Input.GetTouch(0).position;
		else
			m_touchEndPosition = Input.mousePosition;
		
		m_touchStartPosition = m_touchEndPosition;
		m_touchDown = false;	
	}
	
	//
	// Return the last place the player interacted with the game 
	//
	public static Vector2 GetTouchEnd() 
	{
		return m_touchEndPosition;
	}
	
	/// <summary>
	/// Returns true only on frames where the drag end is updated: a touch that moved or ended, or
	/// Fire1 released or held. The Began frame, or the Fire1 press, records the start, sets
	/// m_touchDown and returns false. A stationary touch changes nothing. m_touchDown is cleared
	/// only by ResetTouch.
	/// </summary>
	public static bool GetTouchInput() 
	{
		bool didTouch = false;
		
		if ( Application.platform == RuntimePlatform.IPhonePlayer ||  Application.platform == RuntimePlatform.Android)
		{
			if (Input.touchCount > 0)
			{
				if ( Input.GetTouch(0).phase == TouchPhase.Began)
				{
					m_touchStartPosition = Input.GetTouch(0).position;
					m_touchEndPosition = m_touchStartPosition;
					m_touchDown = true;
				}
				else if ( Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					m_touchEndPosition = Input.GetTouch(0).position;
					didTouch = true;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					m_touchEndPosition = Input.GetTouch(0).position;
					didTouch = true;
					
				}
					
			}
		}
		// simulation for editor and states
		else
		{
			// cache where the player first pressed down
			if ( Input.GetButtonDown( "Fire1" ) == true )
			{
				m_touchStartPosition.x = Input.mousePosition.x;
				m_touchStartPosition.y = Input.mousePosition.y;
				m_touchEndPosition = m_touchStartPosition;
				m_touchDown = true;
			}
			else if ( Input.GetButtonUp("Fire1" ) )
			{
				m_touchEndPosition.x = Input.mousePosition.x; 
				m_touchEndPosition.y = Input.mousePosition.y;	
				didTouch = true;
			}
			else if (Input.GetButton("Fire1"))
			{
				m_touchEndPosition.x = Input.mousePosition.x;
				m_touchEndPosition.y = Input.mousePosition.y;
				didTouch = true;
						
			}
		}	
		return didTouch;
	}
}
