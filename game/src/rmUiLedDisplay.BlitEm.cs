using UnityEngine;

public partial class rmUiLedDisplay
{
	/// <summary>
	/// Draws a queued image onto the grid with the blend mode it was queued with. Source rows are
	/// read bottom-up, as GetPixels gives them, so the image's last row lands at grid row y, the
	/// same as BlitPixels. Points off the grid are skipped.
	/// </summary>
	void BlitEm(int x, int y, int w, int h, Color[] px, float alpha)
	{
		if(x> (m_pixWidth-1)) return;
		if(y> (m_pixHeight-1)) return;
		if((x+w) < 0) return;
		if((y+h) < 0) return;
		if(px != null)
		{
			for(int j=0; j<h; j++)
			{
				for(int i=0; i<w; i++)
				{
					BlitPixel(x+i,y+j,px[(h-1-j)*w+i],alpha);
				}
				if((y+j)>(m_pixHeight-1))return;
			}
		}
	}
}
