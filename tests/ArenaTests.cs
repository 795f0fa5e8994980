using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The arena and the world boss: battles the server stand-in reports and the client plays back.
[Collection("engine")]
public class ArenaTests
{
    /// <summary>
    /// The server store's record of the account, looked up under the id AndroidSdk.UserId gives for
    /// it; changes to it reach the server's next answer without a new login.
    /// </summary>
    static PlayerData PlayerOf(string account)
    {
        return GameSession.Server.Store.Find(AndroidSdk.UserId(account), false);
    }

    static Handlers ServerHandlers
    {
        // Reads the server's private _handlers field by reflection; if that field is renamed,
        // GetField gives null and this throws at run time.
        get { return (Handlers)typeof(GameServer).GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameSession.Server); }
    }

    static BattleState Battle
    {
        get { return App.State.ActivedState as BattleState; }
    }

    static bool Shows(FrameID id)
    {
        // Only asks whether the frame is active, not whether it has loaded, unlike
        // BattleTests.Shows.
        return App.UI.GetActivedFrame(id) != null;
    }

    // Frames of game time until done() holds (at most `seconds` of real time).
    static bool Run(Func<bool> done, float seconds = 60f)
    {
        return GameSession.StepUntil(done, seconds);
    }

    // A new account with an arena team of its first hero, made as PlayerNameFrame makes it.
    static string NewArenaPlayer()
    {
        string account = GameSession.LoginNewAccount();
        // A team has five hero slots; 0 marks an empty one.
        App.RPC.Remote.pvpCreateTeam("Team " + account, new[] { App.Prop.Heros[0].UID, 0L, 0L, 0L, 0L });
        // ArenaUID turning positive is the only sign that the server made the team.
        Assert.True(Run(() => App.Prop.Player.ArenaUID > 0, 10f), "no arena team");
        return account;
    }

    // The arena with this player's rivals: the three ranks above (Change asks for them afresh, as the frame
    // keeps the list it had).
    static void OpenArena()
    {
        HallFrame.ActiveFrame(UIDataProducer.Create(UIDataProducer.ID.ArenaFrame), false);
        Assert.True(Run(() => Shows(FrameID.ARENA_FRAME) && GameSession.Shown("BtnChangeListener") != null, 20f), "no arena");
        // While a cool-down runs, this same button resets it instead (see the cool-down test), so
        // it is pressed only when none runs.
        if (App.Prop.Player.RemainPVPSec == 0) GameSession.Click("BtnChangeListener");
        // The third rival is the rank just above the player: rank 50 expects "49".
        string above = (App.Prop.Player.ArenaRank - 1).ToString();
        Assert.True(Run(() => GameSession.Label("Challenger3/RankLabel") == above, 20f), "no rivals shown");
    }

    // The team screen's first hero and Start, then the battle played to its end.
    static void PickFirstHeroAndFight()
    {
        Assert.True(Run(() => Shows(FrameID.TEAM_FRAME) && GameSession.Shown("HeroGridGrid/0000") != null, 20f), "no team screen");
        GameSession.Click("HeroGridGrid/0000");
        GameSession.Click("BtnStartListener");
        Assert.True(Run(() => Battle != null && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd, 30f), "the battle did not start");
    }

    // Each unit ends with the HP of the report's last effect on it (0: dead); untouched units are alive.
    static void AssertEndsAsReported(BattleReportEffect[] effects)
    {
        // Later effects on a uid overwrite earlier ones, so the report's order decides the HP
        // kept: effects 800, 350, 0 on one unit leave 0.
        var last = new Dictionary<long, double>();
        foreach (BattleReportEffect e in effects) last[e.uid] = e.curHP;
        foreach (BevUnit u in BattleApp.aBattle.aBevUnitList)
        {
            double hp;
            UnitProp prop = u.aUnitAttribute.aUnitProp;
            if (last.TryGetValue(prop.UID, out hp))
            {
                // Precision 0 rounds both sides to whole HP, so 349.6 and 350.4 both count as 350.
                Assert.Equal(hp, prop.CurHP, 0);
                Assert.Equal(hp <= 0, u.GetEdgeDeadOrDeadState());
            }
            else
            {
                Assert.False(u.GetEdgeDeadOrDeadState(), "unit " + prop.UID + " died untouched");
            }
        }
    }

    static void LeaveBattle()
    {
        if (App.State.ActivedState is BattleState) HallState.LeaveBattleToHall();
        // The wait's result is ignored; a caller that needs the hall checks for it itself.
        Run(() => App.State.ActivedState is HallState, 5f);
    }

    [Fact]
    public void ArenaChallengePlaysTheServersReportToItsWinnerAndHPs()
    {
        string account = NewArenaPlayer();
        OpenArena();
        // A second hero into the defence from Set: the arena shows the team that the team screen saved.
        GameSession.Click("BtnSetListener");
        Assert.True(Run(() => Shows(FrameID.TEAM_FRAME) && GameSession.Shown("HeroGridGrid/0001") != null, 20f), "no team screen");
        GameSession.Click("HeroGridGrid/0001");
        GameSession.Click("BtnStartListener");
        Assert.True(Run(() => !Shows(FrameID.TEAM_FRAME) && GameSession.Shown("DefObj/Def2/LvObj/Level") != null, 20f), "the saved defence is not shown");
        GameSession.Click("Challenger1/BtnChallengeListener");
        PickFirstHeroAndFight();
        // The server stores the report when the battle starts, before the client plays it, so it
        // can be read here. Single also proves there is only one report with that uid.
        BattleReport report = PlayerOf(account).ArenaReports.Single(r => r.info.uid == Battle.ReportInfo.uid);
        Assert.True(Run(() => Battle == null || Battle.Result != BattleState.BattleResult.InValid, 120f), "the battle did not end");
        // The player is always the left team, so isLeftWin decides Win or Lose.
        Assert.Equal(report.info.isLeftWin ? BattleState.BattleResult.Win : BattleState.BattleResult.Lose, Battle.Result);
        AssertEndsAsReported(report.reportEffect);
        Assert.Contains(App.Prop.PVPReports, r => r.uid == report.info.uid);
        // One challenge counts once; the replay below leaves this at 1.
        Assert.Equal(1, App.Prop.Player.PVPCount);
        Assert.Equal(PlayerOf(account).Player.pvpScore, App.Prop.Player.PVPScore);
        LeaveBattle();

        // The report's replay from the arena's reports plays to the same end.
        OpenArena();
        GameSession.Click("BtnBattleRecordListener");
        Assert.True(Run(() => Shows(FrameID.ARENA_REPORT_FRAME) && GameSession.Shown("BtnPlayListener") != null, 20f), "no reports");
        // With one report, row 0000 holds it and shows the rival's team name.
        Assert.Equal(report.info.rightTeam.name, GameSession.Label("ReportItemContainerGrid/0000/LabNameLabel"));
        GameSession.Click("BtnPlayListener");
        Assert.True(Run(() => Battle != null && Battle.BattleType == BattleType.PVP_REPLAY && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd, 30f), "no replay");
        Assert.True(Run(() => Battle.Result != BattleState.BattleResult.InValid, 120f), "the replay did not end");
        Assert.Equal(report.info.isLeftWin ? BattleState.BattleResult.Win : BattleState.BattleResult.Lose, Battle.Result);
        AssertEndsAsReported(report.reportEffect);
        Assert.Equal(1, App.Prop.Player.PVPCount);
        LeaveBattle();
    }

    [Fact]
    public void WinningAChallengeTakesTheRivalsRankAndShowsTheRise()
    {
        string account = NewArenaPlayer();
        // A veteran hero (level 30, skills at 30), so that the report goes the player's way.
        HeroWrap hero = PlayerOf(account).Full.heros[0];
        // Only the server's copy changes. The server computes the report from it, so the client
        // needs no new login.
        hero.hero_exp = HeroLevelConfig.dic[30].expRequire;
        for (int i = 0; i < hero.skillLvs.Length; i++) hero.skillLvs[i] = 30;
        int oldRank = App.Prop.Player.ArenaRank;
        long gold = App.Prop.Player.Gold;
        OpenArena();
        GameSession.Click("Challenger3/BtnChallengeListener");
        // Challenger3 is the rank just above (see OpenArena).
        int rivalRank = oldRank - 1;
        PickFirstHeroAndFight();
        BattleReport report = PlayerOf(account).ArenaReports.Single(r => r.info.uid == Battle.ReportInfo.uid);
        Assert.True(report.info.isLeftWin, "the veteran lost");
        Assert.Equal(rivalRank, report.info.rightTeam.rank);
        Assert.True(Run(() => Battle.Result != BattleState.BattleResult.InValid, 120f), "the battle did not end");
        Assert.Equal(BattleState.BattleResult.Win, Battle.Result);
        AssertEndsAsReported(report.reportEffect);
        Assert.True(Run(() => Shows(FrameID.ARENA_TOPUP), 20f), "no rank rise shown");
        Assert.Equal(rivalRank, App.Prop.Player.ArenaRank);
        Assert.Equal(oldRank.ToString(), GameSession.Label("RankOldLabel"));
        Assert.Equal(rivalRank.ToString(), GameSession.Label("RankNowLabel"));
        // The bonus is the ranks risen, paid in gold one for one: from 50 to 49 shows "1" and adds
        // 1 gold.
        Assert.Equal((oldRank - rivalRank).ToString(), GameSession.Label("BonusCountLabel"));
        Assert.Equal(gold + oldRank - rivalRank, App.Prop.Player.Gold);
        LeaveBattle();

        // The next player's rivals include this team, whose info counts the win.
        NewArenaPlayer();
        OpenArena();
        // Single fails if this team is missing from the three rivals or appears twice.
        string challenger = new[] { "Challenger1", "Challenger2", "Challenger3" }.Single(c => GameSession.Label(c + "/LabNameLabel") == "Team " + account);
        GameSession.Click(challenger + "/IconListener");
        Assert.True(Run(() => GameSession.Label("ArenaPlayerInfoFrame/Offset/WinCountLabel") == "1", 10f), "the win is not counted");
    }

    [Fact]
    public void KeptReportsReplayAfterARestartWithADataFolderAndNewOnesJoinThem()
    {
        // The test's server makes way for one that keeps its players in a folder (--data).
        Assert.True(BootTests.Boot());
        // The new server reuses the port so the client reconnects to the same address.
        int port = GameSession.Server.Port;
        string data = Path.Combine(Path.GetTempPath(), "arena-" + Guid.NewGuid().ToString("N"));
        // The old server is stopped, and the client has seen the drop, before the new server takes
        // the port.
        GameSession.Server.Stop();
        GameSession.StepUntil(() => !App.RPC.Connected, 5f);
        // This server keeps its players in `data`, so they survive a restart.
        var server = new GameServer(Configs.DefaultFolder, data);
        server.Start(port);
        try
        {
            string account = NewArenaPlayer();
            OpenArena();
            GameSession.Click("Challenger1/BtnChallengeListener");
            PickFirstHeroAndFight();
            // Kept before leaving, because Battle is null in the hall.
            long kept = Battle.ReportInfo.uid;
            LeaveBattle();

            // A restart on the same folder; the client reconnects.
            server.Stop();
            // The new server starts before Ok is pressed, so the reconnect that Ok starts finds
            // it.
            Assert.True(Run(() => GameSession.Shown("BtnOkListener") != null, 20f), "the drop was not noticed");
            server = new GameServer(Configs.DefaultFolder, data);
            server.Start(port);
            GameSession.Click("BtnOkListener");
            Assert.True(Run(() => App.RPC.Connected && App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) == null, 20f), "no reconnect");

            App.RPC.Remote.pvpReplay(kept);
            Assert.True(Run(() => Battle != null && Battle.BattleType == BattleType.PVP_REPLAY && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd, 30f), "no replay");
            LeaveBattle();
            // Zeroing lastPVPTime lets the second challenge through without waiting out the
            // cool-down the first one started.
            server.Store.Find(AndroidSdk.UserId(account), true).Player.lastPVPTime = 0;
            App.RPC.Remote.pvpBattleStart(new[] { App.Prop.Heros[0].UID, 0L, 0L, 0L, 0L }, App.Prop.Player.ArenaRank - 1);
            Assert.True(Run(() => Battle != null && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd, 30f), "the battle did not start");
            // Two reports: the one kept over the restart and the new one.
            Assert.Equal(2, App.Prop.PVPReports.Count);
            LeaveBattle();
        }
        finally
        {
            // The test's own server goes back on the same port for the tests that follow, and the
            // folder is deleted even when an assert failed.
            server.Stop();
            GameSession.StepUntil(() => !App.RPC.Connected, 5f);
            GameSession.Server.Start(port);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void AChallengeStartsTheCoolDownWhichGoldResetsAndUsedUpChallengesAreBought()
    {
        string account = NewArenaPlayer();
        // The server's live object: setting gold or pvpCount on it takes effect at the next
        // request.
        PlayerWrap w = PlayerOf(account).Player;
        OpenArena();
        GameSession.Click("Challenger1/BtnChallengeListener");
        PickFirstHeroAndFight();
        LeaveBattle();
        Assert.True(App.Prop.Player.RemainPVPSec > 0);

        // Cooling down: the arena refuses a challenge before the team screen (its button resets the cool-down
        // from a VIP level on, and changes the rivals before).
        OpenArena();
        Assert.Equal("Change", GameSession.Label("BtnChangeListener/Label"));
        GameSession.Click("Challenger1/BtnChallengeListener");
        // Half a second with no team screen shows that the refusal comes before any screen opens.
        GameSession.Step(0.5f);
        Assert.False(Shows(FrameID.TEAM_FRAME));

        // Gold clears the cool-down (PurchaseConfig.resetPvpCd of the first reset).
        w.gold = 1000;
        // With a cool-down running, buyPVP buys the reset. Below, with challenges used up, the
        // same call buys challenges instead.
        App.RPC.Remote.buyPVP();
        Assert.True(Run(() => App.Prop.Player.RemainPVPSec == 0, 10f), "the cool-down stayed");
        Assert.Equal(1000 - PurchaseConfig.dic[0].resetPvpCd, App.Prop.Player.Gold);
        // DailyArenaCD counts the resets bought today. The challenge count is left alone.
        Assert.Equal(1, App.Prop.Player.DailyArenaCD);
        Assert.Equal(1, App.Prop.Player.PVPCount);

        // Today's challenges used up: gold buys them back (PurchaseConfig.pvpCountPrice).
        w.pvpCount = PlayerInitConfig.arr[0].pvpLimit;
        long before = w.gold;
        App.RPC.Remote.buyPVP();
        Assert.True(Run(() => App.Prop.Player.DailyArena == 1, 10f), "no challenges bought");
        Assert.Equal(0, App.Prop.Player.PVPCount);
        Assert.Equal(before - PurchaseConfig.dic[0].pvpCountPrice, App.Prop.Player.Gold);

        // Nothing to buy: the server refuses and takes no gold.
        before = w.gold;
        App.RPC.Remote.buyPVP();
        GameSession.Step(0.5f);
        Assert.Equal(before, w.gold);
    }

    [Fact]
    public void BossBoostsAndRevivesAtTheirPricesAndItsBattlePlaysBackToTheReportedHP()
    {
        // The server's clock (its console's "clock") half an hour before the boss's start today: the boss
        // screen counts down to it.
        Func<long> realNow = GameSession.Server.Now;
        BossDataConfig boss = BossDataConfig.dic[0];
        // A start hour of 20 sends "clock 19:30".
        GameSession.Server.Command("clock " + (boss.startTime[0] - 1) + ":30");
        try
        {
            string account = NewArenaPlayer();
            PlayerWrap w = PlayerOf(account).Player;
            w.gold = 1000;
            w.coin = 100000;
            App.RPC.Remote.BossInfo();
            Assert.True(Run(() => Shows(FrameID.BOSS_FRAME) && GameSession.Label("remainOpenTimeLabel") != null, 20f), "no count-down");
            // Half past the start: the server's BossStart has the open screen offer the fight.
            GameSession.Server.Command("clock " + boss.startTime[0] + ":30");
            Assert.True(Run(() => GameSession.Shown("BtnStartBattleListener") != null, 20f), "the boss is not out");
            // Its rules and damage ranking, from the boss screen's own buttons.
            GameSession.Click("BossFrame/BtnManualListener");
            // The config text holds literal "\n" pairs, which the label shows as line breaks.
            Assert.True(Run(() => GameSession.Label("BossExplainFrame/Offset/ContentLabel") == TextConfig.dic[7001].value.Replace("\\n", "\n"), 5f), "no rules");
            GameSession.Click("BossExplainFrame/Offset/BtnBackListener");
            GameSession.Click("BossFrame/BtnRankingListener");
            Assert.True(Run(() => GameSession.Shown("BossHurtRankFrame/Offset/BtnBackListener") != null, 5f), "no ranking");
            GameSession.Click("BossHurtRankFrame/Offset/BtnBackListener");

            // The stone boost costs the first PurchaseConfig.bossBoost gold, the gold boost boostCoinCost coin.
            GameSession.Click("BtnStoneSupportListener");
            Assert.True(Run(() => GameSession.Shown("BtnYesListener") != null, 5f));
            GameSession.Click("BtnYesListener");
            Assert.True(Run(() => App.Prop.Player.Gold == 1000 - PurchaseConfig.dic[0].bossBoost, 10f), "no stone boost");
            GameSession.Click("BtnGoldSupportListener");
            Assert.True(Run(() => GameSession.Shown("BtnYesListener") != null, 5f));
            GameSession.Click("BtnYesListener");
            Assert.True(Run(() => App.Prop.Player.Coin == 100000 - boss.boostCoinCost, 10f), "no coin boost");
            // Both boosts together read 20%.
            Assert.True(Run(() => GameSession.Label("hurtAddLabel").Contains("20%"), 10f), "the boosts are not shown");
            // The coin boost cools down: a second one at once is refused.
            App.RPC.Remote.BossBoost(false);
            GameSession.Step(0.5f);
            Assert.Equal(100000 - boss.boostCoinCost, w.coin);

            GameSession.Click("BtnStartBattleListener");
            PickFirstHeroAndFight();
            // The server makes the boss report when the battle starts, so it is there before
            // playback ends.
            BossBattleReport report = ServerHandlers.LastBossReport;
            Assert.True(Run(() => Battle.Result != BattleState.BattleResult.InValid, 120f), "the boss battle did not end");
            AssertEndsAsReported(report.reportEffect);
            BevUnit bossUnit = BattleApp.aBattle.aBevUnitList.Find(u => u.aUnitAttribute.aUnitProp.UID == report.bossUID);
            // The boss ends at its HP less the player's damage: 5000 and 1200 leave 3800.
            Assert.Equal(report.bossHP - report.playerInfo.damage, bossUnit.aUnitAttribute.aUnitProp.CurHP, 0);
            Assert.True(report.playerInfo.damage > 0);
            LeaveBattle();

            // The heroes who fought rest; a revive for reviveGoldCost gold brings them back, once.
            HeroProp hero = App.Prop.Heros[0];
            // A LastBossTime above zero marks a hero resting after the boss fight.
            Assert.True(hero.LastBossTime > 0);
            long gold = w.gold;
            App.RPC.Remote.BossRevive();
            Assert.True(Run(() => hero.LastBossTime == 0, 10f), "no revive");
            Assert.Equal(gold - boss.reviveGoldCost, App.Prop.Player.Gold);
            // A second revive is refused, and the gold stays as it was after the first.
            App.RPC.Remote.BossRevive();
            GameSession.Step(0.5f);
            Assert.Equal(gold - boss.reviveGoldCost, w.gold);

            // A battle that fells the boss (left with 1 HP): it is paid by BossBonusConfig's row of rank 1.
            ServerHandlers.BossHP = 1;
            // With no gold before, the gold after is the bonus alone.
            w.gold = 0;
            App.RPC.Remote.BossStartBattle(new[] { hero.UID, 0L, 0L, 0L, 0L });
            Assert.True(Run(() => Battle != null && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd, 30f), "the second battle did not start");
            Assert.True(ServerHandlers.LastBossReport.isWin);
            Assert.True(Run(() => Battle.Result != BattleState.BattleResult.InValid, 120f), "the second battle did not end");
            Assert.Equal(BattleState.BattleResult.Win, Battle.Result);
            AssertEndsAsReported(ServerHandlers.LastBossReport.reportEffect);
            LeaveBattle();
            App.RPC.Remote.BossInfo();   // the boss screen shows the bonus that came during the battle
            Assert.True(Run(() => GameSession.Label("killerLabLabel") != null, 20f), "no boss bonus");
            // The label text carries NGUI's colour tag ahead of the value.
            Assert.Equal("[19f5ff]1", GameSession.Label("playerRrankLabel"));
            Assert.Equal("[19f5ff]" + BossBonusConfig.dic[1].coin, GameSession.Label("getcoinLabel"));
            Assert.Equal(BossBonusConfig.dic[1].minGold, App.Prop.Player.Gold);
            Assert.Equal(1, App.Prop.Player.KillBossRank);
            // The fallen boss is not offered again: the screen counts down to the next day's.
            Assert.True(Run(() => GameSession.Label("remainOpenTimeLabel") != null, 20f), "the fallen boss is still out");
            Assert.Null(GameSession.Shown("BtnStartBattleListener"));
        }
        finally
        {
            GameSession.Server.Now = realNow;
        }
    }
}
