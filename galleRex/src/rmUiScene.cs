/*
 * Runs a tree of UI objects linked by child and sibling references, hanging from this scene's
 * first child. Each Update turns mouse or first-touch input, mapped to game coordinates, into
 * hover, press, drag and release calls. It then walks the tree, setting each object's world
 * position from its ancestors' summed local offsets; Render walks it the same way, and both walks
 * unlink objects marked for deletion. Help for the hovered object shows once it has stayed under
 * the pointer past HELP_MAX_TIME.
 */
using UnityEngine;

public class rmUiScene : rmUiObject
{
	private const float HELP_MAX_TIME = 0.3f;
	private rmUiObject m_currObj;
	/// <summary>
	/// This scene's running offsets, reset at the start of each update and render pass.
	/// </summary>
	private float m_currX;
	private float m_currY;	
	private rmUiObject m_mouseOverEnt;
	private float m_grabx;
	private float m_graby;
	private float m_helpTimer;
	private float m_mouseX;
	private float m_mouseY;

	
	private int m_frameCount;

 	// For mouse up/down code in update scene
	protected Vector2 m_touchStartPosition = new Vector2();	
	protected Vector2 m_touchEndPosition = new Vector2();
	private rmUiObject saveObj;
	
	public rmUiScene ()
	{
	}
	
	//=================
	public override void Update(float dt)
	{
		m_frameCount++;
		
		// A long frame counts as at most 0.1 seconds toward the help timer and the scene update.
		if (dt > 0.1f)
			dt = 0.1f;

		UpdateInput();

		// The help timer runs only while the same object stays hovered from frame to frame; any
		// change of hovered object, or having none, sets it back to zero.
		if(m_mouseOverEnt == null || m_mouseOverEnt != saveObj)
		{
			m_helpTimer = 0.0f;
		}
		else
		{
			m_helpTimer += dt;
		}
		
		saveObj = m_mouseOverEnt;

		UpdateScene(dt);
	}
	
	// === Render
	public override void Render()
	{
		RenderScene();
		
		
		if (m_helpTimer > HELP_MAX_TIME && m_mouseOverEnt != null)
		{
			m_mouseOverEnt.GetHelp();
		}
	}
	
	public void MousePressed(Vector2 e)
	{
		e = rmUi.ScreenToGame(e);
		
		if (m_mouseOverEnt != null)
		{
			m_currObj = m_mouseOverEnt;
			m_mouseOverEnt.OnSelect(e.x, e.y);
			// The grab offset keeps the pointer's place on the object: pressing at x 50 on an
			// object at local x 40 gives 10, so a drag to 70 sets x to 60.
			m_grabx = e.x - m_mouseOverEnt.m_localPos.x;
			m_graby = e.y - m_mouseOverEnt.m_localPos.y;
		}
	}
	
	// === MOUSERELEASED
	public void MouseReleased(Vector2 e)
	{
		e = rmUi.ScreenToGame(e);
		
		if (m_currObj != null)
		{
			// Hover is found again at the release point, so OnRelease fires only if the pointer is
			// still over the pressed object; otherwise that object gets OnExit.
			m_mouseOverEnt = null;
			FindMouseOverObject(GetChild(), e.x, e.y);
			
	
			if (m_mouseOverEnt == m_currObj)
			{
				m_currObj.OnRelease(e.x, e.y);
			}
			else
			{
				m_currObj.OnExit(e.x, e.y);
			}

			m_currObj = null;
		}
	}

	public void MouseMoved(Vector2 e)
	{
		e = rmUi.ScreenToGame(e);
		
		if (m_mouseX != e.x || m_mouseY != e.y)
		{
			m_mouseX = e.x;
			m_mouseY = e.y;
	
			if (GetChild() != null)
			{
				//save the last value of m_mouseOverEnt
				rmUiObject obj = m_mouseOverEnt;
				
				m_mouseOverEnt = null;
				FindMouseOverObject(GetChild(), m_mouseX, m_mouseY);
				
				if (m_mouseOverEnt != obj)
				{
					if (obj != null)
					{
						obj.OnExit(m_mouseX, m_mouseY);
					}
					if (m_mouseOverEnt != null)
					{
						m_mouseOverEnt.OnOver(m_mouseX, m_mouseY);
					}
				}
			}
		}
	}
	
