using UnityEngine;

public class rmTestRotate : MonoBehaviour
{
	public float m_speed = 1.0f;

	// Use this for initialization
	public void Awake()
	{

	}

	// Update is called once per frame
	public void Update()
	{
		float dt = Time.deltaTime * m_speed;
        transform.Rotate(0, 0, dt);
	}
}
