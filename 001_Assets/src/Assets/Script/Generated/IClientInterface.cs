/// <summary>
/// Declares the updates the client receives: player creation and login results, single-field player
/// updates, batches of records as wrap arrays, and results for heroes, arena, gacha, camp, shop,
/// chat, runes, boss, activities, funds and lotto. Every method returns void, so a handler only
/// applies the data it is given.
/// </summary>
interface ClientInterface
{
    //对象创建
    void PlayerAuth(string account);

    /// <summary>
    /// PlayerLogin, PlayerEnterCreate and PlayerReconnect each deliver a full FullPlayerWrap.
    /// </summary>
    void PlayerLogin(FullPlayerWrap wrap);

    /// <summary>
    /// Reports failure as an int status, while PlayerError carries a message string.
    /// </summary>
    void PlayerAuthError(int status);

    void PlayerEnterCreate(FullPlayerWrap wrap);

    void PlayerError(string errorMsg);

    void PlayerReconnect(FullPlayerWrap wrap);




    ////以下主要针对角色字段属性修改
    //金币修改
    void PlayerUpdateGold(long gold);
    //代币修改
    void PlayerUpdateCoin(long coin);

    void PlayerUpdateLevelExp(int level, int exp);

    void PlayerUpdateVIP(int vip, int exp);

    /// <summary>
    /// Counted resources arrive as a count plus a long lastTime, and the daily updates below share
    /// this shape.
    /// </summary>
    void PlayerUpdateVigor(int count, long lastTime);

    void PlayerUpdateSP(int count, long lastTime);
    ////以下是从日常数据拆出的小字段
    void PlayerDailyVigor(int count, long lastTime);
    void PlayerDailyRaid(int count, long lastTime);
    void PlayerDailyCoin(int count, long lastTime);
    /// <summary>
    /// This is the only daily update that also names a stage, pveID.
    /// </summary>
    void PlayerDailyPVE1(int pveID, int count, long lastTime);
    void PlayerDailyPVE2(int count, long lastTime);
    
    void PlayerDailyArena(int count, long lastTime);

    void PlayerUpdatePvpScore(int pvpScore);

	void PlayerUpdateCampScore(int campScore);

    void PlayerUpdatePVPCount(int count, long lastTime);

    void PlayerDailySP(int count, long lastTime);

    void PlayerDailyArenaCD(int count, long lastTime);

    void PlayerDailyRaidReset(int count, long lastTime);

    void PlayerUpdateMonthCard(int monthCard);

    void PlayerUpdateChatCount(int count, long lastTime);

    /// <summary>
    /// All three recharge rates arrive together as doubles.
    /// </summary>
    void PlayerUpdateRechargeRate(double moneyGoldRate, double moneyBackRate, double moneyBackRateEx);


    /// <summary>
    /// Server time arrives as UTC milliseconds in a long.
    /// </summary>
    void PlayerSyncTime(long utcMillis);

    void PlayerResetName(string name);

    void PlayerAttachAccount(string attachAccount);

    /// <summary>
    /// Store ID, result code and amount are all given as ints.
    /// </summary>
    void PlayerRechargeResp(int goldStoreID, int resCode, int amount);

    void PlayerResetIcon(string icon);

    void PlayerResetDaily();

    void BuyCoinSuc(int coin, int crit);

    void PlayerResetSigns(SignedWrap[] signs);

    void PlayerSign(int days, int signCount);

    /// <summary>
    /// AddOrUpdate calls take arrays of wraps, so one call can carry many records.
    /// </summary>
    void HeroAddOrUpdate(HeroWrap[] heroWraps);

    void ItemAddOrUpdate(ItemWrap[] itemWraps);

    void PVEAddOrUpdate(PVEGroupWrap[] pveGroupWraps);

    void TeamAddOrUpdate(TeamWrap[] teamWraps);

    void MailAdd(MailWrap[] mailWraps);

    /// <summary>
    /// Mail is added as wraps but removed by long UIDs.
    /// </summary>
    void MailRemove(long[] uids);

    void BattleStart(int pveID, HeroWrap[] heros, BattleBonusWrap battleBonus);

    void BattleWin(int pveID, BattleBonusWrap battleBonus);

    /// <summary>
    /// Both the old and new HeroWrap are passed, so handlers can compare before and after.
    /// </summary>
    void HeroEquipSuc(HeroWrap oldHero, HeroWrap newHero);

