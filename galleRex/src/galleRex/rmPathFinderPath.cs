using System.Collections.Generic;
using UnityEngine;

namespace galleRex {
  /// <summary>
  /// rmPathFinederPath contains vector waypoints as an array, for a path
  /// A game ai can set a way point and then run the path.
  /// the user can determine when the way point has been reached and
  /// get the next way point.
  ///
  /// </summary>
  public class rmPathFinderPath {

    List<Vector3>  m_wayPoints;

    int            m_currIdx;

    /// <summary>
    /// Initializes a new instance of the <see cref="rmPathFinderPath"/> class.
    /// </summary>
    public rmPathFinderPath() {

    		m_wayPoints = new List<Vector3>();

    		m_currIdx = 0;
    	}

    /// <summary>
    /// Adds the way point to the way point list.
    /// </summary>
    /// <param name="pos">Pos.</param>
    public void AddWayPoint( Vector3 pos ) {

    		if ( m_wayPoints != null ) {

    			m_wayPoints.Add( pos );
    		}
    	}

    /// <summary>
    /// Gets the next way point, returns Vector3 zero if none left.
    /// </summary>
    /// <returns>The next way point.</returns>
    public Vector3 GetNextWayPoint() {

    		if ( m_wayPoints != null && m_currIdx < m_wayPoints.Count ) {

    			return m_wayPoints[ m_currIdx++ ];
    		}

    		return Vector3.zero;
    	}

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {

    		// Only rewinds the cursor; the stored points are kept.
    		m_currIdx = 0;
    	}

    /// <summary>
    /// Plots the path, creates cubes at each way point.
    /// </summary>
    public void PlotPath() {
       GameObject c;

       foreach( Vector3 n in m_wayPoints ) {
        c = GameObject.CreatePrimitive( PrimitiveType.Cube );
        c.transform.position = n;
        // Each debug cube destroys itself after 5 seconds.
        GameObject.Destroy( c, 5f );
       }
    }
  }
}
