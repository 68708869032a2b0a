using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Listens on a port for the network manager it was created for. Each TCP client it accepts, and
/// each UDP sender it first hears from, becomes a connection that it hands to the manager.
/// </summary>
public class rmNetListener
{
	private rmNetworkManager m_net;
	private rmNetConnection.rmProtocol m_protocol;
	private Socket m_socket;
	// UDP has one socket for all senders, so datagrams are passed on to the sender's connection.
	private Dictionary<string, rmNetConnection> m_peers = new Dictionary<string, rmNetConnection>();

	public rmNetListener(rmNetworkManager net, rmNetConnection.rmProtocol p)
	{
		m_net = net;
		m_protocol = p;
	}

	public void Start(int port)
	{
		bool tcp = (m_protocol == rmNetConnection.rmProtocol.Tcp);
		m_socket = new Socket(AddressFamily.InterNetwork, tcp ? SocketType.Stream : SocketType.Dgram, tcp ? ProtocolType.Tcp : ProtocolType.Udp);
		m_socket.Bind(new IPEndPoint(IPAddress.Any, port));
		if(tcp)
		{
			m_socket.Listen(8);
		}
		Thread t = new Thread(Run);
		t.IsBackground = true;
		t.Start();
	}

	// Closing the socket ends Run.
	public void Stop()
	{
		m_socket.Close();
	}

	public void Run()
	{
		byte[] buff = new byte[4096];
		try
		{
			while(true)
			{
				rmNetConnection conn;
				if(m_protocol == rmNetConnection.rmProtocol.Tcp)
				{
					conn = new rmNetConnection(m_protocol);
					conn.Accept(m_socket.Accept());
					m_net.AddConnection(conn);
					continue;
				}
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int size = m_socket.ReceiveFrom(buff, ref from);
				if(!m_peers.TryGetValue(from.ToString(), out conn) || !conn.IsConnected())
				{
					// The connection answers from a socket of its own, connected to the sender.
					Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					s.Connect(from);
					conn = new rmNetConnection(m_protocol);
					conn.Accept(s);
					m_peers[from.ToString()] = conn;
					m_net.AddConnection(conn);
				}
				conn.ProcessIncomingPacket(buff, size, ((IPEndPoint)from).Address.ToString());
			}
		}
		catch(System.Exception)
		{
		}
	}
}
