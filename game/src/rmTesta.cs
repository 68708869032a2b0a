/*
 * Waits until the LED display has created its texture, then shows it on this object's renderer; if
 * the display isn't in texture mode, this object destroys itself instead.
 */
using System.Collections;
using UnityEngine;

public class rmTesta : MonoBehaviour 
{
	public rmUiLedDisplay m_display;

	// use this for initialization
	public IEnumerator Start()
	{
       	if(!m_display.m_useTexture)
		{
			Destroy(gameObject);
			yield break;
		}
		else
        	while (m_display.GetTexture() == null)
			yield return new WaitForEndOfFrame();

		GetComponent<Renderer>().material.mainTexture = m_display.GetTexture();
	}
}
