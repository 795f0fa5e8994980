/*
 * Receives server callbacks through ClientInterface and routes each one to a handler object. The
 * eight handler objects are created once per instance by field initializers and kept for its
 * lifetime, so any state they hold carries over between callbacks. Most methods pass their
 * arguments unchanged to a single handler: player stats go to playerCmder, collections of added or
 * changed records go to addOrUpdateCmder, and battle, hero, arena, equipment, rune and boss events
 * go to their own handlers. The lotto callbacks skip the handlers and work on LottoFrame and the
 * active UI frames through App.
 */
using UnityEngine;
class ClientImpl : ClientInterface
{
    /// <summary>
    /// Takes most Player* callbacks, plus BuyCoinSuc and PlayerError; several are renamed on the
    /// way, e.g. PlayerResetDaily becomes ClearDaily and PlayerRechargeResp becomes OnRecharge.
    /// </summary>
    PlayerCmder playerCmder = new PlayerCmder();
    /// <summary>
    /// Shared target for record collections: heroes, items, PVE groups, teams, mail, tasks, gacha,
    /// camp teams, shops, chat, news ticker, activities, funds and activity tasks.
    /// </summary>
    AddOrUpdateCmder addOrUpdateCmder = new AddOrUpdateCmder();
    /// <summary>
    /// Handles PVE battle start and win, camp battle start and mopup results; camp battle end does
    /// not pass through it.
    /// </summary>
    BattleCmder battleCmder = new BattleCmder();
    /// <summary>
    /// Handles equip, grade-up, star-up, skill-up and skin callbacks.
    /// </summary>
    HeroCmder heroCmder = new HeroCmder();
    ArenaCmder arenaCmder = new ArenaCmder();
    EquipCmder equipCmder = new EquipCmder();
    RuneCmder runeCmder = new RuneCmder();
    /// <summary>
    /// Every Boss* callback goes here, each with the same method name.
    /// </summary>
    BossCmder bossCmder = new BossCmder();
    #region Member functions
    public ClientImpl()
    {
    }

    public void PlayerAuth(string account)
    {
        // Only an account string comes in here, while PlayerLogin, PlayerReconnect and
        // PlayerEnterCreate each carry a full FullPlayerWrap.
        playerCmder.Auth(account);
    }
    public void PlayerLogin(FullPlayerWrap wrap)
    {
        playerCmder.Login(wrap);
    }
    public void PlayerAuthError(int status)
    {
        // The status code is forwarded as is; its meaning is decided by the handler.
        playerCmder.AuthError(status);
    }
    public void PlayerReconnect(FullPlayerWrap wrap)
    {
        playerCmder.Reconnect(wrap);
    }
    public void PlayerEnterCreate(FullPlayerWrap wrap)
    {
        playerCmder.EnterCreate(wrap);
    }
    public void PlayerUpdateGold(long gold)
    {
        playerCmder.UpdateGold(gold);
    }
    public void PlayerUpdateCoin(long coin)
    {
        playerCmder.UpdateCoin(coin);
    }
    public void PlayerUpdateLevelExp(int level, int exp)
    {
        playerCmder.UpdateLevelExp(level, exp);
    }
    public void PlayerUpdateVIP(int vip, int exp)
    {
        playerCmder.UpdateVIP(vip, exp);
    }
    public void PlayerSyncTime(long utcMillis)
    {
        playerCmder.SyncTime(utcMillis);
    }
    public void PlayerResetName(string name)
    {
        playerCmder.ResetName(name);
    }
    public void PlayerResetIcon(string icon)
    {
        playerCmder.ResetIcon(icon);
    }
    public void PlayerUpdatePVPCount(int count, long lastTime)
    {
        playerCmder.UpdatePVPCount(count, lastTime);
    }
    public void PlayerAttachAccount(string attachAccount)
    {
    }
    public void PlayerRechargeResp(int goldStoreID, int resCode, int amount)
    {
        // The three response values reach OnRecharge in the same order: store ID, result code,
        // amount.
        playerCmder.OnRecharge(goldStoreID, resCode, amount);
    }
    public void PlayerUpdateRechargeRate(double moneyGoldRate, double moneyBackRate, double moneyBackRateEx)
    {
        playerCmder.PlayerUpdateRechargeRate(moneyGoldRate, moneyBackRate, moneyBackRateEx);
    }
    public void PlayerUpdateVigor(int vigor, long lastVigorTime)
    {
        playerCmder.UpdateVigor(vigor, lastVigorTime);
    }
    public void PlayerUpdateSP(int sp, long lastSPTime)
    {
        playerCmder.UpdateSP(sp, lastSPTime);
    }
    /// <summary>
    /// The Daily* callbacks share a (count, lastTime) pair; DailyPVE1 also puts a pveID in front of
    /// it.
    /// </summary>
    public void PlayerDailyVigor(int count, long lastTime)
    {
        playerCmder.DailyVigor(count, lastTime);
    }
    public void PlayerDailyRaid(int count, long lastTime)
    {
        playerCmder.DailyRaid(count, lastTime);
    }
    public void PlayerDailyRaidReset(int count, long lastTime) { playerCmder.DailyRaidReset(count, lastTime); }
	public void PlayerDailyCoin(int count, long lastTime)
    {
        playerCmder.DailyCoin(count, lastTime);
    }
    public void PlayerDailyPVE1(int pveID, int count, long lastTime)
    {
        playerCmder.DailyPVE1(pveID, count, lastTime);
    }
    public void PlayerDailyPVE2(int count, long lastTime)
    {
        playerCmder.DailyPVE2(count, lastTime);
    }
    public void PlayerDailyArena(int count, long lastTime)
    {
        playerCmder.DailyArena(count, lastTime);
    }
    public void PlayerDailyArenaCD(int count, long lastTime)
    {
        playerCmder.DailyArenaCD(count, lastTime);
    }
    public void PlayerUpdatePvpScore(int pvpScore)
    {
        // Only the casing changes here: UpdatePvpScore becomes UpdatePVPScore on the handler.
        playerCmder.UpdatePVPScore(pvpScore);
    }
    public void PlayerUpdateCampScore(int campScore)
    {
        playerCmder.UpdateCampScore(campScore);
    }
    public void PlayerDailySP(int count, long lastTime)
    {
        playerCmder.DailySP(count, lastTime);
    }
    public void PlayerUpdateMonthCard(int monthCard)
    {
        playerCmder.UpdateMonthCard(monthCard);
    }

