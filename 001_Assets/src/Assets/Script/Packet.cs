/*
 * A growable byte buffer with a cursor: pos marks where the next Put or Get acts, and size marks
 * the end of valid data. Put methods call EnsureCapacity, copy BitConverter bytes (in the
 * machine's byte order) at pos, advance pos and raise size when pos passes it. Get methods read at
 * pos and advance it. A writer fills the buffer, then calls Flip or Rewind to read or send it from
 * the start. The byte[] constructors copy their input and set size to its length, so the result
 * can be read at once.
 */
using System;
using System.Text;

class Packet
{
    public Packet()
    {
        this.pos = 0;
        this.size = 0;
        this.buffer = new byte[SysDef.PACKET_DEFAULT_LEN];
    }
    public Packet(int length)
    {
        SysUtil.Assert(length <= max_packet_len, "init len is larger than max length: " + max_packet_len);
        this.pos = 0;
        this.size = 0;
        this.buffer = new byte[length];
    }
    /// <summary>
    /// Only the source's Size bytes are copied, so capacity equals that size, and the cursor starts
    /// at 0 whatever the source's position was.
    /// </summary>
    public Packet(Packet pck)
    {
        this.pos = 0;
        this.buffer = new byte[pck.Size];
        Array.Copy(pck.Buffer, 0, this.buffer, 0, pck.Size);
        this.size = pck.Size;
    }
    public Packet(byte[] bytes)
    {
        SysUtil.Assert(bytes.Length <= max_packet_len, "byte array is larger than max length: " + max_packet_len);
        this.pos = 0;
        this.buffer = new byte[bytes.Length];
        Array.Copy(bytes, this.buffer, bytes.Length);
        this.size = bytes.Length;
    }
    public Packet(byte[] bytes, int length)
    {
        SysUtil.Assert(length <= max_packet_len, "byte data is larger than max length: " + max_packet_len);
        this.pos = 0;
        this.buffer = new byte[length];
        Array.Copy(bytes, this.buffer, length);
        this.size = length;
    }
    public Packet(byte[] bytes, int index, int length)
    {
        SysUtil.Assert(length <= max_packet_len, "byte data is larger than max length: " + max_packet_len);
        SysUtil.Assert(index >= 0, "index is less than zero");
        this.pos = 0;
        this.buffer = new byte[length];
        Array.Copy(bytes, index, this.buffer, 0, length);
        this.size = length;
    }
    public int Position
    {
        get { return this.pos; }
        set { this.pos = value; }
    }
    public int Size
    {
        get { return this.size; }
    }
    public int Capability
    {
        get { return this.buffer.Length; }
    }
    public int Remaining
    {
        get { return this.size - this.pos; }
    }

    public byte[] Buffer
    {
        get { return this.buffer; }
    }

    /// <summary>
    /// This turns what was written into the valid data and returns to the start for reading: after
    /// writing 10 bytes, size becomes 10 and pos 0.
    /// </summary>
    public void Flip()
    {
        this.size = this.pos;
        this.pos = 0;
    }

    /// <summary>
    /// Unlike Flip, this leaves size alone, so data written beyond the current position is kept.
    /// </summary>
    public void Rewind()
    {
        this.pos = 0;
    }

    /// <summary>
    /// Only the counters are reset; old bytes stay in the buffer until later Puts overwrite them.
    /// </summary>
    public void Clear()
    {
        this.pos = 0;
        this.size = 0;
    }

    public bool End()
    {
        return this.pos == this.size;
    }

    /// <summary>
    /// Returns a copy of the valid bytes [0, size), not the whole backing array that Buffer
    /// exposes.
    /// </summary>
    public byte[] GetData()
    {
        byte[] b = new byte[this.size];
        Array.Copy(this.buffer, b, this.size);
        return b;
    }

    public void PutBytes(byte[] bytes)
    {
        EnsureCapacity(bytes.Length);
        Array.Copy(bytes, 0, this.buffer, this.pos, bytes.Length);
        this.pos += bytes.Length;
        if (this.size < this.pos) this.size = this.pos;
    }

    public void GetBytes(byte[] dest)
    {
        GetBytes(dest, 0, dest.Length);
    }

