/// <summary>
/// Serializes one record made only of scalars and a string: longs, ints, one double and gmName.
/// Encode writes them and Decode reads them back in identical order, so the two lists must stay
/// aligned entry by entry.
/// </summary>
class ActSystemWrap : Wrapper
{
	public long uid;
	public int actId;
	public double dropRate;
	public int heroId;
	public int itemId;
	public long startTime;
	public long endTime;
	public long systime;
	public string gmName = string.Empty;
	public long gmUid;
	public ActSystemWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutInt (actId);
		// dropRate is the only double here. Its Put and Get calls must both keep the double form,
		// or every field after it misaligns.
		pack.PutDouble (dropRate);
		pack.PutInt (heroId);
		pack.PutInt (itemId);
		pack.PutLong (startTime);
		pack.PutLong (endTime);
		pack.PutLong (systime);
		pack.PutString (gmName);
		pack.PutLong (gmUid);
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		actId = pack.GetInt ();
		dropRate = pack.GetDouble ();
		heroId = pack.GetInt ();
		itemId = pack.GetInt ();
		startTime = pack.GetLong ();
		endTime = pack.GetLong ();
		systime = pack.GetLong ();
		gmName = pack.GetString ();
		gmUid = pack.GetLong ();
	}
}
