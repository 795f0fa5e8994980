/// <summary>
/// Serializes a uid, two ints, and then a nested BonusWrap, which is written and read inline right
/// after the ints.
/// </summary>
class ActBonusGMWrap : Wrapper
{
	public long uid;
	public int actLv;
	public int actPoint;
	public BonusWrap bonus;
	public ActBonusGMWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutInt (actLv);
		pack.PutInt (actPoint);
		// Unlike the array fields elsewhere, bonus has no null guard, so it must be set before
		// Encode. Decode always builds a fresh BonusWrap.
		bonus.Encode (pack);
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		actLv = pack.GetInt ();
		actPoint = pack.GetInt ();
		bonus = new BonusWrap ();
		bonus.Decode (pack);
	}
}
