/// <summary>
/// Serializes one effect event as three longs, an int, four doubles and two ints, with the buffIDs
/// array written last as a short count of ints.
/// </summary>
class BattleReportEffect : Wrapper
{
	public long timestamp;
	public long uid;
	public long srcUID;
	public int[] buffIDs;
	public int srcSkillImplID;
	public double curHP;
	public double curEP;
	public double srcCurHP;
	public double srcCurEP;
	public int srcBuffID;
	public int effectState;
	public BattleReportEffect () {}

	public override void Encode(Packet pack){
		pack.PutLong (timestamp);
		pack.PutLong (uid);
		pack.PutLong (srcUID);
		pack.PutInt (srcSkillImplID);
		pack.PutDouble (curHP);
		pack.PutDouble (curEP);
		pack.PutDouble (srcCurHP);
		pack.PutDouble (srcCurEP);
		pack.PutInt (srcBuffID);
		pack.PutInt (effectState);
		// buffIDs is declared fourth but written after effectState. Decode has to follow this wire
		// order, not the field order, so moving the block in either method alone breaks decoding.
		if (buffIDs == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)buffIDs.Length);
			for (int i = 0; i < buffIDs.Length; i++) {
				pack.PutInt (buffIDs [i]);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		timestamp = pack.GetLong ();
		uid = pack.GetLong ();
		srcUID = pack.GetLong ();
		srcSkillImplID = pack.GetInt ();
		curHP = pack.GetDouble ();
		curEP = pack.GetDouble ();
		srcCurHP = pack.GetDouble ();
		srcCurEP = pack.GetDouble ();
		srcBuffID = pack.GetInt ();
		effectState = pack.GetInt ();
		// A null buffIDs arrives as an empty array, because Encode writes a zero count for it.
		int buffIDsLength = pack.GetShort ();
		buffIDs = new int[buffIDsLength];
		for (int i = 0; i < buffIDsLength; i++) {
			buffIDs [i] = pack.GetInt ();
		}
	}
}
