using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// TCP connection that connects on a background thread and receives through a chain of async reads
/// into a 4096-byte buffer.
/// </summary>
public class rmNetConnectionTcp : rmNetConnection {
  const int MAX_BUFFER_SIZE = 4096;
  byte[]        m_dataRcvBuf;
  MemoryStream  m_ms;
  BinaryWriter  m_buff;

  //------------------------------------------
  public rmNetConnectionTcp():base(rmProtocol.Tcp) {
    m_dataRcvBuf = new byte[MAX_BUFFER_SIZE];
    m_ms = new MemoryStream(MAX_BUFFER_SIZE);
    m_buff = new BinaryWriter( m_ms );
  }

  void StartSession() {
    Thread t = new Thread( StartComms );
    // A background thread does not keep the process alive when the application quits.
    t.IsBackground = true;
    t.Start();
  }

  public override void DisConnect() {
    base.DisConnect();
  }

  // ------------------------------------------
  // async receive
  // ------------------------------------------
  private void BeginAsyncReceive() {

    if ( null != m_socket ) {
      try {
        // Passing OnBytesReceived as the callback chains reads: each completion arms the next.
        m_socket.BeginReceive(m_dataRcvBuf, 0, m_dataRcvBuf.Length, SocketFlags.None, OnBytesReceived, this);
      } catch (Exception ) { // error
        m_lastTime = 0;
      }
    }
  }

  // ------------------------------------------
  // async receive
  // ------------------------------------------
  protected void OnBytesReceived(IAsyncResult result) {

    if ( null != m_socket ) {
      try {
        // Returns the number of bytes read from or written to the internal storage buffer.
        int received = m_socket.EndReceive( result );

        // Zero bytes means the peer closed the connection, so it falls through to mark it dead.
        if ( 0 < received ) {
          // ---------------------------
          // Copy from destination buffer to message buffer
          // The copy to the memory stream
          // ---------------------------
          m_buff.Write( m_dataRcvBuf, 0, received );
          IPEndPoint sender = m_socket.RemoteEndPoint as IPEndPoint;
          // Each chunk is handed on as it arrives. TCP does not keep message boundaries, so one
          // chunk may hold part of a message or several.
          ProcessIncomingPacket( m_ms.ToArray(), (int) m_ms.Length, sender.Address.ToString() );
          // The stream is rewound and emptied so the next chunk starts at offset 0.
          m_ms.Seek(0, SeekOrigin.Begin);
          m_ms.SetLength(0);
          BeginAsyncReceive();
          return;
        }
        m_lastTime = 0;
      } catch ( Exception ) {
        m_lastTime = 0;
      }
    }
  }

  //------------------------------------------
  // Start sending
  //------------------------------------------
  public override void StartSending() {
    try {
      // tcp uses a thread to connect, is async
      StartSession();
    } catch (Exception ) {
      m_lastTime = 0; // flag to re connect
    }
  }

  //------------------------------------------
  // Start listening start listening async data
  //------------------------------------------
  public override void StartListening() {

    if ( null != m_socket ) {

      BeginAsyncReceive();
      return;
    }
  }

  //------------------------------------------
  // Communications thread
  //------------------------------------------
  public void StartComms() {
    CreateAndConnectSocket();

    if ( null != m_socket ) {
      StartListening();

      return;
    }

    m_lastTime = 0; // flag to reconnect
  }
}
