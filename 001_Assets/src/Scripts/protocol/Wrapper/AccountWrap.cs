/// <summary>
/// Carries one account record across the wire. Encode writes the uid as a long, the name, the
/// status as an int, and then eight more strings in declaration order, and Decode reads them back
/// in exactly that order.
/// </summary>
class AccountWrap : Wrapper
{
	public long uid;
	public string name = string.Empty;
	public int status;
	public string attachName = string.Empty;
	public string retention1 = string.Empty;
	public string retention2 = string.Empty;
	public string retention3 = string.Empty;
	public string retention4 = string.Empty;
	public string retention5 = string.Empty;
	public string retention6 = string.Empty;
	public string platform = string.Empty;
	public AccountWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutString (name);
		pack.PutInt (status);
		pack.PutString (attachName);
		pack.PutString (retention1);
		pack.PutString (retention2);
		pack.PutString (retention3);
		pack.PutString (retention4);
		pack.PutString (retention5);
		pack.PutString (retention6);
		pack.PutString (platform);
	}

	/// <summary>
	/// Decode must mirror Encode field for field. Inserting or reordering a field on one side
	/// shifts every later read, so the two methods have to change together.
	/// </summary>
	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		name = pack.GetString ();
		status = pack.GetInt ();
		attachName = pack.GetString ();
		retention1 = pack.GetString ();
		retention2 = pack.GetString ();
		retention3 = pack.GetString ();
		retention4 = pack.GetString ();
		retention5 = pack.GetString ();
		retention6 = pack.GetString ();
		platform = pack.GetString ();
	}
}
