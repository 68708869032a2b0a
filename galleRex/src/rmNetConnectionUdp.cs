using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// UDP connection with one client that both sends and receives. A broadcast connection binds m_port;
/// any other binds a free port, so a server on m_port of the same host can answer it. Sends go to
/// m_strHostAddress.
/// </summary>
public class rmNetConnectionUdp : rmNetConnection {

  volatile UdpClient   m_sendClient;

  //------------------------------------------
  public rmNetConnectionUdp():base(rmProtocol.Udp) {

    // Sets the base class send rate to 0.2.
    SetSendRate( 0.2f );
  }

  void StartSession() {
    if ( m_isBroadcast ) {

      IPEndPoint localpt = new IPEndPoint(IPAddress.Any, m_port);
      m_sendClient = new UdpClient();
      // ReuseAddress lets several sockets bind the same port, which broadcast peers on one machine
      // need.
      m_sendClient.Client.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,true);
      m_sendClient.Client.Bind(localpt);
      m_sendClient.EnableBroadcast = true;
    }
    else {
      IPEndPoint sendEp = new IPEndPoint(IPAddress.Parse( m_strHostAddress ), m_port);
      IPEndPoint localpt = new IPEndPoint(IPAddress.Any, 0);

      m_sendClient = new UdpClient();
      m_sendClient.Client.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,true);
      m_sendClient.Client.Bind(localpt);
    }
  }

  public override void DisConnect() {
    // Queued messages are flushed, in the base disconnect at the latest, before the socket closes.
    SendAllOutGoingMessages();

    base.DisConnect();
    if ( null != m_sendClient) {
      m_sendClient.Close();
    }
  }

  // ------------------------------------------
  // async receive
  // ------------------------------------------
  private void BeginAsyncReceive() {
    if ( null != m_sendClient ) {
      // BeginReceive( what code to run after data received, parm );
      m_sendClient.BeginReceive( new AsyncCallback(EndAsyncReceive), null );
    }
  }

  // ------------------------------------------
  // async receive
  // ------------------------------------------
  private void EndAsyncReceive(IAsyncResult objResult) {
    IPEndPoint sender = new IPEndPoint(IPAddress.Any, m_port);
    // Runs on a thread-pool callback, not the Unity main thread. ProcessIncomingPacket is reached
    // from that thread, so a client closed under a pending receive must not throw out of it.
    try {
      byte[] rcv = m_sendClient.EndReceive(objResult, ref sender);
      string srcAddress = sender.Address.ToString();
      // An empty datagram is not queued, but the next receive is armed after every datagram.
      if (rcv.Length > 0) {
        ProcessIncomingPacket( rcv, rcv.Length, srcAddress );
      }
      BeginAsyncReceive();
    } catch (Exception ) {
      m_lastTime = 0;
    }
  }

  //------------------------------------------
  // Start sending
  //------------------------------------------
  public override void StartSending() {
    try {
      StartSession();
    } catch (Exception ) {
      // A failed bind or an unparsable host flags the link as dead and closes the half-made client.
      m_lastTime = 0;
      ShutdownConnection();
    }
  }

  //------------------------------------------
  // Start listening start listening async data
  //------------------------------------------
  public override void StartListening() {
    BeginAsyncReceive();
  }

  //------------------------------------------
  // Write Bytes to the network
  //------------------------------------------
  protected override void WriteBytes(byte[] buff, int size) {
    if ( buff != null && size > 0 && null != m_sendClient) {
      int sent = 0;

      try {
        // The host string is parsed on every write; an unparsable address counts as a failed send.
        IPEndPoint sendEp = new IPEndPoint(IPAddress.Parse( m_strHostAddress ), m_port);
        sent = m_sendClient.Send( buff, size, sendEp);
        m_lastTime = rmUtil.GetTimeMillis();
      } catch (Exception ) {}

      if ( sent != size ) {
        // Zeroing m_lastTime marks the connection as dead for the base class. A thrown send leaves
        // sent at 0, so it is caught here too.
        m_lastTime = 0; // flag as dead connection, something wrong
      }
    }
  }

  //------------------------------------------
  // Shutdown the connection
  //------------------------------------------
  public override void ShutdownConnection() {

    if ( null != m_sendClient ) {
      m_sendClient.Close();
      m_sendClient = null;;
    }
  }

  //------------------------------------------
  // Is Connected?
  //------------------------------------------
  public override bool IsConnected() {
    return( base.IsConnected() );
  }

}
