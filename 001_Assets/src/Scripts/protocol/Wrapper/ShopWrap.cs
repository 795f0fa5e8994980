/// <summary>
/// Wire form of shop_id and status, a short-counted array of CommodityWrap records encoded inline,
/// then last_time, refresh_daily and refresh_daily_time.
/// </summary>
class ShopWrap : Wrapper
{
	public int shop_id;
	public int status;
	public CommodityWrap[] commodity;
	public long last_time;
	public int refresh_daily;
	public long refresh_daily_time;
	public ShopWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (shop_id);
		pack.PutInt (status);
		if (commodity == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)commodity.Length);
			for (int i = 0; i < commodity.Length; i++) {
				commodity [i].Encode (pack);
			}
		}
		pack.PutLong (last_time);
		pack.PutInt (refresh_daily);
		pack.PutLong (refresh_daily_time);
	}

	public override void Decode(Packet pack)
	{
		shop_id = pack.GetInt ();
		status = pack.GetInt ();
		// The three fields after the array are read only once every CommodityWrap has taken its
		// share of the packet, so a layout mismatch there corrupts them too.
		int commodityLength = pack.GetShort ();
		commodity = new CommodityWrap[commodityLength];
		for (int i = 0; i < commodityLength; i++) {
			CommodityWrap tmp = new CommodityWrap ();
			tmp.Decode (pack);
			commodity [i] = tmp;
		}
		last_time = pack.GetLong ();
		refresh_daily = pack.GetInt ();
		refresh_daily_time = pack.GetLong ();
	}
}
