/*
 * Carries a bonus as five counted int arrays: bonus types and counts, item ids and counts, and
 * hero ids. Each is written as a short length followed by its ints and read back in the same order
 * into freshly allocated arrays.
 */
using System.Net.Sockets;

class BonusWrap : Wrapper{
	public int [] bonusTypes;

	public int [] bonusCounts;


	public int [] itemIDs;

	public int [] itemCounts;
	public int [] heroIDs;

	public BonusWrap (){

	}
	
	public override void Encode (Packet pack){
	
		
		
		// Lengths are cast to short, so each array must hold at most 32767 entries; null is sent
		// as 0 and decodes to an empty array.
		if(bonusTypes == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)bonusTypes.Length);
			for(int i1 = 0; i1 < bonusTypes.Length; i1 ++){
				pack.PutInt(bonusTypes[i1]);
			}
		}
		
		if(bonusCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)bonusCounts.Length);
			for(int i2 = 0; i2 < bonusCounts.Length; i2 ++){
				pack.PutInt(bonusCounts[i2]);
			}
		}
		
		if(itemIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)itemIDs.Length);
			for(int i2 = 0; i2 < itemIDs.Length; i2 ++){
				pack.PutInt(itemIDs[i2]);
			}
		}
		
		if(itemCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)itemCounts.Length);
			for(int i2 = 0; i2 < itemCounts.Length; i2 ++){
				pack.PutInt(itemCounts[i2]);
			}
		}
		
		if(heroIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)heroIDs.Length);
			for(int i2 = 0; i2 < heroIDs.Length; i2 ++){
				pack.PutInt(heroIDs[i2]);
			}
		}
	}

	public override void Decode (Packet pack){
		
		
		
		// Decode never leaves an array null, so callers that test for null after Decode will
		// always see an array, possibly of length 0.
		int size3= (int)pack.GetShort();
		bonusTypes = new int[size3];
		for(int i4 = 0; i4 < size3; i4 ++){
			bonusTypes[i4] = pack.GetInt();
		}
		
		int size5= (int)pack.GetShort();
		bonusCounts = new int[size5];
		for(int i6 = 0; i6 < size5; i6 ++){
			bonusCounts[i6] = pack.GetInt();
		}
		
		int size7= (int)pack.GetShort();
		itemIDs = new int[size7];
		for(int i8 = 0; i8 < size7; i8 ++){
			itemIDs[i8] = pack.GetInt();
		}
		
		int size9= (int)pack.GetShort();
		itemCounts = new int[size9];
		for(int i10 = 0; i10 < size9; i10 ++){
			itemCounts[i10] = pack.GetInt();
		}
		
		int size11= (int)pack.GetShort();
		heroIDs = new int[size11];
		for(int i12 = 0; i12 < size11; i12 ++){
			heroIDs[i12] = pack.GetInt();
		}
		
	}
}
