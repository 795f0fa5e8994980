// Stands in for the game's server: the message tables, read from the game's own client code, so that the
// stand-in and the client cannot disagree on a number or an argument type.
// Requests (client -> server): each AppImpl/AppPlatImpl method packs its arguments and calls
// AppInvoker.CallServer(opcode, args); its opcode is the constant its IL pushes just before the args array,
// and its argument types are the parameters of the AppInterface/AppPlatInterface method.
// Answers (server -> client): ClientInvoker.Invoke decodes each opcode into one ClientInterface or
// ClientPlatInterface call; handing it every opcode with an all-zero body (zero numbers, empty strings and
// arrays) shows which method each opcode reaches.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

internal static class Protocol
{
    public class Request
    {
        public short Opcode { get; set; }
        public MethodInfo Method { get; set; }
        public string Name { get { return Method.Name; } }
    }

    static Dictionary<short, Request> s_requests;
    static Dictionary<MethodInfo, short> s_answers;
    static readonly object s_lock = new object();

    // Client -> server: opcode -> the AppInterface/AppPlatInterface method that sends it.
    public static Dictionary<short, Request> Requests
    {
        get
        {
            lock (s_lock)
            {
                if (s_requests == null)
                {
                    var table = new Dictionary<short, Request>();
                    AddRequests(table, typeof(AppInterface), typeof(AppImpl));
                    AddRequests(table, typeof(AppPlatInterface), typeof(AppPlatImpl));
                    s_requests = table;
                }
                return s_requests;
            }
        }
    }

    // Server -> client: ClientInterface/ClientPlatInterface method -> the opcode ClientInvoker decodes into it.
    public static Dictionary<MethodInfo, short> Answers
    {
        get
        {
            lock (s_lock)
            {
                if (s_answers == null) s_answers = ProbeAnswers();
                return s_answers;
            }
        }
    }

    public static Request FindRequest(string name)
    {
        foreach (Request r in Requests.Values)
        {
            if (r.Name == name) return r;
        }
        return null;
    }

    static void AddRequests(Dictionary<short, Request> table, Type contract, Type impl)
    {
        foreach (MethodInfo m in contract.GetMethods())
        {
            Type[] types = Array.ConvertAll(m.GetParameters(), p => p.ParameterType);
            MethodInfo body = impl.GetMethod(m.Name, types);
            short opcode = OpcodeSentBy(body);
            if (table.ContainsKey(opcode))
                throw new InvalidOperationException("two requests use opcode " + opcode + ": " + table[opcode].Name + ", " + m.Name);
            table.Add(opcode, new Request { Opcode = opcode, Method = m });
        }
    }

    // The constant loaded just before the args array in `AppInvoker.CallServer(opcode, args)`.
    static short OpcodeSentBy(MethodInfo body)
    {
        byte[] il = body.GetMethodBody().GetILAsByteArray();
        var constants = new List<int?>();   // per instruction: the int it pushes, if it is an ldc.i4
        int pos = 0;
        while (pos < il.Length)
        {
            OpCode op = il[pos] == 0xFE ? s_twoByte[il[pos + 1]] : s_oneByte[il[pos]];
            pos += op.Size;
            int? constant = null;
            if (op == OpCodes.Ldc_I4) constant = BitConverter.ToInt32(il, pos);
            else if (op == OpCodes.Ldc_I4_S) constant = (sbyte)il[pos];
            else if (op == OpCodes.Ldc_I4_M1) constant = -1;
            else if (op.Value >= OpCodes.Ldc_I4_0.Value && op.Value <= OpCodes.Ldc_I4_8.Value) constant = op.Value - OpCodes.Ldc_I4_0.Value;
            else if (op == OpCodes.Call)
            {
                MethodBase callee = body.Module.ResolveMethod(BitConverter.ToInt32(il, pos));
                if (callee.DeclaringType == typeof(AppInvoker) && callee.Name == "CallServer"
                    && constants.Count >= 2 && constants[constants.Count - 2].HasValue)
                {
                    return (short)constants[constants.Count - 2].Value;
                }
            }
            constants.Add(constant);
            pos += OperandSize(op.OperandType, il, pos);
        }
        throw new InvalidOperationException(body.DeclaringType.Name + "." + body.Name + " sends no opcode the stand-in can read");
    }

