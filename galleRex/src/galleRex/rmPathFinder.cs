using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
namespace galleRex {

  /// <summary>
  /// Path finder.
  /// </summary>
  public class rmPathFinder  {

    /// <summary>
    /// Searches a graph of nodes for the cheapest route. Node cost, visited and parent fields are
    /// written during a search and are not reset here.
    /// </summary>
    public    rmNode[]  m_nodes;    // The edges and verticies of the graph
    public    int[]     m_path;     // The shortest path from start to end in a reverse order array
    public   bool      m_done;

    public rmPathFinder( rmNode[] nodes ) {

      m_nodes = nodes;
    }

    public void Log( string msg ) {
    }

    /// <summary>
    /// Finds the path.
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="start">The Start.</param>
    /// <param name="end">The End.</param>
    public IEnumerator FindPathAsync(
      int start,
      int end
    ) {

      m_done = true;
      m_path = null;
      int depth = 0;

      // Invalid indices leave m_done true and m_path null.
      if ( m_nodes == null || start >= m_nodes.Length || start < 0 || end >= m_nodes.Length || end < 0) {
        yield break;
      }

      m_done = false;

      rmNode to = m_nodes[ end ];
      rmNode from = m_nodes[ start ];
      rmNode currNode = null;

      from.m_cost = 0;

      // Continue until we find the "to" verticy or we just cannot find anymore wheree.g. start is
      // at one part of the graph and the "to" is in another with no connection
      for ( ;; ) {
        // Picks the unvisited node with the lowest cost plus straight-line distance to the goal,
        // so the search moves toward the target.
        currNode = FindCheapest( to.m_position );
        if ( currNode == null ) {
          Log("no curr node");
          m_done = true;
          yield break;
        }
        // 10000 serves as the "not yet reached" cost threshold, so the goal counts as found only
        // once a real cost has reached it.
        if ( currNode == to && to.m_cost < 10000 ) {
          Log("To node found");
          break;
        }

        currNode.m_visited = true;

        foreach( rmEdge ee in currNode.m_edges ) {
          // An edge pointing outside the node array aborts the search.
          if ( ee.m_end >= m_nodes.Length ) {
            m_done = true;
            yield break;
          }
          rmNode _node = m_nodes[ ee.m_end  ];

          int defCost = currNode.m_cost + ee.m_wieght;
          if ( defCost < _node.m_cost ) {
            _node.m_parent = currNode;
            _node.m_cost = defCost;
          }
        }

        yield return new WaitForEndOfFrame();
      }

      currNode = to;

      if ( to.m_parent == null ) {
        Log("no to parent");
        m_done = true;
        yield break;
      }

      // The first walk up the parents only counts the steps, so the array can be sized exactly;
      // one extra slot holds the start node.
      for ( ; currNode != null && currNode != from; currNode = currNode.m_parent ) {
        depth ++;
        Log( "path = " + currNode.m_id );
      }

      m_path = new int[depth+1];
      currNode = to;
      depth = 0;
      for ( ; currNode != null && currNode != from; currNode = currNode.m_parent ) {
        m_path[ depth++ ] = currNode.m_id;
      }

      // The path is stored end first: m_path[0] is the goal and the last entry is the start.
      m_path[ depth ] = from.m_id;
      m_done = true;
    }

    public bool LoadWaypoints( rmPathFinderPath wayPoint ) {
      bool rtn = false;
      if ( wayPoint != null && m_path != null ) {
        // Walks m_path backwards, so the waypoints run from start to goal.
        for ( int i = m_path.Length - 1; i >= 0; ) {
          wayPoint.AddWayPoint( m_nodes[ m_path[i--] ].m_position );
          rtn = true;
        }

        return rtn;
      }
      return false;
    }

    /// <summary>
    /// Finds the path.
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="start">The Start.</param>
    /// <param name="end">The End.</param>
    public int[]
    FindPath(
      int start,
      int end,
      rmPathFinderPath wayPointPath
    ) {

      int[] path = null;
      int depth = 0;
      m_done = true;

      if ( m_nodes == null )                          return null;
      if ( start >= m_nodes.Length || start < 0 )     return null;
      if ( end >= m_nodes.Length || end < 0 )         return null;

      rmNode to       = m_nodes[ end ];
      rmNode from     = m_nodes[ start ];
      rmNode currNode = null;

      from.m_cost = 0;

      // Continue until we find the "to" verticy or we just cannot find anymore wheree.g. start is
      // at one part of the graph and the "to" is in another with no connection
      while ( true ) {
        currNode = FindCheapest( to.m_position );
        if ( currNode == null ) {
          Debug.LogWarning("Null = currNode" );
          return null;   // no path found
        }
        if ( currNode == to && to.m_cost < 10000 ) {
          // path found
          break;
        }

        currNode.m_visited = true;

        foreach( rmEdge ee in currNode.m_edges ) {
          if ( ee.m_end >= m_nodes.Length ) {
            Debug.LogError("end out of range");
            m_done = true;
            return null;
          }
          // destionatino node to check if costs are less to get there go other way
          rmNode node = m_nodes[ ee.m_end  ];

          int defCost = currNode.m_cost + ee.m_wieght;
          if ( defCost < node.m_cost ) {
            node.m_parent = currNode;
            node.m_cost = defCost;
          }
        }
      }

      currNode = to;

      if ( to.m_parent == null ) {
        return null; // no backward path??? error
      }

      // count size of path to store int array
      for ( ; currNode != null && currNode != from; currNode = currNode.m_parent ) {
          depth ++;
          Log( "path = " + currNode.m_id );
      }

      path = new int[depth+1];
      currNode = to;
      depth = 0;
      for ( ; currNode != null && currNode != from; currNode = currNode.m_parent ) {
        path[ depth++ ] = currNode.m_id;
      }

      path[ depth ] = from.m_id;      // finally add the start

      if ( wayPointPath != null ) {
        // Adds nodes from the start up to just before the goal, then adds the goal itself. The
        // waypoints end up in forward order.
        while( depth > 0 ) {
          wayPointPath.AddWayPoint( m_nodes[ path[depth--] ].m_position );
        }
        wayPointPath.AddWayPoint( to.m_position );
      }
      return path;
    }

    private  rmNode FindCheapest( Vector3 dstPos ) {
      // This sets the ceiling a candidate must beat, so a node whose cost plus distance reaches
      // 1e7 is never chosen.
      float cheapest = 10000000f;

      rmNode rtn = null;

      for ( int i = 0; i < m_nodes.Length; i++ ) {

        rmNode node = m_nodes[ i ];

        if ( !node.m_visited ) {
          float dist = (dstPos - node.m_position ).magnitude;
          if ( ( node.m_cost + dist) < cheapest ) {
            rtn = node;
            cheapest = node.m_cost + dist;
          }
        }
      }

      return rtn;
    }

  }
}
