/// <summary>
/// Wire form of three ints, idx, runeId and exp, written and read in that order.
/// </summary>
class RuneWrap : Wrapper
{
	public int idx;
	public int runeId;
	public int exp;
	public RuneWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (idx);
		pack.PutInt (runeId);
		pack.PutInt (exp);
	}

	public override void Decode(Packet pack)
	{
		idx = pack.GetInt ();
		runeId = pack.GetInt ();
		exp = pack.GetInt ();
	}
}
