using System.Collections.Generic;
using UnityEngine;

namespace galleRex
{
	/// <summary>
	/// Node in a graph. Can be part of the path if there are associated edges
	/// </summary>
	public class rmNode
	{
		public int m_id;
		/// <summary>
		/// Starts at 100 here, but ResetCosts overwrites it before each search.
		/// </summary>
		public int m_cost;		// reset with each search
		public int m_type;
		
		public List<rmEdge> m_edges;
		public bool m_visited;
		public rmNode m_parent;
		public Vector3 m_position;
		
		public rmNode(int type, int id)
		{
			m_type = type;
			m_id = id;
			m_cost = 100;
			m_visited = false;
			m_edges = new List<rmEdge>();
		}

		/// <summary>
		/// Edges are stored on their source node, with the source as this node's id.
		/// </summary>
		public void AddEdge(int dest, int wieght )
		{
			rmEdge edge = new rmEdge( m_id, dest, wieght );
			
			// Always true after construction; the check only guards against m_edges being cleared
			// from outside.
			if (m_edges != null )
			{
				m_edges.Add(edge);
			}
		}
		
		public void SetPosition( Vector3 p )
		{
			m_position = p;
		}
	};


}
