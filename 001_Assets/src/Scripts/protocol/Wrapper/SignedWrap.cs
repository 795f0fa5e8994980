/// <summary>
/// Wire form of days and vipLvDouble as ints, followed by five short-counted int arrays in the
/// order bonusTypes, bonusCounts, itemIDs, itemCounts, heroIDs; Decode reads them back in the same
/// order, so both sides must change together.
/// </summary>
class SignedWrap : Wrapper
{
	public int days;
	public int vipLvDouble;
	public int[] bonusTypes;
	public int[] bonusCounts;
	public int[] itemIDs;
	public int[] itemCounts;
	public int[] heroIDs;
	public SignedWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (days);
		pack.PutInt (vipLvDouble);
		// Null arrays go out as count 0 and come back as empty arrays; a length above 32767 does
		// not fit the short cast.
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
		if (itemIDs == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)itemIDs.Length);
			for (int i = 0; i < itemIDs.Length; i++) {
				pack.PutInt (itemIDs [i]);
			}
		}
		if (itemCounts == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)itemCounts.Length);
			for (int i = 0; i < itemCounts.Length; i++) {
				pack.PutInt (itemCounts [i]);
			}
		}
		if (heroIDs == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)heroIDs.Length);
			for (int i = 0; i < heroIDs.Length; i++) {
				pack.PutInt (heroIDs [i]);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		days = pack.GetInt ();
		vipLvDouble = pack.GetInt ();
		// Each array is allocated at its decoded length before its ints are read, so a zero count
		// yields an empty array and no field stays null.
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
		int itemIDsLength = pack.GetShort ();
		itemIDs = new int[itemIDsLength];
		for (int i = 0; i < itemIDsLength; i++) {
			itemIDs [i] = pack.GetInt ();
		}
		int itemCountsLength = pack.GetShort ();
		itemCounts = new int[itemCountsLength];
		for (int i = 0; i < itemCountsLength; i++) {
			itemCounts [i] = pack.GetInt ();
		}
		int heroIDsLength = pack.GetShort ();
		heroIDs = new int[heroIDsLength];
		for (int i = 0; i < heroIDsLength; i++) {
			heroIDs [i] = pack.GetInt ();
		}
	}
}
