/*
 * Slam-in text: hidden for its wait time, it then appears with a thump and glyph-shaped dust,
 * slides from start to end and calls the done callback, but afterwards only stops updating rather
 * than being destroyed, so it keeps drawing at its end position. OnGUI draws a gray copy first,
 * offset 2 in y, with the white copy over it. ExplodeText lays the text out glyph by glyph and
 * spawns one rmPixelThumpDust at each glyph's position.
 */
using UnityEngine;
using System.Text;

public class rmSlamText : rmSlideyText
{
	private bool	m_dead;

	public override void Update() 
	{
		if ( m_dead )
		{
			return;
		}

		if ( m_waitTime > 0 )
		{
			m_waitTime -= Time.deltaTime;
			// The reveal effects fire only when a positive wait runs out, so with a zero wait they
			// never play; the slide begins on the next frame.
			if ( m_waitTime <= 0 && m_text.Length > 0 )
			{
				m_renderMe = true;

				// Thump sound
				rmIxlaTecGame.Get().PlaySfx(rmIxlaTecGame.Get().m_soundThump);

				// Do particles
				ExplodeText(1,1,0,1);
			}
			return;
		}
		
		m_timer += Time.deltaTime;
		
		float f = m_timer/m_time;
		
		transform.position = Vector3.Lerp( m_startPos, m_endPos, f);
		
		if ( f >= 1)
		{
			if ( null != m_doneCallback )
			{
				m_doneCallback();
			}
			
			m_dead = true;
		}
		
		// The sound plays once, on the first frame past 30% of the slide; with m_time 0.5 that is
		// after 0.15 s.
		if ( f > 0.3 && null != m_sound )
		{
			rmIxlaTecGame.Get().PlaySfx(m_sound);
			m_sound = null;
		}
	}

	public override void OnGUI()
	{
		if ( !m_renderMe )
		{
			return;
		}

		m_display.SetColor(Color.gray);
		m_display.BlitText(transform.position.x,transform.position.y+2, m_text, m_font, 1.0f, 1.0f, 0, 1);
		m_display.SetColor(Color.white);
		m_display.BlitText(transform.position.x, transform.position.y, m_text, m_font, 1.0f, 1.0f, 0, 1);
	}



	public void ExplodeText( 
		float xspace = 1
		, float yspace = 1
		, float fixedWidth = 0
		, float alpha = 1 
		)
	{
		float 						startX 		= transform.position.x;
		float 						y 			= transform.position.y;
		float 						x 			= startX;
		float 						lineHeight 	= 0;
		byte [] 					bytes 		= Encoding.ASCII.GetBytes(m_text);
		int 						sz 			= bytes.Length;
		rmSpriteAnim 				font 		= m_font;
		rmPixelThumpDust			seg;
		
		if ( null == font )
		{
			return;
		}
		
		if ( null == m_display )
		{
			return;
		}
		
		for ( int i = 0; i < sz; ++i )
		{
			byte c = bytes[i];
			
			// Glyph frames start at ASCII 33, so '!' is frame 0 and 'A' (65) is frame 32.
			int f = c - 33;
			
			// Space
			if ( c == 32 )
			{
				if ( fixedWidth != 0 )
				{
					x += fixedWidth + xspace;
				}
				else
				{
					// Use the width of a fixed font frame for the spaces
					x += font.GetFrame(73).m_width + xspace; 
				}
			}
			// Line break
			else if ( c == 10 || c == 13 )
			{
				x = startX;
				// Lines advance by the tallest glyph on the line plus yspace; "\r\n" counts as two
				// breaks, the second adding only yspace.
				y += (lineHeight + yspace);
				lineHeight = 0;
			}
			else
			{
				rmSpriteAnimFrame frame = font.GetFrame((uint) f);
				
				if ( null != frame )
				{
					float frameWidth = frame.m_width;
					float xpos = x + frame.m_xoffset;
					float ypos = y + frame.m_yoffset;
					if ( fixedWidth != 0 )
					{
						frameWidth = fixedWidth;
					}
					
					seg = rmObj.New<rmPixelThumpDust>();
					
					if ( null != seg )
					{
						seg.Init(
							xpos
							,ypos
							,frame.m_width
							,frame.m_height
							,frame.m_rawPixelData
							,rmIxlaTecGame.Get().m_ledMainBoard
							,true
							,Color.white
							,rmPixelThumpDust.Dir_Down
							);
					}
					
					x += frameWidth + xspace;
					
					if ( frame.m_height > lineHeight )
					{
						lineHeight = frame.m_height;
					}
				}
			}
		}		
	}


}