    public void PlayerUpdateChatCount(int count, long lastTime)
    {
        playerCmder.UpdateChatCount(count, lastTime);
    }

    public void PlayerResetDaily()
    {
        playerCmder.ClearDaily();
    }

    public void BuyCoinSuc(int coin, int crit)
    {
        playerCmder.BuyCoinSuc(coin, crit);
    }
    //签到
    public void PlayerResetSigns(SignedWrap[] signs)
    {
        // Takes the whole array of sign-in records, while PlayerSign below reports a single sign
        // as a day value and a count.
        playerCmder.ResetSigns(signs);
    }
    public void PlayerSign(int days, int signCount)
    {
        playerCmder.Sign(days, signCount);
    }

    public void HeroAddOrUpdate(HeroWrap[] heroWraps)
    {
        // CampBattleEnd also calls this, so hero updates reach the handler from two different
        // callbacks.
        addOrUpdateCmder.HeroAddOrUpdate(heroWraps);
    }
    public void ItemAddOrUpdate(ItemWrap[] itemWraps)
    {
        addOrUpdateCmder.ItemAddOrUpdate(itemWraps);
    }
    public void PVEAddOrUpdate(PVEGroupWrap[] pveGroupWraps)
    {
        addOrUpdateCmder.PVEAddOrUpdate(pveGroupWraps);
    }
    public void TeamAddOrUpdate(TeamWrap[] teamWraps)
    {
        addOrUpdateCmder.TeamAddOrUpdate(teamWraps);
    }
    public void BattleStart(int pveID, HeroWrap[] heros, BattleBonusWrap bonus)
    {
        // The level ID, the heroes taking part and the bonus wrap all go to the handler together
        // in one call.
        battleCmder.Start(pveID, heros, bonus);
    }
    public void BattleWin(int pveID, BattleBonusWrap battleBonus)
    {
        battleCmder.BattleWin(pveID, battleBonus);
    }
    public void PlayerError(string errorMsg)
    {
        playerCmder.MsgError(errorMsg);
    }
    public void HeroEquipSuc(HeroWrap oldHero, HeroWrap newHero)
    {
        // Both the before and the after HeroWrap are passed, and so are the grade-up and star-up
        // results below.
        heroCmder.EquipSuc(oldHero, newHero);
    }
    public void HeroGradeUpSuc(HeroWrap oldHero, HeroWrap newHero, BonusWrap bonus)
    {
        heroCmder.GradeUpSuc(oldHero, newHero, bonus);
    }
    public void HeroStarUpSuc(HeroWrap oldHero, HeroWrap newHero)
    {
        heroCmder.StarUpSuc(oldHero, newHero);
    }
    public void ArenaTeamCreate(ArenaWrap arenaWrap)
    {
        arenaCmder.ArenaCreateTeam(arenaWrap);
    }
    public void ArenaChallengeTeams(ArenaWrap[] wraps)
    {
        arenaCmder.ArenaChallengeTeams(wraps);
    }
    public void ArenaPlayBattle(BattleReport wrap, long removeUID, bool isReplay)
    {
        // The removed UID and the replay flag go through unchanged; ArenaAddReport below also
        // carries a removeUID.
        arenaCmder.PlayBattle(wrap, removeUID, isReplay);
    }
    public void ArenaAddReport(BattleReportInfo wrap, long removeUID)
    {
        arenaCmder.AddReport(wrap, removeUID);
    }
    public void ArenaTops(ArenaWrap[] wraps)
    {
        arenaCmder.ArenaTops(wraps);
    }
    public void ArenaRankTopup(int oldRank, int newRank, int bonus)
    {
        arenaCmder.ArenaRankTopup(oldRank, newRank, bonus);
    }
    public void ArenaRankUpdate(int rank)
    {
        arenaCmder.ArenaRankUpdate(rank);
    }
    public void MailAdd(MailWrap[] mailWraps)
    {
        addOrUpdateCmder.MailAdd(mailWraps);
    }
    public void MailRemove(long[] uids)
    {
        // Mail is removed by long UID alone, while RemoveTask further down uses int task IDs.
        addOrUpdateCmder.MailRemove(uids);
    }
    public void TaskAddOrUpdate(TaskWrap[] wraps)
    {
        addOrUpdateCmder.TaskAddOrUpdate(wraps);
    }
    public void RemoveTask(int[] taskIds)
    {
        addOrUpdateCmder.RemoveTask(taskIds);
    }
    public void EquipEnhanceSucc(int equipID)
    {
        equipCmder.EquipEnhanceSucc(equipID);
    }
    public void GachaResult(GachaResultWrap wrap)
    {
        // Gacha callbacks map onto Treasure* methods of addOrUpdateCmder; GachaUpdateHot below
        // follows the same mapping.
        addOrUpdateCmder.TreasureResult(wrap);
    }
    public void GachaStateUpdate(GachaWrap wraps)
    {
        addOrUpdateCmder.TreasureStateUpdate(wraps);
    }
    public void CampBattleStart(HeroWrap[] heros, CampTeamWrap campTeam)
    {
        battleCmder.CampBattleStart(heros, campTeam);
    }
    public void CampBattleEnd(HeroWrap[] heros, CampTeamWrap campTeam)
    {
        // Unlike CampBattleStart, the end result does not go through battleCmder: heroes are
        // updated first, then the one camp team, through the single-wrap overload.
        addOrUpdateCmder.HeroAddOrUpdate(heros);
        addOrUpdateCmder.CampTeamAddOrUpdate(campTeam);
    }
    public void CampReset(CampTeamWrap[] campTeams)
    {
        // The array overload of CampTeamAddOrUpdate, which replaces the single-wrap call used in
        // CampBattleEnd.
        addOrUpdateCmder.CampTeamAddOrUpdate(campTeams);
    }
    public void CampGetBonus(int campID, BonusWrap bonus)
    {
        // GetBounds is overloaded three ways: (campID, bonus) here, (uid, gradeId, wrap) for
        // activity awards and a BonusWrap array for fund bonuses.
        addOrUpdateCmder.GetBounds(campID, bonus);
    }
    public void ShopUpdate(ShopWrap[] shopWraps)
    {
        addOrUpdateCmder.ShopUpdate(shopWraps);
    }


