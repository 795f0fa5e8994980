/// <summary>
/// Writes and reads a boss battle record: the nested playerInfo first, then bossUID, bossHP and
/// isWin, then two counted arrays of report skills and report effects. Each array is prefixed by a
/// short count, with a null array written as 0. Decode always builds fresh, non-null arrays and
/// elements, so a null array comes back empty. playerInfo must be set before Encode, and the field
/// order in Encode and Decode has to stay identical.
/// </summary>
class BossBattleReport : Wrapper{
	public BossDamWrap playerInfo;

	public long bossUID;

	public double bossHP;

	public bool isWin;

	public BattleReportSkill [] reportSkills;

	public BattleReportEffect [] reportEffect;

	public BossBattleReport (){

	}
	
	public override void Encode (Packet pack){
		playerInfo.Encode(pack);
		pack.PutLong(bossUID);
		
		pack.PutDouble(bossHP);
		
		pack.PutBool(isWin);
		
		if(reportSkills == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)reportSkills.Length);
			for(int i22 = 0; i22 < reportSkills.Length; i22 ++){
				reportSkills[i22].Encode(pack);
			}
		}
		
		if(reportEffect == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)reportEffect.Length);
			for(int i23 = 0; i23 < reportEffect.Length; i23 ++){
				reportEffect[i23].Encode(pack);
			}
		}
	}

	public override void Decode (Packet pack){
		
		playerInfo = new BossDamWrap();
		playerInfo.Decode(pack);
		
		bossUID= pack.GetLong();
		
		bossHP= pack.GetDouble();
		
		isWin= pack.GetBool();
		
		int size24= (int)pack.GetShort();
		reportSkills = new BattleReportSkill[size24];
		for(int i25 = 0; i25 < size24; i25 ++){
			BattleReportSkill t26 = new BattleReportSkill();
			t26.Decode(pack);
			reportSkills[i25] = t26;
		}
		
		int size27= (int)pack.GetShort();
		reportEffect = new BattleReportEffect[size27];
		for(int i28 = 0; i28 < size27; i28 ++){
			BattleReportEffect t29 = new BattleReportEffect();
			t29.Decode(pack);
			reportEffect[i28] = t29;
		}
	}
}
