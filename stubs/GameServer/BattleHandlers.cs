// Stands in for the game's server: stages, mop-up, stage purchases and the camp expedition. The client fights
// its stage and camp battles itself and reports the outcome; the stand-in keeps the counts, spends and gives.
//   pveBattleStart(pveID, uids)  -> the stage open (PropMgr.IsPVEOpened's rules), vigor for it, an attempt
//                                   left today (PVEConfig dailyLimit; a special group's stages share it):
//                                   BattleStart(pveID, the heroes, the stage's bonus with the drops: each of
//                                   PVEConfig hintItemIDs carried by a monster of the last wave, in turn)
//   pveBattleWin(pveID, stars)   -> for the stage last started: its vigor, its bonus (EXP, COIN, HERO_EXP
//                                   shared by the heroes...), the monsters' coinOnDead, the drops, the stage
//                                   passed with the best stars and one more attempt today: PlayerUpdateVigor,
//                                   PlayerUpdateLevelExp, PlayerUpdateCoin, HeroAddOrUpdate, ItemAddOrUpdate,
//                                   PVEAddOrUpdate, the stage's tasks (TaskAddOrUpdate), then BattleWin(pveID, bonus)
//   pveRaids(pveID, times)       -> a three-star common or elite stage: a mop-up ticket (item 6301), the vigor
//                                   and an attempt each time, the win's awards each time: ...,
//                                   PlayerDailyRaid, MopupComplete(one MopupWrap a time)
//   buyRaid(amount)              -> PurchaseConfig raidCountPrice gold each (by today's count): PlayerUpdateGold,
//                                   ItemAddOrUpdate (tickets), PlayerDailyRaidReset
//   buyPVECount(pveID)           -> an elite stage's attempts again, VIPConfig pveReset1Count times a stage a
//                                   day, PurchaseConfig resetAdvancedPve gold: PlayerUpdateGold,
//                                   PlayerDailyPVE1, PVEAddOrUpdate; restPveElite(pveID) is the same
//   campReset()                  -> VIPConfig pveReset2Count times a day: the six camps (CampConfig) anew, each
//                                   with a robot team (ArenaRobotConfig) of about the team level times the
//                                   camp's combatParamA, and its box (coin, camp score, an item, maybe a hero);
//                                   the heroes' camp HP full and EP empty: PlayerDailyPVE2, CampReset(camps)
//   campBattleStart(campID, uids)-> the next camp not cleared, heroes with camp HP left:
//                                   CampBattleStart(the heroes, the camp)
//   campBattleEnd(campID, win, ...) -> for the camp last started: both sides' HP and EP rates kept, the camp
//                                   cleared on a win: CampBattleEnd(the heroes, the camp)
//   campGetBonus(campID)         -> a cleared camp's box, once: the awards, CampGetBonus(campID, bonus)
// buyEnergy is PayHandlers'. Daily counts are today's while their time is today (server local time).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int MopupTicketID = 6301;
    const int PrologueGroupID = 100;
    const int TaskConditionStage = 1;
    const int TaskConditionStageWins = 2;
    const int TaskConditionEliteWins = 10;

    // The battle each player has started and not yet reported (kept in memory only).
    readonly Dictionary<PlayerData, StageBattle> _stageBattles = new Dictionary<PlayerData, StageBattle>();
    readonly Dictionary<PlayerData, int> _campBattles = new Dictionary<PlayerData, int>();

    class StageBattle
    {
        public int PveID;
        public long[] HeroUIDs;
        public BattleBonusWrap Bonus;
    }

    // ---- stages ----

    public void pveBattleStart(Session s, int pveID, long[] heroUIDs)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        PVEConfig conf = StageConf(pveID);
        CheckStageOpen(p, conf);
        SettleVigor(p.Player, p.Player.level);
        if (p.Player.vigor < conf.vigorCost) throw new InvalidOperationException("not enough vigor");
        if (AttemptsLeft(p, conf) < 1) throw new InvalidOperationException("no attempts left today at stage " + pveID);
        HeroWrap[] heroes = TeamHeroes(p, heroUIDs, false);
        var battle = new StageBattle
        {
            PveID = pveID,
            HeroUIDs = Array.ConvertAll(heroes, h => h.uid),
            Bonus = new BattleBonusWrap
            {
                bonusTypes = (int[])conf.bonusIDs.Clone(),
                bonusCounts = (int[])conf.bonusCounts.Clone(),
                monsterBonus = StageDrops(conf),
            },
        };
        _stageBattles[p] = battle;
        s.Client.BattleStart(pveID, heroes, battle.Bonus);
    }

    public void pveBattleWin(Session s, int pveID, int appraisal)
    {
        PlayerData p = PlayerOf(s);
        StageBattle battle;
        if (!_stageBattles.TryGetValue(p, out battle) || battle.PveID != pveID)
            throw new InvalidOperationException("no battle of stage " + pveID + " was started");
        _stageBattles.Remove(p);
        PVEConfig conf = StageConf(pveID);
        int stars = conf.isAppraisal ? Math.Max(1, Math.Min(3, appraisal)) : 0;
        var items = new List<int>();
        var counts = new List<int>();
        foreach (MonsterBonusWrap m in battle.Bonus.monsterBonus)
        {
            items.AddRange(m.itemIDs);
            counts.AddRange(m.itemCounts);
        }
        GiveStage(s, conf, battle.HeroUIDs, items.ToArray(), counts.ToArray(), 1);
        RecordStage(s, conf, stars, 1);
        s.Client.BattleWin(pveID, battle.Bonus);
    }

    public void pveRaids(Session s, int pveID, int times)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        PVEConfig conf = StageConf(pveID);
        PVEWrap pve = FindStage(p, pveID);
        int type = PVEGroupConfig.dic[conf.pveGroupID].type;
        if (times < 1) throw new InvalidOperationException("no mop-up to do");
        if ((type != 1 && type != 2) || pve == null || pve.appraisal < 3)
            throw new InvalidOperationException("only a three-star stage can be mopped up");
        SettleVigor(p.Player, p.Player.level);
        if (p.Player.vigor < conf.vigorCost * times) throw new InvalidOperationException("not enough vigor");
        if (AttemptsLeft(p, conf) < times) throw new InvalidOperationException("no attempts left today at stage " + pveID);
        ItemWrap tickets = Array.Find(p.Full.items, i => i.itemID == MopupTicketID);
        if (tickets == null || tickets.itemCount < times) throw new InvalidOperationException("not enough mop-up tickets");
        AddItem(s, MopupTicketID, -times);

        long[] team = TeamOf(p, conf.teamID);
        MonsterBonusWrap[] drops = StageDrops(conf);
        var wraps = new MopupWrap[times];
        for (int t = 0; t < times; t++)
        {
            var items = new List<int>();
            var counts = new List<int>();
            foreach (MonsterBonusWrap m in drops)
            {
                items.AddRange(m.itemIDs);
                counts.AddRange(m.itemCounts);
            }
            GiveStage(s, conf, team, items.ToArray(), counts.ToArray(), 1);
            var types = new List<int>(conf.bonusIDs);
            var amounts = new List<int>(conf.bonusCounts);
            int coin = types.IndexOf((int)PlayerProp.AwardType.COIN);
            if (coin >= 0) amounts[coin] += MonsterCoin(conf);
            wraps[t] = new MopupWrap
            {
                bonusTypes = types.ToArray(),
                bonusCounts = amounts.ToArray(),
                itemIDs = items.ToArray(),
                itemCounts = counts.ToArray(),
                extraItemIDs = new int[0],
                extraItemCounts = new int[0],
            };
        }
        RecordStage(s, conf, 0, times);
        PlayerWrap w = p.Player;
        w.raidDaily = Today(w.raidDaily, w.raidDailyTime) + times;
        w.raidDailyTime = Now;
        s.Client.PlayerDailyRaid(w.raidDaily, w.raidDailyTime);
        s.Client.MopupComplete(wraps);
    }

    public void buyRaid(Session s, int amount)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        if (amount < 1) throw new InvalidOperationException("nothing to buy");
        PlayerWrap w = p.Player;
        int bought = Today(w.raidResetDaily, w.raidResetDailyTime);
        long price = 0;
        for (int i = 0; i < amount; i++) price += Purchase(bought + i).raidCountPrice;
        Spend(s, (int)PlayerProp.AwardType.GOLD, price);
        AddItem(s, MopupTicketID, amount);
        w.raidResetDaily = bought + amount;
        w.raidResetDailyTime = Now;
        s.Client.PlayerDailyRaidReset(w.raidResetDaily, w.raidResetDailyTime);
    }

    public void buyPVECount(Session s, int pveID)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        PVEConfig conf = StageConf(pveID);
        if (conf.dailyLimit <= 0) throw new InvalidOperationException("stage " + pveID + " has no daily limit");
        PVEWrap pve = StageOf(p, conf);
        int resets = Today(pve.resetCount, pve.lastResetTime);
        if (resets >= VIPConfig.dic[p.Player.vip].pveReset1Count)
            throw new InvalidOperationException("no stage resets left today at VIP " + p.Player.vip);
        Spend(s, (int)PlayerProp.AwardType.GOLD, Purchase(resets).resetAdvancedPve);
        pve.dailyCount = 0;
        pve.resetCount = resets + 1;
        pve.lastResetTime = Now;
        s.Client.PlayerDailyPVE1(pveID, pve.resetCount, pve.lastResetTime);
        s.Client.PVEAddOrUpdate(new[] { GroupOf(p, conf.pveGroupID) });
    }

    public void restPveElite(Session s, int pveID)
    {
        buyPVECount(s, pveID);
    }

    static PVEConfig StageConf(int pveID)
    {
        if (!PVEConfig.dic.ContainsKey(pveID)) throw new InvalidOperationException("no stage " + pveID);
        return PVEConfig.dic[pveID];
    }

    // As PropMgr.IsPVEOpened: the previous group all passed, the previous stages passed, the levels reached;
    // a group open on some days of the week (PVEGroupConfig week, 1 = Monday, a day starting at 5:00) only then.
    void CheckStageOpen(PlayerData p, PVEConfig conf)
    {
        PVEGroupConfig group = PVEGroupConfig.dic[conf.pveGroupID];
        bool open = p.Player.level >= conf.lvRequred && p.Player.level >= group.lvRequred;
        if (group.preGroupID > 0)
        {
            foreach (int id in PVEGroupConfig.dic[group.preGroupID].pveIDs)
            {
                if (id > 0 && !StagePassed(p, id)) open = false;
            }
        }
        foreach (int id in conf.prePveID)
        {
            if (id > 0 && !StagePassed(p, id)) open = false;
        }
        if (group.week.Length > 0)
        {
            DayOfWeek day = LocalTime(Now).AddHours(-5).DayOfWeek;
            if (Array.IndexOf(group.week, day == DayOfWeek.Sunday ? 7 : (int)day) < 0) open = false;
        }
        if (!open) throw new InvalidOperationException("stage " + conf.id + " is not open");
    }

    bool StagePassed(PlayerData p, int pveID)
    {
        PVEWrap pve = FindStage(p, pveID);
        return pve != null && pve.passed;
    }

    // Attempts left today: the stage's dailyLimit (none: no limit); the stages of a group of special stages
    // (caverns, trials: types 6, 7) share their group's count.
    int AttemptsLeft(PlayerData p, PVEConfig conf)
    {
        if (conf.dailyLimit <= 0) return int.MaxValue;
        if (SharedCount(conf))
        {
            PVEGroupWrap group = FindGroup(p, conf.pveGroupID);
            return conf.dailyLimit - (group == null ? 0 : Today(group.dailyCount, group.lastTime));
        }
        PVEWrap pve = FindStage(p, conf.id);
        return conf.dailyLimit - (pve == null ? 0 : Today(pve.dailyCount, pve.lastTime));
    }

    static bool SharedCount(PVEConfig conf)
    {
        int type = PVEGroupConfig.dic[conf.pveGroupID].type;
        return type == 6 || type == 7;
    }

    // A win's (or mop-up's) vigor, awards and drops.
    void GiveStage(Session s, PVEConfig conf, long[] heroUIDs, int[] itemIDs, int[] itemCounts, int times)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        SettleVigor(w, w.level);
        w.vigor -= conf.vigorCost * times;
        s.Client.PlayerUpdateVigor(w.vigor, w.lastVigorTime);
        for (int i = 0; i < conf.bonusIDs.Length; i++)
        {
            int count = conf.bonusCounts[i] * times;
            if (conf.bonusIDs[i] == (int)PlayerProp.AwardType.HERO_EXP) StageHeroExp(s, heroUIDs, count);
            else if (conf.bonusIDs[i] == (int)PlayerProp.AwardType.COIN) AddAward(s, conf.bonusIDs[i], count + MonsterCoin(conf) * times);
            else AddAward(s, conf.bonusIDs[i], count);
        }
        for (int i = 0; i < itemIDs.Length; i++) AddItem(s, itemIDs[i], itemCounts[i] * times);
    }

    // The stage passed with the best stars so far, and times more attempts today.
    void RecordStage(Session s, PVEConfig conf, int stars, int times)
    {
        PlayerData p = PlayerOf(s);
        PVEGroupWrap group = GroupOf(p, conf.pveGroupID);
        PVEWrap pve = StageOf(p, conf);
        pve.passed = true;
        pve.appraisal = Math.Max(pve.appraisal, stars);
        pve.dailyCount = Today(pve.dailyCount, pve.lastTime) + times;
        pve.lastTime = Now;
        group.dailyCount = Today(group.dailyCount, group.lastTime) + times;
        group.lastTime = Now;
        s.Client.PVEAddOrUpdate(new[] { group });
        StageTasks(s, conf, times);
    }

    // The tasks a stage cleared counts for (TaskConditions): clear that stage (1, its id conditionParam2),
    // win stage battles (2), clear elite stages (10, a group of type 2).
    void StageTasks(Session s, PVEConfig conf, int times)
    {
        PlayerData p = PlayerOf(s);
        var cleared = new List<TaskWrap>();
        foreach (TaskWrap t in p.Full.tasks)
        {
            TaskConfig task = TaskConfig.dic[t.taskID];
            if (t.finished || task.condition != TaskConditionStage || task.conditionParam2 != conf.id || t.progress >= task.conditionParam1) continue;
            t.progress = task.conditionParam1;
            cleared.Add(t);
        }
        if (cleared.Count > 0) s.Client.TaskAddOrUpdate(cleared.ToArray());
        TaskProgress(s, TaskConditionStageWins, times);
        if (PVEGroupConfig.dic[conf.pveGroupID].type == 2) TaskProgress(s, TaskConditionEliteWins, times);
    }

    // HERO_EXP shared by the heroes of the team, each up to the most its level may have (LevelConfig
    // maxHeroLv of the team level, as the client caps it).
    void StageHeroExp(Session s, long[] heroUIDs, int total)
    {
        PlayerData p = PlayerOf(s);
        var heroes = new List<HeroWrap>();
        foreach (long uid in heroUIDs)
        {
            HeroWrap h = Array.Find(p.Full.heros, x => x.uid == uid);
            if (h != null) heroes.Add(h);
        }
        if (heroes.Count == 0) return;
        int maxLv = LevelConfig.dic.ContainsKey(p.Player.level) ? LevelConfig.dic[p.Player.level].maxHeroLv : p.Player.level;
        int cap = HeroLevelConfig.dic.ContainsKey(maxLv + 1) ? HeroLevelConfig.dic[maxLv + 1].expRequire - 1 : int.MaxValue;
        foreach (HeroWrap h in heroes) h.hero_exp = Math.Max(h.hero_exp, Math.Min(cap, h.hero_exp + total / heroes.Count));
        s.Client.HeroAddOrUpdate(heroes.ToArray());
    }

    static int MonsterCoin(PVEConfig conf)
    {
        int coin = 0;
        foreach (int[] wave in new[] { conf.wave1, conf.wave2, conf.wave3 })
        {
            foreach (int id in wave) coin += MonsterConfig.dic.ContainsKey(id) ? MonsterConfig.dic[id].coinOnDead : 0;
        }
        return coin;
    }

    // Each of the stage's hint items, once, carried by the monsters of the last wave in turn.
    static MonsterBonusWrap[] StageDrops(PVEConfig conf)
    {
        int[] wave = conf.wave3.Length > 0 ? conf.wave3 : conf.wave2.Length > 0 ? conf.wave2 : conf.wave1;
        int waveIdx = conf.wave3.Length > 0 ? 3 : conf.wave2.Length > 0 ? 2 : 1;
        var drops = new List<MonsterBonusWrap>();
        for (int i = 0; i < conf.hintItemIDs.Length && wave.Length > 0; i++)
        {
            if (!ItemConfig.dic.ContainsKey(conf.hintItemIDs[i])) continue;
            drops.Add(new MonsterBonusWrap
            {
                waveIdx = waveIdx,
                monsterIdx = i % wave.Length,
                itemIDs = new[] { conf.hintItemIDs[i] },
                itemCounts = new[] { 1 },
            });
        }
        return drops.ToArray();
    }

    // The player's heroes of these uids (0s skipped); with camp HP left only, for the expedition.
    static HeroWrap[] TeamHeroes(PlayerData p, long[] heroUIDs, bool campHPLeft)
    {
        var heroes = new List<HeroWrap>();
        foreach (long uid in heroUIDs)
        {
            if (uid <= 0) continue;
            HeroWrap h = Array.Find(p.Full.heros, x => x.uid == uid);
            if (h == null) throw new InvalidOperationException("no hero " + uid);
            if (campHPLeft && h.campHP <= 0) throw new InvalidOperationException("hero " + uid + " has fallen on the expedition");
            heroes.Add(h);
        }
        if (heroes.Count == 0) throw new InvalidOperationException("no hero in the team");
        return heroes.ToArray();
    }

    // The heroes of the player's team of that id (heroTeams), for a mop-up's hero exp.
    static long[] TeamOf(PlayerData p, int teamID)
    {
        TeamWrap team = Array.Find(p.Full.teams, t => t.teamID == teamID);
        if (team == null) return new long[0];
        return Array.ConvertAll(team.heros, h => h.uid);
    }

    static PVEGroupWrap FindGroup(PlayerData p, int groupID)
    {
        return Array.Find(p.Full.pveGroups, g => g.groupID == groupID);
    }

    static PVEWrap FindStage(PlayerData p, int pveID)
    {
        if (!PVEConfig.dic.ContainsKey(pveID)) return null;
        PVEGroupWrap group = FindGroup(p, PVEConfig.dic[pveID].pveGroupID);
        return group == null ? null : Array.Find(group.pves, x => x.pveID == pveID);
    }

    static PVEGroupWrap GroupOf(PlayerData p, int groupID)
    {
        PVEGroupWrap group = FindGroup(p, groupID);
        if (group == null)
        {
            group = new PVEGroupWrap { uid = p.Player.uid, groupID = groupID, pves = new PVEWrap[0] };
            p.Full.pveGroups = Append(p.Full.pveGroups, group);
        }
        return group;
    }

    static PVEWrap StageOf(PlayerData p, PVEConfig conf)
    {
        PVEGroupWrap group = GroupOf(p, conf.pveGroupID);
        PVEWrap pve = Array.Find(group.pves, x => x.pveID == conf.id);
        if (pve == null)
        {
            pve = new PVEWrap { pveID = conf.id };
            group.pves = Append(group.pves, pve);
        }
        return pve;
    }

    // A new account has played the prologue (PVEConfig 10001, the first battle, which the client fights
    // without the server): its group starts passed.
    PVEGroupWrap[] PrologueGroups(PlayerData p)
    {
        if (!PVEGroupConfig.dic.ContainsKey(PrologueGroupID)) return new PVEGroupWrap[0];
        int[] ids = Array.FindAll(PVEGroupConfig.dic[PrologueGroupID].pveIDs, id => id > 0);
        return new[]
        {
            new PVEGroupWrap
            {
                uid = p.Player.uid,
                groupID = PrologueGroupID,
                pves = Array.ConvertAll(ids, id => new PVEWrap { pveID = id, passed = true }),
            },
        };
    }

    // A daily count as it stands today: 0 once its time is of another day.
    int Today(int count, long time)
    {
        return time > 0 && LocalTime(time).Date == LocalTime(Now).Date ? count : 0;
    }

    // ---- camp expedition ----

    public void campReset(Session s)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        PlayerWrap w = p.Player;
        int resets = Today(w.pveReset2Daily, w.pveReset2DailyTime);
        if (resets >= VIPConfig.dic[w.vip].pveReset2Count)
            throw new InvalidOperationException("no expedition resets left today at VIP " + w.vip);
        var camps = new List<CampTeamWrap>();
        foreach (CampConfig conf in CampConfig.arr) camps.Add(NewCamp(p, conf));
        p.Full.campTeams = camps.ToArray();
        foreach (HeroWrap h in p.Full.heros)
        {
            h.campHP = 1;
            h.campEP = 0;
        }
        _campBattles.Remove(p);
        w.pveReset2Daily = resets + 1;
        w.pveReset2DailyTime = Now;
        s.Client.PlayerDailyPVE2(w.pveReset2Daily, w.pveReset2DailyTime);
        s.Client.CampReset(p.Full.campTeams);
    }

    public void campBattleStart(Session s, int campID, long[] heroUIDs)
    {
        PlayerData p = PlayerOf(s);
        CampTeamWrap camp = Array.Find(p.Full.campTeams, c => c.campID == campID);
        if (camp == null) throw new InvalidOperationException("no camp " + campID);
        CampTeamWrap next = Array.Find(p.Full.campTeams, c => !c.cleared);
        if (next != camp) throw new InvalidOperationException("camp " + campID + " is not the next one");
        HeroWrap[] heroes = TeamHeroes(p, heroUIDs, true);
        _campBattles[p] = campID;
        s.Client.CampBattleStart(heroes, camp);
    }

    public void campBattleEnd(Session s, int campID, bool win, long[] heroUIDs, double[] selfHPs, double[] selfEPs,
        long[] enemyUIDs, double[] enemyHPs, double[] enemyEPs)
    {
        PlayerData p = PlayerOf(s);
        int started;
        if (!_campBattles.TryGetValue(p, out started) || started != campID)
            throw new InvalidOperationException("no battle at camp " + campID + " was started");
        _campBattles.Remove(p);
        CampTeamWrap camp = Array.Find(p.Full.campTeams, c => c.campID == campID);
        var heroes = new List<HeroWrap>();
        for (int i = 0; i < heroUIDs.Length; i++)
        {
            HeroWrap h = Array.Find(p.Full.heros, x => x.uid == heroUIDs[i]);
            if (h == null) continue;
            h.campHP = Rate(selfHPs, i);
            h.campEP = Rate(selfEPs, i);
            heroes.Add(h);
        }
        for (int i = 0; i < enemyUIDs.Length; i++)
        {
            HeroWrap h = Array.Find(camp.heros, x => x.uid == enemyUIDs[i]);
            if (h == null) continue;
            h.campHP = Rate(enemyHPs, i);
            h.campEP = Rate(enemyEPs, i);
        }
        if (win) camp.cleared = true;
        s.Client.CampBattleEnd(heroes.ToArray(), camp);
    }

    public void campGetBonus(Session s, int campID)
    {
        PlayerData p = PlayerOf(s);
        CampTeamWrap camp = Array.Find(p.Full.campTeams, c => c.campID == campID);
        if (camp == null || !camp.cleared) throw new InvalidOperationException("camp " + campID + " is not cleared");
        if (camp.bonusGotten) throw new InvalidOperationException("the box of camp " + campID + " is open");
        camp.bonusGotten = true;
        GiveBonus(s, camp.awardIDs, camp.awardCounts, camp.itemIDs, camp.itemCounts);
        foreach (int id in camp.awardHeroIDs) GiveHero(s, id);
        s.Client.CampGetBonus(campID, new BonusWrap
        {
            bonusTypes = (int[])camp.awardIDs.Clone(),
            bonusCounts = (int[])camp.awardCounts.Clone(),
            itemIDs = (int[])camp.itemIDs.Clone(),
            itemCounts = (int[])camp.itemCounts.Clone(),
            heroIDs = (int[])camp.awardHeroIDs.Clone(),
        });
    }

    static double Rate(double[] rates, int i)
    {
        return i < rates.Length ? Math.Max(0, Math.Min(1, rates[i])) : 0;
    }

    // A camp: the robot team (ArenaRobotConfig, not the first battle's) whose heroes' level is nearest the
    // team level times combatParamA (the camp's id picks among equals), and the box.
    CampTeamWrap NewCamp(PlayerData p, CampConfig conf)
    {
        int target = Math.Max(1, (int)Math.Round(p.Player.level * conf.combatParamA));
        var nearest = new List<ArenaRobotConfig>();
        int best = int.MaxValue;
        foreach (ArenaRobotConfig team in ArenaRobotConfig.arr)
        {
            if (team.id >= 2000 || team.robots.Length == 0) continue;
            int level = 0;
            foreach (int id in team.robots) level += RobotConfig.dic[id].level;
            int off = Math.Abs(level / team.robots.Length - target);
            if (off < best) nearest.Clear();
            if (off <= best)
            {
                best = off;
                nearest.Add(team);
            }
        }
        ArenaRobotConfig robots = nearest[(conf.id - 1) % nearest.Count];
        var heroes = new HeroWrap[robots.robots.Length];
        for (int i = 0; i < heroes.Length; i++) heroes[i] = RobotHero(RobotConfig.dic[robots.robots[i]], -(conf.id * 10 + i + 1));
        HeroConfig first = HeroConfig.dic[heroes[0].hero_id];
        string icon = FigureUnitConfig.dic.ContainsKey(first.figureID) && FigureUnitConfig.dic[first.figureID].icon.Length > 0
            ? FigureUnitConfig.dic[first.figureID].icon[0] : string.Empty;
        int heroID = s_Dice.NextDouble() < conf.heroRate && conf.heroIDs.Length > 0 ? conf.heroIDs[Pick(conf.heroWeight)] : 0;
        return new CampTeamWrap
        {
            campID = conf.id,
            name = robots.name,
            teamLv = RobotConfig.dic[robots.robots[0]].level,
            icon = icon,
            heros = heroes,
            awardIDs = new[] { (int)PlayerProp.AwardType.COIN, (int)PlayerProp.AwardType.CAMP_SCORE },
            awardCounts = new[] { conf.coin + conf.coinLvEx * p.Player.level, conf.campScore },
            itemIDs = conf.itemIDs.Length > 0 ? new[] { conf.itemIDs[Pick(conf.itemWeigts)] } : new int[0],
            itemCounts = conf.itemIDs.Length > 0 ? new[] { 1 } : new int[0],
            awardHeroIDs = heroID > 0 ? new[] { heroID } : new int[0],
        };
    }

    // A robot (RobotConfig) as a hero of a camp: its level as exp, grade, star, equipment and skills, full HP.
    static HeroWrap RobotHero(RobotConfig robot, long uid)
    {
        HeroConfig conf = HeroConfig.dic[robot.heroID];
        int[] skinLvs = new int[conf.card.Length];
        for (int i = 0; i < skinLvs.Length; i++) skinLvs[i] = -1;
        return new HeroWrap
        {
            uid = uid,
            hero_id = robot.heroID,
            hero_exp = HeroLevelConfig.dic.ContainsKey(robot.level) ? HeroLevelConfig.dic[robot.level].expRequire : 0,
            star = robot.star,
            grade = robot.grade,
            equipIDs = (int[])robot.equips.Clone(),
            equipExps = new int[robot.equips.Length],
            skillIDs = (int[])robot.skillIDs.Clone(),
            skillLvs = (int[])robot.skillLvs.Clone(),
            campHP = 1,
            campEP = 0,
            runeWraps = new RuneWrap[0],
            skinIDs = (int[])conf.heroSkinId.Clone(),
            skinLvs = skinLvs,
            skinMaxLvs = (int[])skinLvs.Clone(),
        };
    }
}
