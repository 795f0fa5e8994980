/// <summary>
/// Dispatches one incoming command to handler callbacks. Invoke switches on the opcode, reads that
/// opcode's arguments from the command's packet, and calls the matching method on cmdImpl or
/// platImpl. Opcode 1000 and every opcode from 2000 up go to platImpl; all other listed opcodes go
/// to cmdImpl. Arguments are read strictly in the order the sender wrote them, either as single
/// primitives or through PackUtil.Unpack for wrapper types and arrays, so each case's read sequence
/// is the layout of that message. An opcode with no case is ignored without reading the packet.
/// </summary>
internal class ClientInvoker
{
    public ClientInvoker() {}

    /// <summary>
    /// Invoke is static and holds no state between calls; the handlers are only called, never
    /// stored. cmdImpl is needed for the game opcodes and platImpl only for 1000 and for 2000
    /// upward, so a null handler fails only when an opcode routed to it arrives.
    /// </summary>
    public static void Invoke(Command cmd, ClientInterface cmdImpl, ClientPlatInterface platImpl)
    {
        // Every case reads from this one packet, and each read continues where the previous one
        // stopped. Within a case, the reads must therefore follow the sender's field order
        // exactly.
        Packet pack = cmd.Pack;
        // There is no default branch. An opcode without a case returns without reading the packet
        // or calling either handler.
        switch (cmd.Opcode) {
            case 1: {// 1
                // Single-value messages read straight into the call; opcode 1 carries one string.
                cmdImpl.PlayerAuth(pack.GetString());
                break;
            }
            case 2: {// 2
                FullPlayerWrap playerInfo;
                // Opcodes 2, 4 and 6 share one payload, a single FullPlayerWrap; only the handler
                // method that receives it differs.
                playerInfo = (FullPlayerWrap)PackUtil.Unpack(typeof(FullPlayerWrap), pack);
                cmdImpl.PlayerLogin(playerInfo);
                break;
            }
            case 3: {// 3
                // Opcode 3 carries one int, whereas opcode 5 carries a string.
                cmdImpl.PlayerAuthError(pack.GetInt());
                break;
            }
            case 4: {// 4
                FullPlayerWrap playerInfo;
                playerInfo = (FullPlayerWrap)PackUtil.Unpack(typeof(FullPlayerWrap), pack);
                cmdImpl.PlayerEnterCreate(playerInfo);
                break;
            }
            case 5: {// 5
                cmdImpl.PlayerError(pack.GetString());
                break;
            }
            case 6: {// 6
                FullPlayerWrap playerInfo;
                playerInfo = (FullPlayerWrap)PackUtil.Unpack(typeof(FullPlayerWrap), pack);
                cmdImpl.PlayerReconnect(playerInfo);
                break;
            }
            case 10: {// 10
                // Opcodes 10 and 11 each carry one long.
                cmdImpl.PlayerUpdateGold(pack.GetLong());
                break;
            }
            case 11: {// 11
                cmdImpl.PlayerUpdateCoin(pack.GetLong());
                break;
            }
            case 12: {// 12
                int expTotal;
                // The first int is levelexp and the second is expTotal. expTotal is declared
                // earlier but assigned later, so the argument order follows the read order, not
                // the declaration order. The same pattern recurs in most of the two-value cases
                // below.
                int levelexp = pack.GetInt();
                expTotal = pack.GetInt();
                cmdImpl.PlayerUpdateLevelExp(levelexp, expTotal);
                break;
            }
            case 15: {// 15
                int viptotal;
                // Two ints, vipDiamondCount then viptotal.
                int vipDiamondCount = pack.GetInt();
                viptotal = pack.GetInt();
                cmdImpl.PlayerUpdateVIP(vipDiamondCount, viptotal);
                break;
            }
            case 20: {// 20
                long curreover;
                // Opcodes 20 through 24, 27, 30 through 33 and 35 all share one shape: an int
                // followed by a long. Reading the long first would shift every later byte.
                int vigorCount = pack.GetInt();
                curreover = pack.GetLong();
                cmdImpl.PlayerUpdateVigor(vigorCount, curreover);
                break;
            }
            case 21: {// 21
                long curreover;
                int spCount = pack.GetInt();
                curreover = pack.GetLong();
                cmdImpl.PlayerUpdateSP(spCount, curreover);
                break;
            }
            case 22: {// 22
                long totalreover;
                int vigorTotal = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyVigor(vigorTotal, totalreover);
                break;
            }
            case 23: {// 23
                long totalreover;
                int raidTotal = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyRaid(raidTotal, totalreover);
                break;
            }
            case 24: {// 24
                long totalreover;
                int coinTotal = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyCoin(coinTotal, totalreover);
                break;
            }
            case 25: {// 25
                long totalreover;
                // Opcode 25 is the only one in this group with two ints before the long: resetAt,
                // then pveTotal, then the long.
                int resetAt = pack.GetInt();
                int pveTotal = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyPVE1(resetAt, pveTotal, totalreover);
                break;
            }
            case 26: {// 26
                long totalreover;
                // Opcode 26 keeps resetAt but has no total, so it carries only an int and a long.
                int resetAt = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyPVE2(resetAt, totalreover);
                break;
            }
            case 27: {// 27
                long totalreover;
                int arenaTotal = pack.GetInt();
                totalreover = pack.GetLong();
                cmdImpl.PlayerDailyArena(arenaTotal, totalreover);
                break;
            }
            case 28: {// 28
                // Opcodes 28 and 29 each carry one int.
                cmdImpl.PlayerUpdatePvpScore(pack.GetInt());
                break;
            }
            case 29: {// 29
                cmdImpl.PlayerUpdateCampScore(pack.GetInt());
                break;
            }
            case 30: {// 30
                long curCount;
                int pvpTotal = pack.GetInt();
                curCount = pack.GetLong();
                cmdImpl.PlayerUpdatePVPCount(pvpTotal, curCount);
                break;
            }
            case 31: {// 31
                long curreover;
                int resetAt = pack.GetInt();
                curreover = pack.GetLong();
                cmdImpl.PlayerDailySP(resetAt, curreover);
                break;
            }
            case 32: {// 32
                long coolDown;
                int arenaTotal = pack.GetInt();
                coolDown = pack.GetLong();
                cmdImpl.PlayerDailyArenaCD(arenaTotal, coolDown);
                break;
            }
            case 33: {// 33
                int resetCount;
                resetCount = pack.GetInt();
                long nextTime;
                nextTime = pack.GetLong();
                cmdImpl.PlayerDailyRaidReset(resetCount, nextTime);
                break;
            }
            case 34: {// 34
                cmdImpl.PlayerUpdateMonthCard(pack.GetInt());
                break;
            }
            case 35: {// 35
                long curCount;
                int chatTotal = pack.GetInt();
                curCount = pack.GetLong();
                cmdImpl.PlayerUpdateChatCount(chatTotal, curCount);
                break;
            }
            case 36: {// 36
                double def;
                // Three doubles arrive in the order atk, def, hp. Because all three share a type,
                // swapping two reads would pass wrong values without raising any error.
                double atk = pack.GetDouble();
                def = pack.GetDouble();
                double hp;
                hp = pack.GetDouble();
                cmdImpl.PlayerUpdateRechargeRate(atk, def, hp);
                break;
            }
            case 50: {// 50
                // Opcode 50 carries one long, and opcodes 51, 52 and 54 carry one string each.
                cmdImpl.PlayerSyncTime(pack.GetLong());
                break;
            }
            case 51: {// 51
                cmdImpl.PlayerResetName(pack.GetString());
                break;
            }
            case 52: {// 52
                cmdImpl.PlayerAttachAccount(pack.GetString());
                break;
            }
            case 53: {// 53
                int diamond;
                // Three ints arrive as viptotal, diamond, then totalRechargeRMB. As with opcode
                // 36, same-typed fields make an ordering slip invisible at runtime.
                int viptotal = pack.GetInt();
                diamond = pack.GetInt();
                int totalRechargeRMB;
                totalRechargeRMB = pack.GetInt();
                cmdImpl.PlayerRechargeResp(viptotal, diamond, totalRechargeRMB);
                break;
            }
            case 54: {// 54
                cmdImpl.PlayerResetIcon(pack.GetString());
                break;
            }
            case 55: {// 55
                // Opcode 55 has no payload, so the handler is called without reading the packet.
                // Opcodes 983, 986 and 1004 behave the same way.
                cmdImpl.PlayerResetDaily();
                break;
            }
            case 80: {// 80
                int canCount;
                // Two ints, freeCount then canCount.
                int freeCount = pack.GetInt();
                canCount = pack.GetInt();
                cmdImpl.BuyCoinSuc(freeCount, canCount);
                break;
            }
            case 90: {// 90
                // Array payloads go through PackUtil.Unpack with the array type. The cast must
                // name the same type that was passed to typeof.
                cmdImpl.PlayerResetSigns((SignedWrap[])PackUtil.Unpack(typeof(SignedWrap[]), pack));
                break;
            }
            case 91: {// 91
                int resetAt;
                // Two ints, count then resetAt.
                int count = pack.GetInt();
                resetAt = pack.GetInt();
                cmdImpl.PlayerSign(count, resetAt);
                break;
            }
            case 100: {// 100
                // Opcodes 100 to 105 each carry exactly one array and nothing else; 105 is a plain
                // long[] rather than an array of wrappers.
                cmdImpl.HeroAddOrUpdate((HeroWrap[])PackUtil.Unpack(typeof(HeroWrap[]), pack));
                break;
            }
            case 101: {// 101
                cmdImpl.ItemAddOrUpdate((ItemWrap[])PackUtil.Unpack(typeof(ItemWrap[]), pack));
                break;
            }
            case 102: {// 102
                cmdImpl.PVEAddOrUpdate((PVEGroupWrap[])PackUtil.Unpack(typeof(PVEGroupWrap[]), pack));
                break;
            }
            case 103: {// 103
                cmdImpl.TeamAddOrUpdate((TeamWrap[])PackUtil.Unpack(typeof(TeamWrap[]), pack));
                break;
            }
            case 104: {// 104
                cmdImpl.MailAdd((MailWrap[])PackUtil.Unpack(typeof(MailWrap[]), pack));
                break;
            }
            case 105: {// 105
                cmdImpl.MailRemove((long[])PackUtil.Unpack(typeof(long[]), pack));
                break;
            }
            case 200: {// 200
                HeroWrap[] heroes;
                // Opcode 200 reads an int step, then the hero array, then a BattleBonusWrap. The
                // bonus starts only after the whole hero array has been consumed.
                int step = pack.GetInt();
                heroes = (HeroWrap[])PackUtil.Unpack(typeof(HeroWrap[]), pack);
                BattleBonusWrap bonus;
                bonus = (BattleBonusWrap)PackUtil.Unpack(typeof(BattleBonusWrap), pack);
                cmdImpl.BattleStart(step, heroes, bonus);
                break;
            }
            case 201: {// 201
                // Opcode 201 has the same layout as 200 without the hero array.
                int step = pack.GetInt();
                BattleBonusWrap bonus;
                bonus = (BattleBonusWrap)PackUtil.Unpack(typeof(BattleBonusWrap), pack);
                cmdImpl.BattleWin(step, bonus);
                break;
            }
            case 300: {// 300
                HeroWrap hero;
                // Two HeroWrap values arrive back to back: the first goes to hero and the second
                // to backup. Opcodes 301 and 302 open the same way.
                hero = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                HeroWrap backup;
                backup = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                cmdImpl.HeroEquipSuc(hero, backup);
                break;
            }
            case 301: {// 301
                HeroWrap hero;
                hero = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                HeroWrap backup;
                backup = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                BonusWrap bonus;
                // Opcode 301 adds a BonusWrap after the second hero.
                bonus = (BonusWrap)PackUtil.Unpack(typeof(BonusWrap), pack);
                cmdImpl.HeroGradeUpSuc(hero, backup, bonus);
                break;
            }
            case 302: {// 302
                HeroWrap hero;
                hero = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                HeroWrap backup;
                backup = (HeroWrap)PackUtil.Unpack(typeof(HeroWrap), pack);
                cmdImpl.HeroStarUpSuc(hero, backup);
                break;
            }
            case 303: {// 303
                long heroUID;
                // A long heroUID, then an int skillIndex.
                heroUID = pack.GetLong();
                int skillIndex;
                skillIndex = pack.GetInt();
                cmdImpl.HeroSkillUpSuc(heroUID, skillIndex);
                break;
            }
            case 400: {// 400
                // Opcode 400 carries one ArenaWrap, while 401 and 404 carry arrays of them.
                cmdImpl.ArenaTeamCreate((ArenaWrap)PackUtil.Unpack(typeof(ArenaWrap), pack));
                break;
            }
            case 401: {// 401
                cmdImpl.ArenaChallengeTeams((ArenaWrap[])PackUtil.Unpack(typeof(ArenaWrap[]), pack));
                break;
            }
            case 402: {// 402
                BattleReport rport;
                // The whole BattleReport is unpacked first. rank (a long) and isWin (a bool)
                // therefore sit after the nested info, skill list and effect list.
                rport = (BattleReport)PackUtil.Unpack(typeof(BattleReport), pack);
                long rank;
                rank = pack.GetLong();
                bool isWin;
                isWin = pack.GetBool();
                cmdImpl.ArenaPlayBattle(rport, rank, isWin);
                break;
            }
            case 403: {// 403
                BattleReportInfo info;
                // Opcode 403 sends only the BattleReportInfo header, followed by a long rank.
                info = (BattleReportInfo)PackUtil.Unpack(typeof(BattleReportInfo), pack);
                long rank;
                rank = pack.GetLong();
                cmdImpl.ArenaAddReport(info, rank);
                break;
            }
            case 404: {// 404
                cmdImpl.ArenaTops((ArenaWrap[])PackUtil.Unpack(typeof(ArenaWrap[]), pack));
                break;
            }
            case 405: {// 405
                // Opcode 405 carries a TaskWrap array and 406 a plain int[].
                cmdImpl.TaskAddOrUpdate((TaskWrap[])PackUtil.Unpack(typeof(TaskWrap[]), pack));
                break;
            }
            case 406: {// 406
                cmdImpl.RemoveTask((int[])PackUtil.Unpack(typeof(int[]), pack));
                break;
            }
            case 410: {// 410
                int curTopRank;
                // Three ints in the order topUpRank, curTopRank, topUpCount.
                int topUpRank = pack.GetInt();
                curTopRank = pack.GetInt();
                int topUpCount;
                topUpCount = pack.GetInt();
                cmdImpl.ArenaRankTopup(topUpRank, curTopRank, topUpCount);
                break;
            }
            case 411: {// 411
                // Opcodes 411, 420 and 500 each carry one int.
                cmdImpl.ArenaRankUpdate(pack.GetInt());
                break;
            }
            case 420: {// 420
                cmdImpl.ArenaTeamNotifyIdChange(pack.GetInt());
                break;
            }
            case 500: {// 500
                cmdImpl.EquipEnhanceSucc(pack.GetInt());
                break;
            }
            case 600: {// 600
                // Opcodes 600 and 601 carry one wrapper each, and 602 carries an int[].
                cmdImpl.GachaResult((GachaResultWrap)PackUtil.Unpack(typeof(GachaResultWrap), pack));
                break;
            }
            case 601: {// 601
                cmdImpl.GachaStateUpdate((GachaWrap)PackUtil.Unpack(typeof(GachaWrap), pack));
                break;
            }
            case 602: {// 602
                cmdImpl.GachaUpdateHot((int[])PackUtil.Unpack(typeof(int[]), pack));
                break;
            }
            case 700: {// 700
                // Both wrappers are unpacked inside the argument list. C# evaluates arguments left
                // to right, so the hero array is read before the CampTeamWrap, matching the wire
                // order. Pulling either call out into a local must keep that order. Opcode 701 has
                // the same layout.
                cmdImpl.CampBattleStart((HeroWrap[])PackUtil.Unpack(typeof(HeroWrap[]), pack), (CampTeamWrap)PackUtil.Unpack(typeof(CampTeamWrap), pack));
                break;
            }
            case 701: {// 701
                cmdImpl.CampBattleEnd((HeroWrap[])PackUtil.Unpack(typeof(HeroWrap[]), pack), (CampTeamWrap)PackUtil.Unpack(typeof(CampTeamWrap), pack));
                break;
            }
            case 702: {// 702
                // Opcode 702 carries one CampTeamWrap array.
                cmdImpl.CampReset((CampTeamWrap[])PackUtil.Unpack(typeof(CampTeamWrap[]), pack));
                break;
            }
            case 703: {// 703
                // Left-to-right evaluation reads the int before the BonusWrap, which is the order
                // the message uses.
                cmdImpl.CampGetBonus(pack.GetInt(), (BonusWrap)PackUtil.Unpack(typeof(BonusWrap), pack));
                break;
            }
            case 800: {// 800
                // Opcodes 800, 900, 910 and 911 each carry one wrapper array.
                cmdImpl.ShopUpdate((ShopWrap[])PackUtil.Unpack(typeof(ShopWrap[]), pack));
                break;
            }
            case 900: {// 900
                cmdImpl.MopupComplete((MopupWrap[])PackUtil.Unpack(typeof(MopupWrap[]), pack));
                break;
            }
            case 910: {// 910
                cmdImpl.PostChatMessage((MessageWrap[])PackUtil.Unpack(typeof(MessageWrap[]), pack));
                break;
            }
            case 911: {// 911
                cmdImpl.PostNewsTickerMsg((NewsTickerMsgWrap[])PackUtil.Unpack(typeof(NewsTickerMsgWrap[]), pack));
                break;
            }
            case 950: {// 950
                int count;
                // Two ints, runeFragPower then count.
                int runeFragPower = pack.GetInt();
                count = pack.GetInt();
                cmdImpl.UpdateRuneFragPower(runeFragPower, count);
                break;
            }
            case 951: {// 951
                // A RuneWrap array, then an int[], read in argument order; opcode 953 has the same
                // layout.
                cmdImpl.RuneCastAdd((RuneWrap[])PackUtil.Unpack(typeof(RuneWrap[]), pack), (int[])PackUtil.Unpack(typeof(int[]), pack));
                break;
            }
            case 953: {// 953
                cmdImpl.RunBagAdd((RuneWrap[])PackUtil.Unpack(typeof(RuneWrap[]), pack), (int[])PackUtil.Unpack(typeof(int[]), pack));
                break;
            }
            case 980: {// 980
                // The double is read first and then the BossDamWrap, again through left-to-right
                // argument evaluation.
                cmdImpl.BossUpdateHp(pack.GetDouble(), (BossDamWrap)PackUtil.Unpack(typeof(BossDamWrap), pack));
                break;
            }
            case 981: {// 981
                cmdImpl.BossPlayBattle((BossBattleReport)PackUtil.Unpack(typeof(BossBattleReport), pack));
                break;
            }
            case 982: {// 982
                int itemID;
                // The wire order is int, long, int: diamonddelta, reviveAt, then itemID, even
                // though itemID is declared first.
                int diamonddelta = pack.GetInt();
                long reviveAt;
                reviveAt = pack.GetLong();
                itemID = pack.GetInt();
                cmdImpl.BossBoost(diamonddelta, reviveAt, itemID);
                break;
            }
            case 983: {// 983
                cmdImpl.BossRevive();
                break;
            }
            case 984: {// 984
                // Opcodes 984 and 985 each carry one wrapper.
                cmdImpl.BossUpdateInfo((BossWrap)PackUtil.Unpack(typeof(BossWrap), pack));
                break;
            }
            case 985: {// 985
                cmdImpl.BossBonus((BossBonusWrap)PackUtil.Unpack(typeof(BossBonusWrap), pack));
                break;
            }
            case 986: {// 986
                cmdImpl.BossStart();
                break;
            }
            case 991: {// 991
                // Opcode 991 carries one ActivityWrap array.
                cmdImpl.ActivityAddOrUpdate((ActivityWrap[])PackUtil.Unpack(typeof(ActivityWrap[]), pack));
                break;
            }
            case 992: {// 992
                int taskIndex;
                // A long actUID, an int taskIndex, then one ActivityGradeWrap.
                long actUID = pack.GetLong();
                taskIndex = pack.GetInt();
                ActivityGradeWrap actGradeWrap;
                actGradeWrap = (ActivityGradeWrap)PackUtil.Unpack(typeof(ActivityGradeWrap), pack);
                cmdImpl.ActivityRecvAward(actUID, taskIndex, actGradeWrap);
                break;
            }
            case 1001: {// 1001
                // Opcodes 1001 and 1002 carry one int, and 1003 carries an int[].
                cmdImpl.HeroSkinUnlockSucc(pack.GetInt());
                break;
            }
            case 1002: {// 1002
                cmdImpl.HeroSkinStrenResult(pack.GetInt());
                break;
            }
            case 1003: {// 1003
                cmdImpl.HeroSkinStrenResultAuto((int[])PackUtil.Unpack(typeof(int[]), pack));
                break;
            }
            case 1004: {// 1004
                cmdImpl.HeroSkinTransSucc();
                break;
            }
            case 1005: {// 1005
                // Opcode 1005 carries a FundWrap array and 1006 a BonusWrap array.
                cmdImpl.FundAddOrUpdate((FundWrap[])PackUtil.Unpack(typeof(FundWrap[]), pack));
                break;
            }
            case 1006: {// 1006
                cmdImpl.FundGetBouns((BonusWrap[])PackUtil.Unpack(typeof(BonusWrap[]), pack));
                break;
            }
            case 1101: {// 1101
                // The LottoItemWrap array is unpacked before the trailing int because arguments
                // evaluate left to right. Swapping the two arguments would read the int from the
                // start of the array data.
                cmdImpl.LottoInfo((LottoItemWrap[])PackUtil.Unpack(typeof(LottoItemWrap[]), pack), pack.GetInt());
                break;
            }
            case 1102: {// 1102
                int resetTimes;
                // An int index, one LottoItemWrap, then an int resetTimes.
                int index = pack.GetInt();
                LottoItemWrap item;
                item = (LottoItemWrap)PackUtil.Unpack(typeof(LottoItemWrap), pack);
                resetTimes = pack.GetInt();
                cmdImpl.LottoResult(index, item, resetTimes);
                break;
            }
            case 1201: {// 1201
                // Opcodes 1201 and 1202 each carry one array, of ActTaskGMWrap and ActBonusGMWrap
                // respectively.
                cmdImpl.UpdateActTasks((ActTaskGMWrap[])PackUtil.Unpack(typeof(ActTaskGMWrap[]), pack));
                break;
            }
            case 1202: {// 1202
                cmdImpl.UpdateActTaskAwards((ActBonusGMWrap[])PackUtil.Unpack(typeof(ActBonusGMWrap[]), pack));
                break;
            }
            case 1203: {// 1203
                int totalPoint;
                // Two ints, actCurPoint then totalPoint.
                int actCurPoint = pack.GetInt();
                totalPoint = pack.GetInt();
                cmdImpl.UpdateActPointAndProgress(actCurPoint, totalPoint);
                break;
            }
            case 1204: {// 1204
                // An ActTaskWrap array, then a long[], read in argument order.
                cmdImpl.UpdateActTaskState((ActTaskWrap[])PackUtil.Unpack(typeof(ActTaskWrap[]), pack), (long[])PackUtil.Unpack(typeof(long[]), pack));
                break;
            }
            case 1301: {// 1301
                // Opcode 1301 carries one ActSystemWrap array.
                cmdImpl.ActiveSystemList((ActSystemWrap[])PackUtil.Unpack(typeof(ActSystemWrap[]), pack));
                break;
            }
            case 2000: {// 2000
                string out_uin;
                // From here on, the cases call platImpl instead of cmdImpl. Opcode 2000 reads two
                // strings, out_uin then ext.
                out_uin = pack.GetString();
                string ext;
                ext = pack.GetString();
                platImpl.Login360Resp(out_uin, ext);
                break;
            }
            case 2100: {// 2100
                string login_ticket;
                // Opcodes 2100, 2200, 2300, 2500, 2600, 2700 and 3200 each carry one string.
                login_ticket = pack.GetString();
                platImpl.LoginWanResp(login_ticket);
                break;
            }
            case 2200: {// 2200
                string login_ticket;
                login_ticket = pack.GetString();
                platImpl.LoginZQResp(login_ticket);
                break;
            }
            case 2300: {// 2300
                string sessionInof;
                sessionInof = pack.GetString();
                platImpl.LoginDKResp(sessionInof);
                break;
            }
            case 2400: {// 2400
                bool isCancelEnabled;
                // Opcodes 2400, 2800, 2900, 3000 and 3100 each carry one bool.
                isCancelEnabled = pack.GetBool();
                platImpl.LoginWDResp(isCancelEnabled);
                break;
            }
            case 2500: {// 2500
                string sid;
                sid = pack.GetString();
                platImpl.LoginUCResp(sid);
                break;
            }
            case 2600: {// 2600
                string result;
                result = pack.GetString();
                platImpl.LoginOPPOResp(result);
                break;
            }
            case 1000: {// 1000
                string result;
                // Opcode 1000 also goes to platImpl. Its place among the 2000-range cases has no
                // effect, since C# matches case labels by value, not by position.
                result = pack.GetString();
                platImpl.BuyGoodsMResp(result);
                break;
            }
            case 2700: {// 2700
                string sessionInof;
                sessionInof = pack.GetString();
                platImpl.LoginDLResp(sessionInof);
                break;
            }
            case 2800: {// 2800
                bool autoLogin;
                autoLogin = pack.GetBool();
                platImpl.Login91Resp(autoLogin);
                break;
            }
            case 2900: {// 2900
                bool isAutoLogin;
                isAutoLogin = pack.GetBool();
                platImpl.LoginAZResp(isAutoLogin);
                break;
            }
            case 3000: {// 3000
                bool isFinish;
                isFinish = pack.GetBool();
                platImpl.LoginLDResp(isFinish);
                break;
            }
            case 3100: {// 3100
                bool isAutoLogin;
                isAutoLogin = pack.GetBool();
                platImpl.LoginMiResp(isAutoLogin);
                break;
            }
            case 3200: {// 3200
                string sig;
                sig = pack.GetString();
                platImpl.LoginKSResp(sig);
                break;
            }
        }
    }
}
