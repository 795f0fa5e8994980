/*
 * Starts real GameServer instances on free ports with a pinned clock and talks to them through
 * TestClient. It checks the protocol tables, account creation and login, persistence across a
 * restart, reconnect, time sync and daily signing. Each server and client a test makes is tracked
 * and torn down in Dispose, along with the temporary folder. TestClient turns each answer into a
 * Call through a Recorder proxy, and Next takes the oldest one and asserts its name, so tests must
 * read answers in the order the server sends them. Fill gives every argument a distinct value, so
 * the decode test catches swapped fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The game server stand-in (stubs/GameServer), driven through the game's own client network code: requests
// go out as PackUtil packets framed by StreamSock, answers come back through StreamSock and are decoded by
// ClientInvoker into ClientInterface calls. The server loads the shipped tables into the game's static
// config classes, which the engine tests use too, hence the shared collection.
[Collection("engine")]
public class ServerTests : IDisposable
{
    /// <summary>
    /// One day in milliseconds, the unit of the server clock.
    /// </summary>
    const long Day = 24L * 3600 * 1000;
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own folder.
    /// </summary>
    readonly string _dir = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<GameServer> _servers = new List<GameServer>();
    readonly List<TestClient> _clients = new List<TestClient>();
    /// <summary>
    /// The pinned clock: servers read it through Now, so tests move time by changing this field.
    /// </summary>
    long _now = new DateTimeOffset(2024, 3, 10, 4, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();

    /// <summary>
    /// Clients disconnect before servers stop, and the data folder is deleted last.
    /// </summary>
    public void Dispose()
    {
        foreach (TestClient c in _clients) c.Dispose();
        foreach (GameServer s in _servers) s.Stop();
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    [Fact]
    public void RequestsAreNumberedAsTheClientSendsThem()
    {
        // Requests are keyed by opcode; these entries pin a few opcodes to their names, for
        // example 1 to playerAuth.
        Assert.Equal(99, Protocol.Requests.Count);
        Assert.Equal("playerAuth", Protocol.Requests[1].Name);
        Assert.Equal("playerSyncTime", Protocol.Requests[7].Name);
        Assert.Equal("playerReconnect", Protocol.Requests[12].Name);
        Assert.Equal("playerSign", Protocol.Requests[13].Name);
        Assert.Equal("campBattleEnd", Protocol.Requests[1002].Name);
        Assert.Equal("loginKs", Protocol.Requests[5013].Name);
    }

    [Fact]
    public void EveryAnswerIsDecodedByTheClientIntoTheSameCall()
    {
        MethodInfo[] all = typeof(ClientInterface).GetMethods().Concat(typeof(ClientPlatInterface).GetMethods()).ToArray();
        // Each method of the two client interfaces has exactly one answer opcode.
        Assert.Equal(all.Length, Protocol.Answers.Count);
        Assert.Equal(2, Protocol.Answers[typeof(ClientInterface).GetMethod("PlayerLogin")]);
        Assert.Equal(50, Protocol.Answers[typeof(ClientInterface).GetMethod("PlayerSyncTime")]);
        Assert.Equal(90, Protocol.Answers[typeof(ClientInterface).GetMethod("PlayerResetSigns")]);
        foreach (MethodInfo m in all)
        {
            // The seed restarts at 0 for each method, which is enough to keep one call's arguments
            // apart.
            int seed = 0;
            object[] args = m.GetParameters().Select(p => Fill(p.ParameterType, ref seed, 0)).ToArray();
            short opcode = Protocol.Answers[m];
            // Builds the packet the way the server does, then reads a copy of its bytes the way
            // the client does: the opcode is read first, so the body reaches ClientInvoker
            // starting after it.
            Packet sent = PackUtil.CreatePacket(opcode, args);
            var calls = new List<Call>();
            Packet received = new Packet(sent.GetData());
            received.GetShort();
            ClientInvoker.Invoke(new Command(opcode, received), Recorder.Create<ClientInterface>(calls), Recorder.Create<ClientPlatInterface>(calls));

            // Exactly one call, to the same method, and re-packing its arguments must give the
            // same bytes. This shows the field order and types survive the trip.
            Assert.Equal(m.Name, Assert.Single(calls).Name);
            Assert.Equal(sent.GetData(), PackUtil.CreatePacket(opcode, calls[0].Args).GetData());
        }
    }

    [Fact]
    public void NewAccountEntersCreateWithTheInitialHeroesAndValues()
    {
        TestClient c = Connect(StartServer(null));
        c.Auth("bob");

        // Auth answers PlayerAuth with the account name and then PlayerEnterCreate for an unknown
        // account; Next must take them in that order.
        Assert.Equal("bob", (string)c.Next("PlayerAuth")[0]);
        var full = (FullPlayerWrap)c.Next("PlayerEnterCreate")[0];
        PlayerInitConfig init = PlayerInitConfig.arr[0];
        Assert.Equal("bob", full.account.name);
        Assert.True(full.account.uid > 0);
        Assert.Equal("bob", full.player.name);
        // The icon is the first icon of the figure named first in iconFigureIDs.
        Assert.Equal(FigureUnitConfig.dic[init.iconFigureIDs[0]].icon[0], full.player.icon);
        Assert.Equal(1, full.player.level);
        Assert.Equal(LevelConfig.dic[1].maxVigor, full.player.vigor);
        Assert.Equal(init.spLimit, full.player.sp);
        Assert.Equal(init.runeFrag, full.player.runeFrag);
        Assert.Equal(init.runePower, full.player.runePower);
        // Heroes follow heroIDs in order, and their uids are all distinct.
        Assert.Equal(init.heroIDs, full.heros.Select(h => h.hero_id));
        Assert.Equal(full.heros.Length, full.heros.Select(h => h.uid).Distinct().Count());
        foreach (HeroWrap hero in full.heros)
        {
            HeroConfig conf = HeroConfig.dic[hero.hero_id];
            Assert.Equal(conf.initStar, hero.star);
            Assert.Equal(1, hero.grade);
            // Skills come from the hero's first grade entry, all at level 1, with one skin level
            // per card.
            Assert.Equal(HeroGradeConfig.dic[conf.gradeIDs[0]].skillIDs, hero.skillIDs);
            Assert.All(hero.skillLvs, lv => Assert.Equal(1, lv));
            Assert.Equal(conf.card.Length, hero.skinLvs.Length);
        }
    }

    [Fact]
    public void KnownAccountLogsInWithItsPlayer()
    {
        GameServer server = StartServer(null);
        TestClient first = Connect(server);
        first.Auth("ann");
        first.Next("PlayerAuth");
        var created = (FullPlayerWrap)first.Next("PlayerEnterCreate")[0];

        TestClient second = Connect(server);
        second.Auth("ann");
        second.Next("PlayerAuth");
        // A second connection with the same account gets PlayerLogin rather than
        // PlayerEnterCreate, with the same player and hero uids.
        var login = (FullPlayerWrap)second.Next("PlayerLogin")[0];

        Assert.Equal(created.player.uid, login.player.uid);
        Assert.Equal(created.heros.Select(h => h.uid), login.heros.Select(h => h.uid));
    }

    [Fact]
    public void PlayersOutliveARestartWithADataFolder()
    {
        string data = Path.Combine(_dir, "data");
        TestClient c = Connect(StartServer(data));
        c.Auth("cy");
        c.Next("PlayerAuth");
        var created = (FullPlayerWrap)c.Next("PlayerEnterCreate")[0];
        // The first server is stopped before a second starts on the same folder, so the player can
        // only come back from that folder.
        _servers[0].Stop();

        TestClient again = Connect(StartServer(data));
        // Reconnect takes the account name and a bool, and it answers without any auth on this
        // connection.
        again.Call("playerReconnect", "cy", false);
        var back = (FullPlayerWrap)again.Next("PlayerReconnect")[0];

        Assert.Equal(created.player.uid, back.player.uid);
        Assert.Equal(created.heros.Select(h => h.uid), back.heros.Select(h => h.uid));
    }

    [Fact]
    public void ReconnectRestoresAKnownPlayerAndRefusesAnUnknownOne()
    {
        GameServer server = StartServer(null);
        TestClient c = Connect(server);
        c.Auth("dee");
        c.Next("PlayerAuth");
        var created = (FullPlayerWrap)c.Next("PlayerEnterCreate")[0];

        TestClient again = Connect(server);
        again.Call("playerReconnect", "dee", false);
        Assert.Equal(created.player.uid, ((FullPlayerWrap)again.Next("PlayerReconnect")[0]).player.uid);

        TestClient stranger = Connect(server);
        stranger.Call("playerReconnect", "nobody", false);
        // An unknown account gets PlayerAuthError with code 1, the same code as an empty account.
        Assert.Equal(1, (int)stranger.Next("PlayerAuthError")[0]);
    }

    [Fact]
    public void EmptyAccountIsRefused()
    {
        TestClient c = Connect(StartServer(null));
        c.Auth(string.Empty);
        Assert.Equal(1, (int)c.Next("PlayerAuthError")[0]);
    }

    [Fact]
    public void SyncTimeAnswersTheServerTime()
    {
        TestClient c = Connect(StartServer(null));
        c.Call("playerSyncTime");
        // The answer is the pinned _now, so the server reads its time through Now.
        Assert.Equal(_now, (long)c.Next("PlayerSyncTime")[0]);
    }

    [Fact]
    public void SigningGivesTheDaysAwardOncePerDay()
    {
        TestClient c = Connect(StartServer(null));
        c.Auth("eve");
        c.Next("PlayerAuth");
        c.Next("PlayerEnterCreate");
        // A login also sends these four activity answers; they are read off so that Next reaches
        // the sign answers.
        foreach (string act in new[] { "UpdateActTasks", "UpdateActTaskAwards", "UpdateActTaskState", "UpdateActPointAndProgress" }) c.Next(act);

        // Going by the answers, 0 only reports the month and the state, while 1 signs today.
        c.Call("playerSign", 0);
        var month = (SignedWrap[])c.Next("PlayerResetSigns")[0];
        Assert.Equal(31, month.Length);   // March
        Assert.Equal(new object[] { 0, 0 }, c.Next("PlayerSign"));

        c.Call("playerSign", 1);
        // Signing pays the first day's first bonus count as coin, and PlayerSign goes from {0, 0}
        // to {1, 1}.
        Assert.Equal((long)month[0].bonusCounts[0], (long)c.Next("PlayerUpdateCoin")[0]);
        Assert.Equal(new object[] { 1, 1 }, c.Next("PlayerSign"));

        c.Call("playerSign", 1);
        Assert.Equal(new object[] { 1, 1 }, c.Next("PlayerSign"));   // nothing more today

        // A day later the second value is back to 0 while the first stays 1.
        _now += Day;
        c.Call("playerSign", 0);
        c.Next("PlayerResetSigns");
        Assert.Equal(new object[] { 1, 0 }, c.Next("PlayerSign"));
    }

    [Fact]
    public void RequestsBeforeLoginAnswerPlayerError()
    {
        TestClient c = Connect(StartServer(null));
        c.Call("playerSign", 0);
        // A sign request with no auth on the connection is answered with this error text.
        Assert.Equal("not logged in", (string)c.Next("PlayerError")[0]);
    }

    GameServer StartServer(string data)
    {
        // Now is set before Start, so the pinned clock is in place for the first request. Start(0)
        // picks a free port, which is read back through Port.
        var server = new GameServer(Configs.DefaultFolder, data);
        server.Now = () => _now;
        server.Start(0);
        _servers.Add(server);
        return server;
    }

    TestClient Connect(GameServer server)
    {
        var c = new TestClient(server.Port);
        _clients.Add(c);
        return c;
    }

    // Every value distinct, so that two arguments or fields swapped on the wire are caught.
    internal static object Fill(Type type, ref int seed, int depth)
    {
        // The seed is bumped for every value, arrays and objects included, so no two leaves share
        // a value; for example, an int then a string give 1 and "s2".
        seed++;
        if (type == typeof(int)) return seed;
        if (type == typeof(long)) return 1000000000000L + seed;
        if (type == typeof(short)) return (short)seed;
        if (type == typeof(bool)) return seed % 2 == 0;
        if (type == typeof(float)) return seed + 0.5f;
        if (type == typeof(double)) return seed + 0.25;
        if (type == typeof(string)) return "s" + seed;
        if (type.IsArray)
        {
            // Arrays get two elements at depths 0 and 1 and none deeper, which keeps nested wraps
            // finite.
            Array arr = Array.CreateInstance(type.GetElementType(), depth < 2 ? 2 : 0);
            for (int i = 0; i < arr.Length; i++) arr.SetValue(Fill(type.GetElementType(), ref seed, depth + 1), i);
            return arr;
        }
        // Any other type needs a public parameterless constructor; its public instance fields are
        // filled recursively, one level deeper.
        object obj = Activator.CreateInstance(type);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            f.SetValue(obj, Fill(f.FieldType, ref seed, depth + 1));
        return obj;
    }

    public class Call
    {
        public string Name;
        public object[] Args;
    }

    // A ClientInterface/ClientPlatInterface that notes each call ClientInvoker makes on it.
    public class Recorder : DispatchProxy
    {
        List<Call> _calls;

        public static T Create<T>(List<Call> calls)
        {
            // The proxy is backed by a Recorder, and the cast reaches that Recorder to hand it the
            // shared list.
            T proxy = DispatchProxy.Create<T, Recorder>();
            ((Recorder)(object)proxy)._calls = calls;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            // Records the method name and its arguments, in the order the calls are made, and
            // returns null.
            lock (_calls) _calls.Add(new Call { Name = targetMethod.Name, Args = args });
            return null;
        }
    }

    // The client's side of the wire as the game's RPCMgr wires it: StreamSock sends and receives, and each
    // received packet's opcode and body go to ClientInvoker.
    internal class TestClient : IDisposable
    {
        readonly StreamSock _sock = new StreamSock();
        readonly List<Call> _calls = new List<Call>();
        readonly ClientInterface _local;
        readonly ClientPlatInterface _platLocal;

        public TestClient(int port)
        {
            // Both recorders share one list, so answers through either interface queue up in the
            // order they arrive. The constructor returns only once the socket is connected.
            _local = Recorder.Create<ClientInterface>(_calls);
            _platLocal = Recorder.Create<ClientPlatInterface>(_calls);
            bool connected = false;
            _sock.OnConnected = s => connected = true;
            _sock.Connect("127.0.0.1", port);
            SpinUntil(() => connected);
        }

        /// <summary>
        /// The account is passed twice, as the first and the seventh of the eleven arguments.
        /// </summary>
        public void Auth(string account)
        {
            // as CALVANIXMgr signs in with a typed account
            Call("playerAuth", account, "1.0.0", "android", false, "GooglePlay_Android", "16", account, "pw", "", "", "1");
        }

        public void Call(string request, params object[] args)
        {
            // The socket is driven by hand, so OnSend follows each Send.
            _sock.Send(PackUtil.CreatePacket(Protocol.FindRequest(request).Opcode, args));
            _sock.OnSend();
        }

        // The arguments of the next answer, which must be `name`.
        public object[] Next(string name)
        {
            SpinUntil(() =>
            {
                if (_sock.NativeSock.Available > 0) _sock.OnRecv();
                // Decodes every whole packet received so far; each Invoke adds one Call to the
                // shared list.
                for (Packet p = _sock.GetPacket(); p != null; p = _sock.GetPacket())
                {
                    short opcode = p.GetShort();
                    ClientInvoker.Invoke(new Command(opcode, p), _local, _platLocal);
                }
                return _calls.Count > 0;
            });
            // The oldest call is removed before its name is checked, so a mismatch still uses it
            // up; MailTests' Next relies on this to skip answers.
            Call call = _calls[0];
            _calls.RemoveAt(0);
            Assert.Equal(name, call.Name);
            return call.Args;
        }

        public void Dispose()
        {
            _sock.DisConnect(false);
        }
    }

    static void SpinUntil(Func<bool> condition)
    {
        // Polls every 5 ms and fails with "timed out" after 10 seconds.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            System.Threading.Thread.Sleep(5);
        }
    }
}
