/*
 * Describes a boss state: level, HP and start flag, the killer entry, a counted list of top
 * entries, then boost, timing, damage, rank and attack count fields. Encode and Decode share one
 * fixed field order, and the top list is the only variable-length part.
 */
using System.Net.Sockets;

class BossWrap : Wrapper{
	public int bossLv;

	public double bossHP;

	public bool bossStarted;

	public BossDamWrap killer;

	public BossDamWrap [] topTen;

	public int boostLv;

	public long lastBoostTime;

	public long lastBattleTime;

	public int goldBoostCount;

	public double damage;

	public int rank;

	public int attackCount;

	public BossWrap (){

	}
	
	public override void Encode (Packet pack){
		pack.PutInt(bossLv);
		
		pack.PutDouble(bossHP);
		
		pack.PutBool(bossStarted);
		// killer is written inline with no null marker, so it must be assigned before Encode;
		// Decode always creates a new one.
		killer.Encode(pack);
		
		if(topTen == null){
			pack.PutShort(0);
		}
		else{
			// The count is cast to short, so the list must hold at most 32767 entries; a null list
			// is sent as 0 and decodes to an empty array.
			pack.PutShort((short)topTen.Length);
			for(int i30 = 0; i30 < topTen.Length; i30 ++){
				topTen[i30].Encode(pack);
			}
		}
		
		pack.PutInt(boostLv);
		
		pack.PutLong(lastBoostTime);
		
		pack.PutLong(lastBattleTime);
		
		pack.PutInt(goldBoostCount);
		
		pack.PutDouble(damage);
		
		pack.PutInt(rank);
		
		pack.PutInt(attackCount);
	}

	public override void Decode (Packet pack){
		
		bossLv= pack.GetInt();
		
		bossHP= pack.GetDouble();
		
		bossStarted= pack.GetBool();
		killer= new BossDamWrap();
		killer.Decode(pack);
		
		int size31= (int)pack.GetShort();
		topTen = new BossDamWrap[size31];
		for(int i32 = 0; i32 < size31; i32 ++){
			BossDamWrap t33 = new BossDamWrap();
			t33.Decode(pack);
			topTen[i32] = t33;
		}
		
		boostLv= pack.GetInt();
		
		lastBoostTime= pack.GetLong();
		
		lastBattleTime= pack.GetLong();
		
		goldBoostCount= pack.GetInt();
		
		damage= pack.GetDouble();
		
		rank= pack.GetInt();
		
		attackCount= pack.GetInt();
	}
}
