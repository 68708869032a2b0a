using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A story text renderer that neither updates nor draws while a cut scene is on.
/// </summary>
public class rmStoryTextRect2d : rmTextRect2d
{
	public override void Update()
	{
		if (rmStoryPanel.m_cutSceneOn == true)
			return;
		base.Update();
	}

	public override void OnGUI()
	{
		if (rmStoryPanel.m_cutSceneOn == true)
			return;
		base.OnGUI();
	}
}

/// <summary>
/// Draws bitmap-font text wrapped inside a rect, shown char by char over time, and can continue
/// from where the last block stopped.
/// </summary>
public class rmTextRect2d : rmText2d
{
	Rect						m_rect;
	int							m_startChar;
	int							m_lastBlittedChar=-1;
	bool						m_endOfBlock;

	public override void Awake(){
		base.Awake();
	}

	// ---------------------------
	// START
	// Start is called before the first frame update only if the script instance is enabled
	public override void Start(){
		base.Start();
	}

	// ---------------------------
	// UPDATE RM
	public override void Update(){
		base.Update();
	}

	public bool WasTrimmed()
	{
		// True when drawing stopped before the last char, as the timer is still running or the
		// rect filled.
		if (m_lastBlittedChar != m_strChars.Length - 1)
			return true;
		return false;
	}

	public bool AtEndOfBlock()
	{
		return m_endOfBlock;
	}

	public void SetRect(Rect rect)
	{
		m_rect = rect;
		transform.position = new Vector3(rect.x, rect.y, transform.position.z);
	}

	public void Reset()
	{
		m_startChar = 0;
		m_lastBlittedChar = -1;
		m_endOfBlock = false;
	}

	public override void Print(string strText)
	{
		Reset();
		base.Print(strText);
	}

	public float GetCharTimer()
	{
		return m_charPerSecondTime;
	}

	/// <summary>
	/// Sets the timer far enough that the next draw shows every remaining char.
	/// </summary>
	public void SetTimerToEnd()
	{
		m_workTimer = m_strChars.Length * m_charPerSecondTime;
	}

	/// <summary>
	/// Starts the next block at the last drawn char, skipping white space, so the reader sees the
	/// text carry on from there.
	/// </summary>
	public void BlitFromLastWord()
	{
		if (m_lastBlittedChar != -1)
		{
			m_startChar = m_lastBlittedChar;
			byte c = m_strChars[m_startChar];
			while (c==10 || c==13 || c==9 || c==32)
			{
				++m_startChar;
				if (m_startChar >= m_strChars.Length)
				{
					m_lastBlittedChar = m_strChars.Length - 1;	// only white space was left, so the text is all shown
					break;
				}
				c = m_strChars[m_startChar];
			}
			ResetTimer();
		}
	}

	/// <summary>
	/// Returns the drawn width of the word starting at currIdx, after skipping any white space
	/// before it.
	/// </summary>
	float GetNextWordLen(int currIdx)
	{
		byte c = m_strChars[currIdx];
		float width = 0.0f;
		while (c == 32 || c==10 || c==13 || c==9)
		{
			// EOF
			if (++currIdx == m_strChars.Length)
				return width;
			c = m_strChars[currIdx];
		}
		while (currIdx<m_strChars.Length)
		{
			c = m_strChars[currIdx++];
			if (c == 32)
				return width;
			else if (c == 9)
				return width;
			else if (c == 10 || c==13)
				return width;
			int index = c - 33;		// same reason I start at 33
			rmSpriteAnimFrame anim_frame = GetAnimFrame( (uint) index);
			if (anim_frame != null)
			{
				width += anim_frame.m_width + m_xspace;
			}
		}
		// Unscaled, as x and wrapx are in BlitText; trailing white space gives a zero width.
		return width;
	}

