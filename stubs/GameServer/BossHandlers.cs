// Stands in for the game's server: the world boss (BossInfo, BossBoost, BossRevive, BossStartBattle).
// BossDataConfig row 0: the boss (monster `monsterID`) is out each day from `startTime` (local h, m) for
// `bossTime` s, with HP baseProps[0] + lv * propPerLvs[0] (as BattleState.SetBossMaxHp counts it). A battle is
// the plainest report (ReportBuilder.Boss) of the boss team (10) against it, its damage raised by the
// player's boosts (boostPerLv a level); a hero who fought rests `reviveTime` s unless revived for
// `reviveGoldCost` gold. A gold boost (useGold) costs PurchaseConfig.bossBoost by the boosts bought; a coin boost
// `boostCoinCost` coin once in `boostTime` s. When the boss falls, its level rises and each player who hurt it
// gets BossBonusConfig's award for his rank (the first row whose rank is at least his, rank 0 for the rest).
// The boss is started (BossWrap.bossStarted: the boss screen offers the fight) while it is out and alive; when
// its time begins, every player logged in is sent BossStart (a boss screen open asks for the boss again).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int BossTeam = 10;

    // The boss as it stands (kept in memory for the server's life).
    int _bossLv;
    internal double BossHP = -1;
    DateTime _bossDay;
    BossDamWrap _bossKiller;
    readonly Dictionary<long, BossDamWrap> _bossDamages = new Dictionary<long, BossDamWrap>();
    readonly Dictionary<long, BossWrap> _bossPlayers = new Dictionary<long, BossWrap>();
    internal BossBattleReport LastBossReport;
    bool? _bossWasOut;

    // The server console's "clock HH:MM": the server's clock runs on from that local time today (e.g. the
    // boss's time); the players logged in are sent the new time (as the answer to their time sync), and
    // BossStart when that brings the boss out.
    internal void Clock(string hhmm)
    {
        string[] parts = hhmm.Split(':');
        DateTime local = LocalTime(Now);
        var wanted = new DateTime(local.Year, local.Month, local.Day, int.Parse(parts[0]), int.Parse(parts[1]), 0);
        long offset = DateTimeUtils.GetUtcMsByDateTime(wanted) - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        _server.Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + offset;
        GameServer.Log(0, "clock set to " + LocalTime(Now).ToString("yyyy-MM-dd HH:mm"));
        foreach (Session s in _server.LoggedIn) s.Client.PlayerSyncTime(Now);
        BossTick();
    }

    static BossDataConfig BossConf { get { return BossDataConfig.dic[0]; } }

    static double BossMaxHP(int lv)
    {
        return BossConf.baseProps[0] + lv * BossConf.propPerLvs[0];
    }

    // The start of today's boss time (UTC ms).
    long BossStartTime()
    {
        DateTime local = LocalTime(Now);
        var start = new DateTime(local.Year, local.Month, local.Day, BossConf.startTime[0], BossConf.startTime[1], 0);
        return DateTimeUtils.GetUtcMsByDateTime(start);
    }

    bool BossOpen()
    {
        long start = BossStartTime();
        return Now >= start && Now < start + BossConf.bossTime * 1000L;
    }

    // A new day brings the boss back at full HP (a level higher if it was killed) with a new hurt list.
    void SettleBossDay()
    {
        DateTime today = LocalTime(Now).Date;
        if (BossHP >= 0 && _bossDay == today) return;
        _bossDay = today;
        if (_bossKiller != null) _bossLv++;
        BossHP = BossMaxHP(_bossLv);
        _bossKiller = null;
        _bossDamages.Clear();
        foreach (BossWrap w in _bossPlayers.Values)
        {
            w.boostLv = 0;
            w.goldBoostCount = 0;
            w.damage = 0;
            w.attackCount = 0;
        }
    }

    BossWrap BossStateOf(PlayerData p)
    {
        SettleBossDay();
        BossWrap w;
        if (!_bossPlayers.TryGetValue(p.Player.uid, out w))
        {
            w = new BossWrap();
            _bossPlayers.Add(p.Player.uid, w);
        }
        w.bossLv = _bossLv;
        w.bossHP = BossHP;
        w.bossStarted = BossOpen() && BossHP > 0;
        w.killer = _bossKiller ?? new BossDamWrap();
        w.topTen = BossTopTen();
        BossDamWrap mine;
        w.rank = _bossDamages.TryGetValue(p.Player.uid, out mine) ? mine.rank : 0;
        return w;
    }

    // Each second (GameServer.Tick) and on "clock": BossStart to the players logged in as the boss's time
    // begins; the first call only notes whether the boss is out.
    internal void BossTick()
    {
        bool open = BossOpen();
        if (open && _bossWasOut == false) foreach (Session s in _server.LoggedIn) s.Client.BossStart();
        _bossWasOut = open;
    }

    BossDamWrap[] BossTopTen()
    {
        var all = new List<BossDamWrap>(_bossDamages.Values);
        all.Sort((a, b) => b.damage.CompareTo(a.damage));
        for (int i = 0; i < all.Count; i++) all[i].rank = i + 1;
        return all.GetRange(0, Math.Min(10, all.Count)).ToArray();
    }

    public void BossInfo(Session s)
    {
        s.Client.BossUpdateInfo(BossStateOf(PlayerOf(s)));
    }

    public void BossBoost(Session s, bool useGold)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap pw = p.Player;
        BossWrap w = BossStateOf(p);
        if (!w.bossStarted) throw new InvalidOperationException("The boss is not out.");
        if (useGold)
        {
            int price = PurchaseConfig.dic.ContainsKey(w.goldBoostCount)
                ? PurchaseConfig.dic[w.goldBoostCount].bossBoost
                : PurchaseConfig.arr[PurchaseConfig.arr.Count - 1].bossBoost;
            Pay(s, pw, price);
            w.goldBoostCount++;
        }
        else
        {
            if (Now - w.lastBoostTime < BossConf.boostTime * 1000L) throw new InvalidOperationException("The coin boost is cooling down.");
            if (pw.coin < BossConf.boostCoinCost) throw new InvalidOperationException("Not enough coin.");
            pw.coin -= BossConf.boostCoinCost;
            s.Client.PlayerUpdateCoin(pw.coin);
            w.lastBoostTime = Now;
        }
        w.boostLv++;
        s.Client.BossBoost(w.boostLv, w.lastBoostTime, w.goldBoostCount);
    }

    public void BossRevive(Session s)
    {
        PlayerData p = PlayerOf(s);
        bool resting = Array.Exists(p.Full.heros, h => Now - h.lastBossTime < BossConf.reviveTime * 1000L);
        if (!resting) throw new InvalidOperationException("Every hero is ready.");
        Pay(s, p.Player, BossConf.reviveGoldCost);
        foreach (HeroWrap h in p.Full.heros) h.lastBossTime = 0;
        s.Client.BossRevive();
    }

    public void BossStartBattle(Session s, long[] heroUIDs)
    {
        PlayerData p = PlayerOf(s);
        BossWrap w = BossStateOf(p);
        if (BossHP <= 0) throw new InvalidOperationException("The boss has fallen.");
        if (!w.bossStarted) throw new InvalidOperationException("The boss is not out.");
        HeroWrap[] heroes = TeamHeroes(p, heroUIDs, false);
        foreach (HeroWrap h in heroes)
        {
            if (Now - h.lastBossTime < BossConf.reviveTime * 1000L) throw new InvalidOperationException("hero " + h.uid + " is resting");
        }

        var skills = new List<BattleReportSkill>();
        var effects = new List<BattleReportEffect>();
        double boost = 1 + w.boostLv * BossConf.boostPerLv;
        long bossUID = -BossConf.monsterID;
        double startHP = BossHP;
        double endHP = ReportBuilder.Boss(heroes, bossUID, startHP, BossConf.monsterID, boost, skills, effects);
        double damage = startHP - endHP;
        BossHP = endHP;

        BossDamWrap dam;
        if (!_bossDamages.TryGetValue(p.Player.uid, out dam))
        {
            dam = new BossDamWrap { playerUID = p.Player.uid };
            _bossDamages.Add(p.Player.uid, dam);
        }
        dam.playerLv = p.Player.level;
        dam.playerName = p.Player.name;
        dam.playerIcon = p.Player.icon;
        dam.figureID = heroes[0].hero_id;
        dam.damage += damage;
        BossTopTen();
        w.damage = dam.damage;
        w.rank = dam.rank;
        w.attackCount++;
        w.lastBattleTime = Now;

        // The team that fought rests from now on; the client plays the battle with team 10.
        foreach (HeroWrap h in heroes) h.lastBossTime = Now;
        TeamWrap team = SetTeam(p, BossTeam, heroUIDs);
        s.Client.TeamAddOrUpdate(new[] { team });
        LastBossReport = new BossBattleReport
        {
            playerInfo = dam,
            bossUID = bossUID,
            bossHP = startHP,
            isWin = endHP <= 0,
            reportSkills = skills.ToArray(),
            reportEffect = effects.ToArray(),
        };
        s.Client.BossPlayBattle(LastBossReport);
        foreach (Session other in _server.LoggedIn) other.Client.BossUpdateHp(BossHP, dam);
        if (endHP <= 0) BossFallen(dam);
    }

    // The killer is noted (the boss comes back a level higher the next day) and every player who hurt it
    // is paid.
    void BossFallen(BossDamWrap killer)
    {
        _bossKiller = killer;
        int lv = _bossLv;
        foreach (Session other in _server.LoggedIn)
        {
            if (other.Player == null) continue;
            BossDamWrap dam;
            if (!_bossDamages.TryGetValue(other.Player.Player.uid, out dam)) continue;
            BossBonusConfig conf = BossBonusConfig.arr.Find(c => c.rank >= dam.rank) ?? BossBonusConfig.arr.Find(c => c.rank == 0);
            AddAward(other, (int)PlayerProp.AwardType.GOLD, conf.minGold);
            AddAward(other, (int)PlayerProp.AwardType.COIN, conf.coin);
            other.Player.Player.runeFrag += conf.runeFrag;
            other.Client.UpdateRuneFragPower(other.Player.Player.runeFrag, other.Player.Player.runePower);
            other.Client.BossBonus(new BossBonusWrap
            {
                bossLv = lv,
                killerName = killer.playerName,
                aPlayerToBossHurt = dam.damage,
                aPlayerRank = dam.rank,
                bonusWrap = new BonusWrap
                {
                    bonusTypes = new[] { (int)PlayerProp.AwardType.GOLD, (int)PlayerProp.AwardType.COIN, 11 },
                    bonusCounts = new[] { conf.minGold, conf.coin, conf.runeFrag },
                    itemIDs = new int[0],
                    itemCounts = new int[0],
                    heroIDs = new int[0],
                },
            });
        }
    }
}