	public void MouseDragged(Vector2 e)
	{
		e = rmUi.ScreenToGame(e);
		
		if (m_currObj != null)
		{
			m_helpTimer = 0.0f;
			
			if (m_currObj.IsDragX())
			{
				m_currObj.SetPosX(e.x - m_grabx);
			}
			
			if (m_currObj.IsDragY())
			{
				m_currObj.SetPosY(e.y - m_graby);
			}
		}
	}
	
	/// <summary>
	/// Searches the whole tree for the hovered object: a smaller depth wins, and on equal depth the
	/// one found first is kept. IsIgnoreTreeAll skips the object and its children but not its
	/// siblings, while IgnoreMouse skips only the object itself.
	/// </summary>
	private void FindMouseOverObject(rmUiObject obj, float x, float y)
	{
		if (obj != null) 
		{
			if (!obj.IsIgnoreTreeAll())
			{
				if (!obj.IgnoreMouse())
				{
					rmRect worldBB = obj.GetWorldBoundingBox();
					if (worldBB != null)
					{
						if (worldBB.PointInRect(x, y))
						{
							if (m_mouseOverEnt == null)
							{
							    m_mouseOverEnt = obj;
							}
							else if (obj.GetDepth() < m_mouseOverEnt.GetDepth())
							{
								m_mouseOverEnt = obj;
							}
						}
					}
				}
				// LEFT to right 
				if (obj.GetChild() != null)
				{
					FindMouseOverObject(obj.GetChild(), x, y);
				}
			}
			// RIGHT to left
			if(obj.GetSibling() != null)
				FindMouseOverObject(obj.GetSibling(), x, y);
		}
	}
	
	/// <summary>
	/// Marks the object, all its descendants and all siblings after it for deletion; the walks in
	/// UpdateObject and RenderObject unlink them later.
	/// </summary>
	public static void DeleteTree( rmUiObject obj)
	{
		if(obj != null)
		{
			obj.DeleteMe();
			
			DeleteTree(obj.GetChild());
			DeleteTree(obj.GetSibling());
		}
	}
	
	private void UpdateScene(float dt)
	{
		m_currX =  0.0f;
		m_currY =  0.0f;


		if (GetChild() != null)
		{
			UpdateObject(GetChild(),dt);
		}
	}
	
	private void UpdateObject( rmUiObject obj, float dt)
	{
		if (obj != null)
		{
			if (obj.IsDeleteMe())
			{
				// Parent and sibling are read before DetachNodeHierarchy. Children bound to the
				// parent are deleted too, and the rest move up to the deleted object's parent.
				rmUiObject parent = obj.GetParent(), sibling = obj.GetSibling();

				obj.DetachNodeHierarchy();
				
				// The next sibling is read first: SetParent unlinks the child from it.
				for (rmUiObject child = obj.GetChild(), next;
					 child != null;
					 child = next)
				{
					next = child.GetSibling();
					if (child.IsBoundToParent())
					{
						child.DeleteMe();
					}
					else
					{
						child.SetParent(parent);
					}
					

				}
				// The siblings that followed it are still updated this frame.
				UpdateObject(sibling,dt);
				return;
					
			}
			
			// An object ignoring tree updates is skipped along with its whole subtree, though its
			// siblings are still walked; IsOkToUpdate only gates the object's own Update.
			if (!obj.IsIgnoreTreeUpdate())
			{
				// update this object
				m_currX += obj.m_localPos.x;
				m_currY += obj.m_localPos.y;
				
				obj.m_worldPos.x = m_currX;
				obj.m_worldPos.y = m_currY;
				
				if (obj.IsOkToUpdate())
				{
					obj.Update(dt);
				}
				
				UpdateObject(obj.GetChild(),dt);

				m_currX -= obj.m_localPos.x;
				m_currY -= obj.m_localPos.y;				
			}
			
			UpdateObject(obj.GetSibling(),dt);
		}
	}
	
