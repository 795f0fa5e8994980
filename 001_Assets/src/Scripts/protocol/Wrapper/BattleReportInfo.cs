/// <summary>
/// Serializes a battle header: a uid, the left and right ArenaWrap teams in that order, the
/// isLeftWin flag and a long time value.
/// </summary>
class BattleReportInfo : Wrapper
{
	public long uid;
	public ArenaWrap leftTeam;
	public ArenaWrap rightTeam;
	public bool isLeftWin;
	public long sysTime;
	public BattleReportInfo () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		// Both teams must be non-null here, since neither has a null guard.
		leftTeam.Encode (pack);
		rightTeam.Encode (pack);
		pack.PutBool (isLeftWin);
		pack.PutLong (sysTime);
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		leftTeam = new ArenaWrap ();
		leftTeam.Decode (pack);
		rightTeam = new ArenaWrap ();
		rightTeam.Decode (pack);
		isLeftWin = pack.GetBool ();
		sysTime = pack.GetLong ();
	}
}
