/*
 * A MonoBehaviour exposing a SetManager method whose body is empty.
 */
using UnityEngine;





public class rmIxlaTecGameBase : MonoBehaviour 
{
	public void SetManager()
	{
	}
}
