using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class rmText3d : rmObj
{
	public string m_fontName;
	public string m_text;
	public float m_arc = 360.0f;
	
	public float m_radius = 0;
	private List<rmSprite3d> m_charList;
	
	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------	
	public override void Awake()
	{
		base.Awake();
	}
	
	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	public override void Start()
	{
		base.Start();
		
		SetText(m_text);
	}
	
	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	private void ClearSprites()
	{
		if (null != m_charList)
		{
			foreach (rmSprite3d s in m_charList)
			{
				Destroy(s.gameObject);
			}
			
			m_charList.Clear();
			m_charList = null;
		}
	}
	
	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	public void SetText(string text)
	{
		m_text = text;
		
		if (null != m_text)
		{
			// Sprites are reused only when the length matches; any other length rebuilds them all.
			if ( (null != m_charList) && (m_charList.Count != m_text.Length))
			{
				ClearSprites();
			}
			
			if (null == m_charList)
			{
				// After a rebuild, SetSpriteFramesFromText runs again on the same sprites, which
				// also refreshes scale and visibility.
				m_charList = new List<rmSprite3d>(m_text.Length);	
				CreateSpritesFromText(m_text);
			}
			
			SetSpriteFramesFromText(m_text);
			
			// Burst turns each sprite back to its created facing before rotating it, so calling
			// SetText again with a radius does not stack rotation onto reused sprites.
			if (m_radius > 0)
				Burst(m_radius, m_arc, true);			
		}
		else
		{
			ClearSprites();
		}
	}	

	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	private void Burst(float radius, float spanInDegrees, bool burstVertical)
	{		
		int count = m_charList.Count;
		
		// A full circle splits into count steps, so the last glyph does not land on the first; an
		// arc spreads two or more characters from 0 to the full span, and one sits at its start.
		float stepDegrees = spanInDegrees/((360.0 != spanInDegrees) ? Mathf.Max(count-1, 1) : count);
		for (int i=0;i<count;++i)
		{
			float d = stepDegrees*i;
			
			// A full circle starts at 0; a partial arc is centred, so a 90 degree span runs from
			// -135 to -45.
			if (360.0 != spanInDegrees)
			{
				d -= (spanInDegrees/2.0f + 90.0f);
			}
		
			//caculate the directional vector for rotating the radius from the center
			Vector3 v;
			
			//for burst style layout: rotate around the forward axis.
			if (burstVertical)
				v = Quaternion.AngleAxis(-d, Vector3.forward) * transform.right;
			else
				v = Quaternion.AngleAxis(-d, Vector3.up) * transform.forward;
			
			rmSprite3d spr = m_charList[i];
			if (null != spr)
			{
				spr.transform.position = transform.position;
				spr.transform.position += v.normalized*radius;
				// Back to the facing it was created with, so the turn below replaces any earlier one.
				spr.transform.rotation = Quaternion.Euler(0, 180, 0);
				
				if (burstVertical)
				{
					// Each glyph is turned by d+90 so it faces outward along its spoke.
					spr.transform.Rotate( new Vector3(0, 0, d+90) );
				}
				else
				{
					spr.transform.Rotate( new Vector3(0, d, 0) );
				}
			}
		}
		
	}
	
	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	private void SetSpriteFramesFromText(string text)
	{
		// Non-ASCII characters become '?' here, so every character maps to one sprite, in line
		// with m_charList.
		byte[] tempBuff = System.Text.Encoding.ASCII.GetBytes(text);
		int cnt = 0;
		
		//set the actual text, and adjust child transforms for new scales and positions.
		if (null != tempBuff)
		{	
			float currX = 0;
			foreach (byte b in tempBuff)
			{
				//material might be null if we still don't have our item list back
				rmSprite3d spr = m_charList[cnt++];

				if (null != spr)
				{
					// The font frames start at '!' (33), so 'A' (65) maps to frame 32; a space
					// gives -1, which wraps when cast to uint, and the sprite is then hidden.
					int offset = b - 33;//the default selected frame for this object is '!', so adjust our char by that much
		
					//set the frame from the byte index
					spr.SetCurrentAnimFrame((uint) offset);
					
					//adjust our character position according to the size of the sprite
					rmSpriteAnimFrame frame = spr.GetCurrentAnimFrame();
					if (null != frame)
					{
						float scaleX = frame.m_width;
						float scaleY = frame.m_height;
						spr.transform.localScale = new Vector3(scaleX, scaleY, 1);
                        // currX is built up but never used here; positions are set only when the
                        // sprites are created.
                        currX += scaleX*2.1f;
					}
					
					if (32 == b)
					{
						spr.enabled = false;
					}
					else
					{
						spr.enabled = true;   	       					
					}
				}
			}
		}
	}

	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	private void CreateSpritesFromText(string text)
	{
		byte[] tempBuff = System.Text.Encoding.ASCII.GetBytes(text);

		//set the actual text, and adjust child transforms for new scales and positions.
		if (null != tempBuff)
		{	
			float currX = 0;
			foreach (byte b in tempBuff)
			{
				rmSprite3d spr = rmObj.New<rmSprite3d>();
				if (null != spr)
				{
					int offset = b - 33;//the default selected frame for this object is '!', so adjust our char by that much
		
					// The glyph is parented first so localPosition is relative to the text, and it
					// is turned 180 degrees on y to face the camera.
					spr.transform.parent = transform;
					spr.transform.Rotate(new Vector3(0, 180, 0));
					spr.transform.localPosition = new Vector3(currX, 0, 0);
					spr.m_animName = m_fontName;
					spr.m_frameRate = 0;
					spr.m_startFrame = offset;
					
					spr.Init();
					
					m_charList.Add(spr);

					//adjust our character position according to the size of the sprite
					rmSpriteAnimFrame frame = spr.GetCurrentAnimFrame();
					if (null != frame)
					{
						float scaleX = frame.m_width;
						float scaleY = frame.m_height;
						spr.transform.localScale = new Vector3(scaleX, scaleY, 1);
                        // Each glyph is placed 2.1 times its frame width after the one before it;
                        // a width of 1 gives steps of 2.1.
                        currX += scaleX*2.1f;
					}					
				}
			}
		}
	}

	//--------------------------------------------------------------
	//	
	//--------------------------------------------------------------
	public void Update()
	{

	}
}