	public override void BlitText()
	{
		if (m_strChars == null)
			return;

		const float LINE_SPACE = 0.0f;
		float x = transform.position.x / m_scale;
		float y = transform.position.y / m_scale;
		float wrag_x = x;
		float max_scan = 0.0f;

		// Chars already shown in earlier blocks are not counted.
		int max_chars = m_strChars.Length - m_startChar;
		int scanto_chars = m_strChars.Length;
		float wrapx = x + m_rect.width * (1.0f / m_scale);
		float wrapy = y + m_rect.height * (1.0f / m_scale);
		float last_wrapy = y;
		float last_wrapx = x;

		if (m_charPerSecondTime != 0.0)
		{
			// Number of chars due so far: with 0.05 s per char and 1 s passed, 20 chars are drawn.
			scanto_chars = (int) (m_workTimer / m_charPerSecondTime );
		}

		// this is so printing from scrollback and such
		// makes sense. can't go past the original text.
		if (scanto_chars > max_chars)
		{
			scanto_chars = max_chars;
			// Once all chars are due the per-char timing is turned off, so later draws show all
			// the text at once.
			m_charPerSecondTime = 0.0f;
		}

		m_endOfBlock = false;

		// current index for the
		for (int i = m_startChar; i < m_startChar + scanto_chars; i++)
		{
			byte c = m_strChars[i];
			int index = c - 33;	// it thinks that ascii 33 is the first char
			 m_lastBlittedChar = i;
	
			if (c == 32)
			{
				// here we need to peak a head and see if
				// the next word will stay on the line,
				// and advance the screen pos if it does

				// if it breaks the line, then advance to
				// the next line
				if (x + GetNextWordLen(i) > wrapx)
				{
					last_wrapx = x;
					last_wrapy = y;
					x = wrag_x;
					y += max_scan + LINE_SPACE;
					max_scan = 0.0f;

					// The rect is full; the block ends so the reader can page on.
					if (y >= wrapy)
					{
						m_endOfBlock = true;
						break;
					}
				}
				else
					x += GetAnimFrame(73).m_width;	// inc by width of a space char.
			}
			else if  (c == 10 || c==13)
			{
				last_wrapx = x;
				last_wrapy = y;
				x = wrag_x;
				y += max_scan + LINE_SPACE;
				if (y >= wrapy)
				{
					m_endOfBlock = true;
					break;
				}

			}
			else if (c == 9) // tab
			{
				last_wrapx = x;
				last_wrapy = y;
				x = wrag_x;
				y += max_scan + LINE_SPACE;
				max_scan = 0.0f;

				// A tab always ends the block here, like a page break.
				m_endOfBlock = true;
				break;	// leave the loop
			}
			else
			{
				rmSpriteAnimFrame anim_frame = GetAnimFrame( (uint) index);
				if (anim_frame != null)
				{
					float width = anim_frame.m_width;
					float height = anim_frame.m_height;
					float posx = x + anim_frame.m_xoffset;
					float posy = y + anim_frame.m_yoffset;

					// inc pos based on char size
					GUI.DrawTextureWithTexCoords( new Rect(posx, posy, width, height), GetTexture(), anim_frame.m_unityRect, true);
					x += width;                  // was getting garbage in android ... 3 pixels offset

					// compute max line height
					// from the height of each charcter
					// we  are printing. we can have
					// different height chars in the same line.
					// so we want to base the next line pos
					// from the max of them all
					//  it does not take into account the 'tail'
					//  of character.
					float h = anim_frame.m_height;
					if (h > max_scan)
					{
						max_scan = h;
					}
				}
			}
		}
		// A row of five dots after the last full line shows that more text follows.
		if (m_endOfBlock)
		{
			char c = '.';
			int index = c - 33;

			rmSpriteAnimFrame anim_frame = GetAnimFrame((uint)index);
			if (anim_frame != null)
			{
				float width = anim_frame.m_width;
				float height = anim_frame.m_height;
				float posx = last_wrapx + anim_frame.m_xoffset;
				float posy = last_wrapy + anim_frame.m_yoffset;
				
				for (int i = 0; i < 5; i++)
				{
					// inc pos based on char size
					GUI.DrawTextureWithTexCoords(new Rect(posx, posy, width, height), GetTexture(), anim_frame.m_unityRect, true);
					posx += width + 5.0f;
				}
			}
		}

	}	// end of BlitText ()

}

/// <summary>
/// The dialogue panel: shows queued story lines one at a time, pauses the game while lines are
/// shown, and pages on with the Jump button.
/// </summary>
public class rmStoryPanel : rmSprite2d
{
	/// <summary>
	/// Static and shared by every panel and story text renderer, so all of them hide during a cut
	/// scene.
	/// </summary>
	static public bool		m_cutSceneOn;
	public const float FONT_SCALE = 0.7f;

	Queue<rmStoryLine>	m_lines;
	Vector3				m_speakerIconPos = Vector3.zero;
	Vector3				m_spacebarPos = Vector3.zero;
	Rect				m_margin;
	rmStoryTextRect2d	m_textRenderer;
	rmStoryLine			m_currLine;
	/// <summary>
	/// Set only when this panel sent the Pause, so it never sends an UnPause for a pause it did not
	/// start.
	/// </summary>
	bool				m_didIpauseAnyThing;

	Texture2D			m_speakerIcon;
	Texture2D			m_spaceBar;
	float				m_waitTimer;

	// ---------------------------
	// AWAKE
	// This function is called when the script instance is being loaded.
	public override void Awake()
	{
		base.Awake();
		m_margin = new Rect(0,0,0,0);
		m_lines = new Queue<rmStoryLine>();
		SetListenGroup(rmEventGroup.Misc);
		ClearMyFlags(ENABLE_FLAG | VISIBLE_FLAG);
	} 

