// Stands in for the game's server: one client connection. Answers are written as calls on `Client`, the
// game's own ClientInterface: each call becomes the packet ClientInvoker decodes back into that same call,
// built by PackUtil.CreatePacket as the client builds its requests, and framed as StreamSock frames them
// ([int32 length including these 4 bytes][payload]).
using System;
using System.Net.Sockets;
using System.Reflection;

internal class Session
{
    readonly TcpClient _tcp;
    readonly NetworkStream _stream;
    readonly object _sendLock = new object();

    public Session(int id, TcpClient tcp)
    {
        Id = id;
        _tcp = tcp;
        _stream = tcp.GetStream();
        Client = Sender.Create<ClientInterface>(this);
        PlatClient = Sender.Create<ClientPlatInterface>(this);
    }

    public int Id { get; private set; }
    public ClientInterface Client { get; private set; }
    public ClientPlatInterface PlatClient { get; private set; }

    // The player this connection logged in as (null before playerAuth/playerReconnect and after playerLogout).
    public PlayerData Player { get; set; }

    public NetworkStream Stream { get { return _stream; } }

    public void Send(short opcode, string name, object[] args)
    {
        Packet pack = PackUtil.CreatePacket(opcode, args);
        byte[] frame = new byte[pack.Size + 4];
        Array.Copy(BitConverter.GetBytes(pack.Size + 4), frame, 4);
        Array.Copy(pack.GetData(), 0, frame, 4, pack.Size);
        GameServer.Log(Id, "-> " + opcode + " " + Protocol.Describe(name, args, 300));
        lock (_sendLock)
        {
            try
            {
                _stream.Write(frame, 0, frame.Length);
            }
            catch (Exception e)
            {
                GameServer.Log(Id, "send failed: " + e.Message);
            }
        }
    }

    public void Close()
    {
        _tcp.Close();
    }

    // A ClientInterface/ClientPlatInterface whose calls go to the session's client as messages.
    public class Sender : DispatchProxy
    {
        Session _session;

        public static T Create<T>(Session session)
        {
            T proxy = DispatchProxy.Create<T, Sender>();
            ((Sender)(object)proxy)._session = session;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            short opcode;
            if (!Protocol.Answers.TryGetValue(targetMethod, out opcode))
                throw new InvalidOperationException("the client decodes no message into " + targetMethod.Name);
            ParameterInfo[] ps = targetMethod.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                // PackUtil.CreatePacket leaves out null arguments, which would shift everything after them.
                if (args[i] != null) continue;
                Type t = ps[i].ParameterType;
                if (t == typeof(string)) args[i] = string.Empty;
                else if (t.IsArray) args[i] = Array.CreateInstance(t.GetElementType(), 0);
                else throw new ArgumentNullException(ps[i].Name, targetMethod.Name + " needs a " + t.Name);
            }
            _session.Send(opcode, targetMethod.Name, args);
            return null;
        }
    }
}
