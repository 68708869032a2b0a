/*
 * Base class for AI behaviours: subclasses override the empty lifecycle hooks, and IsTimeToUpdate
 * decides whether per-frame work runs this call while keeping an average frame time. Terrain
 * raycast helpers look only at the Terrain layer mask defined in rmGameManagerBase. The attack
 * counter lives in a static field, so every instance reads and changes one shared count.
 */
using UnityEngine;

public class rmAiState
{
	private bool m_isInFocus;
	private bool m_deleteMe;
	/// <summary>
	/// Static, so one count is shared by every rmAiState instance rather than kept per AI.
	/// </summary>
	protected static int s_attackCount;

	protected float m_timeAlive;
	/// <summary>
	/// Starts at 0.2, so once m_updateRate is non-zero the first update passes after 0.2 seconds of
	/// accumulated dt.
	/// </summary>
	protected float m_updateTimer = 0.2f;
	/// <summary>
	/// Zero, the default, turns throttling off so IsTimeToUpdate passes on every call.
	/// </summary>
	protected float m_updateRate;
	protected float m_lastUpdateTime;
	protected float m_deltaTime;
	protected float m_maxAiRange = 80.0f;
	protected float m_frames;

	/// <summary>
	/// Time alive and call count grow on every call, even when false is returned. Example with
	/// m_updateRate 0.5 and dt 0.15: the timer goes 0.05 then -0.1, so the second call passes and
	/// reloads 0.5, and the next pass comes four calls later.
	/// </summary>
	public virtual bool IsTimeToUpdate( float dt )
	{
		m_timeAlive += dt;
		m_frames++;
		if (0.0f != m_updateRate)
		{
			m_updateTimer -= dt;
			if (m_updateTimer <= 0.0f)
			{
				m_updateTimer = m_updateRate;
			}
			else
			{
				return false;
			}
		}
		float time = Time.time;
		float t = time - m_lastUpdateTime;
		m_deltaTime = Mathf.Lerp( m_deltaTime, t, 0.2f );
		m_lastUpdateTime = time;
		// m_deltaTime ends as the mean dt per call over the whole life, e.g. 10 calls with dt 0.02
		// give 0.2 / 10 = 0.02.
		m_deltaTime = m_timeAlive / m_frames;
		return true;
	}

	public void ResetDeltaTime()
	{
		m_lastUpdateTime = Time.time;
	}

	public virtual void Init()
	{
	}

	public virtual void Open()
	{
	}

	public virtual void Close()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Startup()
	{
	}

	public virtual void Shutdown()
	{
	}

	public void SetInFocus( bool val )
	{
		m_isInFocus = val;
	}

	public void DeleteMe()
	{
		m_deleteMe = true;
	}

	public bool IsDeleteMe()
	{
		return m_deleteMe;
	}

	public void IncAttackCount()
	{
		s_attackCount++;
	}

	public void DecAttackCount()
	{
		s_attackCount--;
	}

	public int GetAttackCount()
	{
		return s_attackCount;
	}

	/// <summary>
	/// Casts up to 1000 units straight down against terrain only and returns the hit point, or pos
	/// itself on a miss, so a caller cannot tell a miss from ground exactly at pos.
	/// </summary>
	public Vector3 FindGround( Vector3 pos )
	{
		RaycastHit hitInfo;
		LayerMask terrainMask = (int)rmGameManagerBase.rmMasks.Terrain;
		if (Physics.Raycast( pos, Vector3.down, out hitInfo, 1000, terrainMask ))
		{
			return hitInfo.point;

		}
		return pos;
	}

	/// <summary>
	/// Tries up to 8 directions around the player. Each miss turns the offset a further 45 degrees,
	/// so all 8 directions are tried once. Returns desiredPos unchanged if no terrain is found
	/// within 3 units below.
	/// </summary>
	public Vector3 FindSafePopUpPlace( Vector3 playerPos, Vector3 desiredPos )
	{
		RaycastHit hitInfo;
		LayerMask terrainMask = (int)rmGameManagerBase.rmMasks.Terrain;

		Vector3 delta = desiredPos - playerPos;
		int count = 0;
		for (count = 0; count < 8; ++count)
		{
			Vector3 newPos = delta + playerPos;
			newPos.y += 0.5f;
			// The ray starts 0.5 above the candidate, so terrain up to 0.5 above it is found as
			// well as up to 2.5 below.
			if (Physics.Raycast( newPos, Vector3.down, out hitInfo, 3, terrainMask ))
			{
				desiredPos = hitInfo.point;
				break;
			}
			else
			{
				Quaternion rot = Quaternion.AngleAxis( 45, Vector3.up );
				delta = rot * delta;
			}
		}
		return desiredPos;
	}

	/// <summary>
	/// Counts as an edge when no terrain lies anywhere below or the ground is farther than
	/// maxDepth; squared lengths avoid a square root. Example: maxDepth 2 gives 4, ground 3 below
	/// gives 9, so the result is true.
	/// </summary>
	public bool IsOverAnEdge( Vector3 currPosition, float maxDepth )
	{
		RaycastHit hit;
		bool result = false;
		LayerMask terrainMask = (int)rmGameManagerBase.rmMasks.Terrain;
		if (Physics.Raycast( currPosition, Vector3.down, out hit, Mathf.Infinity, terrainMask ))
		{
			float maxDepthSqr = (maxDepth) * (maxDepth);
			float magsqr  = (hit.point - currPosition).sqrMagnitude;
			if (magsqr > maxDepthSqr)
			{
				result = true;
			}
		}
		else
		{
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Wraps only once: inputs from -360 to 720 end within 0..360, with 360 itself kept; -30
	/// becomes 330 and 400 becomes 40, but -400 only reaches -40.
	/// </summary>
	public float ClampAngle( float angle )
	{
		if (angle < 0)
		{
			angle += 360;
		}
		if (angle > 360)
		{
			angle -= 360;
		}
		return angle;
	}
}