    void HeroGradeUpSuc(HeroWrap oldHero, HeroWrap newHero, BonusWrap retBonus);

    void HeroStarUpSuc(HeroWrap oldHero, HeroWrap newHero);

    void HeroSkillUpSuc(long heroUID, int skillID);

    void ArenaTeamCreate(ArenaWrap wrap);

    void ArenaChallengeTeams(ArenaWrap[] wraps);

    /// <summary>
    /// A removeUID and an isReplay flag accompany the report.
    /// </summary>
    void ArenaPlayBattle(BattleReport wrap, long removeUID, bool isReplay);

    void ArenaAddReport(BattleReportInfo wrap, long removeUID);

    void ArenaTops(ArenaWrap[] wraps);
    
    void TaskAddOrUpdate(TaskWrap[] wraps);

    /// <summary>
    /// Tasks are added as wraps but removed by int IDs.
    /// </summary>
    void RemoveTask(int[] taskIds);

    /// <summary>
    /// Gives the old rank, the new rank and a bonus amount.
    /// </summary>
    void ArenaRankTopup(int oldRank, int newRank, int bonus);

    void ArenaRankUpdate(int rank);

    void ArenaTeamNotifyIdChange(int result);

    void EquipEnhanceSucc(int equipID);

    void GachaResult(GachaResultWrap wrap);

    void GachaStateUpdate(GachaWrap wrap);

    void GachaUpdateHot(int[] heroIds);
    
    //战营相关
    void CampBattleStart(HeroWrap[] heros, CampTeamWrap campTeam);

    void CampBattleEnd(HeroWrap[] heros, CampTeamWrap campTeam);

    void CampReset(CampTeamWrap[] campTeams);

    void CampGetBonus(int campID, BonusWrap bonus);

    void ShopUpdate(ShopWrap[] shopWraps);

    void MopupComplete(MopupWrap[] mopupWraps);

    void PostChatMessage(MessageWrap[] messageWraps);

    void PostNewsTickerMsg(NewsTickerMsgWrap[] newsTickerMsgWrap);

    void UpdateRuneFragPower(int fragCount, int power);

    /// <summary>
    /// Rune wraps come with a separate int array of uIds, and RunBagAdd has the same shape.
    /// </summary>
    void RuneCastAdd(RuneWrap[] runeWraps,int[] uIds);

    void RunBagAdd(RuneWrap[] runeWraps,int[] uIds);

    void BossUpdateHp(double bossHP, BossDamWrap wrap);

    void BossPlayBattle(BossBattleReport wrap);

    /// <summary>
    /// Shares its name with the AppInterface request but takes the level, last coin boost time and
    /// gold boost count.
    /// </summary>
    void BossBoost(int lv, long lastCoinBoostTime, int goldBoostCount);

    void BossRevive();

    void BossUpdateInfo(BossWrap wrap);

    void BossBonus(BossBonusWrap wrap);

    void BossStart();

    void ActivityAddOrUpdate(ActivityWrap[] activityWraps);
    //奖励发放
    void ActivityRecvAward(long uid, int gradeId, ActivityGradeWrap wrap);

    void HeroSkinUnlockSucc(int skinIdx);

    void HeroSkinStrenResult(int level);

    /// <summary>
    /// Returns one level per step as an int array, where HeroSkinStrenResult gives a single level.
    /// </summary>
    void HeroSkinStrenResultAuto(int[] levels);

    void HeroSkinTransSucc();

    void FundAddOrUpdate(FundWrap[] wraps);

    void FundGetBouns(BonusWrap[] wraps);

    void LottoInfo(LottoItemWrap[] wraps, int refreshIdx);

    /// <summary>
    /// Gives the chosen index, a replacement item and the free count left.
    /// </summary>
    void LottoResult(int idx, LottoItemWrap replaceItem, int freeCntLeft);

	void UpdateActTasks(ActTaskGMWrap[] wraps);

	void UpdateActTaskAwards(ActBonusGMWrap[] wraps);

	void UpdateActPointAndProgress(int point, int progress);

	/// <summary>
	/// Updates tasks from wraps and deletes others by long UID in the same call.
	/// </summary>
	void UpdateActTaskState(ActTaskWrap[] wraps, long[] deleteUids);

	void ActiveSystemList(ActSystemWrap[] wraps);
}
