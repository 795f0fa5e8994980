/// <summary>
/// Declares request operations for account, mail, heroes and skins, items, PVE, PVP, gacha, lucky
/// plate, purchases, tasks, activities, shops, camp, chat, runes and boss. Every method returns
/// void, so an implementation can only act on its arguments and any reply has to arrive by another
/// path. Heroes are mostly addressed by long UIDs, but heroUnlock and heroSkillUp take an int hero
/// ID instead. Only playerRecharge takes a wrapper object; the rest take primitives and arrays.
/// </summary>
interface AppInterface
{

    /// <summary>
    /// Takes the commands as a single string argument.
    /// </summary>
    void gm(string cmds);

    /// <summary>
    /// Six free-form retention strings follow the account fields; all are positional, so callers
    /// must keep their order.
    /// </summary>
    void playerAuth(string account, string version, string createDev, bool isAttach, string platfrom, string retention1, string retention2, string retention3, string retention4, string retention5, string retention6);
    /// <summary>
    /// Identifies the account by a long UID, unlike playerAuth, which uses the account string.
    /// </summary>
    void playerCreate(long accountUID, string uname, int createID, int leaderIdx);
    void playerLogout();
    void announcement();
    void playerStatIncrease(int statID, int count);
    void playerStatMax(int statID, int value);
    void playerSyncTime();
    void playerResetName(string name);
    void playerAttachAccount(string attachAccount, string retention1);
    /// <summary>
    /// This is the only request here that takes a wrapper object rather than primitive arguments.
    /// </summary>
    void playerRecharge(RechargeWrap rechargeWrap);
    void playerResetIcon(string icon);
    /// <summary>
    /// Takes the same account and isAttach pair as playerAuth, but none of its version or retention
    /// fields.
    /// </summary>
    void playerReconnect(string account, bool isAttach);
    void playerSign(int action);
    void playerGetFundBonus();

    void mailGetAwards(long mailUID);
    void mailRemove(long mailUID);
    void mailClear();
    void mailSend(string[] toAccountNames, string title, string content);

    void heroUnlock(int heroID);
    void heroEvolution(long heroUID);
    void heroEquip(long heroUID, int equipID);
    void heroAdvanced(long heroUID);
    /// <summary>
    /// Assigns a whole array of hero UIDs to one team ID in a single call.
    /// </summary>
    void heroTeams(int teamID, long[] heroUIDs);
    void heroUseItem(long heroUID, int itemID, int count);
    /// <summary>
    /// The consumed items travel as two separate arrays, itemIDs and itemIDCounts; consume is an
    /// int, not a flag.
    /// </summary>
    void heroEquipEnch(int[] itemIDs, int[] itemIDCounts, long heroUID, int equipID, int consume);
    /// <summary>
    /// Both the skill and the hero are int IDs here, not the long hero UID that most hero calls
    /// use.
    /// </summary>
    void heroSkillUp(int skillID, int heroID);

    //皮肤相关
    /// <summary>
    /// 解锁皮肤并设置新皮肤为当前皮肤
    /// </summary>
    /// <param name="heroUID"></param>
    /// <param name="skinID"></param>
    void heroUnlockSkin(long heroUID, int skinID);

    /// <summary>
    /// Selects a skin by index, while the unlock, strengthen and transfer calls take a skin ID.
    /// </summary>
    void heroSetSkinIdx(long heroUID, int skinIdx);

    /// <summary>
    /// Takes a useGold flag, where heroStrengthSkinAuto takes a target level, destLv, instead.
    /// </summary>
    void heroStrengthSkin(long heroUID, int skinID, bool useGold);

    /// <summary>
    /// 皮肤转让
    /// </summary>
    /// <param name="srcHeroUID"></param>
    /// <param name="srcSkinID"></param>
    /// <param name="destHeroUID"></param>
    /// <param name="destSkinID"></param>
    void heroTransferSkin(long srcHeroUID, int srcSkinID, long destHeroUID, int destSkinID);

