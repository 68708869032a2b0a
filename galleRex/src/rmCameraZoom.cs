using UnityEngine;

public class rmCameraZoom : MonoBehaviour
{	
	public float m_zoomInTime = 1.35f; 		//min zoom time
	public float m_zoomOutTime = 1.35f; 	//||
	public float m_currZoomTime = 1.35f;    //must be >= max(m_zoomInTime, m_zoomOutTime)
	
	private float m_currDistance = 1.0f;
	private Vector3 m_velocity = Vector3.zero;
	
	private float m_optMouseXSensitivity = -1.0f; 
	private float m_optMouseYSensitivity = -1.0f;
	private float m_optTouchXSensitivity = 1.0f; 
	private float m_optTouchYSensitivity = 1.0f;
		
	private GameObject m_followTarget = null;
	private Transform m_followTargetTrans = null;
	private float m_lookAtTimer = 0.0f;
	
	private int m_pauseControlCount = 0;
			
	private float m_cameraXArcDegrees = 70.0f; //bounds for the degrees a camera can rotate in either direction
	private float m_cameraYArcDegrees = 45.0f;
	private float m_cameraInertiaTime = 1.0f;
			
	private float m_wowRotateY = 0.0f;
	private float m_wowRotateX = 0.0f;
	
	private float m_baseYRotation = 0.0f;
	private float m_baseXRotation = 0.0f;
			
	private float AxVelx = 0f;
	private float AxVely = 0f;
			
	private Vector3 m_bookPos = Vector3.zero;
	private Quaternion m_bookRot = Quaternion.identity;		
			
	private Vector3 m_gamePos = Vector3.zero;
	private Quaternion m_gameRot = Quaternion.identity;
	
	private Vector3 m_destPos = Vector3.zero;
	private Quaternion m_destRot = Quaternion.identity;
	private Vector3 m_startPos;
	private Quaternion m_startRot;
	
	private Vector3 m_gameWorkPos;
	private Quaternion m_gameWorkRot;
		
	private float m_destTimer = 0.0f;
		

	private float xAxisRotation;
	private float yAxisRotation;
	public void SetAllowCameraControl(bool va)
	{
		if (va) m_pauseControlCount--;
		else m_pauseControlCount++;
		
		if (m_pauseControlCount<0) m_pauseControlCount = 0;
	}
	
	
	public void SetArc(float x, float y)
	{		
		m_cameraXArcDegrees = x / 2.0f;
		m_cameraYArcDegrees = y / 2.0f;
	}
	
	public void Init(float x, float y, float zoomInTime, float zoomOutTime, float inertiaTime, float targetDist, float touchXSensitivity, float touchYSensitivity, float mouseXSensitivity, float mouseYSensitivity)
	{
		SetArc(x,y);		

		m_zoomInTime  = zoomInTime;
		m_zoomOutTime = zoomOutTime;
		m_currZoomTime = 0.0f;
	
		m_destTimer = 0.0f;
		m_cameraInertiaTime = inertiaTime;
		
		m_currDistance = targetDist;
		
		m_optTouchXSensitivity = touchXSensitivity;
		m_optTouchYSensitivity = touchYSensitivity;
		m_optMouseXSensitivity = mouseXSensitivity;
		m_optMouseYSensitivity = mouseYSensitivity;				
		
		m_gameWorkPos = m_gamePos = transform.position;
		m_gameWorkRot = m_gameRot = transform.rotation;
		
		m_wowRotateY = m_baseYRotation = transform.eulerAngles.y;
		m_wowRotateX = m_baseXRotation = transform.eulerAngles.x;
	}
	
	public void Awake()
	{
	}
	
	public void Start()
	{		
	}	
	
	public void OnEnable()
	{		
		//principle camera logic: the camera always stores where it should be to be in the right position
		//              when expected input is performed while in this state.
		
		m_bookPos = transform.position;
		m_bookRot = transform.rotation;		
		
		GoToDest(m_gamePos, m_gameRot, m_zoomInTime);
	}
	
	//---------------------------------------------------------------------------------------------
	//	Sets the camera to LookAt 
	//---------------------------------------------------------------------------------------------
	public void SetFollowTarget(GameObject mob, float timer, bool snap, float snapTime, float distance)
	{
		if (null != mob)
		{
			m_currDistance = distance;
	
			m_followTarget = mob;
			m_followTargetTrans = mob.gameObject.transform;
			m_lookAtTimer = timer;		
			m_currZoomTime = snapTime;
			
			Vector3 pos = transform.position - m_followTargetTrans.position;
			pos.Normalize();
			pos *= m_currDistance;
			pos += m_followTargetTrans.position;
			GameObject go = new GameObject();
			go.transform.position = pos;
			go.transform.LookAt(m_followTargetTrans);
			if (snap)
				GoToDest(go.transform.position, go.transform.rotation, 0.0f);
			else
				GoToDest(go.transform.position, go.transform.rotation, m_currZoomTime);
			
			Destroy(go);			
		}
	}
	
