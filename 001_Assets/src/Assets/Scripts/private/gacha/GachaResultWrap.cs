/*
 * Carries gacha results as six counted arrays: award types and counts, award items and item
 * counts, award heroes and the awardHeroExist flags. Each array is written as a short length
 * followed by its elements, and Decode reads them back in the same order into new arrays. The
 * arrays are independent on the wire, so nothing here checks that paired arrays have equal
 * lengths.
 */
using System.Net.Sockets;

class GachaResultWrap : Wrapper{
	public int [] awardTypes;

	public int [] awardCounts;


	public int [] awardItems;

	public int [] awardItemCounts;


	public int [] awardHeros;

	public bool [] awardHeroExist;

	public GachaResultWrap (){

	}
	
	public override void Encode (Packet pack){
	
		
		
		// A null array is sent as count 0 and comes back from Decode as an empty array, not null;
		// for example awardTypes = {2, 7} writes short 2, int 2, int 7.
		if(awardTypes == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardTypes.Length);
			for(int i1 = 0; i1 < awardTypes.Length; i1 ++){
				pack.PutInt(awardTypes[i1]);
			}
		}
		
		if(awardCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardCounts.Length);
			for(int i2 = 0; i2 < awardCounts.Length; i2 ++){
				pack.PutInt(awardCounts[i2]);
			}
		}
		
		if(awardItems == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardItems.Length);
			for(int i2 = 0; i2 < awardItems.Length; i2 ++){
				pack.PutInt(awardItems[i2]);
			}
		}
		
		if(awardItemCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardItemCounts.Length);
			for(int i2 = 0; i2 < awardItemCounts.Length; i2 ++){
				pack.PutInt(awardItemCounts[i2]);
			}
		}
		
		if(awardHeros == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardHeros.Length);
			for(int i2 = 0; i2 < awardHeros.Length; i2 ++){
				pack.PutInt(awardHeros[i2]);
			}
		}
		
		// awardHeroExist is the only array written with PutBool per element, so Decode must read
		// it with GetBool at the same position.
		if(awardHeroExist == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardHeroExist.Length);
			for(int i2 = 0; i2 < awardHeroExist.Length; i2 ++){
				pack.PutBool(awardHeroExist[i2]);
			}
		}
	}

	public override void Decode (Packet pack){
		
		
		
		int size3= (int)pack.GetShort();
		awardTypes = new int[size3];
		for(int i4 = 0; i4 < size3; i4 ++){
			awardTypes[i4] = pack.GetInt();
		}
		
		int size5= (int)pack.GetShort();
		awardCounts = new int[size5];
		for(int i6 = 0; i6 < size5; i6 ++){
			awardCounts[i6] = pack.GetInt();
		}
		
		int size7= (int)pack.GetShort();
		awardItems = new int[size7];
		for(int i8 = 0; i8 < size7; i8 ++){
			awardItems[i8] = pack.GetInt();
		}
		
		int size9= (int)pack.GetShort();
		awardItemCounts = new int[size9];
		for(int i10 = 0; i10 < size9; i10 ++){
			awardItemCounts[i10] = pack.GetInt();
		}
		
		int size11= (int)pack.GetShort();
		awardHeros = new int[size11];
		for(int i12 = 0; i12 < size11; i12 ++){
			awardHeros[i12] = pack.GetInt();
		}
		
		int size13= (int)pack.GetShort();
		awardHeroExist = new bool[size13];
		for(int i14 = 0; i14 < size13; i14 ++){
			awardHeroExist[i14] = pack.GetBool();
		}
	}
}
