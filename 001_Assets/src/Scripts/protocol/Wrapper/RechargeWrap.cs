/// <summary>
/// Wire form of three strings and one int in order platform, payOrders, goldStoreID, gameAccount;
/// the strings start empty rather than null.
/// </summary>
class RechargeWrap : Wrapper
{
	public string platform = string.Empty;
	public string payOrders = string.Empty;
	public int goldStoreID;
	public string gameAccount = string.Empty;
	public RechargeWrap () {}

	public override void Encode(Packet pack){
		pack.PutString (platform);
		pack.PutString (payOrders);
		pack.PutInt (goldStoreID);
		pack.PutString (gameAccount);
	}

	public override void Decode(Packet pack)
	{
		platform = pack.GetString ();
		payOrders = pack.GetString ();
		goldStoreID = pack.GetInt ();
		gameAccount = pack.GetString ();
	}
}
