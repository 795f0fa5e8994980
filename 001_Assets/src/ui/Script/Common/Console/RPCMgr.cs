/*
 * Keeps one client connection and turns it into calls both ways. CallServer packs an opcode and
 * arguments and sends them on the socket. Update first services the socket with a periodic ping
 * and then one of read, write or error handling, and after that drains every received packet,
 * dispatching each by its opcode to the local client implementations. CallLocal takes the same
 * packing and dispatch path without the network, and the socket's connect and disconnect events
 * are forwarded to OnConnected and OnDisConnected.
 */
using System;
using System.Net.Sockets;

internal class RPCMgr
{
    public delegate void VoidDelete();

    /// <summary>
    /// Milliseconds left until the next ping; starting at zero makes the first connected Update
    /// ping at once.
    /// </summary>
    private long _pingInterval = 0;
    private StreamSock _streamSock = new StreamSock();
    private ClientInterface _clientImpl = new ClientImpl();
    private ClientPlatInterface _clientPlatImpl = new ClientPlatImpl();
    private AppInterface _appImpl = new AppImpl();
    private AppPlatInterface _appPlatImpl = new AppPlatImpl();

    public bool Connected
    {
        get { return (_streamSock == null) ? false : _streamSock.Connected; }
    }

    public ClientInterface Local
    {
        get { return _clientImpl; }
    }

    public AppInterface Remote
    {
        get { return _appImpl; }
    }

    public AppPlatInterface PlatRemote
    {
        get { return _appPlatImpl; }
    }

    public VoidDelete OnConnected { get; set; }
    public VoidDelete OnDisConnected { get; set; }

    public RPCMgr()
    {
        // The socket argument is dropped, and handlers left null are skipped.
        _streamSock.OnConnected = delegate(Socket sock)
        {
            if (OnConnected != null) OnConnected();
        };
        _streamSock.OnDisConnected = delegate(Socket sock)
        {
            if (OnDisConnected != null) OnDisConnected();
        };
    }

    public void Update()
    {
        // Servicing the socket before dispatching lets packets read in this frame be handled in
        // the same frame.
        UpdateSock();
        InvokeCmds();
    }

    public void ReSendLastPack()
    {
        _streamSock.ReSendLastPack();
    }

    public void ConnectServer(string addr, int port)
    {
        _streamSock.Connect(addr, port);
    }

    public void CloseServer()
    {
        _streamSock.DisConnect(false);
    }

    public void CallServer(short opcode, params object[] args)
    {
        if (_streamSock == null)
        {
            Logger.LogMsg("sock is null");

            return;
        }

        // Calls made while disconnected are logged and dropped, not queued.
        if (!_streamSock.Connected)
        {
            Logger.LogMsg("sock is not connected");

            return;
        }

        var _packet = PackUtil.CreatePacket(opcode, args);

        Logger.LogMsg("call server, opcode=" + opcode);

        _streamSock.Send(_packet);
    }

    public void CallLocal(short opcode, params object[] args)
    {
        // Packed the same way as for the server, so the client invoker sees one packet format for
        // local and remote calls.
        var _packet = PackUtil.CreatePacket(opcode, args);
        var _tempOpcode = _packet.GetShort();
        var _command = new Command(opcode, _packet);

        try
        {
            ClientInvoker.Invoke(_command, _clientImpl, _clientPlatImpl);
        }
        catch (Exception e)
        {
            Logger.LogException(e, "invoke error, opcode=" + _command.Opcode);
        }
    }

    void UpdateSock()
    {
        if (!_streamSock.Connected) return;

        try
        {
            // Example: with 16 ms frames the 10000 ms budget runs out after about 625 frames, then
            // a ping is sent and the budget reset.
            _pingInterval -= App.Clock.DeltaMillis;

            if (_pingInterval <= 0)
            {
                _streamSock.PingServer();
                _pingInterval = 10000;

                // If the ping found the link gone, disconnect and skip polling this frame.
                if (!_streamSock.Connected)
                {
                    _streamSock.DisConnect(true);
                    return;
                }
            }

            // The timeout is 10 microseconds, and the else-if chain handles at most one of read,
            // write or error per Update, with reading tried first.
            if (_streamSock.NativeSock.Poll(10, SelectMode.SelectRead))
            {
                try
                {
                    _streamSock.OnRecv();
                }
                catch (SocketException e)
                {
                    _streamSock.OnException(e);
                }
            }
            else if (_streamSock.NativeSock.Poll(10, SelectMode.SelectWrite))
            {
                try
                {
                    _streamSock.OnSend();
                }
                catch (SocketException e)
                {
                    _streamSock.OnException(e);
                }
            }
            else if (_streamSock.NativeSock.Poll(10, SelectMode.SelectError))
            {
                try
                {
                    _streamSock.OnError();
                }
                catch (SocketException e)
                {
                    _streamSock.OnException(e);
                }
            }
        }
        catch (Exception e)
        {
            // Other exceptions are swallowed, and they are logged only while the app instance
            // exists.
            if (App.Instance != null)
                Logger.LogException(e);
        }
    }

    void InvokeCmds()
    {
        // Drains every queued packet this frame; a handler that throws is logged and the loop
        // moves on to the next packet.
        while (_streamSock != null)
        {
            var _packet = _streamSock.GetPacket();

            if (_packet == null) break;

            var _opcode = _packet.GetShort();
            var _command = new Command(_opcode, _packet);

            try
            {
                ClientInvoker.Invoke(_command, _clientImpl, _clientPlatImpl);
            }
            catch (Exception e)
            {
                Logger.LogException(e, "invoke error, opcode=" + _command.Opcode);
            }
        }
    }
}