    public void MopupComplete(MopupWrap[] mopupWraps)
    {
        battleCmder.MopupComplete(mopupWraps);
    }
    public void HeroSkillUpSuc(long heroUID, int skillID)
    {
        heroCmder.HeroSkillUpSuc(heroUID, skillID);
    }
    public void PostChatMessage(MessageWrap[] messageWraps)
    {
        addOrUpdateCmder.AddChatMsg(messageWraps);
    }

    public void PostNewsTickerMsg(NewsTickerMsgWrap[] newsTickerMsgWrap)
    {
        addOrUpdateCmder.AddNewsTickerMsg(newsTickerMsgWrap);
    }

    public void UpdateRuneFragPower(int fragCount, int power)
    {
        runeCmder.UpdateRuneFragPower(fragCount, power);
    }
    //符文增加
    public void RuneCastAdd(RuneWrap[] runeWraps, int[] idxs)
    {
        // Rune wraps travel with a separate index array; RunBagAdd below keeps this shape but maps
        // onto RuneBagAdd.
        runeCmder.RuneCastAdd(runeWraps, idxs);
    }
    public void RunBagAdd(RuneWrap[] runeWraps, int[] idxs)
    {
        runeCmder.RuneBagAdd(runeWraps, idxs);
    }
    //BOSS 数据更新
    public void BossUpdateHp(double bossHP, BossDamWrap wrap)
    {
        // Boss HP comes in as a double, alongside the damage wrap.
        bossCmder.BossUpdateHp(bossHP, wrap);
    }
    public void BossPlayBattle(BossBattleReport wrap)
    {
        bossCmder.BossPlayBattle(wrap);
    }
    public void BossBoost(int lv, long lastCoinBoostTime, int goldBoostCount)
    {
        bossCmder.BossBoost(lv, lastCoinBoostTime, goldBoostCount);
    }
    public void BossRevive()
    {
        bossCmder.BossRevive();
    }
    public void BossUpdateInfo(BossWrap wrap)
    {
        bossCmder.BossUpdateInfo(wrap);
    }
    public void GachaUpdateHot(int[] heroIds)
    {
        addOrUpdateCmder.TreasureHotHeros(heroIds);
    }
    public void BossBonus(BossBonusWrap wrap)
    {
        bossCmder.BossBonus(wrap);
    }
    public void BossStart()
    {
        bossCmder.BossStart();
    }

