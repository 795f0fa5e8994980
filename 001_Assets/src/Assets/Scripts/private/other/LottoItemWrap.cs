/*
 * Writes four ints (type, id, count and awardType) and reads them back in that order, so changing
 * the order in one method breaks the other.
 */
using System.Net.Sockets;

class LottoItemWrap : Wrapper{
	public int type;

	public int id;

	public int count;

	public int awardType;

	public LottoItemWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutInt(type);
		
		pack.PutInt(id);
		
		pack.PutInt(count);
		
		pack.PutInt(awardType);
	}

	public override void Decode (Packet pack){
		
		type= pack.GetInt();
		
		id= pack.GetInt();
		
		count= pack.GetInt();
		
		awardType= pack.GetInt();
	}
}