    static int OperandSize(OperandType type, byte[] il, int pos)
    {
        switch (type)
        {
            case OperandType.InlineNone: return 0;
            case OperandType.ShortInlineBrTarget:
            case OperandType.ShortInlineI:
            case OperandType.ShortInlineVar: return 1;
            case OperandType.InlineVar: return 2;
            case OperandType.InlineI8:
            case OperandType.InlineR: return 8;
            case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, pos);
            default: return 4;
        }
    }

    static readonly OpCode[] s_oneByte = new OpCode[256];
    static readonly OpCode[] s_twoByte = new OpCode[256];

    static Protocol()
    {
        foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            OpCode op = (OpCode)f.GetValue(null);
            if (op.Size == 1) s_oneByte[op.Value & 0xFF] = op;
            else s_twoByte[op.Value & 0xFF] = op;
        }
    }

    static Dictionary<MethodInfo, short> ProbeAnswers()
    {
        var map = new Dictionary<MethodInfo, short>();
        ClientInterface client = DispatchProxy.Create<ClientInterface, Recorder>();
        ClientPlatInterface plat = DispatchProxy.Create<ClientPlatInterface, Recorder>();
        byte[] zeros = new byte[4096];
        for (int op = 0; op <= short.MaxValue; op++)
        {
            Recorder.Last = null;
            try
            {
                ClientInvoker.Invoke(new Command((short)op, new Packet(zeros)), client, plat);
            }
            catch (Exception)
            {
                // an opcode whose body does not decode from zeros would be reported below as missing
            }
            if (Recorder.Last != null && !map.ContainsKey(Recorder.Last)) map.Add(Recorder.Last, (short)op);
        }
        return map;
    }

    // Notes which method ClientInvoker called, for the probe.
    public class Recorder : DispatchProxy
    {
        [ThreadStatic] public static MethodInfo Last;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Last = targetMethod;
            return null;
        }
    }

    // A readable form of a message for the log: name(arg, ...), wraps as Type{field=value, ...}.
    public static string Describe(string name, object[] args, int maxLength)
    {
        var sb = new StringBuilder(name).Append('(');
        for (int i = 0; args != null && i < args.Length; i++)
        {
            if (i > 0) sb.Append(", ");
            Describe(sb, args[i], 0);
        }
        sb.Append(')');
        if (maxLength > 0 && sb.Length > maxLength) return sb.ToString(0, maxLength) + "...";
        return sb.ToString();
    }

    static void Describe(StringBuilder sb, object value, int depth)
    {
        if (value == null) sb.Append("null");
        else if (value is string) sb.Append('"').Append(value).Append('"');
        else if (value is bool) sb.Append((bool)value ? "true" : "false");
        else if (value is Array)
        {
            var arr = (Array)value;
            sb.Append('[');
            for (int i = 0; i < arr.Length; i++)
            {
                if (i > 0) sb.Append(", ");
                Describe(sb, arr.GetValue(i), depth + 1);
            }
            sb.Append(']');
        }
        else if (value is Wrapper)
        {
            sb.Append(value.GetType().Name).Append('{');
            if (depth < 3)
            {
                FieldInfo[] fields = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
                for (int i = 0; i < fields.Length; i++)
                {
                    if (i > 0) sb.Append(", ");
                    sb.Append(fields[i].Name).Append('=');
                    Describe(sb, fields[i].GetValue(value), depth + 1);
                }
            }
            else sb.Append("...");
            sb.Append('}');
        }
        else sb.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }
}
