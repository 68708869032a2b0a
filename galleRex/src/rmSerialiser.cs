/*
 * An empty class with only a public no-argument constructor, holding no state or behaviour.
 */
using UnityEngine;

class rmSerialiser
{
	public rmSerialiser ()
	{

	}
}
