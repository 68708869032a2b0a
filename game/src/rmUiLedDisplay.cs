/*
 * Emulates an LED dot-matrix board of m_pixWidth by m_pixHeight cells, shown either as one
 * particle per cell or as pixels in a texture. RenderImage and BlitText queue draw records, while
 * BlitPixel, Fill and the line helpers write straight into per-cell colour arrays. Update adds up
 * frame time and, once it exceeds 1/m_framesPerSecond, replays the queue and fades each dirty cell
 * from its drawn colour back toward m_baseColour. Two hashtables take turns as the dirty set: one
 * is walked while cells still changing are added to the other. Start has to run first, because it
 * allocates every per-cell array.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

public partial class rmUiLedDisplay : MonoBehaviour
{
	/// <summary>
	/// Colour last drawn into each cell; the shown cell colour fades from this back to the base
	/// colour.
	/// </summary>
	protected Color[] m_blitColour;
	/// <summary>
	/// RenderImage calls beyond 512 between replays are dropped.
	/// </summary>
	private const int MAX_BLITS = 512;
	protected const float MIN_ALPHA = 0.0001f;
	/// <summary>
	/// Decal replaces the cell colour, Alpha blends toward it, Additive adds with a clamp at 1,
	/// Fade only sets the cell's fade rate from the param, and HidePixel moves the cell off-grid
	/// and makes it transparent.
	/// </summary>
	public enum BlendMode
	{
		Decal,
		Alpha,
		Additive,
		Fade,
		HidePixel,
		Colorise,
	};
	/// <summary>
	/// Queued draw that stores the blend state active when it was queued, so replay uses that state
	/// rather than whatever is set later.
	/// </summary>
	private class BlitRec
	{
		public int m_xpos;
		public int m_ypos;
		public Color[] m_pixels;
		public int m_width;
		public int m_height;
		public float m_alpha;
		public BlendMode m_blendMode;
		public float m_blendModeParam;
		public Color m_blendModeColor;
	}

	public bool m_clearFrames = true;
	public float m_framesPerSecond = 24;
	public int m_pixWidth = 10;
	public int m_pixHeight = 10;
	public float m_xSpacing = 1.0f;
	public float m_ySpacing = 1.0f;
	public float m_fadeOffDuration = 1.0f;
	public bool m_useTexture = false;
	public bool m_glow;
	public Color m_baseColour = Color.green;
	public Color m_baseColourBright = Color.green;
	/// <summary>
	/// Alpha lost per second, set to 1/m_fadeOffDuration; a 0.5 s duration gives 2.
	/// </summary>
	private float m_fadeOffRate = 1.0f;
	private bool m_showsStats = false;
	private	BlitRec[] m_blitArray = new BlitRec[MAX_BLITS];
	/// <summary>
	/// Starting at MAX_BLITS keeps RenderImage from queuing until Init allocates the records and
	/// resets this to 0.
	/// </summary>
	private int m_blitArrayIdx = MAX_BLITS;
	public bool m_monoCrhome = false;
	private float m_blendModeParam = 1.0f;
	private Color m_blendModeColor = Color.white;
	public BlendMode m_blendMode = BlendMode.Decal;
	private float m_updateRate = 0.05f;
	/// <summary>
	/// Texture pixels per cell in each direction in texture mode.
	/// </summary>
	public int m_pixYSpacing = 2;
	public int m_pixXSpacing = 2;
	protected Texture2D m_texture;

	protected ParticleSystem.Particle[] m_particles;
	/// <summary>
	/// The per-cell arrays are indexed y*m_pixWidth+x.
	/// </summary>
	protected float[] m_gridFadeRate;
	protected float[] m_gridAlpha;
	protected Color[] m_gridColour;
	protected Vector3[] m_gridPosition;

	private int m_numPix;
	public rmSpriteAnim m_font;
	private int m_updateIdx;
	/// <summary>
	/// Dirty sets keyed by cell index; m_hashTableCurr is the one currently receiving writes.
	/// </summary>
	protected Hashtable m_hashTableA;
	protected Hashtable m_hashTableB;
	protected Hashtable m_hashTableCurr;
	/// <summary>
	/// Time gathered since the last grid update; the whole amount is used as that update's dt.
	/// </summary>
	private float m_upDateTime;

	public void Start()
	{
		m_font = new rmSpriteAnim("FontSmall");
		m_font.LoadRawFrameData();

		m_numPix			=  m_pixWidth*m_pixHeight;
		m_updateRate		= 1.0f / m_framesPerSecond;
		particleSystem.Stop();
		m_particles = new	ParticleSystem.Particle[m_numPix];
		m_gridFadeRate = new float[m_numPix];
		m_gridAlpha = new float[m_numPix];
		m_gridColour = new Color[m_numPix];
		m_gridPosition = new Vector3[m_numPix];
		m_blitColour = new Color[m_numPix];
		// One particle is emitted per cell and read back so SetHandle can place each one; the
		// system is stopped so it emits nothing further.
		particleSystem.Emit(m_numPix);
		particleSystem.GetParticles(m_particles);
		particleSystem.Stop();
		m_fadeOffRate = 1.0f / m_fadeOffDuration;
     	// Capacity is only a starting size; the tables grow as needed.
     	m_hashTableA = new Hashtable(m_numPix/2);
    	m_hashTableB = new Hashtable(m_numPix/2);
		m_hashTableCurr = m_hashTableA;

		if(m_useTexture)
		{
			CreateTexture();
			particleSystem.renderer.enabled = false;
		}
		Init();
	}

	virtual protected void CreateTexture()
	{
		// One pixel per cell plus a gap, minus the trailing gap: 10 cells at spacing 2 make 19
		// pixels. Dividing by 2 halves all four channels, alpha too.
		int	w 			=  m_pixWidth * m_pixXSpacing;
		int	h 			=  m_pixHeight* m_pixYSpacing;
		w--;
		h--;
		m_texture		= new Texture2D(w,h,TextureFormat.ARGB32,false);
		int n			= w * h;
		var temp		= m_baseColour/2;	
		Color[] init	= new Color[n];
		for(int i=0; i<n; i++)
		{
			init[i] = temp;
		}
		m_texture.SetPixels(init);
		m_texture.Apply();
	}
	/// <summary>
	/// Takes effect for direct BlitPixel calls and for anything queued afterwards, until
	/// BlitRecords resets it to Decal.
	/// </summary>
	public void SetBlendMode(BlendMode mode,float param=0)
	{
		m_blendMode=mode;
		m_blendModeParam=param;
	}
	/// <summary>
	/// Tint multiplied into the red, green and blue of each pixel drawn.
	/// </summary>
	public void SetColor(Color c)
	{
		m_blendModeColor=c;
	}
	/// <summary>
	/// Cells start at the opaque base colour with alpha at MIN_ALPHA, so they count as unlit.
	/// DirtyAll then makes the first update repaint every cell.
	/// </summary>
	private void Init()
	{
		SetHandle(rmImage.Handle.MiddleLeft);
		for(int i=0; i<m_numPix; i++)
		{
			m_gridColour[i].r = m_baseColour.r;
			m_gridColour[i].g = m_baseColour.g;
			m_gridColour[i].b = m_baseColour.b;
			m_gridColour[i].a = 1.0f;
			m_gridFadeRate[i] = m_fadeOffRate;
			m_gridAlpha[i] = MIN_ALPHA;
			m_blitColour[i]=m_gridColour[i];
		}
		m_blitArray = new BlitRec[MAX_BLITS];
		for(int i=0; i<MAX_BLITS; i++)
		{
			m_blitArray[i] = new BlitRec();
		}
		m_blitArrayIdx = 0;
		DirtyAll();
	}
	public void DirtyAll()
	{
		// The null check lets this be called before Start has created the tables.
		if(m_hashTableCurr!=null)
		{
			m_hashTableCurr.Clear();
			for(int i=0; i<m_gridColour.Length; i++)
			{
				m_hashTableCurr.Add(i,i);
			}
		}
	}
	public void ResetFadeTimes()
	{
		for(int i=0; i<m_numPix; i++)
		{
			m_gridFadeRate[i] = m_fadeOffRate;
		}
	}
	public Vector3[] GetPositions()
	{
		return m_gridPosition;
	}

	/// <summary>
	/// Lays points out in world units, with row 0 at the top and rows going down the negative y
	/// axis. Only Middle and MiddleLeft shift the origin; any other handle leaves the top-left
	/// point at 0,0.
	/// </summary>
	public void SetHandle(rmImage.Handle h)
	{		
		float x= 0.0f;
		float y= 0.0f;
		float w= m_pixWidth*m_xSpacing;
		float h1= m_pixHeight*m_ySpacing;
		
		if(h == rmImage.Handle.Middle)
		{
			x = -0.5f*w;
			y = -0.5f*h1;
		}	
		else if (h  == rmImage.Handle.MiddleLeft)
			x = -0.5f*w;

		for(int i=0; i<m_particles.Length; i++)
		{
			// Example: width 10, spacing 1, MiddleLeft gives x=-5; cell 13 is column 3, row 1, so
			// it sits at (-2,-1).
			float mx =x+ ((i%m_pixWidth)*m_xSpacing);
			float my =y+ ((i/m_pixWidth)*-m_ySpacing);
			Vector3 p=new Vector3(mx,my,0);
			m_particles[i].position = p;
			m_particles[i].color = Color.white;
			m_gridPosition[i]=p;
		}
	}
	public void RenderImage(int x,int y, Texture2D image,float alpha=1.0f)
	{		
		if(m_blitArrayIdx<MAX_BLITS)
		{
			BlitRec m 			= m_blitArray[m_blitArrayIdx];
			m.m_xpos			= x;
			m.m_ypos			= y;
			// GetPixels copies the texture's pixels now, so the texture has to be readable and
			// later edits to it don't affect this draw.
			m.m_pixels			= image.GetPixels();
			m.m_width			= image.width;
			m.m_height			= image.height;
			m.m_alpha			= alpha;
			m.m_blendMode		= m_blendMode;
			m.m_blendModeParam	= m_blendModeParam;
			m.m_blendModeColor	= m_blendModeColor;
			m_blitArrayIdx++;
		}
	}
	public bool m_immediateMode = false;
	public void SetImmediateMode(bool val)
	{
		m_immediateMode = val;
	}
	public void RenderImage(int x,int y, int w, int h,Color[] pixels,float alpha=1.0f)
	{
		if(m_blitArrayIdx<MAX_BLITS)
		{
			BlitRec m 			= m_blitArray[m_blitArrayIdx];
			m.m_xpos			= x;
			m.m_ypos			= y;
			// Only the array reference is kept, so changes made to it before the next replay will
			// show.
			m.m_pixels			= pixels;
			m.m_width			= w;
			m.m_height			= h;
			m.m_alpha			= alpha;
			m.m_blendMode		= m_blendMode;
			m.m_blendModeParam	= m_blendModeParam;
			m.m_blendModeColor	= m_blendModeColor;
			m_blitArrayIdx++;
		}
	}
	/// <summary>
	/// Bresenham line that includes both endpoints. From (0,0) to (3,1) it plots (0,0), (1,0),
	/// (2,1), (3,1).
	/// </summary>
	public void RenderLine(int x0, int y0, int x1, int y1,Color col)
	{
		int dX =Math.Abs(x1-x0);
		int sX = x0<x1 ? 1 : -1;
		int dY = Math.Abs(y1-y0);
		int sY = y0<y1? 1 : -1; 
		int err= ((dX>dY) ? dX : -dY)/2; 
		while (true)
		{
			BlitPixel(x0,y0,col);
			if(x0==x1 && y0==y1) return;
			int e2 = err;
			if(e2 > -dX)
			{
				err -= dY; 
				x0 += sX;
			}
			if(e2 < dY) 
			{
				err += dX; 
				y0 += sY;
			}
		}
    }
	private void BlitPixels(int x, int y, int iw, int ih, Color32[] pixels, float alpha)
	{
		// Images lying wholly right of, below, left of or above the grid are rejected; partial
		// overlaps are clipped per pixel by BlitPixel.
		if(x> (m_pixWidth-1)) return;
		if(y> (m_pixHeight-1)) return;
		if((x+iw) < 0) return;
		if((y+ih) < 0) return;
		if(pixels != null)
		{
			int idx = 0;
			for(int j=0; j<ih; j++)
			{
				for(int i=0; i<iw; i++)
				{
					// Source rows are read from the end, because Unity pixel arrays store the
					// bottom row first while grid row 0 is drawn at the top.
					idx = ((ih-1-j)*iw+i);
					BlitPixel(x+i,y+j,pixels[idx],alpha);
				}
				if((y+j)>(m_pixHeight-1))return;
			}
		}
	}
	public void FillGrid(int x, int y, int len, Color pixel)
	{
		// Fills len consecutive cells in row-major order, wrapping onto following rows and
		// stopping at the end of the grid. A z of -2 pulls the cells forward, and the fade eases
		// them back to 0.
		int start = y*m_pixWidth+x;
		while(len>0 && start<m_gridPosition.Length)
		{
			m_gridColour[start]=pixel;
			m_blitColour[start]=pixel;
			m_gridAlpha[start] = 1.0f;
			m_gridPosition[start].z=-2f;
			AddPixel(start);
			start++;
			len--;
		}
	}
	/// <summary>
	/// Like FillGrid, but uses the pixel's own alpha, and in monochrome mode it only raises alpha
	/// and keeps the colour. The bounds check runs after each write, so the starting cell must
	/// already be on the grid.
	/// </summary>
	public void Fill(int x, int y, int len, Color pixel)
	{
		int start = y*m_pixWidth+x;
		while(len>0)
		{
			if(m_monoCrhome)
			{
				if(pixel.a > m_gridAlpha[start])
					m_gridAlpha[start]=pixel.a;
			}
			else
			{
				m_gridColour[start]=pixel;
				m_blitColour[start]=pixel;
				m_gridAlpha[start] = pixel.a;
			}

			m_gridPosition[start].z=-2f;
			AddPixel(start);

			start++;
			len--;
			if(start>=m_gridPosition.Length) return;
		}
	}

	public void DrawVLine(int x, int y, int ey,Color color)
	{
		// The end row is excluded: y=2, ey=5 draws rows 2, 3 and 4; equal values draw nothing.
		if(ey != y)
		{
			int inc = 1;
			if(ey<y)
				inc=-1;		
			int len = Math.Abs(y-ey);
			int start = 0;
			while(start < len)
			{
				BlitPixel(x, y, color);
				y+=inc;
				start++;
			}
		}
	}	
	public void DrawHLine(int x, int y, int ex,Color color)
	{
		// The end column is excluded, as in DrawVLine.
		if(ex != x)
		{
			int inc = 1;
			if(ex<x)
				inc=-1;		
			int len = Math.Abs(x-ex);
			int start = 0;
			while(start < len)
			{
				BlitPixel(x, y, color);
				x+=inc;
				start++;
			}
		}
	}
	public bool IsOnGrid(int x, int y)
	{
		if(x<0) return false;
		if(y<0) return false;
		if(x> (m_pixWidth-1)) return false;
		if(y> (m_pixHeight-1)) return false;
		return true;
	}
	public Texture2D GetTexture()
	{
		return m_texture;
	}

	public void SetTexture(Texture2D tex)
	{
		m_texture=tex;
	}

	/// <summary>
	/// Writes each cell as a 2x2 block on a 3-pixel stride, mirrored so column 0 lands at the right
	/// edge; column 1 fills x = width-5 and width-4. Alpha is forced opaque.
	/// </summary>
	public void UpdateTexture(Texture2D tex)
	{
		if(m_useTexture)
		{
			int x=0;
			int y=0;
			if((m_blitColour!=null)&&(tex!=null))
			{
				for(int row=0;row<m_pixHeight;row++)
				{
					for(int col=0;col<m_pixWidth;col++)
					{
						Color32 c=m_gridColour[row*m_pixWidth+col];
						c.a=255;
						tex.SetPixel(tex.width-x-2,y,c);
						tex.SetPixel(tex.width-x-2,y+1,c);
						tex.SetPixel(tex.width-x-1,y,c);
						tex.SetPixel(tex.width-x-1,y+1,c);
						x+=3;
					}
					x=0;y+=3;
				}
				tex.Apply();
			}			
		}
	}

	public virtual void BlitPixel(int x, int y, Color pixel, float alpha=1.0f)
	{		
		if(IsOnGrid(x,y))
		{
			BlitPixelInternal(x,y,ref pixel, alpha);
		}
	}

	/// <summary>
	/// In monochrome mode the colour comes from m_baseColourBright and only the source alpha is
	/// kept. Drawing with an effective alpha of 0.001 or less changes nothing and leaves the cell
	/// clean.
	/// </summary>
	private void BlitPixelInternal(int x, int y, ref Color pixel, float alpha = 1)
	{
		int idx = y*m_pixWidth +x;
		Color col;
		if(m_monoCrhome)
		{
			col=m_baseColourBright;
			col.a = pixel.a;
		}
		else
		{
			col=pixel;
		}

		alpha*=col.a;
		
		col.r = col.r * m_blendModeColor.r;
		col. g = col.g * m_blendModeColor.g;
		col. b = col.b * m_blendModeColor.b;
		
		if(alpha > 0.001f)
		{			
			switch (m_blendMode)
			{
			case BlendMode.Alpha:
				// Example: a cell at red 0.2, drawn with red 1.0 at alpha 0.5, becomes 0.6.
				m_blitColour[idx] = alpha*(col- m_blitColour[idx]) + m_blitColour[idx];
				m_blitColour[idx].a=1.0f;
			break;

			case BlendMode.Additive:
				m_blitColour[idx].r = Mathf.Min(1.0f, alpha*col.r + m_blitColour[idx].r);
				m_blitColour[idx].g = Mathf.Min(1.0f, alpha*col.g + m_blitColour[idx].g);
				m_blitColour[idx].b = Mathf.Min(1.0f, alpha*col.b + m_blitColour[idx].b);
				m_blitColour[idx].a=1.0f;
				break;

			case BlendMode.Decal:
				m_blitColour[idx].r = alpha*col.r;
				m_blitColour[idx].g = alpha*col.g;
				m_blitColour[idx].b = alpha*col.b;
				m_blitColour[idx].a = 1.0f;
				break;

			case BlendMode.Fade:
				m_gridFadeRate[idx]=m_blendModeParam;
				break;

			case BlendMode.HidePixel:
				m_gridPosition[idx].x=50f;
				m_gridPosition[idx].y=50f;
				m_gridColour[idx].a = 0.0f;
				m_blitColour[idx].a = 0.0f;
				if (m_useTexture)
				{
					// Clears this cell's spacing-sized block in the texture, using the same
					// right-to-left column order as UpdateGridTexture.
					x=m_pixXSpacing*(m_pixWidth-1-x);
					y*=m_pixYSpacing;
					for(int j=0; j<m_pixYSpacing; j++)
					{
						for(int i=0; i<m_pixXSpacing; i++)
						{
							m_texture.SetPixel(x+i,y+j,new Color(0,0,0,0));
						}
					}
				}
				// Tells UpdateGrid to copy cell positions into the particles on its next pass.
				didMove=true;
				break;
			}
			AddPixel(idx);
			// Every mode but Fade restarts the cell at full brightness and pulled forward, so it
			// fades from the new colour.
			if(m_blendMode!=BlendMode.Fade)
			{
				m_gridPosition[idx].z=-1f;
				m_gridAlpha[idx]=1;
			}
		}
	}
	protected void AddPixel(int idx)
	{
		if(!m_hashTableCurr.ContainsKey(idx))
			m_hashTableCurr.Add(idx,idx);
	}
	private void UpdateGrid(float dt)
	{
		// The tables are swapped first, so cells re-added during the loop go into the empty table,
		// not the one being walked.
		Hashtable tmp=m_hashTableCurr;
		if(m_hashTableCurr == m_hashTableA)
		{
			m_hashTableCurr = m_hashTableB;
		}
		else
		{
			m_hashTableCurr = m_hashTableA; 
		}
		foreach (DictionaryEntry kv in tmp) 
		{
			int key = (int)kv.Key;
			bool found = false;
			if(m_gridAlpha[key]  > MIN_ALPHA)
			{
				if(m_gridAlpha[key]< MIN_ALPHA)
				{
					m_gridAlpha[key] = MIN_ALPHA;
					m_gridColour[key] = m_baseColour;
					m_blitColour[key] = m_baseColour;
				}
				else
				{
					// At alpha 1 the cell shows its full drawn colour; at alpha 0.5 it is halfway
					// to the base colour.
					m_gridColour[key]= Color.Lerp(m_baseColour,m_blitColour[key],m_gridAlpha[key]);
				}
				// Example: rate 1 and dt 0.05 take alpha from 1 to 0.95.
				m_gridAlpha[key] -= dt*m_gridFadeRate[key];
				found=true;
			}
			else
			{
				m_blitColour[key] = m_baseColour;
				m_gridColour[key] = m_baseColour;
			}
			if(m_gridPosition[key].z!=0)
			{
				// Depth eases back toward 0 at the same rate as the fade and is clamped there.
				m_gridPosition[key].z+=dt*m_gridFadeRate[key];
				if(m_gridPosition[key].z>0)
					m_gridPosition[key].z=0;
				found=true;
			}
				
			if(!m_useTexture)
			{
				if(didMove) m_particles[key].position=m_gridPosition[key];
				m_particles[key].color=m_gridColour[key];
			}
			// Cells still fading or moving stay dirty for the next pass; the rest drop out until
			// drawn again.
			if(found)
		    {
				if(!m_hashTableCurr.Contains(key))
			   		m_hashTableCurr.Add(key,key);
			}
		}
		didMove=false;
		// The walked table is emptied so it can take writes after the next swap.
		tmp.Clear();
	}
	bool didMove=false;
    /// <summary>
    /// Texture-mode version of UpdateGrid: the fade is skipped for cells with zero colour alpha,
    /// such as hidden ones, but every dirty cell is still written to the texture, and Apply runs
    /// once at the end.
    /// </summary>
    virtual protected void UpdateGridTexture(float dt)
	{
		Hashtable tmp=m_hashTableCurr;
		if(m_hashTableCurr == m_hashTableA)
		{
			m_hashTableCurr = m_hashTableB;
		}
		else
		{
			m_hashTableCurr = m_hashTableA; 
		}
		foreach (DictionaryEntry kv in tmp) 
		{
			int key = (int)kv.Key;
			if(m_gridColour[key].a>0.0f)
			{
				if(m_gridAlpha[key]  > MIN_ALPHA)
				{
					if(m_gridAlpha[key]< MIN_ALPHA)
					{
						m_gridAlpha[key] = MIN_ALPHA;
						m_gridColour[key] = m_baseColour;
						m_blitColour[key] = m_baseColour;
					}
					else
					{
						m_gridColour[key]= Color.Lerp(m_baseColour,m_blitColour[key],m_gridAlpha[key]);
					}
					m_gridAlpha[key] -= dt*m_gridFadeRate[key];
					if(!m_hashTableCurr.Contains(key))
						m_hashTableCurr.Add(key,key);
				}
				else
				{
					m_blitColour[key] = m_baseColour;
					m_gridColour[key] = m_baseColour;
					m_gridColour[key].a=1.0f;
				}
			}		
			int y =	m_pixYSpacing*(key/m_pixWidth);
			// Columns are mirrored, so grid column 0 maps to the rightmost cell position in the
			// texture.
			int x = m_pixXSpacing*(m_pixWidth-1-(key%m_pixWidth));
			
			m_texture.SetPixel(x,y,m_gridColour[key]);
			// A 2x2 block is written only when the vertical spacing is above 2; otherwise each
			// cell is a single pixel.
			if(m_pixYSpacing > 2)
			{
			m_texture.SetPixel(x+1,y,m_gridColour[key]);
			m_texture.SetPixel(x,y+1,m_gridColour[key]);
			m_texture.SetPixel(x+1,y+1,m_gridColour[key]);
			}
		}
		didMove=false;
		m_texture.Apply(false);
		tmp.Clear();
	}
	public void OnGUI()
	{
   	}

    protected virtual void PreParticleUpdate()
	{

	}

	void BlitRecord(BlitRec r)
	{
		// Restores the blend state saved in the record, then passes the record to BlitEm.
		m_blendMode = r.m_blendMode ;
		m_blendModeParam = r.m_blendModeParam ;
		m_blendModeColor=r.m_blendModeColor;
		BlitEm(r.m_xpos,r.m_ypos,r.m_width,r.m_height, r.m_pixels,r.m_alpha);
	}
	void BlitRecords(bool doBlit)
	{
		if(doBlit)
		{
			for(int i=0; i<m_blitArrayIdx; i++)
			{
				BlitRecord(m_blitArray[i]);
			}
		}
		// The blend state returns to Decal with a white tint after every replay or discard, so
		// SetBlendMode settings don't carry past this point.
		m_blendMode = BlendMode.Decal;
		m_blendModeParam = 0;
		m_blendModeColor=Color.white;
		m_blitArrayIdx =0;
	}
	virtual public void Update()
	{
		if(m_showsStats)
		{
			BlitText(5,2,"I>" + m_updateIdx + " H>" +m_hashTableCurr.Count);
		}

		m_upDateTime+= Time.deltaTime;;
		// At 24 fps the rate is about 0.042 s; with 60 Hz frames an update runs every third frame
		// with dt near 0.05.
		if(m_upDateTime>m_updateRate)
		{
			BlitRecords(true);
			PreParticleUpdate();
			if(m_useTexture)
			{
				UpdateGridTexture(m_upDateTime);
			}
			else
			{
				UpdateGrid(m_upDateTime);
				particleSystem.SetParticles(m_particles,m_particles.Length);
			}
			m_upDateTime=0;
		}
		else
		{
			// On frames without an update, queued draws are discarded when m_clearFrames is set,
			// so only draws issued on the update frame itself are shown.
			if(m_clearFrames) BlitRecords(false);
		}
	}
	public float GetFadeRate()
	{
		// Cell 0's rate stands in for the whole grid.
		return m_gridFadeRate[0];
	}

	rmSpriteAnim m_currFont;

	public void SetFont(rmSpriteAnim font)
	{
		 m_currFont = font;
	}
	public rmSpriteAnim GetFont()
	{
		 return m_currFont;
	}
	public void BlitTextCentered(float y,string strText, rmSpriteAnim font=null, float xspace=1,float yspace=1, float fixedWidth=0, float alpha=1.0f)
	{
		float w = TextWidth(strText,font,xspace,yspace,fixedWidth);
		// Example: a 10-cell-wide grid and text 6 cells wide start at x=2.
		float x = (m_pixWidth-w)/2;
		BlitText(x,y,strText,font,xspace,yspace, fixedWidth, alpha);
	}

	public void BlitText(float x,float y,string strText, rmSpriteAnim font=null, float xspace=1,float yspace=1, float fixedWidth=0, float alpha=1.0f)
	{
		float currentX = x;
		float currentY = y;
		float startX = currentX;
		float rowHeight = 0;
		// Non-ASCII characters become '?' bytes.
		byte[] myByteArray = System.Text.Encoding.ASCII.GetBytes(strText ?? string.Empty); 
		int numChars = myByteArray.Length;
		if(font==null)font = m_currFont;
		if(font==null) return;
		if(strText == null) return;
		for(int i=0; i<numChars; i++)
		{
			byte ch = myByteArray[i];
			// Glyph frames start at byte 33, so '!' is frame 0 and 'A' is frame 32.
			int fi = ch-33;
			if(ch == 32)
			{
				if(fixedWidth!= 0)
					currentX += fixedWidth + xspace;
				else
					currentX += font.GetFrame(73).m_width + xspace;
			}
			else if(ch == '\n' || ch =='\r')
			{
				currentX = startX;
				// A newline goes back to the starting x and moves down by the tallest glyph on the
				// row plus yspace.
				currentY += rowHeight+yspace;
				rowHeight=0;
			}
			else
			{
				rmSpriteAnimFrame frame = font.GetFrame((uint)fi);
				if(frame!=null)
				{
					float w = frame.m_width;
					float blitX = currentX + frame.m_xoffset;
					float blitY = currentY + frame.m_yoffset;
					// fixedWidth changes only the advance; the glyph is still drawn at its own
					// size. Bytes with no frame are skipped and don't advance.
					if(fixedWidth!= 0) w = fixedWidth;
					RenderImage((int)blitX,(int)blitY, frame.m_width,frame.m_height,frame.m_rawPixelData, alpha);
					currentX += w + xspace;
					if(frame.m_height >rowHeight ) 
						rowHeight = frame.m_height;
				}
			}
		}
	}
	/// <summary>
	/// Measures with the same advance rules as BlitText without drawing anything, and returns the
	/// widest x reached on any line, including the trailing xspace: two 3-wide glyphs with xspace 1
	/// give 8.
	/// </summary>
	public float TextWidth(string strText, rmSpriteAnim font=null, float xspace=1,float yspace=1, float fixedWidth=0)
	{
		float currentX = 0;
		float currentY = 0;
		float startX = currentX;
		float rowHeight = 0;
		byte[] myByteArray = System.Text.Encoding.ASCII.GetBytes(strText ?? string.Empty); 
		int numChars = myByteArray.Length;
		float maxWidth = 0;
		if(font==null)font = m_currFont;
		if(font==null) return 0;
		if(strText == null) return 0;
		for(int i=0; i<numChars; i++)
		{
			byte ch = myByteArray[i];
			int fi = ch-33;
			if(ch == 32)
			{
				if(fixedWidth!= 0)
					currentX += fixedWidth + xspace;
				else
					currentX += font.GetFrame(73).m_width + xspace;
			}
			else if(ch == '\n' || ch =='\r')
			{
				currentX = startX;
				currentY += rowHeight+yspace;
				rowHeight=0;
			}
			else
			{
				rmSpriteAnimFrame frame = font.GetFrame((uint)fi);
				if(frame!=null)
				{
					float w = frame.m_width;
					if(fixedWidth!= 0) w = fixedWidth;
					currentX += w + xspace;
					if(frame.m_height >rowHeight ) 
						rowHeight = frame.m_height;
				}
			}
			if(currentX > maxWidth) maxWidth = currentX;
		}
		return maxWidth;
	}
}
