namespace galleRex
{
	public class rmEdge
	{
	    public int m_start;      // Index of the start vertex
	    public int m_end;        // Index of the end vertex
	    /// <summary>
	    /// Edge weight is taken as given; the constructor does no range check.
	    /// </summary>
	    public int m_wieght;   // We can make them all 1's. It's just positive inteter for our purpose

		public rmEdge(int start, int end, int weight)
		{
			m_start = start;
			m_end = end;
			m_wieght = weight;
		}
	}
}
