/// <summary>
/// Serialises a whole player snapshot: a long sysTime, the nested account and player records, then
/// fifteen counted arrays of heroes, items, PVE groups, tasks, teams, mails, gachas, PVP reports,
/// shops, camp teams, recharge ids and amounts, runes, casting runes and funds. Each array is a
/// short count followed by its elements, with nested records written by their own Encode, and a
/// null array sent as 0 decodes to an empty array. account and player must be set before Encode.
/// Because the fields follow one another with no tags, every nested Decode must consume exactly
/// what its Encode wrote.
/// </summary>
class FullPlayerWrap : Wrapper{
	public long sysTime;

	public AccountWrap account;

	public PlayerWrap player;

	public HeroWrap [] heros;

	public ItemWrap [] items;

	public PVEGroupWrap [] pveGroups;

	public TaskWrap [] tasks;

	public TeamWrap [] teams;

	public MailWrap [] mails;

	public GachaWrap [] gachas;

	public BattleReportInfo [] pvpReports;

	public ShopWrap [] shops;

	public CampTeamWrap [] campTeams;

	public int [] rechargedIDs;

	public int [] rechargedAmounts;
	public RuneWrap [] runes;
	public RuneWrap [] castingRunes;
	public FundWrap[] funds;

	public FullPlayerWrap (){
	}
	
