/*
 * Runs real loopback sockets through a small manager subclass that is pumped by hand. Each pump
 * updates, sends queued messages, hands incoming packets to a handler that records each text, then
 * checks for drop-outs. Msg writes and reads one string and replaces any queued Msg; the tests
 * check this by sending two and seeing only the second arrive. Until pumps the given managers
 * every 10 ms for up to 500 rounds, about five seconds, and reports whether the condition came
 * true. The constructor gives each test a fresh engine loop and prefs folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	// A text message; a newer one supersedes any queued one.
	class Msg : rmNetMessage
	{
		public string m_text;
		public override bool Supercedes(rmNetMessage other) { return other is Msg; }
		public override void Serialise(BinaryWriter bw) { bw.Write(m_text); }
		public override void Serialise(BinaryReader br) { m_text = br.ReadString(); }
	}

	class Handler : rmNetMessageHandler
	{
		public List<string> m_got = new List<string>();
		public override bool ProcessPacket(rmNetPacket pkt)
		{
			Msg m = new Msg();
			// Every packet is read as a Msg, since the tests send no other kind.
			m.LoadData(pkt.GetBuffer(), pkt.GetFromAddress());
			m_got.Add(m.m_text);
			return true;
		}
	}

	// Drives the manager each frame the way a game's update would.
	class Net : rmNetworkManager
	{
		public Handler m_handler = new Handler();
		public Net(rmNetConnection.rmProtocol p) : base(p) {}
		/// <summary>
		/// Outgoing messages are flushed before incoming packets are read, and drop-outs are
		/// checked last.
		/// </summary>
		public void Pump() { Update(0); ProcessOutGoingMessages(); ProcessIncomingPackets(m_handler); ProcessDropOuts(); }
	}

	class Silent : rmNetConnection
	{
		/// <summary>
		/// Moves the last-heard time back by age, so the peer looks silent for that long. The test
		/// cases around 300000 put this in milliseconds.
		/// </summary>
		public Silent(long age) : base(rmProtocol.Tcp) { m_lastTime -= age; }
	}

	static int FreePort(bool tcp)
	{
		using (Socket s = new Socket(AddressFamily.InterNetwork, tcp ? SocketType.Stream : SocketType.Dgram, tcp ? ProtocolType.Tcp : ProtocolType.Udp))
		{
			// Binding to port 0 lets the system pick a free port. Closing the socket frees the
			// number for the test to use.
			s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			return ((IPEndPoint)s.LocalEndPoint).Port;
		}
	}

	static bool Until(Func<bool> done, Action each, params Net[] nets)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			each?.Invoke();
			foreach (Net n in nets)
				n.Pump();
			Thread.Sleep(10);
		}
		return done();
	}

	public NetworkTests()
	{
		EngineLoop.Reset();
		EngineLoop.PrefsFolder = Directory.CreateTempSubdirectory().FullName;
	}

	[Theory]
	[InlineData(rmNetConnection.rmProtocol.Tcp)]
	[InlineData(rmNetConnection.rmProtocol.Udp)]
	public void ServerAndClientExchangeAndSeeADropOut(rmNetConnection.rmProtocol p)
	{
		int port = FreePort(p == rmNetConnection.rmProtocol.Tcp);
		Net server = new Net(p), client = new Net(p);
		server.StartServer(port);
		try
		{
			client.StartClient("127.0.0.1", port);
			// Pumps once before any send so the client's setup has run.
			client.Pump();
			client.SendMessage(new Msg { m_text = "old" });
			client.SendMessage(new Msg { m_text = "hello" });
			Assert.True(Until(() => server.m_handler.m_got.Count > 0, null, server, client));
			Assert.Equal(new[] { "hello" }, server.m_handler.m_got);
			Assert.Equal(1, server.GetNumConnections());

			server.SendMessage(new Msg { m_text = "back" });
			Assert.True(Until(() => client.m_handler.m_got.Count > 0, null, server, client));
			Assert.Equal("back", client.m_handler.m_got[0]);

			// A message queued just after a flush still goes out when the client shuts down.
			Thread.Sleep(250);
			client.Pump();
			client.SendMessage(new Msg { m_text = "bye" });
			client.ShutDown();
			// ShutDown removes the client's connection at once, before the server has read
			// anything.
			Assert.Equal(0, client.GetNumConnections());
			Assert.True(Until(() => server.m_handler.m_got.Contains("bye"), null, server));
			// A ping is sent each round while waiting for the server's connection count to fall to
			// zero.
			Assert.True(Until(() => server.GetNumConnections() == 0, () => server.SendMessage(new Msg { m_text = "ping" }), server));
		}
		finally
		{
			server.ShutDown();
		}
	}

	// A send to an x.x.x.255 address broadcasts; the sender, bound to the port, hears it too.
	[Fact]
	public void UdpSendToBroadcastAddressArrives()
	{
		Net net = new Net(rmNetConnection.rmProtocol.Udp);
		// The address ends in .255, so the send is a broadcast on loopback.
		net.StartClient("127.255.255.255", FreePort(false));
		net.Pump();
		net.SendMessage(new Msg { m_text = "all" });
		Assert.True(Until(() => net.m_handler.m_got.Count > 0, null, net));
		Assert.Equal("all", net.m_handler.m_got[0]);
		net.ShutDown();
	}

	[Theory]
	[InlineData(299000, 1)]
	[InlineData(301000, 0)]
	public void SilentPeerIsDroppedAfterFiveMinutes(long age, int left)
	{
		Net net = new Net(rmNetConnection.rmProtocol.Tcp);
		net.AddConnection(new Silent(age));
		// One pump decides: 299 seconds of silence keeps the peer, 301 seconds drops it.
		net.Pump();
		Assert.Equal(left, net.GetNumConnections());
	}
}
