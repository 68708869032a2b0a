/*
 * A label that opens its URL in the default browser on release, ignoring null or empty URLs.
 */
using System;
using UnityEngine;

public class rmUiLink : rmUiLabel
{
	string m_url;

	public rmUiLink( string strName, string url, int width, int height, bool isBold = false )
		:
		base( strName, width, height, isBold )
	{
		m_url	= url;
	}
	
	public override void OnRelease( float x, float y )
	{
		if (!String.IsNullOrEmpty( m_url ))
		{
			Application.OpenURL( m_url );
		}
	}

}
