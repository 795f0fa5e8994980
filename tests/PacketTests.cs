/*
 * Checks the wire format on its own, without the game server. A wrap is packed with PackUtil and
 * read back, an int array makes the same round trip, and StreamSock must split two length-prefixed
 * packets that arrive in a single write. In the socket test a loopback TcpListener plays the
 * server and writes the frames by hand.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The wire format: wraps through PackUtil, and framed packets through StreamSock.
public class PacketTests
{
    [Fact]
    public void WrapRoundTripsThroughPackUtil()
    {
        var wrap = new AccountWrap { uid = 42L, name = "hero", status = 3, platform = "android" };
        var pack = new Packet();
        PackUtil.Pack(pack, wrap);
        // Flip turns the packet from writing to reading, so Unpack starts at the first byte
        // written.
        pack.Flip();

        var back = (AccountWrap)PackUtil.Unpack(typeof(AccountWrap), pack);

        Assert.Equal(42L, back.uid);
        Assert.Equal("hero", back.name);
        Assert.Equal(3, back.status);
        Assert.Equal("android", back.platform);
        // Nothing is left over: Unpack read exactly the bytes Pack wrote.
        Assert.Equal(0, pack.Remaining);
    }

    [Fact]
    public void ArraysCarryTheirLengthFirst()
    {
        var pack = new Packet();
        PackUtil.Pack(pack, new[] { 7, 8, 9 });
        pack.Flip();

        Assert.Equal(new[] { 7, 8, 9 }, (int[])PackUtil.Unpack(typeof(int[]), pack));
    }

    [Fact]
    public void StreamSockSplitsFramedPacketsThatArriveTogether()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var sock = new StreamSock();
        bool connected = false;
        sock.OnConnected = s => connected = true;
        sock.Connect("127.0.0.1", port);
        using (TcpClient server = listener.AcceptTcpClient())
        {
            // Waits for OnConnected before the server writes anything.
            SpinUntil(() => connected);
            var first = new Packet();
            first.PutShort(101);
            first.PutString("hello");
            var second = new Packet();
            second.PutInt(5);
            byte[] frames = Frame(first, second);
            server.GetStream().Write(frames, 0, frames.Length);

            Packet a = null, b = null;
            SpinUntil(() =>
            {
                // The test drives StreamSock itself: OnRecv reads what is available, and GetPacket
                // returns one whole packet or null. b is only asked for once a is there, so the
                // two come out in the order they were sent.
                if (sock.NativeSock.Available > 0) sock.OnRecv();
                a = a ?? sock.GetPacket();
                b = b ?? (a != null ? sock.GetPacket() : null);
                return b != null;
            });

            Assert.Equal(101, a.GetShort());
            Assert.Equal("hello", a.GetString());
            Assert.Equal(5, b.GetInt());
        }
        sock.DisConnect(false);
        listener.Stop();
    }

    static byte[] Frame(params Packet[] packets)
    {
        var all = new System.Collections.Generic.List<byte>();
        foreach (Packet p in packets)
        {
            p.Flip();
            // Each frame starts with its total length, the 4-byte prefix included, in
            // BitConverter's byte order. For example, a 9-byte body gets 13 as its prefix.
            all.AddRange(BitConverter.GetBytes(p.Size + 4));
            all.AddRange(p.GetData());
        }
        return all.ToArray();
    }

    static void SpinUntil(Func<bool> condition)
    {
        // Polls every 10 ms and fails with "timed out" after 10 seconds.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            System.Threading.Thread.Sleep(10);
        }
    }
}
