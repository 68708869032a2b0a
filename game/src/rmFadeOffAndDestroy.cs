/*
 * Fades the material's alpha linearly from 1 to 0 over 0.2 seconds, then destroys the game object.
 */
using UnityEngine;

public class rmFadeOffAndDestroy : MonoBehaviour
{
	private float duration = 0.2f;
	private float t;
	private Color start;
	
	void Awake()
	{
		start = renderer.material.color;
	}
	
	void Update()
	{
		t += Time.deltaTime; 
		if(t > duration)
		{
			Destroy(gameObject);
			return;
		}
		
		if(null != renderer)
		{			
			// Halfway, at t = 0.1, alpha is 0.5.
			start.a = 1-t/duration;
			renderer.material.color = start;
		}
	}
}
