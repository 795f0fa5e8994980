/*
 * Serialises one item as a long uid and two ints, itemID then itemCount, with Decode reading them
 * in the same order.
 */
using System.Net.Sockets;

class ItemWrap : Wrapper{
	public long uid;

	public int itemID;

	public int itemCount;

	public ItemWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutLong(uid);
		
		pack.PutInt(itemID);
		
		pack.PutInt(itemCount);
	}

	public override void Decode (Packet pack){
		
		uid= pack.GetLong();
		
		itemID= pack.GetInt();
		
		itemCount= pack.GetInt();
	}
}
