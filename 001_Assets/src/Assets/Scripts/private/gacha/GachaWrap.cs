/// <summary>
/// Holds one gacha entry's id, daily count, last time and first flag, written as int, int, long,
/// bool and read back in that order.
/// </summary>
class GachaWrap : Wrapper{
	public int gachaID;

	public int dailyCount;

	public long lastTime;

	public bool isFirst;



	public GachaWrap (){

	}
	
	public override void Encode (Packet pack){
		pack.PutInt(gachaID);
		pack.PutInt(dailyCount);
		pack.PutLong(lastTime);
		pack.PutBool(isFirst);
	}

	public override void Decode (Packet pack){
		gachaID= pack.GetInt();
		dailyCount= pack.GetInt();
		lastTime= pack.GetLong();
		isFirst= pack.GetBool();
	}
}