    /// <summary>
    /// 一键强化皮肤
    /// </summary>
    /// <param name="heroUID"></param>
    /// <param name="skinID"></param>
    /// <param name="destLv"></param>
    void heroStrengthSkinAuto(long heroUID, int skinID, int destLv);

    void itemSynthesis(int itemID);

    void itemSale(int itemID, int count);

    void pveBattleStart(int pveID, long[] heroUIDs);
    /// <summary>
    /// pveBattleStart sends the hero UIDs, while this call reports only the stage and an int
    /// appraisal.
    /// </summary>
    void pveBattleWin(int pveID, int appraisal);
    void pveRaids(int pveID, int times);

    void pvpCreateTeam(string name, long[] heroUIDs);
    /// <summary>
    /// Takes the challenged rank as an int rather than an opponent UID.
    /// </summary>
    void pvpBattleStart(long[] heroUIDs, int challengeRank);
    void pvpChallengeTeams();
    void pvpGetTops();
    /// <summary>
    /// Replays are requested by a long report UID.
    /// </summary>
    void pvpReplay(long reportUID);

    void gachaSingleLoto(int gachaID);
    void gachaTenLoto(int gachaID);

    void gachaGetHot();

    //aquire luckplate information
    void luckPlateInfo();

    // turnning the plate and get the reward
    void luckPlateLoto();
    void luckPlateRefresh();

    //count donates the amount times for buidding.
    void luckPlateBuy(int count);

    void buyEnergy();
    void buySp();
    void buyCoin();
    void buyPVP();
    /// <summary>
    /// buyRaid is the only buy call with an amount, and buyPVECount is keyed by stage ID.
    /// </summary>
    void buyRaid(int amount);
    void buyPVECount(int pveID);
    /// <summary>
    /// notifyId is passed as a string.
    /// </summary>
    void pvpNotice(string notifyId);

    //////task
    void taskReward(int taskID);
    void actTaskReward(int actLv);

    ///活动接口
    //activitylistOperate
    void ActivityList();
    //ReceivedAward
    void ActivityReceiveAward(long uid,int gradeId);
    //SystemList
   void actSystemList();

    //////shop
    void openShop(int shopID);
    void refreshShop(int shopID);
    //int shopUID: 0-自动刷新
    void buyShopItem(int shopID, long uid);

    void buyShop(int shopID);

    //战营
    void campReset();
    void campBattleStart(int campID, long[] heroUIDs);
    /// <summary>
    /// Camp results carry hero UIDs for each side, plus HP and EP as double arrays.
    /// </summary>
    void campBattleEnd(int campID, bool win, long[] heroUIDs, double[] selfHPs, double[] selfEPs
    , long[] enemyUIDS, double[] enemyHPs, double[] enemyEPs);
    void campGetBonus(int campID);

    void restPveElite(int pveID);

    void getAcAward(string Activation);

    ///US
    void buyGoodsM(string sessionID, string goodID);

    //chatRoom
    void GetChatMessages(int channelId);

    /// <summary>
    /// Chat messages are read and sent per int channel ID.
    /// </summary>
    void SendChatMessage(int channelId, string content);

    ///Bag for ItemReserveBox
    void RuneDecompose(int idxBag);

    /// <summary>
    /// Takes no bag index, unlike RuneDecompose.
    /// </summary>
    void RuneMultiDecompose();

    void RuneUpgrade(long heroUID, int heroRuneIdx);

    /// <summary>
    /// Equips bag slot idxBag into rune slot heroRuneIdx of the given hero.
    /// </summary>
    void RuneEquip(int idxBag, long heroUID, int heroRuneIdx);

    /////chip
    void RuneCast();

    void RuneMultiCast();

    void RuneCastReset();

    //boss
    void BossStartBattle(long[] heroUIDs);

    /// <summary>
    /// Takes only a useGold flag.
    /// </summary>
    void BossBoost(bool useGold);

    void BossRevive();

    void BossInfo();
}
