// Stands in for the game's server: the arena (pvpChallengeTeams, pvpBattleStart, pvpReplay, pvpGetTops, buyPVP).
// A rank is held by a player's arena team (pvpCreateTeam, HeroHandlers.cs) or else by the robots that
// ArenaRobotConfig lists for it. A challenge is fought by the stand-in as the plainest report it can make
// (ReportBuilder): each unit casts its skills in turn with damage from SkillConfig/ImpSkillConfig, so that the
// client's playback runs to the winner and the HPs the report states. Both sides keep the report with their
// player (PlayerData.ArenaReports, for pvpReplay, across restarts with a data folder), and a player's team
// counts the battles it won (ArenaWrap.win).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int ArenaChallengers = 3;
    const int ArenaReportsKept = 10;

    public void pvpChallengeTeams(Session s)
    {
        PlayerData p = PlayerOf(s);
        if (p.Player.arenaUID <= 0) throw new InvalidOperationException("Create your arena team first.");
        var wraps = new List<ArenaWrap>();
        foreach (int rank in ChallengeRanks(p.Player.arenaRank)) wraps.Add(ArenaTeamOfRank(rank));
        s.Client.ArenaChallengeTeams(wraps.ToArray());
    }

    public void pvpGetTops(Session s)
    {
        var wraps = new List<ArenaWrap>();
        for (int rank = 1; rank <= 10; rank++) wraps.Add(ArenaTeamOfRank(rank));
        s.Client.ArenaTops(wraps.ToArray());
    }

    public void pvpBattleStart(Session s, long[] heroUIDs, int challengeRank)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        if (w.arenaUID <= 0) throw new InvalidOperationException("Create your arena team first.");
        if (challengeRank <= 0 || challengeRank == w.arenaRank) throw new InvalidOperationException("no rival at rank " + challengeRank);
        int used = Today(w.pvpCount, w.lastPVPTime);
        if (used >= PlayerInitConfig.arr[0].pvpLimit) throw new InvalidOperationException("No challenges left today.");
        if (PvpCoolDownLeft(w) > 0) throw new InvalidOperationException("The arena is cooling down.");
        // The attack team (8) is saved by the client's own heroTeams just before.
        HeroWrap[] heroes = TeamHeroes(p, heroUIDs, false);

        ArenaWrap left = ArenaTeamOf(p);
        left.heros = heroes;
        ArenaWrap right = ArenaTeamOfRank(challengeRank);
        PlayerData rival = ArenaHolder(challengeRank);
        BattleReport report = ReportBuilder.Arena(left, right);
        report.info.uid = Store.NewReportUid();
        report.info.sysTime = Now;
        bool win = report.info.isLeftWin;
        if (win) p.ArenaWins++;
        else if (rival != null) rival.ArenaWins++;

        w.pvpCount = used + 1;
        w.lastPVPTime = Now;
        s.Client.PlayerUpdatePVPCount(w.pvpCount, w.lastPVPTime);
        w.pvpScore += win ? 2 : 1;
        s.Client.PlayerUpdatePvpScore(w.pvpScore);
        if (win && challengeRank < w.arenaRank)
        {
            int oldRank = w.arenaRank;
            if (rival != null) rival.Player.arenaRank = oldRank;
            w.arenaRank = challengeRank;
            s.Client.ArenaRankUpdate(w.arenaRank);
            if (w.arenaRank < w.arenaRankTop)
            {
                // A new best rank pays one gold for each rank climbed above the old best.
                int bonus = w.arenaRankTop - w.arenaRank;
                int oldTop = w.arenaRankTop;
                w.arenaRankTop = w.arenaRank;
                w.gold += bonus;
                s.Client.PlayerUpdateGold(w.gold);
                s.Client.ArenaRankTopup(oldTop, w.arenaRank, bonus);
            }
        }
        long removed = KeepReport(p, report);
        if (rival != null)
        {
            long rivalRemoved = KeepReport(rival, report);
            foreach (Session other in _server.LoggedIn)
            {
                if (other.Player == rival) other.Client.ArenaAddReport(report.info, rivalRemoved);
            }
        }
        s.Client.ArenaPlayBattle(report, removed, false);
    }

    public void pvpReplay(Session s, long reportUID)
    {
        PlayerData p = PlayerOf(s);
        BattleReport report = p.ArenaReports.Find(r => r.info.uid == reportUID);
        if (report == null) throw new InvalidOperationException("The report is gone.");
        s.Client.ArenaPlayBattle(report, 0, true);
    }

    // Buys the next challenges when today's are used up (PurchaseConfig.pvpCountPrice by VIP's arenaCount),
    // else clears the cool-down (PurchaseConfig.resetPvpCd), as ArenaFrame's reset button says.
    public void buyPVP(Session s)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        int used = Today(w.pvpCount, w.lastPVPTime);
        if (used >= PlayerInitConfig.arr[0].pvpLimit)
        {
            int bought = Today(w.arenaDaily, w.arenaDailyTime);
            if (bought >= VipOf(w).arenaCount) throw new InvalidOperationException("No more buys today.");
            int cost = PurchaseConfig.dic[Math.Min(bought, PurchaseConfig.arr.Count - 1)].pvpCountPrice;
            Pay(s, w, cost);
            w.arenaDaily = bought + 1;
            w.arenaDailyTime = Now;
            w.pvpCount = 0;
            w.lastPVPTime = 0;
            s.Client.PlayerDailyArena(w.arenaDaily, w.arenaDailyTime);
        }
        else
        {
            if (PvpCoolDownLeft(w) <= 0) throw new InvalidOperationException("Nothing to reset.");
            int resets = Today(w.arenaCdDaily, w.arenaCdDailyTime);
            int cost = PurchaseConfig.dic[Math.Min(resets, PurchaseConfig.arr.Count - 1)].resetPvpCd;
            Pay(s, w, cost);
            w.arenaCdDaily = resets + 1;
            w.arenaCdDailyTime = Now;
            s.Client.PlayerDailyArenaCD(w.arenaCdDaily, w.arenaCdDailyTime);
            // The cool-down runs from the last challenge: it is over once that lies a cool-down back.
            w.lastPVPTime = Now - SysTimeConfig.arr[0].arenaTime * 1000L;
        }
        s.Client.PlayerUpdatePVPCount(w.pvpCount, w.lastPVPTime);
    }

    static VIPConfig VipOf(PlayerWrap w)
    {
        return VIPConfig.dic.ContainsKey(w.vip) ? VIPConfig.dic[w.vip] : VIPConfig.arr[0];
    }

    static void Pay(Session s, PlayerWrap w, int gold)
    {
        if (w.gold < gold) throw new InvalidOperationException("Not enough gold.");
        w.gold -= gold;
        s.Client.PlayerUpdateGold(w.gold);
    }

    long PvpCoolDownLeft(PlayerWrap w)
    {
        if (w.lastPVPTime <= 0) return 0;
        return Math.Max(0, w.lastPVPTime + SysTimeConfig.arr[0].arenaTime * 1000L - Now);
    }

    // The ranks ArenaRobotConfig holds robots for: 1, 2, ... (its other rows are teams of other battles).
    static int ArenaRobotRanks()
    {
        int n = 0;
        while (ArenaRobotConfig.dic.ContainsKey(n + 1)) n++;
        return n;
    }

    // The ranks offered to a team of this rank: the three above it, or those below it at the top.
    static List<int> ChallengeRanks(int rank)
    {
        var ranks = new List<int>();
        for (int r = rank - ArenaChallengers; r < rank; r++) if (r >= 1) ranks.Add(r);
        for (int r = rank + 1; ranks.Count < ArenaChallengers && r <= ArenaRobotRanks(); r++) ranks.Add(r);
        return ranks;
    }

    PlayerData ArenaHolder(int rank)
    {
        foreach (PlayerData other in Store.All)
        {
            if (other.Player.arenaUID > 0 && other.Player.arenaRank == rank) return other;
        }
        return null;
    }

    ArenaWrap ArenaTeamOf(PlayerData p)
    {
        long[] uids = TeamOf(p, ArenaDefenceTeam);
        var heroes = new List<HeroWrap>();
        foreach (long uid in uids)
        {
            HeroWrap h = Array.Find(p.Full.heros, x => x.uid == uid);
            if (h != null) heroes.Add(h);
        }
        return new ArenaWrap
        {
            uid = p.Player.arenaUID,
            name = p.ArenaName ?? p.Player.name,
            icon = p.Player.icon,
            level = p.Player.level,
            rank = p.Player.arenaRank,
            maxRank = p.Player.arenaRankTop,
            win = p.ArenaWins,
            heros = heroes.ToArray(),
        };
    }

    // The team holding a rank: a player's, or the rank's robots (those of the last rank below the table's
    // ranks, where the robots a player passed go); robot hero uids are -rank*10-i.
    ArenaWrap ArenaTeamOfRank(int rank)
    {
        PlayerData holder = ArenaHolder(rank);
        if (holder != null) return ArenaTeamOf(holder);
        ArenaRobotConfig conf = ArenaRobotConfig.dic[rank <= ArenaRobotRanks() ? rank : ArenaRobotRanks()];
        var heroes = new List<HeroWrap>();
        for (int i = 0; i < conf.robots.Length; i++)
        {
            if (RobotConfig.dic.ContainsKey(conf.robots[i])) heroes.Add(RobotHero(RobotConfig.dic[conf.robots[i]], -(rank * 10L + i)));
        }
        int level = heroes.Count > 0 ? RobotConfig.dic[conf.robots[0]].level : 1;
        return new ArenaWrap { uid = -rank, name = conf.name, icon = string.Empty, level = level, rank = rank, maxRank = rank, heros = heroes.ToArray() };
    }

    // Adds the report to the player's list; returns the uid of the oldest one it pushed out (0 if none).
    static long KeepReport(PlayerData p, BattleReport report)
    {
        List<BattleReport> reports = p.ArenaReports;
        reports.Add(report);
        long removed = 0;
        if (reports.Count > ArenaReportsKept)
        {
            removed = reports[0].info.uid;
            reports.RemoveAt(0);
        }
        p.Full.pvpReports = reports.ConvertAll(r => r.info).ToArray();
        return removed;
    }
}
