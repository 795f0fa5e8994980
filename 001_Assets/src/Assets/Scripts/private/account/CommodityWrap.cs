/*
 * Serialises one record of a long uid and four ints to a Packet and reads it back in the same
 * order, so any change to the field order in Encode must be repeated in Decode.
 */
using System.Net.Sockets;

class CommodityWrap : Wrapper{
	public long uid;

	public int item_id;

	public int award_type;

	public int counts;

	public int price;

	public CommodityWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutLong(uid);
		
		pack.PutInt(item_id);
		
		pack.PutInt(award_type);
		
		pack.PutInt(counts);
		
		pack.PutInt(price);
	}

	public override void Decode (Packet pack){
		
		uid= pack.GetLong();
		
		item_id= pack.GetInt();
		
		award_type= pack.GetInt();
		
		counts= pack.GetInt();
		
		price= pack.GetInt();
	}
}