	public override void Encode (Packet pack){
		pack.PutLong(sysTime);
		account.Encode(pack);
		player.Encode(pack);
		if(heros == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)heros.Length);
			for(int i0 = 0; i0 < heros.Length; i0 ++){
				heros[i0].Encode(pack);
			}
		}
		
		if(items == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)items.Length);
			for(int i1 = 0; i1 < items.Length; i1 ++){
				items[i1].Encode(pack);
			}
		}
		
		if(pveGroups == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)pveGroups.Length);
			for(int i2 = 0; i2 < pveGroups.Length; i2 ++){
				pveGroups[i2].Encode(pack);
			}
		}
		
		if(tasks == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)tasks.Length);
			for(int i3 = 0; i3 < tasks.Length; i3 ++){
				tasks[i3].Encode(pack);
			}
		}
		
		if(teams == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)teams.Length);
			for(int i4 = 0; i4 < teams.Length; i4 ++){
				teams[i4].Encode(pack);
			}
		}
		
		if(mails == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)mails.Length);
			for(int i5 = 0; i5 < mails.Length; i5 ++){
				mails[i5].Encode(pack);
			}
		}
		
		if(gachas == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)gachas.Length);
			for(int i6 = 0; i6 < gachas.Length; i6 ++){
				gachas[i6].Encode(pack);
			}
		}
		
		if(pvpReports == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)pvpReports.Length);
			for(int i7 = 0; i7 < pvpReports.Length; i7 ++){
				pvpReports[i7].Encode(pack);
			}
		}
		
		if(shops == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)shops.Length);
			for(int i8 = 0; i8 < shops.Length; i8 ++){
				shops[i8].Encode(pack);
			}
		}
		
		if(campTeams == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)campTeams.Length);
			for(int i9 = 0; i9 < campTeams.Length; i9 ++){
				campTeams[i9].Encode(pack);
			}
		}
		
		if(rechargedIDs == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)rechargedIDs.Length);
			for(int i10 = 0; i10 < rechargedIDs.Length; i10 ++){
				pack.PutInt(rechargedIDs[i10]);
			}
		}
		
		if(rechargedAmounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)rechargedAmounts.Length);
			for(int i11 = 0; i11 < rechargedAmounts.Length; i11 ++){
				pack.PutInt(rechargedAmounts[i11]);
			}
		}
		
		if(runes == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)runes.Length);
			for(int i12 = 0; i12 < runes.Length; i12 ++){
				runes[i12].Encode(pack);
			}
		}
		
		if(castingRunes == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)castingRunes.Length);
			for(int i13 = 0; i13 < castingRunes.Length; i13 ++){
				castingRunes[i13].Encode(pack);
			}
		}
		
		if(funds == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)funds.Length);
			for(int i14 = 0; i14 < funds.Length; i14 ++){
				funds[i14].Encode(pack);
			}
		}
	}

	public override void Decode (Packet pack){
		sysTime= pack.GetLong();
		account= new AccountWrap();
		account.Decode(pack);
		player= new PlayerWrap();
		player.Decode(pack);
		
		int size0= (int)pack.GetShort();
		heros = new HeroWrap[size0];
		for(int i1 = 0; i1 < size0; i1 ++){
			HeroWrap t2 = new HeroWrap();
			t2.Decode(pack);
			heros[i1] = t2;
		}
		
		int size3= (int)pack.GetShort();
		items = new ItemWrap[size3];
		for(int i4 = 0; i4 < size3; i4 ++){
			ItemWrap t5 = new ItemWrap();
			t5.Decode(pack);
			items[i4] = t5;
		}
		
		int size6= (int)pack.GetShort();
		pveGroups = new PVEGroupWrap[size6];
		for(int i7 = 0; i7 < size6; i7 ++){
			PVEGroupWrap t8 = new PVEGroupWrap();
			t8.Decode(pack);
			pveGroups[i7] = t8;
		}
		
		int size9= (int)pack.GetShort();
		tasks = new TaskWrap[size9];
		for(int i10 = 0; i10 < size9; i10 ++){
			TaskWrap t11 = new TaskWrap();
			t11.Decode(pack);
			tasks[i10] = t11;
		}
		
		int size12= (int)pack.GetShort();
		teams = new TeamWrap[size12];
		for(int i13 = 0; i13 < size12; i13 ++){
			TeamWrap t14 = new TeamWrap();
			t14.Decode(pack);
			teams[i13] = t14;
		}
		
		int size15= (int)pack.GetShort();
		mails = new MailWrap[size15];
		for(int i16 = 0; i16 < size15; i16 ++){
			MailWrap t17 = new MailWrap();
			t17.Decode(pack);
			mails[i16] = t17;
		}
		
		int size18= (int)pack.GetShort();
		gachas = new GachaWrap[size18];
		for(int i19 = 0; i19 < size18; i19 ++){
			GachaWrap t20 = new GachaWrap();
			t20.Decode(pack);
			gachas[i19] = t20;
		}
		
		int size21= (int)pack.GetShort();
		pvpReports = new BattleReportInfo[size21];
		for(int i22 = 0; i22 < size21; i22 ++){
			BattleReportInfo t23 = new BattleReportInfo();
			t23.Decode(pack);
			pvpReports[i22] = t23;
		}
		
		int size24= (int)pack.GetShort();
		shops = new ShopWrap[size24];
		for(int i25 = 0; i25 < size24; i25 ++){
			ShopWrap t26 = new ShopWrap();
			t26.Decode(pack);
			shops[i25] = t26;
		}
		
		int size27= (int)pack.GetShort();
		campTeams = new CampTeamWrap[size27];
		for(int i28 = 0; i28 < size27; i28 ++){
			CampTeamWrap t29 = new CampTeamWrap();
			t29.Decode(pack);
			campTeams[i28] = t29;
		}
		
		int size30= (int)pack.GetShort();
		rechargedIDs = new int[size30];
		for(int i31 = 0; i31 < size30; i31 ++){
			rechargedIDs[i31] = pack.GetInt();
		}
		
		int size32= (int)pack.GetShort();
		rechargedAmounts = new int[size32];
		for(int i33 = 0; i33 < size32; i33 ++){
			rechargedAmounts[i33] = pack.GetInt();
		}
		
		int size34= (int)pack.GetShort();
		runes = new RuneWrap[size34];
		for(int i35 = 0; i35 < size34; i35 ++){
			RuneWrap t36 = new RuneWrap();
			t36.Decode(pack);
			runes[i35] = t36;
		}
		
		int size37= (int)pack.GetShort();
		castingRunes = new RuneWrap[size37];
		for(int i38 = 0; i38 < size37; i38 ++){
			RuneWrap t39 = new RuneWrap();
			t39.Decode(pack);
			castingRunes[i38] = t39;
		}
		
		int size40= (int)pack.GetShort();
		funds = new FundWrap[size40];
		for(int i41 = 0; i41 < size40; i41 ++){
			FundWrap t42 = new FundWrap();
			t42.Decode(pack);
			funds[i41] = t42;
		}
	}
}