	private void GoToDest(Vector3 d, Quaternion q, float timeToDest)
	{
		m_destPos = d;
		m_destRot = q;
		
		m_startPos = transform.position;
		m_startRot = transform.rotation;
		
		if (0.0f == timeToDest)
		{
			#if !UNITY_EDITOR		
				transform.position = m_destPos;
				transform.rotation = m_destRot;
			#endif
		}
			
		m_currZoomTime = timeToDest;
		
		m_destTimer = 0.0f;
		
		//reset wow camera vars
		m_wowRotateX = m_baseXRotation;
		m_wowRotateY = m_baseYRotation;
		m_gameWorkRot = m_gameRot;
	}
	
	//---------------------------------------------------------------------------------------------
	//	Has the camera finished it's current smooth move
	//---------------------------------------------------------------------------------------------
	public bool IsAtTarget()
	{
		if (!this.gameObject.activeSelf) return true;
		if (m_destTimer != m_currZoomTime) return false;
		return true;
	}
	
	private void DoMoveToDest()
	{
		m_destTimer += Time.deltaTime;
		if (m_destTimer>m_currZoomTime) m_destTimer = m_currZoomTime;
				
		float interp = Mathf.SmoothStep(0.0f, 1.0f, m_destTimer/m_currZoomTime);
		transform.rotation = Quaternion.Slerp(m_startRot, m_destRot, interp);
		transform.position = Vector3.Lerp(m_startPos, m_destPos, interp);
	}
	
	public void SetToBookPos()
	{
		GoToDest(m_bookPos, m_bookRot, m_zoomInTime);
	}
	
	public void UpdateUserInput()
	{
		bool mouseDown = false;
		
		if (0 == m_pauseControlCount)
		{
			// detect to see if they're using the mouse or a touch
			if ( Input.GetButton("Fire2") )
			{
				xAxisRotation = Input.GetAxis ("Mouse Y") * -m_optMouseYSensitivity;
				yAxisRotation = Input.GetAxis ("Mouse X") * -m_optMouseXSensitivity;
				mouseDown = true;
			}
			else if (Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				
				if (t.phase == TouchPhase.Moved)
				{
					Vector2 v = Input.GetTouch(0).deltaPosition;
					yAxisRotation += v.x * -m_optTouchXSensitivity;
					xAxisRotation += v.y * -m_optTouchYSensitivity;
				}
			}
	
			// move if inputs significant enough
			float optMoveThreshold = 0.2f;
			if ( Mathf.Abs(xAxisRotation) > optMoveThreshold )
			{
				m_wowRotateX -= xAxisRotation;																
				m_wowRotateX = Mathf.Clamp(m_wowRotateX, m_baseXRotation-m_cameraXArcDegrees, m_baseXRotation+m_cameraXArcDegrees);
			}
			
			if ( Mathf.Abs(yAxisRotation) > optMoveThreshold )
			{				
				m_wowRotateY += yAxisRotation;				
				m_wowRotateY = Mathf.Clamp(m_wowRotateY, m_baseYRotation-m_cameraYArcDegrees, m_baseYRotation+m_cameraYArcDegrees);
			}
	
			// adjust for inertia
			if (mouseDown)
			{
				xAxisRotation = 0;
				yAxisRotation = 0;
			}
			else
			{	
				xAxisRotation = Mathf.SmoothDamp ( xAxisRotation, 0, ref AxVelx, m_cameraInertiaTime );
				yAxisRotation = Mathf.SmoothDamp ( yAxisRotation, 0, ref AxVely, m_cameraInertiaTime );
			}			

			Quaternion q1 = Quaternion.Euler(0.0f, m_wowRotateY, 0.0f);
			Quaternion q2 = Quaternion.Euler(m_wowRotateX, 0.0f, 0.0f);
	        m_gameWorkRot = q1 * q2;
	        transform.rotation = m_gameWorkRot;
		}
	}

	public void LateUpdate()
	{		
		bool inputOkay = true;
		
		if (m_destTimer != m_currZoomTime)
		{
			DoMoveToDest();
			inputOkay = false;
		}
		
		//need to tick the timer on the lookAt.
		if (m_lookAtTimer > 0.0f)
		{
			m_lookAtTimer -= Time.deltaTime;
			if (m_lookAtTimer <= 0.0f)
				GoToDest(m_gameWorkPos, m_gameWorkRot, m_zoomOutTime);
			inputOkay = false;
		}
					
		if (inputOkay)
		{
			UpdateUserInput();
		}
	}	
}
