/*
 * Wraps one TCP or UDP socket for a game's networking. A background thread, started by Accept,
 * receives bytes in Run and turns each read into an rmNetPacket on a concurrent queue. The main
 * thread drains that queue through ProcessIncomingPackets into a handler. Outgoing rmNetMessages
 * go through SendMessage, which marks queued messages the new one supersedes;
 * SendAllOutGoingMessages then serialises and sends the queue at most once per send interval.
 * m_lastTime tracks liveness: zero means the connection dropped, and otherwise it counts as
 * connected until five minutes pass without traffic.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;


public class rmNetConnection
{
    /// <summary>
    /// The size of Run's receive buffer, so a single Receive yields at most 4096 bytes per packet.
    /// </summary>
    protected const int NETPACKET_BUFFER_SIZE = 4096;
    /// <summary>
    /// Only the initial capacity of m_outQueue; nothing caps the queue at this size.
    /// </summary>
    protected const int NETPACKET_MAX_NUM = 128;
    /// <summary>
    /// 1000 * 60 * 5 = 300000 ms, the silence after which IsConnected reports false.
    /// </summary>
    protected const int DROPOUT_TIME_MILLIS = 1000 * 60 * 5;

    // Filled by socket threads and drained by the main thread.
    System.Collections.Concurrent.ConcurrentQueue<rmNetPacket> m_inQueue;
    /// <summary>
    /// A plain Queue&lt;T&gt; is not synchronised, so SendMessage, SendAllOutGoingMessages and
    /// DisConnect need to run on the same thread.
    /// </summary>
    Queue<rmNetMessage> m_outQueue;

    volatile protected Socket m_socket;
    /// <summary>
    /// Set by ShutdownConnection and read by Run's loop on the receive thread; volatile keeps the
    /// loop from missing the change.
    /// </summary>
    volatile protected bool m_done;

    public enum rmProtocol
    {
        None,
        Udp,
        Tcp
    }

    protected rmProtocol m_protocol;
    protected int m_port;
    protected string m_strHostAddress;
    protected bool m_isBroadcast;

    /// <summary>
    /// Milliseconds of the last traffic or connect attempt. Zero marks a dropped connection and is
    /// set by failed connects, failed sends, receive errors, peer close and DisConnect.
    /// </summary>
    protected long m_lastTime;
    protected int m_inBytes;
    protected int m_packetsIn;
    protected System.Threading.Thread m_thread;
    protected int m_id;
    /// <summary>
    /// A shared counter, so the first connection gets id 1, the next 2, and so on.
    /// </summary>
    static int s_masterId;


    public rmNetConnection(rmProtocol protocol)
    {
        m_protocol = protocol;

        m_inQueue = new System.Collections.Concurrent.ConcurrentQueue<rmNetPacket>();
        m_outQueue = new Queue<rmNetMessage>(NETPACKET_MAX_NUM);
        m_id = ++s_masterId;
        m_lastTime = rmUtil.GetTimeMillis();
        // Starting the clock now means the first flush waits one full send interval.
        m_lastSendTime=System.DateTime.Now;
    }


    public virtual void DisConnect()
    {
        // The send interval is waived so queued messages go out before the socket closes.
        m_lastSendTime = System.DateTime.MinValue;
        SendAllOutGoingMessages();
        if (m_socket != null)
            m_socket.Close();
        // IsConnected turns false at once; the receive thread keeps running until
        // ShutdownConnection.
        m_lastTime = 0;
    }
    private System.DateTime m_lastSendTime;
    float m_sendRate = 0.2f;//5 per second
    public void SetSendRate(float rate)
    {
        m_sendRate = rate;
    }

    public int GetId()
    {
        return m_id;
    }
    public string GetIpAdddress()
    {
        return m_strHostAddress;
    }
    public virtual void ShutdownConnection()
    {
        //
        // lets kill the connection here.
        //
        if (m_thread != null)
        {
            // m_done must be set before Join or Run never leaves its loop. Run's 0.1 s poll bounds
            // how long it takes to notice.
            m_done = true;
            m_thread.Join();
            m_thread = null;
        }

        if (m_socket != null)
        {
            // A dropped peer leaves the socket unconnected, and it is closed all the same.
            m_socket.Close();
            m_socket = null;
        }
    }

    public virtual bool IsConnected()
    {
        if (m_lastTime == 0)
        {
            return false;
        }
        long timeNow = rmUtil.GetTimeMillis();
        long diff = timeNow - m_lastTime;

        // Example: last traffic at 1000000 and now 1300001 gives a diff of 300001, which exceeds
        // 300000, so the connection counts as dropped.
        if (diff > DROPOUT_TIME_MILLIS)
        {
            return false;
        }

        return true;
    }

    public virtual void StartSending()
    {

    }

    public virtual void StartListening()
    {

    }

    public void Connect(string server, int port)
    {
        m_strHostAddress = server;
        m_port = port;
        m_lastTime = rmUtil.GetTimeMillis();

        // CreateAndConnectSocket checks the same ".255" suffix to enable broadcast on the socket.
        if (server.EndsWith(".255"))
        {
            m_isBroadcast = true;
        }
        else
        {
            m_isBroadcast = false;
        }
        // The base versions of StartSending and StartListening do nothing. If StartSending zeroes
        // m_lastTime, for example through a failed CreateAndConnectSocket, listening is skipped.
        StartSending();
        if(IsConnected())
            StartListening();
    }

    //replaced OldCreate because it didnt conenct to udp
    protected void CreateAndConnectSocket()
    {
        Socket t_socket =null;
        try
        {
            // Parse accepts only a literal address, so a host name throws and ends up in the
            // catch; CreateAndConnectSocketOld resolves names through DNS instead.
            IPAddress address = IPAddress.Parse(m_strHostAddress);
            IPEndPoint ep = new IPEndPoint(address, m_port);
            
            if (m_protocol == rmProtocol.Tcp)
            {
                t_socket = new Socket(ep.AddressFamily, SocketType.Stream,ProtocolType.Tcp);
            }
            else
            {
                t_socket = new Socket(ep.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            }
            
            if (m_strHostAddress.EndsWith(".255"))
            {
                t_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            }
            /**
             * Will this cause problems elsewhere? The benefit is the 
             * app can terminate and run again without having to wait 
             * for TCP to actually close the port
             **/
            t_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress,true);
            t_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, Convert.ToInt32(true));
            
            // For UDP, Connect only fixes the default remote endpoint. m_socket is replaced only
            // on success, and any exception zeroes m_lastTime and closes the new socket.
            t_socket.Connect(ep);
            if (t_socket.Connected)
            {
                m_socket = t_socket;
            }
        }
        catch (Exception)
        {
            if (t_socket != null)
                t_socket.Close();
            m_lastTime = 0;
        }
    }

    protected void CreateAndConnectSocketOld()
    {
        Socket t_socket = null;
        try
        {
            IPHostEntry IPHost = null;
            IPHost=Dns.GetHostEntry(m_strHostAddress);
            // The resolved addresses are tried in order, and the first socket that connects is
            // kept.
            foreach (IPAddress address in IPHost.AddressList)
            {
                IPEndPoint ep = new IPEndPoint(address, m_port);
                t_socket = null;
                if(m_protocol == rmProtocol.Tcp)
                {
                    t_socket = new Socket(ep.AddressFamily, SocketType.Stream,ProtocolType.Tcp);
                }
                else
                {
                    t_socket = new Socket(ep.AddressFamily, SocketType.Dgram,ProtocolType.Udp);
                }
                if (m_strHostAddress.EndsWith(".255"))
                {
                    t_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast,1);
                }

                t_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress,true);
                t_socket.Connect(ep);
                if (t_socket.Connected)
                {
                    m_socket = t_socket;
                    break;
                }
            }
        }
        catch (Exception)
        {
            if (t_socket != null)
                t_socket.Close();
            m_lastTime = 0;
        }
    }

    bool m_doOutLog;
    public bool IsRunning()
    {
        return !m_done;
    }
    public void OutputLog(bool val)
    {
        m_doOutLog = val;
    }
    int m_saveCount;
    public void SendAllOutGoingMessages()
    {
        
        System.DateTime timeNow = System.DateTime.Now;
        double diff = (timeNow - m_lastSendTime).TotalSeconds;
        // Example: with a rate of 0.2 and the last flush 0.15 s ago nothing is sent and messages
        // wait in the queue; once due, the whole queue is drained in one pass.
        if (diff > (double)m_sendRate)
        {
            m_lastSendTime = timeNow;
            rmNetMessage msg = GetNextOutMessage();
            while (msg != null)
            {
                // Superseded messages stay in the queue until here and are simply skipped.
                if (!msg.IsDeleteMe())
                {
                    WriteMessage(msg);
                }
                msg = GetNextOutMessage();
            }
        }
    }

    rmNetPacket MallocPacket()
    {
        rmNetPacket packet = new rmNetPacket(null);

        return packet;
    }

    void FreePacket(rmNetPacket pkt)
    {
    }

    // Takes over a socket from rmNetListener and receives on it in Run on a thread of its own.
    public void Accept(Socket socket)
    {
        m_socket = socket;
        // The peer's address is stored without the IPv4-mapped prefix, so it matches the sender
        // names given to packets.
        m_strHostAddress = GetIp4HostName(((IPEndPoint)socket.RemoteEndPoint).Address.ToString());
        m_thread = new System.Threading.Thread(Run);
        // As a background thread it does not keep the process alive on exit.
        m_thread.IsBackground = true;
        m_thread.Start();
    }

    public virtual void Run()
    {
        byte[] buff = new byte[NETPACKET_BUFFER_SIZE];
        try
        {
            while (!m_done)
            {
                // 100000 microseconds is 0.1 s, so the loop rechecks m_done ten times a second
                // while idle.
                if (m_socket.Poll(100000, SelectMode.SelectRead))
                {
                    // Zero bytes means the peer closed the connection.
                    int size = m_socket.Receive(buff);
                    if (size == 0)
                    {
                        m_lastTime = 0;
                        return;
                    }
                    ProcessIncomingPacket(buff, size, m_strHostAddress);
                }
            }
        }
        catch (Exception)
        {
            m_lastTime = 0;
        }
    }

    private string GetIp4HostName(string host)
    {
        string ip4Prefix = "::ffff:";
        if (host.StartsWith(ip4Prefix))
        {
            // An IPv4-mapped IPv6 string keeps only its dotted IPv4 part; any other string is
            // returned unchanged.
            host = host.Substring(ip4Prefix.Length);
        }
        return host;
    }

    //
    // returns true if processed. False if packet was dropped due to excessive traffic...
    //
    protected internal bool ProcessIncomingPacket(byte[] pData, int size, string from)
    {

        // MallocPacket always returns a new packet, so this ends up true.
        bool enquedOK = false;

        System.Threading.Thread.BeginCriticalRegion();

        rmNetPacket packet = MallocPacket();
        if (packet != null)
        {

            from = GetIp4HostName(from);
            packet.SetData(pData, size, from);

            m_inQueue.Enqueue(packet);

            enquedOK = true;
        }

        System.Threading.Thread.EndCriticalRegion();
        // Any received data refreshes liveness, keeping IsConnected true while the peer talks.
        m_lastTime = rmUtil.GetTimeMillis();
        m_inBytes += size + 2;
        m_packetsIn++;
        return enquedOK;
    }
    private rmNetMessage GetNextOutMessage()
    {
        rmNetMessage message = null;

        System.Threading.Thread.BeginCriticalRegion();

        if (m_outQueue.Count > 0)
            message = m_outQueue.Dequeue();
        System.Threading.Thread.EndCriticalRegion();
        return message;
    }
    private void WriteMessage(rmNetMessage msg)
    {
        if (msg != null)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                if (memoryStream != null)
                {
                    using (BinaryWriter writer = new BinaryWriter(memoryStream))
                    {
                        if (writer != null)
                        {
                            msg.Serialise(writer);
                            byte[] buff = memoryStream.ToArray();
                            String debug = rmUtil.GetByteBufferAsHexString(buff);
                            WriteBytes(buff, buff.Length);
                        }
                    }
                }
            }
        }
    }

    protected virtual void WriteBytes(byte[] buff, int size)
    {
        if (buff != null && size > 0 && m_socket != null)
        {
            int retVal = 0;
            try
            {
                retVal = m_socket.Send(buff, size, SocketFlags.None);
                m_lastTime = rmUtil.GetTimeMillis();
            }
            catch (System.Exception)
            {
            }

            // A short send, or an exception that leaves retVal at 0, zeroes m_lastTime. With no
            // socket the bytes are dropped and m_lastTime stays as it was.
            if (retVal != size)
            {
                m_lastTime = 0;
            }
        }
    }
    //
    // run through dequuing incoming packets and parsing message and passing to the handler.
    //
    public void ProcessIncomingPackets(rmNetMessageHandler handler)
    {
        rmNetPacket packet;
        // The loop runs until the queue is empty, including packets that arrive during the drain;
        // with a null handler the packets are discarded.
        while (m_inQueue.TryDequeue(out packet))
        {
            if (packet != null)
            {
                if (handler != null)
                    handler.ProcessPacket(packet);

                FreePacket(packet);
            }
        }
    }



    //
    // push message straight in for now - respond to event from main thread.
    //
    public void SendMessage(rmNetMessage msg)
    {
        // Iterating a ToArray snapshot, each live queued message that msg supersedes is marked and
        // counted in m_saveCount, while msg itself is still queued.
        foreach (rmNetMessage it in m_outQueue.ToArray())
        {
            if (!it.IsDeleteMe())
            {
                if (msg.Supercedes(it))
                {
                    m_saveCount++;
                    it.DeleteMe();
                }
            }
        }
        // A rate of zero bypasses the queue and the interval and writes immediately.
        if (m_sendRate == 0)
        {
            WriteMessage(msg);
        }
        else
        {
            m_outQueue.Enqueue(msg);
            
        }
    }
}