	public override void OnDestroy()
	{
		m_currX =  0.0f;
		m_currY =  0.0f;

		if (GetChild() != null)
		{
			 // Calls OnDestroy on each node, a parent before its children and an object before its
			 // later siblings.
			 DestroyObject(GetChild());
		}
	}
	
	// RIGHT TO LEFT
	private void DestroyObject(rmUiObject obj)
	{
		if (obj != null)
		{
			obj.OnDestroy();
			
			DestroyObject(obj.GetChild());

			// keep right to left to keep compat
			DestroyObject(obj.GetSibling());
		}
	}

	private void RenderScene()
	{
		m_currX = 0.0f;
		m_currY = 0.0f;
		
		if (GetChild() != null)
		{
			RenderObject(GetChild());
		}
	}
	
	private void RenderObject( rmUiObject obj)
	{
		if (obj != null)
		{
			// An object marked for deletion after this frame's update is unlinked here, before it
			// is drawn.
			if (obj.IsDeleteMe())
			{
				rmUiObject parent = obj.GetParent(), sibling = obj.GetSibling();
				
				obj.DetachNodeHierarchy();
				
				// The next sibling is read first: SetParent unlinks the child from it.
				for (rmUiObject child = obj.GetChild(), next;
					 child != null;
					 child = next)
				{
					next = child.GetSibling();
					if (child.IsBoundToParent())
					{
						child.DeleteMe();
					}
					else
					{
						child.SetParent(parent);
					}

				}
				// The siblings that followed it are still drawn this frame.
				RenderObject( sibling);
				return;
			}
			
			
			if (!obj.IsIgnoreTreeRender())
			{
				obj.PreRender();

				// render this object
				m_currX += obj.m_localPos.x;
				m_currY +=  obj.m_localPos.y;

				obj.m_worldPos.x = m_currX;
				obj.m_worldPos.y = m_currY;
				
				if (obj.IsOkToRender() )
				{
					obj.Render();
				}
				
				if (obj.GetChild() != null)
				{
					RenderObject( obj.GetChild());
				}

				m_currX -= obj.m_localPos.x;
				m_currY -= obj.m_localPos.y;				
				obj.PostRender();
			}
			
			RenderObject( obj.GetSibling());
		}

	}
	
	protected void UpdateInput()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// On phones only the first touch counts, and it updates hover before the press, drag
			// or release so those act on the object under the finger.
			if (Input.touchCount > 0 )
			{
				MouseMoved(Input.GetTouch(0).position);
				Touch touch = Input.GetTouch(0);
				if(touch.phase  == TouchPhase.Began)
				{
					m_touchStartPosition = Input.GetTouch(0).position;
					MousePressed(m_touchStartPosition);
				}
				else if(touch.phase == TouchPhase.Moved)
				{
					m_touchEndPosition = Input.GetTouch(0).position;
					MouseDragged(m_touchEndPosition);
				}
				else if(touch.phase == TouchPhase.Ended)
				{
					m_touchEndPosition = Input.GetTouch(0).position;
					MouseReleased(m_touchEndPosition);
				}
			} 
		}
		else
		{
			// On other platforms Fire1 maps to press, release and drag, and hover is updated only
			// on frames with no button event.
			if(Input.GetButtonDown("Fire1"))
			{
	            m_touchStartPosition.x = Input.mousePosition.x;
				m_touchStartPosition.y = Input.mousePosition.y;
				MousePressed(m_touchStartPosition);
			}
			else if(Input.GetButtonUp("Fire1"))
			{
				m_touchEndPosition.x = Input.mousePosition.x;
				m_touchEndPosition.y = Input.mousePosition.y;
				MouseReleased(m_touchEndPosition);
			}
			else if (Input.GetButton("Fire1")) 
			{
	            m_touchEndPosition.x = Input.mousePosition.x;
				m_touchEndPosition.y = Input.mousePosition.y;
		        MouseDragged(m_touchEndPosition);
			}
			else
			{
				MouseMoved(Input.mousePosition);
			}
		}
	}
}
