/// <summary>
/// Wire form of six int arrays only: bonusTypes, bonusCounts, itemIDs, itemCounts, extraItemIDs and
/// extraItemCounts, in that fixed order. Each array is written as a short count followed by its
/// ints, and Decode reads them back in the same order, so reordering or inserting a field on one
/// side shifts every later read on the other.
/// </summary>
class MopupWrap : Wrapper
{
	public int[] bonusTypes;
	public int[] bonusCounts;
	public int[] itemIDs;
	public int[] itemCounts;
	public int[] extraItemIDs;
	public int[] extraItemCounts;
	public MopupWrap () {}

	public override void Encode(Packet pack){
		// Null goes out as count 0; the length is cast to short, so only up to 32767 entries fit,
		// and nothing compares one array's length with another's.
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
		if (extraItemIDs == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)extraItemIDs.Length);
			for (int i = 0; i < extraItemIDs.Length; i++) {
				pack.PutInt (extraItemIDs [i]);
			}
		}
		if (extraItemCounts == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)extraItemCounts.Length);
			for (int i = 0; i < extraItemCounts.Length; i++) {
				pack.PutInt (extraItemCounts [i]);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		// Every array is freshly allocated at its decoded count, empty when the count is 0, so
		// after Decode no field is null.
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
		int extraItemIDsLength = pack.GetShort ();
		extraItemIDs = new int[extraItemIDsLength];
		for (int i = 0; i < extraItemIDsLength; i++) {
			extraItemIDs [i] = pack.GetInt ();
		}
		int extraItemCountsLength = pack.GetShort ();
		extraItemCounts = new int[extraItemCountsLength];
		for (int i = 0; i < extraItemCountsLength; i++) {
			extraItemCounts [i] = pack.GetInt ();
		}
	}
}
