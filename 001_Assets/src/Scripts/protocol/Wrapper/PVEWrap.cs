/// <summary>
/// Wire record of seven fields in order: pveID, dailyCount, lastTime, appraisal, passed,
/// resetCount, lastResetTime; it sits inline inside PVEGroupWrap, so changing it shifts everything
/// after it there.
/// </summary>
class PVEWrap : Wrapper
{
	public int pveID;
	public int dailyCount;
	public long lastTime;
	public int appraisal;
	public bool passed;
	public int resetCount;
	public long lastResetTime;
	public PVEWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (pveID);
		pack.PutInt (dailyCount);
		pack.PutLong (lastTime);
		pack.PutInt (appraisal);
		pack.PutBool (passed);
		pack.PutInt (resetCount);
		pack.PutLong (lastResetTime);
	}

	public override void Decode(Packet pack)
	{
		pveID = pack.GetInt ();
		dailyCount = pack.GetInt ();
		lastTime = pack.GetLong ();
		appraisal = pack.GetInt ();
		passed = pack.GetBool ();
		resetCount = pack.GetInt ();
		lastResetTime = pack.GetLong ();
	}
}
