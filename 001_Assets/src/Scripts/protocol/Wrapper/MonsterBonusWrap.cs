/// <summary>
/// Wire form of waveIdx and monsterIdx as ints, then itemIDs and itemCounts, each as a short count
/// followed by that many ints; Decode must read in exactly the order Encode writes.
/// </summary>
class MonsterBonusWrap : Wrapper
{
	public int waveIdx;
	public int monsterIdx;
	public int[] itemIDs;
	public int[] itemCounts;
	public MonsterBonusWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (waveIdx);
		pack.PutInt (monsterIdx);
		// A null array goes out as count 0 and comes back from Decode as an empty array, never
		// null.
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
	}

	public override void Decode(Packet pack)
	{
		waveIdx = pack.GetInt ();
		monsterIdx = pack.GetInt ();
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
	}
}
