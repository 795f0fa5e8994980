/*
 * Non-blocking TCP connection that frames packets with a four-byte length prefix which counts the
 * prefix itself. Connect resolves the host asynchronously; EndGetHostAddresses then opens a socket
 * to the first address, and EndConnect raises OnConnected. Send only queues a packet. OnSend packs
 * queued packets into one buffer of at most 1 MiB, writes it, and resumes a partial write on its
 * next call. OnRecv appends incoming bytes and splits complete frames into Packets that GetPacket
 * returns in arrival order. DisConnect empties both queues and buffers, so unsent and unread
 * packets are dropped.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

internal class StreamSock
{
    public delegate void SockEvent (Socket sock);

    private byte[] _recvBuffer = new byte[1024 * 1024];
    private byte[] _sendBuffer = new byte[1024 * 1024];
    /// <summary>
    /// This holds a copy of the last written batch, so a partial write can be continued and
    /// ReSendLastPack can repeat it.
    /// </summary>
    private byte[] _lastSendBuffer = new byte[1024 * 1024];

    private Socket _sock;
    private Queue<Packet> _sendQueue = new Queue<Packet>();
    private Queue<Packet> _recvQueue = new Queue<Packet>();

    /// <summary>
    /// Set from Connect until EndConnect succeeds or DisConnect runs, so a second Connect in that
    /// window is ignored.
    /// </summary>
    private bool _isConnecting;
    private int _recvSize;
    private int _lastSendSize;
    /// <summary>
    /// _lastSendSize is the byte count of the pending batch and _lastSentSize is how much of it has
    /// been written; both are zero when nothing is pending.
    /// </summary>
    private int _lastSentSize;

    public Socket NativeSock { get { return _sock; } }
    public SockEvent OnConnected { get; set; }
    public SockEvent OnDisConnected { get; set; }
    public bool Connected { get { return _sock != null && _sock.Connected; } }

    public void Connect (string addr, int port)
    {
        if (_isConnecting) {
            return;
        }
        // Any earlier socket is closed first, without raising OnDisConnected.
        DisConnect(false);
        _isConnecting = true;
        // The port travels as the async state and is read back in EndGetHostAddresses.
        Dns.BeginGetHostAddresses(addr, EndGetHostAddresses, port);
    }

    private void EndGetHostAddresses (IAsyncResult async)
    {
        Logger.LogMsg("EndGetHostAddresses!");
        try {
            int port = (int)async.AsyncState;
            IPAddress[] addresses = Dns.EndGetHostAddresses(async);
            // Only the first resolved address is tried.
            if (PrefetchSocketPolicy(addresses[0].ToString())) {
                IPEndPoint remote = new IPEndPoint(addresses[0], port);
                _sock = new Socket(addresses[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                _sock.Blocking = false;

                Logger.LogMsg("Begin connect to " + addresses[0] + "  Port : " + port);
                _sock.BeginConnect(remote, EndConnect, null);
            }
            else {
                Logger.LogError("Prefetch Socket Policy error");
                DisConnect(true);
            }

        }
        catch (SocketException e) {
            Logger.LogException(e);
            DisConnect(true);
        }
    }
    private void EndConnect (IAsyncResult async)
    {
        Logger.LogMsg("EndConnect!");
        try {
            _sock.EndConnect(async);
            _isConnecting = false;
            if (OnConnected != null) {
                OnConnected(_sock);
            }
        }
        catch (SocketException e) {
            if (e.NativeErrorCode.Equals(10035)) {
                // WSAEWOULDBLOCK
                // not connect yet
            }
            else {
                Logger.LogException(e);
                DisConnect(true);
            }
        }
    }

    public void PingServer ()
    {
        if (Connected) {
            try {
                byte[] buffer = new byte[1];
                // This overload sends zero bytes from the one-byte buffer, and any SocketException
                // it throws is swallowed.
                _sock.Send(buffer, 0, SocketFlags.None);
            }
            catch (SocketException) {
                // a failed ping is ignored
            }
        }
    }

    public void DisConnect (bool callOnDisConnect)
    {
        _isConnecting = false;
        ClearBuffer();
        if (callOnDisConnect && OnDisConnected != null) {
            // The handler runs before the socket is closed, and it receives null if no socket was
            // ever created.
            OnDisConnected(_sock);
        }
        if (_sock == null) {
            return;
        }
        try {
            _sock.Close();
            _sock = null;
        }
        catch (SocketException e) {
            Logger.LogException(e);
        }
    }

    private void ClearBuffer ()
    {
        _sendQueue.Clear();
        _recvQueue.Clear();

        _recvSize = 0;
        Array.Clear(_recvBuffer, 0, _recvBuffer.Length);
        Array.Clear(_sendBuffer, 0, _sendBuffer.Length);
        _lastSentSize = 0;
    }

    public void Send (Packet pack)
    {
        _sendQueue.Enqueue(pack);
    }

    public Packet GetPacket ()
    {
        if (_recvQueue.Count > 0) {
            return _recvQueue.Dequeue();
        }

        return null;
    }

    public void OnRecv ()
    {
        if (_sock == null) {
            return;
        }

        // Bytes are read into the free tail after any partial frame; a return of 0 or less drops
        // the connection.
        int len = _sock.Receive(_recvBuffer, _recvSize, _recvBuffer.Length - _recvSize, SocketFlags.None);
        if (len <= 0) {
            DisConnect(true);
            return;
        }
        _recvSize += len;

        while (true) {
            if (_recvSize < 4) {
                break;
            }
            int packLen = BitConverter.ToInt32(_recvBuffer, 0);
            SysUtil.Assert(packLen > 0 && packLen <= 1024 * 1024, "invalid len in recv pack");
            // A length below 4, or one larger than the buffer, cannot be framed, so the connection
            // is closed.
            if (packLen < 4 || packLen > _recvBuffer.Length) {
                Logger.LogError("invalid len in recv pack: " + packLen);
                DisConnect(true);
                return;
            }
            // An incomplete frame stays buffered until a later OnRecv brings the rest of it.
            if (_recvSize < packLen) {
                break;
            }
            byte[] buffer = new byte[packLen - 4];
            Array.Copy(_recvBuffer, 4, buffer, 0, packLen - 4);
            Packet pack = new Packet(buffer);
            _recvQueue.Enqueue(pack);

            // For example, with _recvSize 25 and packLen 10, the 6-byte payload at offset 4
            // becomes a Packet and the remaining 15 bytes shift to the front.
            _recvSize -= packLen;
            if (_recvSize > 0) {
                Array.Copy(_recvBuffer, packLen, _recvBuffer, 0, _recvSize);
            }
        }
    }

    public void OnSend ()
    {
        if (_sock == null) {
            return;
        }

        if (_lastSentSize > 0) {
            _lastSentSize += _sock.Send(_lastSendBuffer, _lastSentSize, _lastSendSize - _lastSentSize, SocketFlags.None);
            // While the earlier batch is unfinished, no new packets are packed, which keeps the
            // bytes in order.
            if (_lastSentSize < _lastSendSize) {
                return;
            }
            _lastSentSize = 0;
            _lastSendSize = 0;
        }

        int bufferLen = 0;
        while (true) {
            if (_sendQueue.Count <= 0) {
                break;
            }
            Packet pack = _sendQueue.Peek();
            int packLen = pack.Size;

            // A packet that would push the batch past 1 MiB stays queued; for example, bufferLen
            // 1048000 plus 600 plus 4 gives 1048604, which is more than 1048576.
            if (bufferLen + packLen + 4 > 1024 * 1024) {
                break;
            }

            pack = _sendQueue.Dequeue();

            if (pack == null) {
                break;
            }
            // The header is the payload size plus 4, the same convention OnRecv reads.
            Array.Copy(BitConverter.GetBytes(packLen + 4), 0, _sendBuffer, bufferLen, 4);
            Array.Copy(pack.GetData(), 0, _sendBuffer, bufferLen + 4, packLen);
            bufferLen += packLen + 4;
        }

        if (bufferLen > 0) {
            _lastSendSize = bufferLen;
            Array.Copy(_sendBuffer, 0, _lastSendBuffer, 0, bufferLen);
            _lastSentSize = _sock.Send(_sendBuffer, 0, bufferLen, SocketFlags.None);
            // A full write clears the pending state, while a partial one leaves _lastSentSize for
            // the next OnSend to continue from.
            if (_lastSentSize == bufferLen) {
                _lastSentSize = 0;
                _lastSendSize = 0;
            }
        }
    }

    public void ReSendLastPack()
    {
        if (_sock == null) {
            return;
        }

        if (_lastSendSize > 0) {
            UnityEngine.Debug.LogError("send last packet size=" + _lastSendSize);
            // The whole batch is sent again from its first byte, whatever part of it has already
            // been written.
            _sock.Send(_lastSendBuffer, 0, _lastSendSize, SocketFlags.None);
            _lastSendSize = 0;
        }
    }

    public void OnError ()
    {
        if (_sock == null) {
            return;
        }

        Logger.LogError("sock error");
    }

    public void OnException (SocketException se)
    {
        if (se == null) {
            return;
        }

        // Unlike OnError, which only logs, this path closes the socket and raises OnDisConnected.
        Logger.LogException(se, "sock error code: " + se.ErrorCode);
        DisConnect(true);
    }

    private static bool PrefetchSocketPolicy(string ip)
    {
        return true;
    }
}
