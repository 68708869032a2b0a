/*
 * Pools a fixed set of 500 line objects with two linked lists threaded through the nodes: a singly
 * linked free list over a preallocated array, and a circular doubly linked active list around a
 * sentinel node. AddLine pops a node from the free list and links it just after the sentinel.
 * Update steps every active line, gathers the expired ones, frees them after the walk and then
 * renders the rest. Init, called from Startup, creates the arrays and the sentinel, so it must run
 * before any other call.
 */
using UnityEngine;

public class rmDigiLineManager : rmSingleton<rmDigiLineManager>
{
	const int	MAX_LINES = 500;
	rmDigitLine m_activeRoot;
	/// <summary>
	/// Head of the free list; it is null once all 500 nodes are handed out, and then Malloc and
	/// AddLine return null.
	/// </summary>
	rmDigitLine m_freeRoot;
	rmDigitLine[] m_freeList;
	static int	m_mallocCount;
	/// <summary>
	/// Holds the lines that expire during one Update walk; it is sized to the pool so that even all
	/// 500 expiring at once fit.
	/// </summary>
	rmDigitLine[]	m_delList;
	int				m_delIdx;

	public rmDigiLineManager()
	{
	}

	public override void Startup()
	{
		Init();
	}

	public override void Shutdown()
	{
		FreeAll();
	}

	public void Init()
	{
		m_freeList = new rmDigitLine[MAX_LINES];
		m_delList = new rmDigitLine[MAX_LINES];
		
		int size = m_freeList.Length;
		
		for(int i=0;i<size;i++)
		{
			m_freeList[i] = new rmDigitLine();
		}
		//
		// add to free list
		//
		for(int i=0;i<size;i++)
		{
			if(i < size-1)
			{
				m_freeList[i].m_next = m_freeList[i+1];
			}
			else
			{
				m_freeList[i].m_next = null;
			}	
		}	

		m_freeRoot = m_freeList[0];	

		// initalize active list
		m_activeRoot = new rmDigitLine();	
		// An empty ring is the sentinel pointing to itself, so the walks in Update and Render stop
		// on reaching it and need no null checks.
		m_activeRoot.m_next = m_activeRoot;
		m_activeRoot.m_prev = m_activeRoot;
	}
	
	
	public void Update()
	{
		rmDigitLine d = m_activeRoot;
		rmDigitLine c = (rmDigitLine)d.m_next;
		
		while(c != d)
		{
			c.Update();
			
			if(c.IsTimeToDie())
			{
				// Freeing here would overwrite c.m_next with the free-list head and send the walk
				// into free nodes, so expired lines are only recorded at this point.
				m_delList[m_delIdx] = c;
				m_delIdx ++;
			}
			
			//
			c = (rmDigitLine)c.m_next;
		}
		
		if(m_delIdx > 0)
		{
			for(int i=0;i < m_delIdx ; i++)
			{
				Free(m_delList[i]);	
                m_delList[i] = null;
			}

			m_delIdx = 0;
		}
		
		

		//
		Render();
	}
	
	public void Render()
	{

		rmDigitLine d = m_activeRoot;
		rmDigitLine c = (rmDigitLine)d.m_next;
		
		while(c != d)
		{
			c.Render();
			
			c = (rmDigitLine)c.m_next;
		}
		
	}
	public  rmDigitLine AddLine(Vector3 startLine,Vector3 endLine,Vector3 pos,Color color,float maxSecondsToLive,float rotateSpeed)
	{
		
		rmDigitLine newLine = Malloc();
		if(newLine != null)
		{
			newLine.Init(startLine, endLine, pos,color, maxSecondsToLive,rotateSpeed, rmSingleton<rmLineRenderer>.Get());

			rmDigitLine prev = m_activeRoot;
			newLine.m_prev = prev;
			newLine.m_next = prev.m_next;
			prev.m_next.m_prev = newLine;
			prev.m_next = newLine;
		}
		
		return newLine;
		
	}
	
	public rmDigitLine	Malloc()
	{
		rmDigitLine line = null;
		if(m_freeRoot != null)
		{
			// remove from free list and give to caller
			line = m_freeRoot;
			m_freeRoot = (rmDigitLine)line.m_next;
			m_mallocCount ++;
		}
		
		return line;
	}
	
	public void FreeAll()
	{
		rmDigitLine[] list = m_freeList;
		int size = m_freeList.Length;
		//
		// add to free list
		//
		m_activeRoot.m_next = m_activeRoot;
		m_activeRoot.m_prev = m_activeRoot;
		
		for(int i=0;i<size;i++)
		{
			if(i < size-1)
			{
				list[i].m_next = list[i+1];
			}
			else
			{
				list[i].m_next = null;
			}	
		}
		
		m_freeRoot = m_freeList[0];	
		m_mallocCount  = 0;
	}
	
	public void Free(rmDigitLine line)
	{
		//
		// remove from active list
		//
		line.m_prev.m_next = line.m_next;
		line.m_next.m_prev = line.m_prev;	
		
		//
		// put in free list
		//
		line.m_next = m_freeRoot;
		line.m_prev = null;
		
		m_freeRoot = line;
		
		//
		//	update
		//
		m_mallocCount --;
	}
}
