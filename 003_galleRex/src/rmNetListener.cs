using System.Net.Sockets;

/// <summary>
/// Keeps the network manager it was created for.
/// </summary>
public class rmNetListener
{
	private rmNetworkManager m_net;

	public rmNetListener(rmNetworkManager net, rmNetConnection.rmProtocol p)
	{
		m_net = net;
	}


	public void Run()
	{
	}
}
