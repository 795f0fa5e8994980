/*
 * Carries a boss level, killer name, damage total and rank, followed by a nested BonusWrap, and
 * Encode and Decode walk these in one shared order.
 */
using System.Text;
using System.Net.Sockets;

class BossBonusWrap : Wrapper{
	public int bossLv;

	public string killerName= string.Empty;

	public double aPlayerToBossHurt;

	public int aPlayerRank;
	public BonusWrap bonusWrap;

	public BossBonusWrap (){

	}
	
	public override void Encode (Packet pack){
		
		
		pack.PutInt(bossLv);
		
		pack.PutString(killerName);
		
		pack.PutDouble(aPlayerToBossHurt);
		
		pack.PutInt(aPlayerRank);
		// bonusWrap is written inline with no presence marker, so it must be set before Encode;
		// Decode always creates a new one.
		bonusWrap.Encode(pack);
	}

	public override void Decode (Packet pack){
		
		
		bossLv= pack.GetInt();
		
		killerName=  pack.GetString();
		
		aPlayerToBossHurt= pack.GetDouble();
		
		aPlayerRank= pack.GetInt();
		bonusWrap = new BonusWrap();
		bonusWrap.Decode(pack);
	}
}