    public void ArenaTeamNotifyIdChange(int result)
    {
    }

    public void ActivityAddOrUpdate(ActivityWrap[] operaActWraps)
    {
        addOrUpdateCmder.AddOrUpdateOperatingActs(operaActWraps);
    }

    public void ActivityRecvAward(long uid, int gradeId, ActivityGradeWrap wrap)
    {
        addOrUpdateCmder.GetBounds(uid, gradeId, wrap);
    }

    public void HeroSkinUnlockSucc(int skinIdx)
    {
        heroCmder.HeroSkinUnlockSucc(skinIdx);
    }

    public void HeroSkinStrenResult(int level)
    {
        heroCmder.HeroSkinStrenResult(level);
    }

    public void HeroSkinStrenResultAuto(int[] levels)
    {
        heroCmder.HeroSkinStrenResultAuto(levels);
    }

    public void HeroSkinTransSucc()
    {
        heroCmder.HeroSkinTransSucc();
    }

    public void FundAddOrUpdate(FundWrap[] wraps)
    {
        addOrUpdateCmder.AddOrUpdateFunds(wraps);
    }

    public void FundGetBouns(BonusWrap[] wraps)
    {
        addOrUpdateCmder.GetBounds(wraps);
    }

    public void LottoInfo(LottoItemWrap[] wraps, int refreshIdx)
    {
        // Calls the static LottoFrame.ActiveFrame directly, with no handler object in between.
        LottoFrame.ActiveFrame(wraps, refreshIdx);
    }

    public void LottoResult(int idx, LottoItemWrap replaceItem, int freeCntLeft)
    {
        // The free draw count is stored and the hint refreshed before any frame is called, so the
        // rest of the method runs with the new count already in place.
        App.Prop.Player.FreeLottoCnt = freeCntLeft;
		App.Prop.RefreshFreeLottoHint();
        // When no LottoFrame is returned (null or another frame type), the as cast yields null and
        // the result is not delivered to a frame.
        LottoFrame frame = App.UI.GetActivedFrame(FrameID.LOTTO_FRAME) as LottoFrame;
        if (frame != null)
        {
            frame.OnLottoResult(idx, replaceItem);
        }

        // The hall frame's hint is refreshed on its own, whether or not the lotto frame is active.
        HallFrame hallFrm = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hallFrm != null)
        {
            hallFrm.RefreshHint();
        }
    }

    public void UpdateActTasks(ActTaskGMWrap[] wraps)
    {
        addOrUpdateCmder.UpdateActTasks(wraps);
    }

    public void UpdateActTaskAwards(ActBonusGMWrap[] wraps)
    {
        addOrUpdateCmder.UpdateActTaskAwards(wraps);
    }

    public void UpdateActPointAndProgress(int point, int progress)
    {
        addOrUpdateCmder.UpdateActPointAndProgress(point, progress);
    }

    public void UpdateActTaskState(ActTaskWrap[] wraps, long[] deleteUids)
    {
        // Updated task states and UIDs to delete arrive in one call and are passed on together.
        addOrUpdateCmder.UpdateActTaskState(wraps, deleteUids);
    }

    public void ActiveSystemList(ActSystemWrap[] wraps)
    {
        addOrUpdateCmder.ActiveSystemList(wraps);
    }

    #endregion
}