	// ---------------------------
	// START
	// Start is called before the first frame update only if the script instance is enabled
	public override void Start()
	{
		base.Start();

		// The renderer is created here and not in Awake, so ClearMyFlags in Awake touches only the
		// panel.
		m_textRenderer = rmObj.New<rmStoryTextRect2d>();		// force it to be story just to be sue
		m_textRenderer.SetParent(this);
		m_textRenderer.LoadAnim("PeledaFont", false);
		m_textRenderer.SetScale(FONT_SCALE);
		LoadAnim("Panel", false);
		SetListenGroup(rmEventGroup.Quest);
		SetHandle(rmSpriteAnim.Handle.TopMiddle);
		SetPosition(new Vector2(rmUi.GetScreenWidth()/2, 60));
		// Margins are left, top, right, bottom in pixels inside the panel image; SetMargin also
		// places the text.
		SetMargin(70,30,340,70);
		ClearMyFlags(ENABLE_FLAG | VISIBLE_FLAG);

		m_spaceBar = rmResourceManager.Get().LoadTexture("spacebartocontinue");
		m_spacebarPos = transform.position;
		m_spacebarPos.y += 256;
		m_spacebarPos.x -= 16;

	} 

	void ClearMyFlags(int flag)
	{
		if (null != m_textRenderer)
			m_textRenderer.ClearFlag(flag);
		ClearFlag(flag);
	}

	void SetMyFlags(int flag)
	{
		if (null != m_textRenderer)
			m_textRenderer.SetFlag(flag);
		SetFlag(flag);
	}

	void PauseAll(bool val)
	{
		if (val)
		{
			rmSingleton<rmEventManager>.Get().CreateEvent(new rmEvent(rmEventId.Pause));
			m_didIpauseAnyThing = true;
		}
		else
		{
			if (m_didIpauseAnyThing)
			{
				rmSingleton<rmEventManager>.Get().CreateEvent(new rmEvent(rmEventId.UnPause));
				m_didIpauseAnyThing = false;
			}
		}
	}

	public void SetPosition(Vector2 pos)
	{
		// bg position
		transform.position = new Vector3(pos.x, pos.y, 10);

		// text position
		float offsetx = 0.0f;
		float offsety = 0.0f;
		rmSpriteAnimFrame animframe = GetAnimFrame(0);
		if (animframe != null)
		{
			offsetx = animframe.m_xoffset;
			offsety = animframe.m_yoffset;

			pos.x += offsetx;
			pos.y += offsety;
		}

		if (null != m_textRenderer)
		{
			m_textRenderer.transform.position = new Vector3( pos.x + m_margin.x, pos.y + m_margin.y, 5);

			// The text rect is relative to the panel, as the renderer is its child.
			Rect rect = new Rect(m_margin.x + offsetx, m_margin.y + offsety, m_margin.width, m_margin.height);

			// rect needs to be relative because it
			// does not know where the background is.

			m_textRenderer.SetRect(rect);
		}

		// compute speaker icon pos
		if (m_speakerIcon != null)
		{
			m_speakerIconPos = new Vector3(pos.x +  750, pos.y, 9);
		}
	}

	public void SetMargin(float left, float top, float right, float bottom)
	{
		float width =100;
		float height=100; 
		rmSpriteAnimFrame animframe = GetAnimFrame(0);
		if (animframe != null)
		{
			width = animframe.m_width * m_scale;
			height = animframe.m_height * m_scale;
		}

		// Without a frame the panel counts as 100 by 100, so the margins 70, 30, 340, 70 would
		// give a rect of negative width.
		m_margin = new Rect(transform.position.x + left, transform.position.y+top, width-left-right, height-top-bottom);

		// hack but brute force it - m_textRenderer is a child of bg so transform pos is relative
		SetPosition(new Vector2(transform.position.x, transform.position.y) );
	}

	public void AddLine(string str, rmStoryManager.CharacterId character = rmStoryManager.CharacterId.None )
	{
		str = rmSingleton<rmStoryManager>.Get().ParseStoryLine(str);
		m_lines.Enqueue(new rmStoryLine(str , character, 0.5f));
		SetMyFlags(ENABLE_FLAG);
		m_waitTimer = 0.0f;
	}

	void LoadIcon( rmStoryManager.CharacterId c )
	{
		if ( c!= rmStoryManager.CharacterId.None )
		{
			string speakerTex = rmSingleton<rmStoryManager>.Get().GetSpeakerTextureName(c);
			speakerTex = "Conv/CONV" + speakerTex;
			if (speakerTex != null)
			{
				m_speakerIcon = rmResourceManager.Get().LoadTexture(speakerTex);
				if (null != m_speakerIcon)
				{
					SetPosition(new Vector2(transform.position.x, transform.position.y));
				}
			}
		}
		else
			m_speakerIcon = null;	// no speaker, no icon
	}

