/// <summary>
/// Serializes a full battle record. The BattleReportInfo header goes first, then the skill entries
/// and the effect entries, each list as a short count followed by elements that encode themselves.
/// Decode rebuilds all three in that order.
/// </summary>
class BattleReport : Wrapper
{
	public BattleReportInfo info;
	public BattleReportSkill[] reportSkills;
	public BattleReportEffect[] reportEffect;
	public BattleReport () {}

	public override void Encode(Packet pack){
		// info has no null guard, so it must be set before Encode. Only the two arrays tolerate
		// null, which is written as a zero count.
		info.Encode (pack);
		if (reportSkills == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)reportSkills.Length);
			for (int i = 0; i < reportSkills.Length; i++) {
				reportSkills [i].Encode (pack);
			}
		}
		if (reportEffect == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)reportEffect.Length);
			for (int i = 0; i < reportEffect.Length; i++) {
				reportEffect [i].Encode (pack);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		info = new BattleReportInfo ();
		info.Decode (pack);
		int reportSkillsLength = pack.GetShort ();
		reportSkills = new BattleReportSkill[reportSkillsLength];
		for (int i = 0; i < reportSkillsLength; i++) {
			BattleReportSkill tmp = new BattleReportSkill ();
			tmp.Decode (pack);
			reportSkills [i] = tmp;
		}
		int reportEffectLength = pack.GetShort ();
		reportEffect = new BattleReportEffect[reportEffectLength];
		for (int i = 0; i < reportEffectLength; i++) {
			BattleReportEffect tmp = new BattleReportEffect ();
			tmp.Decode (pack);
			reportEffect [i] = tmp;
		}
	}
}
