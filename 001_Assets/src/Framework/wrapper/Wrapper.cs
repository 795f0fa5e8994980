/// <summary>
/// Base for types that decode from and encode to a Packet.
/// </summary>
internal abstract class Wrapper
{
    public abstract void Decode (Packet pck);
    public abstract void Encode (Packet pck);
    public virtual object GetValue ()
    {
        return this;
    }
}