	// ---------------------------
	// UPDATE
	public override void Update()
	{
		// While disabled the start delay stays at one second, so a line added later waits before
		// it shows.
		if (TestFlag(ENABLE_FLAG) == false)
			m_waitTimer = 1.0f;

		if (m_cutSceneOn)
		{
			// During a cut scene the text is hidden and the delay is held at half a second, so
			// lines resume only after it ends.
			m_textRenderer.ClearFlag(VISIBLE_FLAG);	// hide text when doing cut scene
			m_waitTimer = 0.5f;
		}
		else if (TestFlag(VISIBLE_FLAG))
			m_textRenderer.SetFlag(VISIBLE_FLAG);	// the text shows again with the panel once the cut scene ends

		// don't start till i say so
		if (m_waitTimer > 0.0f)
		{
			m_waitTimer -= Time.deltaTime;
			if (m_waitTimer > 0.0f)
				return;
		}

		base.Update();

		if (m_currLine != null)
		{
			// The 0.2 s test stops the same key press that showed a line from also skipping it.
			if (Input.GetButtonUp("Jump") && m_textRenderer.GetWorkTimer() > 0.2f)
			{
				if (m_textRenderer.WasTrimmed())
				{
					// we are at the end of the block
					// so we reset back to start and print it
					
					// if the wrap was trimmed, then we need to finish off the current block

						if (m_textRenderer.AtEndOfBlock())
							m_textRenderer.BlitFromLastWord();
						else
							m_textRenderer.SetTimerToEnd();

				}
				else
				{
					// go to next line
					m_currLine.OnWasRead();
					m_currLine = null;

    				// After the last line the panel stays up for 0.8 s before it closes.
    				if (m_lines.Count==0)
	    				m_waitTimer = 0.8f;	// show for a while before disappearing
				}
			}
		}

		else
		{
			// if we stopped, then grab the next line in the queue if its there

			if (m_lines.Count > 0)
			{
				// The game is paused when a line starts after none was showing.
				if (m_currLine == null)
					PauseAll(true);
				m_currLine = m_lines.Dequeue();
				m_textRenderer.Print(m_currLine.GetString());
				m_textRenderer.ResetTimer();
				SetMyFlags(VISIBLE_FLAG);

				LoadIcon(m_currLine.GetCharacter());
			}
			else
			{
				PauseAll(false);

				ClearMyFlags(ENABLE_FLAG | VISIBLE_FLAG);
				// The renderer is given a single space so no old text stays behind for the next
				// show.
				m_textRenderer.Print(" ");
			}
		}
	}  // end of UPDATE

	// ---------------------------
	// ON GUI Unity
	// Render and handle GUI events related to drawing.
	public override void OnGUI(){

		if (TestFlag(VISIBLE_FLAG) == false)
			return;

		if (m_cutSceneOn)
			return;

		base.OnGUI();

		if (null != m_speakerIcon)
		{
			rmUi.DrawImage(m_speakerIconPos.x, m_speakerIconPos.y, m_speakerIcon);
		}

		if (null != m_spaceBar)
		{
			rmUi.DrawImage(m_spacebarPos.x, m_spacebarPos.y, m_spaceBar, true);
		}
	}

	// ---------------------------
	// PROCESS EVENT RM
	public override void ProcessEvent(rmEvent theEvent){

		base.ProcessEvent(theEvent);

		if (theEvent.GetId() == rmEventId.QuestStory)
		{
			rmEventQuestStory theStoryEvent = (rmEventQuestStory) theEvent;

			// dont print 'pop up' text in story
			if (theStoryEvent.GetSpeakerId() !=  rmStoryManager.CharacterId.TextPopUp)
			{
				AddLine( theStoryEvent.GetText(), theStoryEvent.GetSpeakerId() );
			}
		}
		else if (theEvent.GetId() == rmEventId.QuestStoryClear)
		{
			m_lines.Clear();
			// The pause this panel started stays on until the queue runs empty in Update.
			m_currLine = null;
		}
		else if (theEvent.GetId() == rmEventId.CutSceneStarted)
		{
			if (m_currLine != null)		// only pause if we havent paused by now ourselves
				return;
		}
		else if (theEvent.GetId() == rmEventId.CutSceneEnded)
		{
			// A cut scene may have unpaused the game; while a line is still showing the game is
			// paused again.
			if (m_currLine != null)
				PauseAll(true);
		}
	}
}
