using System.Linq;
using UnityEngine;

namespace galleRex
{
	/// <summary>
	/// Square grid path map laid out from m_start along +x and +z, steps cells per side, with one
	/// node per cell and edges to up to eight neighbours.
	/// </summary>
	public class rmPathFinderEdgeMapper
	{
		private Vector3 m_start;
		private Vector3 m_end;
		private int m_gridXsize;
		private int m_gridZsize;
		private int m_numCells;
		private float m_cellSize;
		private rmNode[] m_nodes;
		private LayerMask m_layerMask;

		public rmNode[] GetNodes()
		{
			return m_nodes;
		}

		public int WorldPosToNodeIdx(Vector3 pos)
		{
			Vector3 v = pos - m_start;
			// Casting to int truncates toward zero, so positions just below m_start on either axis
			// still land in cell 0 rather than returning -1.
			int idx = (int) (v.x / m_cellSize);
			int idz = (int) (v.z / m_cellSize);

			// Check there is not out of bounds
			if(idx < 0)
				return -1;
			if (idz < 0)
				return -1;

			if (idx >= m_gridXsize)
				return -1;
			if (idz >= m_gridZsize)
				return -1;

			// Row stride is m_gridZsize; this only matches the layout used elsewhere because the
			// grid is always square (both sizes equal steps).
			return idx + (idz * m_gridZsize);

		}

		public void BlockNodeAt(Vector3 pos)
		{
			// Positions outside the grid give -1 and are ignored.
			int id = WorldPosToNodeIdx(pos);
			if(id != -1)
			{
				rmNode toBlock = m_nodes[id];

				// Go through every node and turn off path to this node.
				foreach(rmNode node in m_nodes)
				{
					if(node == toBlock)
						continue;

					foreach(rmEdge edge in node.m_edges)
					{
						// Incoming edges get weight 1000, the same cost as a blocked line of
						// sight, so the cell is avoided rather than removed; its own outgoing
						// edges stay as they are.
						if(edge.m_end == id)
							edge.m_wieght = 1000;
					}
				}
			}
		}
		
		public rmPathFinderEdgeMapper(Vector3 start, Vector3 end, int steps, LayerMask mask)
		{
			m_start = start;
			m_end = end;
			m_layerMask = mask;

			m_gridXsize = steps;
			m_gridZsize = steps;
			// Cell size comes from the x span alone, so the z extent of end has no effect; for
			// example a span of 20 with 10 steps gives 2-unit cells on both axes.
			m_cellSize = Mathf.Abs(end.x-start.x) / steps;
			m_numCells = m_gridXsize*m_gridZsize;

			m_nodes = new rmNode[m_numCells];
		}

		public void ResetCosts(int cost)
		{
			for (int z=0;z<m_gridZsize;z++)
			{
				for (int x=0;x<m_gridXsize;x++)
				{
					// Must run after Update has built the nodes, otherwise every slot is null.
					m_nodes[z*m_gridZsize + x].m_cost = cost;
					m_nodes[z*m_gridZsize + x].m_visited = false;
				}
			}
		}

		protected virtual bool IsLineClear(int srcX, int srcZ, int dstX, int dstZ)
		{
			// Work out start and end line positions
			Vector3 from = m_start + new Vector3 ( (float)srcX * m_cellSize, 0, (float)srcZ * m_cellSize);
			Vector3 to = m_start + new Vector3 ( (float)dstX * m_cellSize, 0, (float)dstZ * m_cellSize);

			// Floor 0.0 is pants so check up a little
			from = from + (Vector3.up * 0.5f);
			to = to + (Vector3.up * 0.5f);

			// Calculate direction
			Vector3 dir = (to - from);
			float len = dir.magnitude;
		
			// Raycasts are cast both ways, because a ray that starts inside a collider does not
			// report that collider.
			if(Physics.Raycast(from, dir.normalized, len, (int)m_layerMask))
				return false;

			dir = (from - to);
			if(Physics.Raycast(to, dir.normalized, len, (int)m_layerMask))
				return false;

			return true;
		}

		//
		// Check the bounds of our little world
		//
		bool IsValidEdge(int srcX, int srcZ, int dstX, int dstZ)
		{
			if (dstX < 0 )
				return false;
			// Uses == instead of >= because neighbour offsets are at most one cell, so a
			// destination can overshoot the grid by one at most.
			if (dstX == m_gridXsize )
				return false;
			if (dstZ < 0)
				return false;
			if (dstZ == m_gridZsize)
				return false;
			
			return true;
		}


		
		private void CalcNodeEdges(int x, int z, rmNode node)
		{
			// Up to eight neighbour checks
			int[]offsets = {  -1,-1,	 0,-1,	 1,-1,
							 -1, 0,		 	1,0,
							 -1, 1,		 0, 1,	1,1}; 

			
			for (int idx=0;idx<offsets.Length;idx+=2)
			{
				// Calculate next source positions
				int sx = x + offsets[idx];
				int sz = z + offsets[idx+1];
				// Computed before the bounds check; it is only used when the neighbour is valid.
				int destIdx  = sx + sz*m_gridZsize;

				if (IsValidEdge(x,z, sx, sz))
				{
					bool lineClear;
								
					lineClear = IsLineClear(x, z, sx, sz);
								
					if (lineClear)
					{
						node.AddEdge(destIdx,1);
					}
					else
					{
						// Blocked neighbours still get an edge, with a high weight rather than
						// none, so the graph shape stays fixed.
						node.AddEdge(destIdx,1000);
					}
				}
			}
		}
		
		// calculate all the nodes in the world
		public void Update()
		{
			// Create all the nodes in the world
			for (int z = 0; z < m_gridZsize; z++)
			{
				for (int x=0;x<m_gridXsize;x++)
				{
					int idx = z * m_gridZsize + x;
					m_nodes[idx] = new rmNode(0, idx);
					m_nodes[idx].m_position = m_start + new Vector3((float)x * m_cellSize, 0 , (float)z * m_cellSize);
					CalcNodeEdges(x, z, m_nodes[idx]);
				}
			}
		}



		//
		// DEBUG
		//

		//
		// Draw the graph in 3D to show what is blocked and what is not
		//
		public void DrawEdges()
		{
			foreach (rmNode node in m_nodes)
			{
				foreach(rmEdge edge in node.m_edges)
				{
					// Only draws edges above 100, which are the blocked ones weighted 1000.
					if(edge.m_wieght > 100)
					{
						GUI.color = Color.white;
						Debug.DrawLine( m_nodes[edge.m_start].m_position, m_nodes[edge.m_end].m_position );
					}
				}
			}
		}

		


	};


}
