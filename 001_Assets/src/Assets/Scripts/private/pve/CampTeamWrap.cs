/*
 * Serialises a camp team: id, name, level and icon, a counted array of full HeroWrap records,
 * cleared and bonusGotten flags, then five counted int arrays of awards, items and award heroes.
 * Encode and Decode share one field order. Arrays are a short count followed by elements, and
 * nested heroes are written by HeroWrap itself, so the team's size on the wire depends on each
 * hero's arrays.
 */
using System.Text;
using System.Net.Sockets;

class CampTeamWrap : Wrapper{
	public int campID;
	public string name= string.Empty;
	public int teamLv;
	public string icon= string.Empty;
	public HeroWrap [] heros;

	public bool cleared;

	public bool bonusGotten;

	public int [] awardIDs;

	public int [] awardCounts;


	public int [] itemIDs;

	public int [] itemCounts;

	public int [] awardHeroIDs;

	public CampTeamWrap (){

	}
	
	public override void Encode (Packet pack){
		
		
		pack.PutInt(campID);
		
		pack.PutString(name);
		
		pack.PutInt(teamLv);
		
		pack.PutString(icon);
		
		// Each hero must be non-null before Encode, since its Encode is called directly; a null
		// heros array is sent as count 0.
		if(heros == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)heros.Length);
			for(int i34 = 0; i34 < heros.Length; i34 ++){
				heros[i34].Encode(pack);
			}
		}
		
		pack.PutBool(cleared);
		
		pack.PutBool(bonusGotten);
		
		// awardIDs, awardCounts, itemIDs and itemCounts each carry their own length, so no
		// equal-length rule between pairs is kept by this code.
		if(awardIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardIDs.Length);
			for(int i36 = 0; i36 < awardIDs.Length; i36 ++){
				pack.PutInt(awardIDs[i36]);
			}
		}
		
		if(awardCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardCounts.Length);
			for(int i36 = 0; i36 < awardCounts.Length; i36 ++){
				pack.PutInt(awardCounts[i36]);
			}
		}
		
		if(itemIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)itemIDs.Length);
			for(int i36 = 0; i36 < itemIDs.Length; i36 ++){
				pack.PutInt(itemIDs[i36]);
			}
		}
		
		if(itemCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)itemCounts.Length);
			for(int i36 = 0; i36 < itemCounts.Length; i36 ++){
				pack.PutInt(itemCounts[i36]);
			}
		}
		
		if(awardHeroIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardHeroIDs.Length);
			for(int i36 = 0; i36 < awardHeroIDs.Length; i36 ++){
				pack.PutInt(awardHeroIDs[i36]);
			}
		}
	}

	public override void Decode (Packet pack){
		
		
		campID= pack.GetInt();
		
		name=  pack.GetString();
		
		teamLv= pack.GetInt();
		
		icon=  pack.GetString();
		
		// Decode builds a new HeroWrap for every entry; if a hero record reads the wrong number of
		// bytes, cleared, bonusGotten and all award arrays after it are misread.
		int size37= (int)pack.GetShort();
		heros = new HeroWrap[size37];
		for(int i38 = 0; i38 < size37; i38 ++){
			HeroWrap t39 = new HeroWrap();
			t39.Decode(pack);
			heros[i38] = t39;
		}
		
		cleared= pack.GetBool();
		
		bonusGotten= pack.GetBool();
		
		int size40= (int)pack.GetShort();
		awardIDs = new int[size40];
		for(int i41 = 0; i41 < size40; i41 ++){
			awardIDs[i41] = pack.GetInt();
		}
		
		int size42= (int)pack.GetShort();
		awardCounts = new int[size42];
		for(int i43 = 0; i43 < size42; i43 ++){
			awardCounts[i43] = pack.GetInt();
		}
		
		int size44= (int)pack.GetShort();
		itemIDs = new int[size44];
		for(int i45 = 0; i45 < size44; i45 ++){
			itemIDs[i45] = pack.GetInt();
		}
		
		int size46= (int)pack.GetShort();
		itemCounts = new int[size46];
		for(int i47 = 0; i47 < size46; i47 ++){
			itemCounts[i47] = pack.GetInt();
		}
		
		int size48= (int)pack.GetShort();
		awardHeroIDs = new int[size48];
		for(int i49 = 0; i49 < size48; i49 ++){
			awardHeroIDs[i49] = pack.GetInt();
		}
	}
}
