/*
 * Converts values to and from a Packet's bytes by their runtime type. Unpack reads a value of a
 * requested type and Pack writes one. Both handle the six numeric and bool primitives and string
 * directly, pass Wrapper subclasses to their own Decode/Encode, and recurse for arrays behind a
 * short length prefix. CreatePacket uses Pack to build an outgoing message, so the order in which
 * args are packed is the order a reader must Unpack them in.
 */
using System;
using UnityEngine;

class PackUtil
{
	public PackUtil()
	{
	}
	/// <summary>
	/// The stream carries no type tags, so reads must request the same types in the same order the
	/// writer used.
	/// </summary>
	public static object Unpack(Type type, Packet pack) {
		if (type == typeof(int))
			return pack.GetInt();
		if (type == typeof(long))
			return pack.GetLong();
		if (type == typeof(short)) 
			return pack.GetShort();
		if (type == typeof(bool))
			return pack.GetBool();
		if (type == typeof(float))
			return pack.GetFloat();
		if (type == typeof(double))
			return pack.GetDouble();
		if (type == typeof(string))
			return pack.GetString();
		else if (type.IsSubclassOf(typeof(Wrapper))) {
			// This needs a public parameterless constructor. Wrapper itself is not its own
			// subclass, so asking for it falls through to the exception.
			Wrapper wrapper = (Activator.CreateInstance(type)) as Wrapper;
			wrapper.Decode(pack);
			return wrapper;
		}
		else if (type.IsArray) {
			// For example, a packed int[]{7,9} is read as short 2, then as two ints through the
			// recursive call.
			short len = pack.GetShort();
			Type elType = type.GetElementType();
			Array elArr = Array.CreateInstance(elType, len);
			for (int i = 0; i < elArr.Length; i++) {
				elArr.SetValue(Unpack(elType, pack), i);
			}
			return elArr;
		}
		throw new Exception("invalid packet argument type: " + type);
	}

	public static void Pack(Packet pack, object val) {
		Type type = val.GetType();
		if (type == typeof(int))
			pack.PutInt((int)val);
		else if (type == typeof(long))
			pack.PutLong((long)val);
		else if (type == typeof(short))
			pack.PutShort((short)val);
		else if (type == typeof(bool))
			pack.PutBool((bool)val);
		else if (type == typeof(float))
			pack.PutFloat((float)val);
		else if (type == typeof(double))
			pack.PutDouble((double)val);
		else if (type == typeof(string))
			pack.PutString(val as string);
		else if (type.IsSubclassOf(typeof(Wrapper))) {
			Wrapper wrapper = val as Wrapper;
			wrapper.Encode(pack);
		}
		else if (type.IsArray) {
			Array elArr = val as Array;
			if (elArr == null) {
				pack.PutShort(0);
			}
			else {
				// Casting to short boxes a short, so the recursive call writes the 2-byte count
				// that Unpack reads back with GetShort.
				Pack(pack, (short) elArr.Length);
				for (int i = 0; i < elArr.Length; i++) {
					Pack(pack, elArr.GetValue(i));
				}
			}
		}
		else
			throw new Exception("invalid packet argument type:" + type);
	}

	public static Packet CreatePacket(short opcode, object[] args) {
		Packet pack = new Packet();
		pack.PutShort(opcode);
		if (args != null) {
			for (int i = 0; i < args.Length; i++) {
				object arg = args[i];
				// A null arg is skipped rather than written, so the packet then holds one field
				// fewer than args.
				if (arg == null) {
                    Logger.LogError("CallServer, arg is null, opcode=" + opcode);
					continue;
				}
				PackUtil.Pack(pack, arg);
			}
		}
		// Rewind moves the cursor to 0 but keeps Size, so the whole written message stays readable
		// from the start.
		pack.Rewind();
        return pack;
	}
}
