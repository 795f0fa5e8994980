/// <summary>
/// Wire form of uid, groupID, dailyCount and lastTime, then a short count and that many PVEWrap
/// records, each encoded inline by its own Encode with no per-record size, so PVEWrap's layout is
/// part of this message.
/// </summary>
class PVEGroupWrap : Wrapper
{
	public long uid;
	public int groupID;
	public int dailyCount;
	public long lastTime;
	public PVEWrap[] pves;
	public PVEGroupWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutInt (groupID);
		pack.PutInt (dailyCount);
		pack.PutLong (lastTime);
		if (pves == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)pves.Length);
			for (int i = 0; i < pves.Length; i++) {
				// Every element must be non-null here.
				pves [i].Encode (pack);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		groupID = pack.GetInt ();
		dailyCount = pack.GetInt ();
		lastTime = pack.GetLong ();
		int pvesLength = pack.GetShort ();
		pves = new PVEWrap[pvesLength];
		for (int i = 0; i < pvesLength; i++) {
			PVEWrap tmp = new PVEWrap ();
			tmp.Decode (pack);
			pves [i] = tmp;
		}
	}
}
