/// <summary>
/// Serializes one skill event: two longs, then the target uid list as a short count of longs, then
/// an int and a long.
/// </summary>
class BattleReportSkill : Wrapper
{
	public long timestamp;
	public long uid;
	public long[] targetUIDs;
	public int skillID;
	public long callUnitUID;
	public BattleReportSkill () {}

	public override void Encode(Packet pack){
		pack.PutLong (timestamp);
		pack.PutLong (uid);
		if (targetUIDs == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)targetUIDs.Length);
			for (int i = 0; i < targetUIDs.Length; i++) {
				pack.PutLong (targetUIDs [i]);
			}
		}
		pack.PutInt (skillID);
		pack.PutLong (callUnitUID);
	}

	public override void Decode(Packet pack)
	{
		timestamp = pack.GetLong ();
		uid = pack.GetLong ();
		// The targets sit between uid and skillID on the wire. skillID is only reached after
		// reading exactly the counted number of longs.
		int targetUIDsLength = pack.GetShort ();
		targetUIDs = new long[targetUIDsLength];
		for (int i = 0; i < targetUIDsLength; i++) {
			targetUIDs [i] = pack.GetLong ();
		}
		skillID = pack.GetInt ();
		callUnitUID = pack.GetLong ();
	}
}
