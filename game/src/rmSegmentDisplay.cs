/*
 * Builds a grid of segment-style digits into the mesh on this object's MeshFilter. Awake takes
 * that mesh and calls Init(1,1), which runs CreateDisplayMesh. CreateDisplayMesh sizes the shared
 * vertex, UV, colour and triangle buffers from the digit count, visits every row and column cell,
 * then uploads the buffers and recalculates normals. Blend, ColorToColor32 and BlitSlider are
 * small colour and immediate-mode GUI helpers.
 */
using UnityEngine;

public class rmSegmentDisplay: MonoBehaviour
{
	private Color m_centerVertColour = Color.black;
	private Color m_dstWheelColor=Color.black;
	private MeshFilter	m_meshFilter;
	private Mesh		m_mesh;
	// buffers		
	private Vector3[] 	m_vertices ;
	private Vector2[] 	m_uvs;
	private int[]		m_tris;
	private Color[]		m_vertexColours; 
	private Color[]		m_segColours; 
	
	
	/// <summary>
	/// Outline of one vertical segment as a six-point hexagon, 2 units wide and 6 tall, with
	/// pointed ends at y=0 and y=6.
	/// </summary>
	static Vector3[] m_segmentVertical = new Vector3[] {new Vector3(0,0),new Vector3(1,1),new Vector3(1,5),new Vector3(0,6),new Vector3(-1,5),new Vector3(-1,1)};
	
	public void Awake()
	{
		m_meshFilter = GetComponent<MeshFilter>();
		// Reading MeshFilter.mesh gives this renderer its own mesh instance, so the edits below
		// don't touch a shared mesh asset.
		m_mesh = m_meshFilter.mesh;
		Init(1,1);
	}
	public void Start()
	{
		
	}
	
	private void CreateDigitMesh(int row,int col)
	{
		int vertsPerSeg = 7;
		int numSegments = 6;
		int numVerts = vertsPerSeg * numSegments;
	}
	
	private void CreateDisplayMesh(int rows, int columns)
	{
		int vertsPerSeg = 7;
		int numDigits = rows * columns;
		int numVerts = vertsPerSeg * numDigits;
		CreateColours();
		// The vertex count goes in as CreateBuffers' numSegments and is scaled again there: a 1x1
		// grid gives 7, so the buffers hold 42 vertices and 84 triangle indices.
		CreateBuffers(numVerts);		
		for(int i=0; i<rows; i++)
		{
			for(int j=0; j<columns; j++)
			{
				CreateDigitMesh(i,j);
			}
		}
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// mesh's current vertex count.
		m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.colors = m_vertexColours;
		m_mesh.triangles=m_tris;
		m_mesh.RecalculateNormals();
	}
	
	private void CreateColours()
	{
		
	}
	
	public void Init(int row, int col)
	{
		CreateDisplayMesh(row,col);
	}
	public void Update()
	{
		
	}
	
	private bool CreateBuffers(int numSegments)
	{
		int numVertices = numSegments * 6;
		int numTris = numSegments * 4 * 3;	
		m_vertices = new Vector3[numVertices];
		m_tris = new int[numTris];
		m_uvs = new Vector2[numVertices];
		m_vertexColours = new Color[numVertices];
		m_segColours = new Color[numSegments];
		return false;
	}
	
	float fmod(float a,float b)
	{
		return (a % b);
	}
	
	Color Blend(Color a,Color b, float percentMix)
	{
		Vector3 src = new Vector3(a.r,a.g,a.b);
		Vector3 dst = new Vector3(b.r,b.g,b.b);
		Vector3 dif = (src + dst)*percentMix;
		return new Color(dif.x,dif.y,dif.z,1);
	}
	
	Color32 ColorToColor32(Color col)
	{
		// The byte casts truncate rather than round, so 0.5 becomes 127.
		return new Color32((byte)(col.r*255),(byte)(col.g*255),(byte)(col.b*255), (byte)(col.a*255));
	}
	/// <summary>
	/// Works only inside OnGUI. It draws the name, a slider 200 px to the right and the value to
	/// two decimals 400 px to the right, and returns the slider's value for the caller to store.
	/// </summary>
	private float BlitSlider(string name,float val, float min, float max, float xpos, float ypos)
	{
		GUI.Label(new Rect(xpos,ypos,150,30) ,name);
		val = GUI.HorizontalSlider(new Rect(xpos+200,ypos+5,150,20),val,min,max);
		GUI.Label(new Rect(xpos+400,ypos,100,30) ,val.ToString("0.00"));
		return val;
	}
};
