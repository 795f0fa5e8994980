/*
 * Serialises a fund entry as id and remain ints followed by the gotten flag, read back in the same
 * order.
 */
using System.Net.Sockets;

class FundWrap : Wrapper{
	public int id;

	public int remain;

	public bool gotten;

	public FundWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutInt(id);
		
		pack.PutInt(remain);
		
		pack.PutBool(gotten);
	}

	public override void Decode (Packet pack){
		
		id= pack.GetInt();
		
		remain= pack.GetInt();
		
		gotten= pack.GetBool();
	}
}
