// Stands in for the game's server: listens on 127.0.0.1, reads the client's framed requests, prints each one
// decoded (opcode, name, arguments), and hands it to the handler of the same name in `Handlers`. Requests
// are handled one at a time, so handlers share the players without further locking. A request without a
// handler is printed and left unanswered (the client ignores what it does not get); a handler that fails
// answers PlayerError with the reason.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

internal class GameServer
{
    class Route
    {
        public Protocol.Request Request;
        public MethodInfo Handler;
    }

    readonly Dictionary<short, Route> _routes = new Dictionary<short, Route>();
    readonly Handlers _handlers;
    readonly object _lock = new object();
    readonly List<Session> _sessions = new List<Session>();
    TcpListener _listener;
    int _lastSessionId;

    // confFolder: the .dk tables; dataFolder: where players are kept (null: in memory only).
    public GameServer(string confFolder, string dataFolder)
    {
        List<string> notLoaded = Configs.Load(confFolder);
        if (!Directory.Exists(confFolder)) Log(0, "no tables: " + confFolder + " does not exist");
        else Log(0, "tables from " + confFolder + ": " + (ConfFiles.Names.Length - notLoaded.Count) + " loaded"
            + (notLoaded.Count > 0 ? ", not loaded: " + string.Join(", ", notLoaded) : string.Empty));
        Store = new PlayerStore(dataFolder);
        Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        _handlers = new Handlers(this);
        BuildRoutes();
        Log(0, Protocol.Requests.Count + " requests (" + _routes.Count + " handled), " + Protocol.Answers.Count + " answers");
    }

    public PlayerStore Store { get; private set; }

    // The server's clock, UTC milliseconds since 1970 as the client's ClockMgr counts them.
    public Func<long> Now { get; set; }

    public int Port { get; private set; }

    // The sessions logged in as a player: messages to every player go to them (chat, news).
    public List<Session> LoggedIn
    {
        get { lock (_lock) return _sessions.FindAll(s => s.Player != null); }
    }

    // A line typed on the server's console (see Program): "news TEXT" sends TEXT to every player logged in
    // as a news ticker; "clock HH:MM" sets the server's clock to that local time today (BossHandlers.cs).
    public void Command(string line)
    {
        line = line.Trim();
        lock (_lock)
        {
            if (line.StartsWith("news ", StringComparison.Ordinal)) _handlers.News(line.Substring(5).Trim());
            else if (line.StartsWith("clock ", StringComparison.Ordinal)) _handlers.Clock(line.Substring(6).Trim());
            else if (line.Length > 0) Log(0, "commands: news TEXT, clock HH:MM");
        }
    }

    // What comes at a time of day (Handlers.BossTick: the boss's time begins), checked between requests; the
    // console program calls it each second.
    public void Tick()
    {
        lock (_lock) _handlers.BossTick();
    }

    public static void Log(int session, string text)
    {
        Console.WriteLine("[server" + (session > 0 ? " #" + session : string.Empty) + "] " + text);
    }

    // Each public method of Handlers answers the request of the same name; its parameters are the
    // session and then the request's arguments.
    void BuildRoutes()
    {
        foreach (MethodInfo m in typeof(Handlers).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Protocol.Request req = Protocol.FindRequest(m.Name);
            if (req == null) throw new InvalidOperationException("Handlers." + m.Name + ": the client sends no request of that name");
            ParameterInfo[] hp = m.GetParameters();
            ParameterInfo[] rp = req.Method.GetParameters();
            bool match = hp.Length == rp.Length + 1 && hp[0].ParameterType == typeof(Session);
            for (int i = 0; match && i < rp.Length; i++) match = hp[i + 1].ParameterType == rp[i].ParameterType;
            if (!match) throw new InvalidOperationException("Handlers." + m.Name + " must take (Session" + string.Concat(Array.ConvertAll(rp, p => ", " + p.ParameterType.Name)) + ")");
            _routes.Add(req.Opcode, new Route { Request = req, Handler = m });
        }
    }

    public void Start(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        var accept = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
        accept.Start();
        Log(0, "listening on 127.0.0.1:" + Port);
    }

    public void Stop()
    {
        if (_listener != null) _listener.Stop();
        lock (_lock)
        {
            foreach (Session s in _sessions) s.Close();
            _sessions.Clear();
        }
    }

    void AcceptLoop()
    {
        while (true)
        {
            TcpClient tcp;
            try
            {
                tcp = _listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;   // stopped
            }
            tcp.NoDelay = true;
            Session session;
            lock (_lock)
            {
                session = new Session(++_lastSessionId, tcp);
                _sessions.Add(session);
            }
            Log(session.Id, "connected from " + tcp.Client.RemoteEndPoint);
            new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "GameServer session " + session.Id }.Start();
        }
    }

    void ReadLoop(Session session)
    {
        try
        {
            byte[] head = new byte[4];
            while (ReadFully(session.Stream, head))
            {
                int len = BitConverter.ToInt32(head, 0);
                if (len < 6 || len > Packet.max_packet_len)
                {
                    Log(session.Id, "bad frame length " + len + ", closing");
                    break;
                }
                byte[] payload = new byte[len - 4];
                if (!ReadFully(session.Stream, payload)) break;
                Handle(session, new Packet(payload));
            }
        }
        catch (IOException)
        {
            // the client went away, or Stop closed the connection
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception e)
        {
            Log(session.Id, "closing after an error: " + e);
        }
        lock (_lock)
        {
            _sessions.Remove(session);
            session.Close();
        }
        Log(session.Id, "disconnected");
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        int got = 0;
        while (got < buffer.Length)
        {
            int n = stream.Read(buffer, got, buffer.Length - got);
            if (n <= 0) return false;
            got += n;
        }
        return true;
    }

    void Handle(Session session, Packet pack)
    {
        short opcode = pack.GetShort();
        Protocol.Request req;
        if (!Protocol.Requests.TryGetValue(opcode, out req))
        {
            Log(session.Id, "<- " + opcode + " (no such request, " + pack.Remaining + " bytes)");
            return;
        }
        ParameterInfo[] ps = req.Method.GetParameters();
        object[] args = new object[ps.Length + 1];
        args[0] = session;
        try
        {
            for (int i = 0; i < ps.Length; i++) args[i + 1] = PackUtil.Unpack(ps[i].ParameterType, pack);
        }
        catch (Exception e)
        {
            Log(session.Id, "<- " + opcode + " " + req.Name + ": cannot decode (" + e.Message + ")");
            return;
        }
        object[] shown = new object[ps.Length];
        Array.Copy(args, 1, shown, 0, shown.Length);
        Route route;
        bool handled = _routes.TryGetValue(opcode, out route);
        Log(session.Id, "<- " + opcode + " " + Protocol.Describe(req.Name, shown, 0) + (handled ? string.Empty : " (not handled)"));
        if (!handled) return;
        lock (_lock)
        {
            try
            {
                route.Handler.Invoke(_handlers, args);
            }
            catch (TargetInvocationException e)
            {
                Log(session.Id, req.Name + " failed: " + e.InnerException);
                session.Client.PlayerError(e.InnerException.Message);
            }
            if (session.Player != null) Store.Save(session.Player);
        }
    }
}
