/*
 * Keeps the network connections for a server or a client. New connections, from StartClient or
 * from the listener, go first into a locked pending list, and Update moves them into the main
 * list. The send, receive and drop-out passes then walk the main list without a lock. The protocol
 * chosen at construction decides whether the UDP or TCP connection classes are used.
 */
using System;
using System.Collections.Generic;

public class rmNetworkManager
{
	private List<rmNetConnection> m_connectionList;

	/// <summary>
	/// Guarded by a lock on the list itself and drained into m_connectionList by
	/// ProcessNewConnections.
	/// </summary>
	private	List<rmNetConnection> m_newConnectionList;

	private rmNetConnection.rmProtocol m_protocol;
	private rmNetListener m_listener;

	//--------------
	public rmNetworkManager(rmNetConnection.rmProtocol protocol = rmNetConnection.rmProtocol.Tcp)
	{
		m_protocol = protocol;
		m_connectionList = new List<rmNetConnection>();
		m_newConnectionList = new List<rmNetConnection>();
	}

	public virtual void StartServer(int port)
	{
		CreateListener(port);
	}

	public virtual void StartClient(string serverAddress, int serverPort)
	{
		rmNetConnection conn;
		if(m_protocol == rmNetConnection.rmProtocol.Udp)
		{
			conn = new rmNetConnectionUdp();
		}
		else
		{
			conn = new rmNetConnectionTcp();
		}
		conn.Connect(serverAddress, serverPort);
		// The connection is only queued here, so SendMessage does not reach it until the next
		// Update.
		AddConnection(conn);
	}

	public virtual void ShutDown()
	{
		if(m_listener != null)
		{
			m_listener.Stop();
			m_listener = null;
		}
		CloseConnections();
	}

	//--------------
	public virtual void CreateListener(int port)
	{
		m_listener = new rmNetListener(this, m_protocol);
		m_listener.Start(port);
	}

	//--------------
	/// <summary>
	/// Adds the connection.
	/// </summary>
	/// <returns>The connection's id, or 0 if it was not added.</returns>
	public int AddConnection(rmNetConnection conn)
	{
		int retVal = 0;
		// The duplicate check looks only at the main list, so a connection still waiting can be
		// queued twice. The listener's thread adds here too.
		if((conn != null) && (m_connectionList.IndexOf(conn) == -1))
		{
			lock(m_newConnectionList)
			{
				m_newConnectionList.Add(conn);
			}
			retVal = conn.GetId();
		}
		return retVal;
	}

	//--------------
	public void ProcessDropOuts()
	{
		// Drop-outs are gathered first because removing from m_connectionList while the foreach
		// walks it would throw.
		List<rmNetConnection> dropOuts = new List<rmNetConnection>();
		foreach(rmNetConnection conn in m_connectionList)
		{
			if(conn.IsConnected() == false)
			{
				dropOuts.Add(conn);
			}
		}
		if(dropOuts.Count > 0)
		{
			foreach(rmNetConnection conn in dropOuts)
			{
				m_connectionList.Remove(conn);
				conn.ShutdownConnection();
			}
			dropOuts.Clear();
		}
	}

	//--------------
	public virtual void CloseConnections()
	{
		// Pending connections are folded in first so that they are closed too rather than left in
		// the queue.
		ProcessNewConnections();
		foreach(rmNetConnection conn in m_connectionList)
		{
			conn.DisConnect();
			conn.ShutdownConnection();
		}
		m_connectionList.Clear();
	}

	//--------------
	public void SendMessage(rmNetMessage msg, int connectionId = 0)
	{
		foreach (rmNetConnection conn in m_connectionList)
		{
			// An id of 0 sends to every connection in the main list; SendMessage(msg, 3) reaches
			// only the connection whose GetId returns 3.
			if ((0 == connectionId) || (conn.GetId() == connectionId))
			{
				conn.SendMessage(msg);
			}
		}
	}

	//--------------
	protected void ProcessIncomingPackets(rmNetMessageHandler handler)
	{
		foreach (rmNetConnection conn in m_connectionList)
		{
			conn.ProcessIncomingPackets(handler);
		}
	}
	//--------------
	protected void ProcessOutGoingMessages()
	{
		foreach (rmNetConnection conn in m_connectionList)
		{
			conn.SendAllOutGoingMessages();
		}
	}
	//--------------
	// Called by both Server and Clients to get New Client Connections added into
	// the main connection list.

	private void ProcessNewConnections()
	{
		lock (m_newConnectionList)
		{
			foreach (rmNetConnection conn in m_newConnectionList)
			{
				m_connectionList.Add(conn);
			}
			m_newConnectionList.Clear();
		}
	}

	//--------------
	public int GetNumConnections() { return m_connectionList.Count; }

	//--------------
	public virtual void Update(float dt) {
		ProcessNewConnections();
	}
}
