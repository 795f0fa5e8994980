/*
 * Serialises a hero record: scalar identity and progress fields, counted int arrays for equipment
 * and skills, two doubles, a counted array of nested RuneWrap records, then a long, the skin index
 * and three counted skin arrays. Encode writes and Decode reads every field in one fixed order
 * with no field tags, so a change to one method must be mirrored in the other. Arrays are written
 * as a short count plus elements; a null array is sent as 0 and decodes to an empty array.
 */
using System.Net.Sockets;

class HeroWrap : Wrapper{
	public long uid;

	public int hero_id;

	public int hero_exp;

	public long create_time;


	public int star;

	public int grade;

	public int [] equipIDs;

	public int [] equipExps;

	public int [] skillIDs;

	public int [] skillLvs;

	public double campHP;

	public double campEP;
	public RuneWrap [] runeWraps;

	public long lastBossTime;
	
	public int skinIdx;

	public int [] skinIDs;

	public int [] skinLvs;

	public int [] skinMaxLvs;

	public HeroWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutLong(uid);
		
		pack.PutInt(hero_id);
		
		pack.PutInt(hero_exp);
		
		pack.PutLong(create_time);
		
		pack.PutInt(star);
		
		pack.PutInt(grade);
		
		// equipIDs and equipExps each carry their own count, so no link between them by index is
		// enforced by the encoding; for example equipIDs {10, 11} and equipExps {5} decode with
		// lengths 2 and 1.
		if(equipIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)equipIDs.Length);
			for(int i50 = 0; i50 < equipIDs.Length; i50 ++){
				pack.PutInt(equipIDs[i50]);
			}
		}
		
		if(equipExps == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)equipExps.Length);
			for(int i51 = 0; i51 < equipExps.Length; i51 ++){
				pack.PutInt(equipExps[i51]);
			}
		}
		
		if(skillIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)skillIDs.Length);
			for(int i52 = 0; i52 < skillIDs.Length; i52 ++){
				pack.PutInt(skillIDs[i52]);
			}
		}
		
		if(skillLvs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)skillLvs.Length);
			for(int i52 = 0; i52 < skillLvs.Length; i52 ++){
				pack.PutInt(skillLvs[i52]);
			}
		}
		
		pack.PutDouble(campHP);
		
		pack.PutDouble(campEP);
		
		// Each rune is encoded by RuneWrap itself right after the count, so runeWraps must not
		// contain null elements when Encode runs.
		if(runeWraps == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)runeWraps.Length);
			for(int i53 = 0; i53 < runeWraps.Length; i53 ++){
				runeWraps[i53].Encode(pack);
			}
		}
		
		pack.PutLong(lastBossTime);
		
		pack.PutInt(skinIdx);
		
		if(skinIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)skinIDs.Length);
			for(int i52 = 0; i52 < skinIDs.Length; i52 ++){
				pack.PutInt(skinIDs[i52]);
			}
		}
		
		if(skinLvs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)skinLvs.Length);
			for(int i52 = 0; i52 < skinLvs.Length; i52 ++){
				pack.PutInt(skinLvs[i52]);
			}
		}
		
		if(skinMaxLvs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)skinMaxLvs.Length);
			for(int i52 = 0; i52 < skinMaxLvs.Length; i52 ++){
				pack.PutInt(skinMaxLvs[i52]);
			}
		}
	}

	public override void Decode (Packet pack){
		
		uid= pack.GetLong();
		
		hero_id= pack.GetInt();
		
		hero_exp= pack.GetInt();
		
		create_time= pack.GetLong();
		
		star= pack.GetInt();
		
		grade= pack.GetInt();
		
		// Decode always replaces the arrays with new ones sized from the short count read here.
		int size54= (int)pack.GetShort();
		equipIDs = new int[size54];
		for(int i55 = 0; i55 < size54; i55 ++){
			equipIDs[i55] = pack.GetInt();
		}
		
		int size56= (int)pack.GetShort();
		equipExps = new int[size56];
		for(int i57 = 0; i57 < size56; i57 ++){
			equipExps[i57] = pack.GetInt();
		}
		
		int size58= (int)pack.GetShort();
		skillIDs = new int[size58];
		for(int i59 = 0; i59 < size58; i59 ++){
			skillIDs[i59] = pack.GetInt();
		}
		
		int size60= (int)pack.GetShort();
		skillLvs = new int[size60];
		for(int i61 = 0; i61 < size60; i61 ++){
			skillLvs[i61] = pack.GetInt();
		}
		
		campHP= pack.GetDouble();
		
		campEP= pack.GetDouble();
		
		// Nested runes are read in place, so each RuneWrap.Decode must consume exactly what its
		// Encode wrote or every later field is misread.
		int size62= (int)pack.GetShort();
		runeWraps = new RuneWrap[size62];
		for(int i63 = 0; i63 < size62; i63 ++){
			RuneWrap t64 = new RuneWrap();
			t64.Decode(pack);
			runeWraps[i63] = t64;
		}
		
		lastBossTime= pack.GetLong();
		
		skinIdx= pack.GetInt();
		
		int size65= (int)pack.GetShort();
		skinIDs = new int[size65];
		for(int i66 = 0; i66 < size65; i66 ++){
			skinIDs[i66] = pack.GetInt();
		}
		
		int size67= (int)pack.GetShort();
		skinLvs = new int[size67];
		for(int i68 = 0; i68 < size67; i68 ++){
			skinLvs[i68] = pack.GetInt();
		}
		
		int size69= (int)pack.GetShort();
		skinMaxLvs = new int[size69];
		for(int i70 = 0; i70 < size69; i70 ++){
			skinMaxLvs[i70] = pack.GetInt();
		}
	}
}
