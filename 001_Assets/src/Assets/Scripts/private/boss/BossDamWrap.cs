/*
 * Holds one entry of a boss damage list (rank, uid, level, name, icon, figure, damage and skin
 * index), written and read field by field in the same order.
 */
using System.Text;
using System.Net.Sockets;

class BossDamWrap : Wrapper{
	public int rank;

	public long playerUID;

	public int playerLv;

	public string playerName= string.Empty;

	public string playerIcon= string.Empty;

	public int figureID;

	public double damage;
	
	public int skinIdx;

	public BossDamWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutInt(rank);
		
		pack.PutLong(playerUID);
		
		pack.PutInt(playerLv);
		
		pack.PutString(playerName);
		
		pack.PutString(playerIcon);
		
		pack.PutInt(figureID);
		
		pack.PutDouble(damage);
		
		// skinIdx is the last field, so a new field has to be added after it at the same position
		// in both Encode and Decode.
		pack.PutInt(skinIdx);
	}

	public override void Decode (Packet pack){
		
		rank= pack.GetInt();
		
		playerUID= pack.GetLong();
		
		playerLv= pack.GetInt();
		
		playerName= pack.GetString();
		
		playerIcon= pack.GetString();
		
		figureID= pack.GetInt();
		
		damage= pack.GetDouble();
		
		skinIdx= pack.GetInt();
	}
}
