/// <summary>
/// Serializes two int arrays and an array of MonsterBonusWrap, each as a short count followed by
/// its elements. A null array is written as count zero and decodes as an empty array.
/// </summary>
class BattleBonusWrap : Wrapper
{
	public int[] bonusTypes;
	public int[] bonusCounts;
	public MonsterBonusWrap[] monsterBonus;
	public BattleBonusWrap () {}

	public override void Encode(Packet pack){
		if (bonusTypes == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)bonusTypes.Length);
			for (int i = 0; i < bonusTypes.Length; i++) {
				pack.PutInt (bonusTypes [i]);
			}
		}
		if (bonusCounts == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)bonusCounts.Length);
			for (int i = 0; i < bonusCounts.Length; i++) {
				pack.PutInt (bonusCounts [i]);
			}
		}
		if (monsterBonus == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)monsterBonus.Length);
			for (int i = 0; i < monsterBonus.Length; i++) {
				// Each nested entry writes its own layout, so entries must be non-null, and
				// MonsterBonusWrap's Encode and Decode must stay symmetric.
				monsterBonus [i].Encode (pack);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		int bonusTypesLength = pack.GetShort ();
		bonusTypes = new int[bonusTypesLength];
		for (int i = 0; i < bonusTypesLength; i++) {
			bonusTypes [i] = pack.GetInt ();
		}
		int bonusCountsLength = pack.GetShort ();
		bonusCounts = new int[bonusCountsLength];
		for (int i = 0; i < bonusCountsLength; i++) {
			bonusCounts [i] = pack.GetInt ();
		}
		// This count is read only after both int arrays. For example, counts 2, 2 and 1 consume
		// four ints and then one nested MonsterBonusWrap.
		int monsterBonusLength = pack.GetShort ();
		monsterBonus = new MonsterBonusWrap[monsterBonusLength];
		for (int i = 0; i < monsterBonusLength; i++) {
			MonsterBonusWrap tmp = new MonsterBonusWrap ();
			tmp.Decode (pack);
			monsterBonus [i] = tmp;
		}
	}
}
