using UnityEngine;

public class rmTestRotateY : MonoBehaviour
{
	public float m_speed = 1.0f;

	// Use this for initialization
	public void Awake()
	{

	}

	// Update is called once per frame
	public void Update()
	{
		transform.Rotate(0, Time.deltaTime * m_speed, 0);
	}
}
