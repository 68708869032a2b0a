/*
 * Keeps a fixed pool of 3000 line records and draws them with immediate-mode GL. Init links the
 * records into a singly linked free chain. AddLine pops one through Malloc and inserts it into a
 * circular list for its colour, creating that list, its sentinel root and a material from the
 * shader on first use. Render emits one GL line per record in each list, and FreeAll returns all
 * records to the free chain. Init must run first, since it creates the lists and the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////
public class rmLineRenderer : rmSingleton<rmLineRenderer>
{
    /// <summary>
    /// One pooled line. In a colour list m_prev and m_next form a circular chain; in the free chain
    /// only m_next is used, and null ends it. A new record links to itself, so as a root it is an
    /// empty list.
    /// </summary>
    public class rmLine
    {
        public Vector3  m_start;
        public Vector3  m_end;
        public Color    m_color;
        public rmLine   m_prev;
        public rmLine   m_next;

        public rmLine()
        {   
            m_prev = this;   
            m_next = this;
        }
    }

    /// <summary>
    /// All lines of one colour; m_root is a sentinel that is never drawn, and m_material is created
    /// for this colour.
    /// </summary>
    public class rmLineActiveList
    {
        public Color        m_color;
        public rmLine       m_root;
        public Material     m_material;
    }

    private const int                       MAX_LINES = 3000;
    private List<rmLineActiveList> m_lineLists;
    private rmLine                       m_freeRoot;
    private rmLine[]                     m_freeList;
    private Shader                          m_shaderColourLine;
    private rmLineRendererObj               m_renderObj;
    public static int                       m_mallocCount;
    //////////////////////////////////
    public rmLineRenderer() {}

    public void Init( Shader shaderColourLine, bool addLineObj = true )
    {
        m_lineLists = new List<rmLineActiveList>();
        m_freeList = new rmLine[MAX_LINES];
        int len = m_freeList.Length;

        for (int i = 0; i < len; i++)
            m_freeList[i] = new rmLine();

        // Overwrites the constructor's self-links so the array becomes one free chain in index
        // order, with null after the last record.
        for (int i = 0; i < len; i++)
        {
            if (i < len - 1)
                m_freeList[i].m_next = m_freeList[i + 1];
            else
                m_freeList[i].m_next = null;
        }

        m_shaderColourLine = shaderColourLine;
        m_freeRoot = m_freeList[0];

        Debug.Log(" FRN=" + m_freeRoot.m_next );

        if (addLineObj)
        {   
            m_renderObj = Camera.main.gameObject.AddComponent<rmLineRendererObj>();
            if (null != m_renderObj)
            {
                m_renderObj.SetLineRenderer( this );
            }
        }
    }

    /// <summary>
    /// Does nothing when shader is null, leaving the renderer uninitialised. It does not call the
    /// base Startup, so IsActive is unchanged.
    /// </summary>
    public void Startup(Shader shader, bool addLineObj )//when adding to the components of a game object - leave true
    {
        if (null != shader)
            Init( shader, addLineObj );
    }

    public override void Shutdown() 
    { 
        FreeAll(true);
    }

    public void Update()
    {
    }

    public void Render()
    {          
        foreach (rmLineActiveList list in m_lineLists)
        {
            rmLine root = list.m_root;
            rmLine it = root.m_next;
            // SetPass is called before GL.Begin, so the lines use this list's material.
            list.m_material.SetPass(0);
            GL.PushMatrix();
            GL.Begin( GL.LINES );
            GL.Color( list.m_color );
            // Each record adds two vertices, so GL.LINES draws one segment per record; the walk
            // stops on returning to the sentinel root.
            for (; it != root; it = it.m_next)
            {
                GL.Vertex3( it.m_start.x, it.m_start.y, it.m_start.z);
                GL.Vertex3( it.m_end.x, it.m_end.y, it.m_end.z);
            }
            GL.End();
            GL.PopMatrix();
        }
    }

    /// <summary>
    /// Alpha is compared after scaling by 100 and truncating, so 0.505 and 0.509 both give 50 and
    /// match; red, green and blue must be exactly equal.
    /// </summary>
    bool  ColourEquals( Color a, Color b )
    {
        int a_alpha = (int)(a.a * 100.0f);
        int b_alpha = (int)(b.a * 100.0f);
        if (a_alpha != b_alpha)
            return false;

        if (a.r != b.r)
            return false;
        if (a.g != b.g)
            return false;
        if (a.b != b.b)
            return false;

        return true;
    }

    /// <summary>
    /// Linear search of the colour lists; an unmatched colour gets a new list appended, with an
    /// empty root and a material whose _Color is that colour.
    /// </summary>
    rmLine GetActiveListRoot(Color c)
    {
        foreach (rmLineActiveList list in m_lineLists)
        {
            if (ColourEquals(list.m_color, c))
                return list.m_root;
        }

        rmLineActiveList newList = new rmLineActiveList();     
        m_lineLists.Add( newList );
        newList.m_color = new Color(c.r, c.g, c.b, c.a);
        newList.m_root = new rmLine();
        newList.m_material =  new Material( m_shaderColourLine );
        newList.m_material.SetColor( "_Color", newList.m_color );

        return newList.m_root;
    }

    public rmLine AddLine(Vector3 s, Vector3 e, Color c )
    {
        rmLine free = Malloc();

        if (null != free)
        {
            free.m_start.x = s.x;
            free.m_start.y = s.y;
            free.m_start.z = s.z;
            free.m_end.x = e.x;
            free.m_end.y = e.y;
            free.m_end.z = e.z;
            free.m_color = c;

            // The record goes straight after the root, so the newest line is drawn first. Example:
            // with root and A linked, adding B gives root, B, A.
            rmLine root = GetActiveListRoot(c);      //each root is one colour, and prims attached must be same
            free.m_prev = root;
            free.m_next = root.m_next;
            root.m_next.m_prev = free;
            root.m_next = free;
        }
        return free;
    }

    public rmLine Malloc()
    {
        rmLine hit = null;
        if (m_freeRoot != null)
        {
            hit = m_freeRoot;
            // The last record's m_next is null, so after the 3000th call m_freeRoot is null and
            // later calls return null, as does AddLine.
            m_freeRoot = hit.m_next;
            m_mallocCount++;
        }
        return hit;
    }

    public void FreeAll( bool clearColourLists = false)
    {
        int len = m_freeList.Length;

        // True destroys each colour's material and drops the lists; false keeps them and only
        // empties each list by self-linking its root.
        if (clearColourLists)
        {
            foreach (rmLineActiveList list in m_lineLists)
                GameObject.Destroy(list.m_material);
            m_lineLists.Clear();
        }
        else
        {
            foreach (rmLineActiveList list in m_lineLists)
            {
                list.m_root.m_next = list.m_root;
                list.m_root.m_prev = list.m_root;
            }
        }

        // Relinks the whole array in index order regardless of which records were in use, so line
        // references returned earlier by AddLine can be handed out again.
        for (int i = 0; i < len; i++)
        {
            if (i < len - 1)
                m_freeList[i].m_next = m_freeList[i + 1];
            else
                m_freeList[i].m_next = null;
        }

        m_freeRoot = m_freeList[0];
        m_mallocCount = 0;
    }

    private void Free(rmLine line )
    {
        line.m_next = m_freeRoot;
        m_freeRoot = line;
        m_mallocCount--;
    }
}