    public void GetBytes(byte[] dest, int start, int length)
    {
        // Advances pos by length without comparing it to size.
        Array.Copy(this.buffer, this.pos, dest, start, length);
        this.pos += length;
    }

    public void PutBool(bool value)
    {
        EnsureCapacity(1);
        // GetBytes(bool) yields a single byte, matching the one byte GetBool consumes.
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }

    public bool GetBool()
    {
        // Any nonzero byte reads as true.
        bool v = BitConverter.ToBoolean(this.buffer, this.pos);
        this.pos += 1;
        return v;
    }

    public void PutShort(short value)
    {
        EnsureCapacity(2);
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }
    public short GetShort()
    {
        short v = BitConverter.ToInt16(this.buffer, this.pos);
        this.pos += 2;
        return v;
    }

    public void PutInt(int value)
    {
        EnsureCapacity(4);
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }
    public int GetInt()
    {
        int v = BitConverter.ToInt32(this.buffer, this.pos);
        this.pos += 4;
        return v;
    }

    public void PutLong(long value)
    {
        EnsureCapacity(8);
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }
    public long GetLong()
    {
        long v = BitConverter.ToInt64(this.buffer, this.pos);
        this.pos += 8;
        return v;
    }

    public void PutFloat(float value)
    {
        EnsureCapacity(4);
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }
    public float GetFloat()
    {
        float v = BitConverter.ToSingle(this.buffer, this.pos);
        this.pos += 4;
        return v;
    }

    public void PutDouble(double value)
    {
        EnsureCapacity(8);
        byte[] bConvert = BitConverter.GetBytes(value);
        Array.Copy(bConvert, 0, this.buffer, this.pos, bConvert.Length);
        this.pos += bConvert.Length;
        if (this.size < this.pos) this.size = this.pos;
    }

    public double GetDouble()
    {
        double v = BitConverter.ToDouble(this.buffer, this.pos);
        this.pos += 8;
        return v;
    }

    public void PutString(string value)
    {
        // Null is written as an empty string, so a reader gets string.Empty and never null.
        if (value == null)
        {
            value = string.Empty;
        }
        short len = (short)Encoding.UTF8.GetByteCount(value); // len达不到int的长度
        // The length prefix and the body are reserved in one step, so the later PutShort finds
        // room already and does not grow the buffer again.
        EnsureCapacity(2 + len);

        // The layout is a 2-byte byte count followed by the UTF-8 bytes: "héllo" is written as 6,
        // then six bytes, because é takes two.
        PutShort(len);

        byte[] bValue = Encoding.UTF8.GetBytes(value);
        Array.Copy(bValue, 0, this.buffer, this.pos, bValue.Length);
        this.pos += bValue.Length;
        if (this.size < this.pos) this.size = this.pos;
    }

    public string GetString()
    {
        short len = this.GetShort();
        // A zero length returns at once without reading further bytes.
        if (len == 0)
        {
            return string.Empty;
        }
        string v = Encoding.UTF8.GetString(this.buffer, this.pos, len);
        this.pos += len;
        return v;
    }

    /// <summary>
    /// Grows the buffer so that increament more bytes fit after the cursor; the check uses
    /// Position, not Size.
    /// </summary>
    private void EnsureCapacity(int increament) 
    {
        if (Capability - Position >= increament) 
            return;

        int required = Position + increament;
        SysUtil.Assert(required <= max_packet_len, "required buffer is too long to pck max length: " + max_packet_len);

        // Capacity doubles unless the request needs more. With capacity 64 and pos 60, increament
        // 8 gives required 68 and a new length of 128; increament 100 gives 160.
        int n = required > Capability * 2? required : Capability * 2;
        n = required > max_packet_len? max_packet_len : n;
        byte[] newBuff = new byte[n];
        // Only the first size bytes are carried into the new array.
        Array.Copy(this.buffer, newBuff, this.size);
        this.buffer = newBuff;
    }

    /// <summary>
    /// pos is the cursor, size is the count of valid bytes, and buffer.Length is the capacity.
    /// </summary>
    protected byte[] buffer;
    protected int pos;
    protected int size;
	public const int max_packet_len = SysDef.PACKET_MAX_LEN;
}
