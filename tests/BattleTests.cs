/*
 * Plays stages and battles through GameSession the way a player would, then checks the client's
 * frames and state against the server's stored PlayerData. Account logs in a fresh account and can
 * edit its server copy (often with Pass) before logging in again. OpenStageMap, StartStage and
 * PickTeamAndStart walk the screens to a running battle, and Fight steps frames while answering
 * tutorial prompts. The rule tests use Units, Freeze and LeaveBattle to work on a live battle's
 * units. Shared static switches (DebugBattle, ExceptionUI.forbidMonsterCastSkill, SysConf's map, a
 * trajectory's offset) are set back in finally blocks, and the xUnit collection keeps these tests
 * from running in parallel with others in "engine".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Stages and battles played as a player plays them (GameSession: login through the login screen, the
// in-process server stand-in): the adventure map, the team, the battle with its units, skills, waves and
// timer, the result frames and the server's records; mop-up, the camp expedition and the first battle of
// a new account. Then the rules the battles rest on, checked on the units of a live battle.
[Collection("engine")]
public class BattleTests
{
    /// <summary>
    /// The stage a new account's StageIcon opens; the first test asserts its title to prove it.
    /// </summary>
    const int FirstStage = 10101;
    /// <summary>
    /// A stage the three-hero starting team is expected to lose; the loss test first passes every
    /// id from FirstStage up to, but not including, this one.
    /// </summary>
    const int LostStage = 10106;

    /// <summary>
    /// The server's own stored record for the account, found through AndroidSdk.UserId(account).
    /// Tests read and edit this returned object directly, and Account relies on those edits being
    /// what the next login receives.
    /// </summary>
    static PlayerData ServerPlayer(string account)
    {
        return GameSession.Server.Store.Find(AndroidSdk.UserId(account), false);
    }

    // A new account logged in through the login screen; `prepare` changes its server copy, which the
    // account then logs in again to get.
    static string Account(Action<PlayerData> prepare)
    {
        string account = GameSession.LoginNewAccount();
        // With no prepare step the first login is enough. Otherwise the second login is needed so
        // the client picks up the edited server copy.
        if (prepare != null)
        {
            prepare(ServerPlayer(account));
            GameSession.Login(account);
        }
        return account;
    }

    /// <summary>
    /// Marks pveID as passed with the given stars in a server record. It finds the stage's group by
    /// the config's pveGroupID, creating an empty group for the player's uid if there is none, and
    /// appends by building new arrays. Passing 10101 to 10105 in a loop creates each group once and
    /// adds one entry per call.
    /// </summary>
    static void Pass(PlayerData p, int pveID, int stars)
    {
        PVEConfig conf = PVEConfig.dic[pveID];
        PVEGroupWrap group = Array.Find(p.Full.pveGroups, g => g.groupID == conf.pveGroupID);
        // A new account may have no group yet for this stage, so the group is created before the
        // entry is added.
        if (group == null)
        {
            group = new PVEGroupWrap { uid = p.Player.uid, groupID = conf.pveGroupID, pves = new PVEWrap[0] };
            p.Full.pveGroups = p.Full.pveGroups.Concat(new[] { group }).ToArray();
        }
        group.pves = group.pves.Concat(new[] { new PVEWrap { pveID = pveID, passed = true, appraisal = stars } }).ToArray();
    }

    /// <summary>
    /// Returns null when there is no group or no entry for the stage. Tests use that null to mean
    /// the server recorded nothing.
    /// </summary>
    static PVEWrap Stage(string account, int pveID)
    {
        PVEGroupWrap group = Array.Find(ServerPlayer(account).Full.pveGroups, g => g.groupID == PVEConfig.dic[pveID].pveGroupID);
        return group == null ? null : Array.Find(group.pves, x => x.pveID == pveID);
    }

    /// <summary>
    /// Null whenever the active state is not a battle, because of the as-cast.
    /// </summary>
    static BattleState Battle { get { return App.State.ActivedState as BattleState; } }

    /// <summary>
    /// Requires both an active frame and its Loaded flag, so a frame that is active but not yet
    /// loaded counts as not shown.
    /// </summary>
    static bool Shows(FrameID id)
    {
        var frame = App.UI.GetActivedFrame(id) as BaseFrame;
        return frame != null && frame.Loaded;
    }

    // Frames until done, going on as a player does: the tutorial's lines clicked through, the heroes' heads
    // tapped when the tutorial asks for a skill, the next wave marched to.
    static bool Fight(Func<bool> done, float seconds = 120f)
    {
        // Counts frames so the prompt clicks run only every tenth frame, while done is checked on
        // every frame.
        int frame = 0;
        return GameSession.StepUntil(() =>
        {
            if (++frame % 10 == 0)
            {
                if (GameSession.Shown("storyBGListener") != null) GameSession.Click("storyBGListener");
                if (GameSession.Shown("BtnNextListener") != null) GameSession.Click("BtnNextListener");
                // Hero1 to Hero5 icons are tapped only while the hint label is up, so outside
                // tutorial hints no skill is triggered by these clicks.
                if (GameSession.Label("hintInfoLabel") != null)
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        if (GameSession.Shown("Hero" + i + "/IconScript") != null) GameSession.Click("Hero" + i + "/IconScript");
                    }
                }
            }
            // Fight's result is StepUntil's, so callers wrap it in Assert.True to fail on a
            // timeout (120 s unless given).
            return done();
        }, seconds);
    }

    // The hall's Adventure, the stage's page (as the win frame's Again shows it), Start, the first
    // `heroes` heroes of the team screen and Start; returns once the battle's units are on the field.
    static void StartStage(int pveID, int heroes)
    {
        OpenStageMap();
        ((StageInfoFrame)App.UI.GetFrame(FrameID.STAGE_INFO_FRAME)).DisplayStageByStageId(pveID);
        GameSession.Click("BtnPlayListener");
        PickTeamAndStart(heroes);
    }

    static void OpenStageMap()
    {
        GameSession.Click("BtnStageListener");
        // Waits for both the frame and its StageIcon, so callers can click at once.
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.STAGE_INFO_FRAME) && GameSession.Shown("StageIcon") != null));
    }

    static void PickTeamAndStart(int heroes)
    {
        // Grid cells are named by four-digit index, so heroes = 3 clicks HeroGridGrid/0000, 0001
        // and 0002.
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.TEAM_FRAME) && GameSession.Shown("HeroGridGrid/0000") != null), "no team screen: " + Where());
        for (int i = 0; i < heroes; i++) GameSession.Click("HeroGridGrid/" + i.ToString("D4"));
        GameSession.Click("BtnStartListener");
        // aInitWaveEnd marks that the first wave's units are placed; only after it do Units and
        // the rule tests find a full field.
        Assert.True(Fight(() => Battle != null && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd), "the battle did not start: " + Where());
        // Past the stage's opening tutorial, which holds the battle while its lines show.
        Assert.True(Fight(() => Battle.ElapseTime > 3000 && !Battle.PauseTime && GameSession.Shown("storyBGListener") == null), "the battle did not go on: " + Where());
    }

    // Where the game is, for a failure's message.
    static string Where()
    {
        // Lists every FrameID with an active frame, and adds the battle's wave, pause, elapsed
        // time and result when a battle is running.
        var frames = new List<string>();
        foreach (FrameID id in Enum.GetValues(typeof(FrameID)))
        {
            if (App.UI.GetActivedFrame(id) != null) frames.Add(id.ToString());
        }
        BattleState b = Battle;
        return App.State.ActivedState.GetType().Name + " [" + string.Join(", ", frames) + "]"
            + (b != null ? " wave " + b.CurWave + " paused " + b.PauseTime + " elapsed " + b.ElapseTime + " result " + b.Result : "");
    }

    static List<BevUnit> Units(UnitLeftOrRight side)
    {
        // Living units of one side only: those in the dead state or on its edge are left out.
        // FindAll returns a new list, so later deaths do not change a list already taken.
        return BattleApp.aBattle.aBevUnitList.FindAll(u => u.aUnitAttribute.aUnitLOR == side && !u.GetEdgeDeadOrDeadState());
    }

    // Every unit stands still: no skill is cast on its own (the game's debug switches).
    static void Freeze(Action test)
    {
        DebugBattle.AutoCastSkill = false;
        DebugBattle.EnemyCanCastSkill = false;
        try
        {
            test();
        }
        finally
        {
            // The switches are set back to true in finally, not to whatever they were before, so a
            // failing test still leaves skills casting for the next one.
            DebugBattle.AutoCastSkill = true;
            DebugBattle.EnemyCanCastSkill = true;
        }
    }

    static void LeaveBattle()
    {
        // Leaves only from a battle. The StepUntil result is not asserted, so a slow return to the
        // hall does not fail the test.
        if (App.State.ActivedState is BattleState) HallState.LeaveBattleToHall();
        GameSession.StepUntil(() => App.State.ActivedState is HallState, 5f);
    }

    // ---- the jobs ----

    [Fact]
    public void FirstStageIsWonFromTheTeamScreenAndRecordedWithItsStars()
    {
        string account = Account(null);
        PlayerWrap before = ServerPlayer(account).Player;
        // Vigor is taken before the fight so the stage's vigorCost can be checked as the exact
        // difference.
        int vigor = before.vigor;
        OpenStageMap();
        GameSession.Click("StageIcon");   // the current stage of a new account: the first
        // EndsWith because the title label carries more text before the stage's configured name.
        Assert.EndsWith(PVEConfig.dic[FirstStage].name, GameSession.Label("StageMainObj/TitleLabel"));
        GameSession.Click("BtnPlayListener");
        PickTeamAndStart(3);
        Assert.Equal(BattleType.PVE, Battle.BattleType);
        Assert.Equal(FirstStage, Battle.PveID);

        Assert.True(Fight(() => Shows(FrameID.BATTLE_WIN_FRAME)), "the stage was not won");
        PVEConfig conf = PVEConfig.dic[FirstStage];
        PVEWrap record = Stage(account, FirstStage);
        Assert.True(record.passed);
        // The stars the server stores must equal the stars the battle itself computed.
        Assert.Equal(Battle.WinStar, record.appraisal);
        Assert.Equal(vigor - conf.vigorCost, ServerPlayer(account).Player.vigor);
        Assert.Equal(1, record.dailyCount);
        // The coin label is a formatted "+" amount equal to what the battle counted as gained.
        Assert.Equal("[19f5ff]+" + Battle.CoinGotten, GameSession.Label("BattleWinFrame/Team/CoinLabel"));
        // bonusIDs and bonusCounts are parallel arrays: the EXP award's index in bonusIDs picks
        // its amount in bonusCounts.
        Assert.Equal("[19f5ff]+" + conf.bonusCounts[Array.IndexOf(conf.bonusIDs, (int)PlayerProp.AwardType.EXP)], GameSession.Label("BattleWinFrame/Team/ExpLabel"));
        // Each item the stage config hints at must now be held exactly once.
        foreach (int item in conf.hintItemIDs) Assert.Equal(1, App.Prop.GetItemByID(item).Count);
        // The tasks it counts for: clear this stage, win stage battles.
        TaskWrap[] tasks = ServerPlayer(account).Full.tasks;
        // One task must be tied to this stage through conditionParam2, and another counts any
        // stage win; each must have progress 1 after this single win.
        Assert.Contains(tasks, t => TaskConfig.dic[t.taskID].condition == 1 && TaskConfig.dic[t.taskID].conditionParam2 == FirstStage && t.progress == 1);
        Assert.Contains(tasks, t => TaskConfig.dic[t.taskID].condition == 2 && t.progress == 1);

        // The local record: the battle created, then the next wave marched to twice, in time order.
        PlayBackEntityBase[] record2 = App.Playback.GetLastReplayData().ToArray();
        // The replay's first entry must be the battle's creation, carrying the stage id.
        Assert.Equal(FirstStage, Assert.IsType<PlayBackCreateBattle>(record2[0]).PVEID);
        PlayBackNextWave[] waves = record2.OfType<PlayBackNextWave>().ToArray();
        // Three waves mean two advances, so exactly two next-wave entries, the first with the
        // earlier tick.
        Assert.Equal(2, waves.Length);
        Assert.True(waves[0].Tick < waves[1].Tick);

        GameSession.Click("BattleWinFrame/BtnExitListener");
        // Exit goes back to the hall with the stage map still open.
        Assert.True(GameSession.StepUntil(() => App.State.ActivedState is HallState && Shows(FrameID.STAGE_INFO_FRAME)));
        // The client's own copy must agree with the server that the stage is passed.
        Assert.True(App.Prop.GetPVEByID(FirstStage).Passed);
    }

    [Fact]
    public void StageLostShowsTheLossFrameWithTheDamageDealtAndRecordsNothing()
    {
        // Passes 10101 through 10105 with three stars each so LostStage is open to play.
        string account = Account(p => { for (int id = FirstStage; id < LostStage; id++) Pass(p, id, 3); });
        int vigor = ServerPlayer(account).Player.vigor;
        StartStage(LostStage, 3);

        Assert.True(Fight(() => Shows(FrameID.BATTLE_LOSS_FRAME)), "the stage was not lost");
        Assert.Equal(BattleState.BattleResult.Lose, Battle.Result);
        // Either there is no record at all or it is not marked passed.
        Assert.False(Stage(account, LostStage) != null && Stage(account, LostStage).passed);
        // A lost stage costs no vigor.
        Assert.Equal(vigor, ServerPlayer(account).Player.vigor);

        GameSession.Click("BattleLossFrame/BtnDataListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.BATTLE_DATA_FRAME) && GameSession.Shown("leftGridGrid/0000/dataLab") != null));
        GameSession.Step(2f);   // the numbers count up
        // The highest damage any hero of the player's side dealt, as the battle's output tallies
        // it; one of the first three rows must show that number.
        int dealt = BattleApp.aOutput.GetMySide().Values.Max();
        Assert.Contains(dealt.ToString(), Enumerable.Range(0, 3).Select(i => GameSession.Label("leftGridGrid/" + i.ToString("D4") + "/dataLab")));
        GameSession.Click("BattleDataFrame/offsetObj/BtnCloseListener");
        GameSession.Click("BattleLossFrame/BtnExitListener");
        Assert.True(GameSession.StepUntil(() => App.State.ActivedState is HallState && Shows(FrameID.STAGE_INFO_FRAME)));
    }

    [Fact]
    public void MopUpBuysItsTicketThenShowsTheRunsAwards()
    {
        // The item the mop-up consumes, as the count checks below show.
        const int ticket = 6301;
        string account = Account(p =>
        {
            Pass(p, FirstStage, 3);
            p.Player.vip = 1;       // shows mop-up without a ticket
            // Enough gold to buy one ticket at the configured price.
            p.Player.gold = 100;
        });
        OpenStageMap();
        ((StageInfoFrame)App.UI.GetFrame(FrameID.STAGE_INFO_FRAME)).DisplayStageByStageId(FirstStage);
        // The free-run counter starts at "0", so the first tap must offer a purchase.
        Assert.Equal("0", GameSession.Label("MopUp/FreeCountLabel"));

        GameSession.Click("BtnMopUpListener");           // no ticket: buy one?
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnYesListener") != null));
        GameSession.Click("BtnYesListener");
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnConfirmListener") != null));
        GameSession.Click("BtnConfirmListener");
        Assert.True(GameSession.StepUntil(() => App.Prop.GetItemByID(ticket).Count == 1));
        // The first purchase costs PurchaseConfig.dic[0].raidCountPrice, taken from the 100 gold
        // set above.
        Assert.Equal(100 - PurchaseConfig.dic[0].raidCountPrice, ServerPlayer(account).Player.gold);

        int vigor = ServerPlayer(account).Player.vigor;
        GameSession.Click("BtnMopUpListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.MOPUP_HINT_FRAME) && GameSession.Shown("0z/MultiCoinLabel") != null));
        PVEConfig conf = PVEConfig.dic[FirstStage];
        // The run's coin is the stage's COIN bonus plus coinOnDead of every monster in all three
        // waves. For example, a bonus of 50 and nine monsters worth 10 each gives 140.
        int coin = conf.bonusCounts[Array.IndexOf(conf.bonusIDs, (int)PlayerProp.AwardType.COIN)]
            + conf.wave1.Concat(conf.wave2).Concat(conf.wave3).Sum(id => MonsterConfig.dic[id].coinOnDead);
        Assert.Equal(coin.ToString(), GameSession.Label("0z/MultiCoinLabel"));
        // The bought ticket is spent, vigor is charged as for a played stage, and the daily mop-up
        // count becomes 1.
        Assert.Equal(0, App.Prop.GetItemByID(ticket).Count);
        Assert.Equal(vigor - conf.vigorCost, ServerPlayer(account).Player.vigor);
        Assert.Equal(1, App.Prop.Player.DailyRaid);
    }

    [Fact]
    public void CampBattleReportsBothSidesRatesAndItsFallenHeroesCannotGoAgain()
    {
        // Level 10 with exp at that level's requirement, so the expedition button is available to
        // this account.
        string account = Account(p => { p.Player.level = 10; p.Player.exp = LevelConfig.dic[10].expRequire; });
        GameSession.Click("BtnExpeditionListener");
        // Restarting the expedition and confirming resets the camps; the wait ends when the client
        // holds one camp team per CampConfig entry.
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnRestartListener") != null));
        GameSession.Click("BtnRestartListener");
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnYesListener") != null));
        GameSession.Click("BtnYesListener");
        Assert.True(GameSession.StepUntil(() => App.Prop.CampTeams.Count == CampConfig.arr.Count && GameSession.Shown("campStageIcon") != null));
        GameSession.Click("campStageIcon");                // the first camp
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.CAMP_HINT_FRAME) && GameSession.Shown("OpenObj/BtnPlayListener") != null));
        GameSession.Click("OpenObj/BtnPlayListener");
        PickTeamAndStart(3);
        Assert.Equal(BattleType.CAMP, Battle.BattleType);
        // The battle loads the scene configured for camp 1.
        Assert.Equal(CampConfig.dic[1].scene, BattleApp.aScene.aSceneConf.id);

        // Read before the fight; the checks after the battle read this same object's fields.
        CampTeamWrap camp = ServerPlayer(account).Full.campTeams[0];
        Assert.True(Fight(() => Battle.Result != BattleState.BattleResult.InValid), "the camp battle did not end");
        // What the client measured at the end, as it reports it.
        var rates = new Dictionary<long, double>();
        // Records CurHP / aMaxHp for every unit, dead ones included, keyed by UID. A unit at 300
        // of 1200 HP reports 0.25, and a fallen one reports 0.
        foreach (BevUnit u in BattleApp.aBattle.aBevUnitList)
            rates[u.aUnitAttribute.aUnitProp.UID] = u.aUnitAttribute.aUnitProp.CurHP / u.aUnitAttribute.aMaxHp;
        // Waits for the result frame before checking the server.
        Assert.True(GameSession.StepUntil(() => Shows(Battle.Result == BattleState.BattleResult.Win ? FrameID.BATTLE_WIN_FRAME : FrameID.BATTLE_LOSS_FRAME)));
        // Each enemy's stored rate must match the client's to six decimal places.
        foreach (HeroWrap enemy in camp.heros) Assert.Equal(rates[enemy.uid], enemy.campHP, 6);
        foreach (HeroWrap hero in ServerPlayer(account).Full.heros.Where(h => rates.ContainsKey(h.uid)))
        {
            Assert.Equal(rates[hero.uid], hero.campHP, 6);
            // The client's hero copy must carry the same rate as the server's.
            Assert.Equal(hero.campHP, App.Prop.GetHeroByUID(hero.uid).CampHPRate, 6);
        }
        // The camp counts as cleared exactly when the battle was won.
        Assert.Equal(Battle.Result == BattleState.BattleResult.Win, camp.cleared);

        // Heroes that fell stay out: a team of them only is refused before any request.
        bool allFell = ServerPlayer(account).Full.heros.Where(h => rates.ContainsKey(h.uid)).All(h => h.campHP <= 0);
        LeaveBattle();
        if (allFell)
        {
            TeamFrame.ActiveFrameByCamp(camp.campID);
            Assert.True(GameSession.StepUntil(() => Shows(FrameID.TEAM_FRAME) && GameSession.Shown("HeroGridGrid/0000") != null));
            // Clicks every hero cell until none is left, so the team is made only of fallen
            // heroes.
            for (int i = 0; GameSession.Shown("HeroGridGrid/" + i.ToString("D4")) != null; i++) GameSession.Click("HeroGridGrid/" + i.ToString("D4"));
            GameSession.Click("BtnStartListener");
            // The configured refusal message must show, and the game must stay in the hall with no
            // battle started.
            Assert.Equal(TextConfig.dic[2516].value, GameSession.Label("NGUIRoot/ErrorMsg/Label"));
            GameSession.Step(0.5f);
            Assert.IsType<HallState>(App.State.ActivedState);
        }
    }

    [Fact]
    public void FirstBattleOfANewAccountWithForceTutorialEndsInTheHallWithItsHero()
    {
        // Reads SysConf's private static confMap by reflection so the tutorial setting can be
        // forced for this test alone.
        var conf = (Dictionary<string, string>)typeof(SysConf).GetField("confMap",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        string old;
        // old stays null when the key was absent; the finally block then removes the key instead
        // of writing null.
        conf.TryGetValue("FORCE_TUTORIAL", out old);
        conf["FORCE_TUTORIAL"] = "True";   // as config.txt sets it
        try
        {
            // A random six-character suffix gives each run a brand-new account name.
            GameSession.EnterAccount("first_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // The first login goes straight to a battle, through the preload state or directly.
            Assert.True(GameSession.StepUntil(() => App.State.ActivedState is BattlePreLoadState || App.State.ActivedState is BattleState));
            Assert.True(Fight(() => Battle != null && Battle.BattleType == BattleType.DemoBattle && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd));
            DemoBattleConfig demo = DemoBattleConfig.dic[1];
            // The left side's hero IDs, sorted, must match the heroIDs of the robots in the demo's
            // left team.
            Assert.Equal(ArenaRobotConfig.dic[demo.leftRobotTeam].robots.Select(id => RobotConfig.dic[id].heroID).OrderBy(i => i),
                Units(UnitLeftOrRight.Left).Select(u => u.aUnitAttribute.aUnitProp.ID).OrderBy(i => i));
            Assert.Equal(ArenaRobotConfig.dic[demo.RightRobotTeam].robots.Length, Units(UnitLeftOrRight.Right).Count);

            // The scripted energy: the hero of epAddHeroIDs is full at its tick.
            BevUnit helped = BattleApp.aBattle.GetBevUnitByHeroID(demo.epAddHeroIDs[0]);
            // Waits until the scripted tick has passed (seconds × 1000 ms plus a 100 ms margin) or
            // the hero's energy is full, whichever comes first.
            Assert.True(Fight(() => Battle.ElapseTime > demo.epAddTicks[0] * 1000 + 100 || helped.aUnitAttribute.aUnitProp.CurEP >= UnitProp.MAX_EP));
            Assert.True(Fight(() => App.State.ActivedState is HallState, 180f), "the first battle did not end in the hall");
            // After the demo the account holds exactly the initial heroes, and exactly one of them
            // is marked new.
            Assert.Equal(PlayerInitConfig.dic[0].heroIDs.Length, App.Prop.Heros.Count);
            Assert.Contains(Assert.Single(App.Prop.GetNewHeroList()), App.Prop.Heros);
        }
        finally
        {
            if (old == null) conf.Remove("FORCE_TUTORIAL");
            else conf["FORCE_TUTORIAL"] = old;
        }
    }

    // ---- the rules ----

    [Fact]
    public void NormalAttackDamageFollowsSkillFormulaWithItsCritAndDodgeOdds()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            bool dodgeChecked = false;
            foreach (BevUnit attacker in new[] { Units(UnitLeftOrRight.Left)[0], Units(UnitLeftOrRight.Right)[0] })
            {
                BevUnit target = Units(attacker.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left ? UnitLeftOrRight.Right : UnitLeftOrRight.Left)[0];
                ImpUnitSkill hit = attacker.aSkills.First(s => s.aSkillConf.skillType == (int)SkillType.NormalAttack).aImpSkills[0];
                UnitProp a = attacker.aUnitAttribute.aUnitProp, t = target.aUnitAttribute.aUnitProp;
                double atk = a.GetProp(UnitProp.PropDef.ATK_PHY);
                // Expected plain hit: atk² / max(0.5·atk, atk + (def − neg)·k) + CUR_ATK_NOR. With
                // atk 100, def 40, neg 0 and k 0.5, that is 10000 / 120 ≈ 83.3. The 0.5·atk floor
                // caps a hit at 2·atk before the flat bonus.
                double plain = atk * atk / Math.Max(0.5 * atk, atk + (t.GetProp(UnitProp.PropDef.DEF_PHY) - a.GetProp(UnitProp.PropDef.NEG_PHY)) * FightConstParam.dic[1].constparameter)
                    + a.GetProp(UnitProp.PropDef.CUR_ATK_NOR);
                // Dodge and crit odds both take the form stat / (stat + constant); for example DOG
                // 50 against a constant of 450 gives 0.1.
                double dodgeOdds = t.GetProp(UnitProp.PropDef.DOG) / (t.GetProp(UnitProp.PropDef.DOG) + FightConstParam.dic[8].constparameter);
                double critOdds = a.GetProp(UnitProp.PropDef.CRT_PHY) / (a.GetProp(UnitProp.PropDef.CRT_PHY) + FightConstParam.dic[3].constparameter);

                // A fixed seed makes the 4000 draws repeat from run to run.
                UnityEngine.Random.seed = 7;
                const int n = 4000;
                int dodged = 0, crits = 0;
                for (int i = 0; i < n; i++)
                {
                    bool crit;
                    double d = SkillFormula.GetDamage(hit, attacker, target, out crit);
                    // A dodge returns exactly 0; every other hit must be minus the plain amount,
                    // scaled by the crit multiplier when crit is set.
                    if (d == 0) dodged++;
                    else if (crit)
                    {
                        crits++;
                        Assert.Equal(-plain * FightConstParam.dic[2].constparameter, d, 6);
                    }
                    else Assert.Equal(-plain, d, 6);
                }
                // Observed rates must lie within ±0.03 of the odds; the crit rate is measured only
                // over hits that were not dodged.
                Assert.InRange(dodged / (double)n, dodgeOdds - 0.03, dodgeOdds + 0.03);
                Assert.InRange(crits / (double)(n - dodged), critOdds - 0.03, critOdds + 0.03);

                // A hit that shows the dodge takes no HP (the side whose target can dodge).
                if (dodgeOdds == 0) continue;
                dodgeChecked = true;
                // Finds a seed from 0 to 999 under which IsDodge is true, then reseeds with it so
                // OnHurt starts from the same random state.
                int seed = Enumerable.Range(0, 1000).First(s => { UnityEngine.Random.seed = s; return SkillFormula.IsDodge(hit, attacker, target); });
                double hp = t.CurHP;
                UnityEngine.Random.seed = seed;
                hit.OnHurt(target);
                Assert.Equal(hp, t.CurHP);
            }
            // At least one of the two directions must have a target able to dodge, or the OnHurt
            // check never ran.
            Assert.True(dodgeChecked);
        });
        LeaveBattle();
    }

    [Fact]
    public void HealAndSkillDamageFollowSkillFormula()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            bool healSeen = false, skillSeen = false;
            BevUnit enemy = Units(UnitLeftOrRight.Right)[0];
            foreach (BevUnit unit in Units(UnitLeftOrRight.Left))
            {
                UnitProp a = unit.aUnitAttribute.aUnitProp;
                foreach (UnitSkill skill in unit.aSkills.Where(s => s.aSkillConf.skillType != (int)SkillType.NormalAttack))
                {
                    foreach (ImpUnitSkill imp in skill.aImpSkills)
                    {
                        ImpSkillConfig c = imp.aImpSkillCnf;
                        int lv = a.GetSkillLv(skill.aSkillConf.id);
                        bool crit;
                        // Heals are aimed at the caster itself, damage at the first enemy.
                        double d = SkillFormula.GetDamage(imp, unit, c.skillAddHp ? unit : enemy, out crit);
                        if (c.skillAddHp)
                        {
                            healSeen = true;
                            // Heal is (const·ATK_MAG + base + (lv − 1)·per + CUR_ATK_HEAL) × (1 +
                            // HP_HEAL), floored at 0. With 1.2·100 + 50 + 2·10 + 0, times 1.1,
                            // that is 209.
                            double heal = Math.Max(0, (c.skillConst * a.GetProp(UnitProp.PropDef.ATK_MAG) + c.skillBaseHurt + (lv - 1) * c.skillPerValue
                                + a.GetProp(UnitProp.PropDef.CUR_ATK_HEAL)) * (1 + a.GetProp(UnitProp.PropDef.HP_HEAL)));
                            Assert.Equal(heal, d, 6);
                        }
                        else if (c.skillConst > 0 || c.skillBaseHurt > 0)
                        {
                            skillSeen = true;
                            bool mag = skill.aSkillConf.skillPropType == (int)SkillPropType.Magic;
                            double atk = a.GetProp(mag ? UnitProp.PropDef.ATK_MAG : UnitProp.PropDef.ATK_PHY);
                            double def = enemy.aUnitAttribute.aUnitProp.GetProp(mag ? UnitProp.PropDef.DEF_MAG : UnitProp.PropDef.DEF_PHY);
                            double neg = a.GetProp(mag ? UnitProp.PropDef.NEG_MAG : UnitProp.PropDef.NEG_PHY);
                            // Damage is const·atk minus (def − neg·k, floored at 0), plus base and
                            // per-level growth, floored at 0. The crit multiplier applies next,
                            // and the flat skill bonus is added only to a positive result.
                            double hurt = Math.Max(0, c.skillConst * atk - Math.Max(0, def - neg * FightConstParam.dic[6].constparameter) + c.skillBaseHurt + (lv - 1) * c.skillPerValue);
                            if (crit) hurt *= FightConstParam.dic[4].constparameter;
                            if (hurt > 0) hurt += a.GetProp(UnitProp.PropDef.CUR_ATK_SKILL);
                            Assert.Equal(-hurt, d, 6);
                        }
                    }
                }
            }
            Assert.True(healSeen && skillSeen, "the starting team has a heal and a damaging skill");
        });
        LeaveBattle();
    }

    [Fact]
    public void PoisonTicksEverySecondForItsTimeAndEnds()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            BuffConfig poison = BuffConfig.dic[2];
            // On the sturdiest hero (none casts anything to heal it), from a skill a hero has.
            BevUnit hero = Units(UnitLeftOrRight.Left)[0];
            // The target is the left unit with the most HP, which may be the hero itself.
            BevUnit target = Units(UnitLeftOrRight.Left).OrderByDescending(u => u.aUnitAttribute.aUnitProp.CurHP).First();
            UnitSkill skill = hero.aSkills.First(k => hero.aUnitAttribute.aUnitProp.GetSkillLv(k.aSkillConf.id) > 0);
            // One tick's HP change is the base value plus (lv − 1)·growth; it is added to HP, so a
            // damaging tick is negative. With base −20, growth −5 and lv 3, that is −30.
            double tick = BuffAttriFuncConfig.dic[poison.buffAttriFuncId].propBaseValue
                + (hero.aUnitAttribute.aUnitProp.GetSkillLv(skill.aSkillConf.id) - 1) * BuffAttriFuncConfig.dic[poison.buffAttriFuncId].propGrownValue;
            double hp = target.aUnitAttribute.aUnitProp.CurHP;

            Buff buff = Factory.CreateBuff(target, skill.aImpSkills[0], poison, target.aPostion);
            Assert.Contains(buff, target.aBuffList);
            // Just past one triggerSpace, exactly one tick must have landed.
            GameSession.Step((float)poison.triggerSpace + 0.1f);
            Assert.Equal(hp + tick, target.aUnitAttribute.aUnitProp.CurHP, 3);
            GameSession.Step((float)poison.timeLength);
            Assert.DoesNotContain(buff, target.aBuffList);
            double after = target.aUnitAttribute.aUnitProp.CurHP;
            int ticks = (int)Math.Round((after - hp) / tick);
            // Over timeLength the count may fall one short of timeLength / triggerSpace: a 5 s
            // poison ticking every 1 s gives 4 or 5.
            Assert.InRange(ticks, (int)(poison.timeLength / poison.triggerSpace) - 1, (int)(poison.timeLength / poison.triggerSpace));
            GameSession.Step(2f);
            // Once removed, the buff changes HP no more.
            Assert.Equal(after, target.aUnitAttribute.aUnitProp.CurHP);

            // One poison more than overLayCount: the first one stops, the others tick.
            for (int i = 0; i <= poison.overLayCount; i++)
            {
                Factory.CreateBuff(target, skill.aImpSkills[0], poison, target.aPostion);
                GameSession.Step(0.1f);
            }
            Assert.Equal(poison.overLayCount, target.aBuffList.Count(b => b.aBuffConf.id == poison.id));
            GameSession.Step((float)poison.triggerSpace);
            Assert.Equal(after + poison.overLayCount * tick, target.aUnitAttribute.aUnitProp.CurHP, 3);
        });
        LeaveBattle();
    }

    [Fact]
    public void TargetsAreChosenByTheirTargetSelectorConfig()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            List<BevUnit> heroes = Units(UnitLeftOrRight.Left), enemies = Units(UnitLeftOrRight.Right);
            BevUnit owner = heroes[0];
            Vector3 at = owner.aPostion;

            // Own side, the lowest HP rate (a healer's choice).
            TargetSelectorConfig lowest = TargetSelectorConfig.dic[7];
            BevUnit hurt = heroes[heroes.Count - 1];
            // Dropping the last hero to 20% HP makes it the lowest rate on the side, and it must
            // be the one target.
            hurt.aUnitAttribute.aUnitProp.CurHP = hurt.aUnitAttribute.aMaxHp * 0.2;
            Assert.Same(hurt, Assert.Single(UnitBrainAssist.GetAttackTargets(lowest, owner, at)));

            // The other side within reach on x, the farthest of them.
            TargetSelectorConfig farthest = TargetSelectorConfig.dic[3];
            // Reach is measured on x alone, but the farthest is picked by 2D distance from the
            // owner.
            List<BevUnit> inReach = enemies.FindAll(e => Math.Abs(e.aPostion.x - at.x) <= farthest.attackDis);
            List<BevUnit> got = UnitBrainAssist.GetAttackTargets(farthest, owner, at);
            // With nothing in reach the result may hold null entries, so only non-null units are
            // checked for emptiness.
            if (inReach.Count == 0) Assert.Empty(got.Where(u => u != null));
            else Assert.Same(inReach.OrderBy(e => Vector2.Distance(e.aPostion, at)).Last(), Assert.Single(got));

            // A circle round the nearest of the own side, up to its count.
            TargetSelectorConfig circle = TargetSelectorConfig.dic[8];
            // Both lists are ordered by hash code only to compare them as sets; the whole team
            // must be returned.
            Assert.Equal(heroes.OrderBy(h => h.GetHashCode()), UnitBrainAssist.GetAttackTargets(circle, owner, at).OrderBy(h => h.GetHashCode()));
        });
        LeaveBattle();
    }

    [Fact]
    public void AThrownBoulderKeepsAimingAtItsTargetPlusItsTrajectorysOffset()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            BulletConfig boulder = BulletConfig.dic[6];
            TrajectoryConfig parabola = TrajectoryConfig.dic[boulder.trajectoryIds[0]];
            float[] offset = parabola.targetPosOffset;
            // A known offset replaces the config's; the finally block puts the original back,
            // since the config table is shared with later tests.
            parabola.targetPosOffset = new float[] { 0, 50 };
            try
            {
                BevUnit hero = Units(UnitLeftOrRight.Left)[0], enemy = Units(UnitLeftOrRight.Right)[0];
                ImpUnitSkill hit = hero.aSkills.First(s => s.aSkillConf.skillType == (int)SkillType.NormalAttack).aImpSkills[0];
                PathBullet bullet = (PathBullet)Factory.CreateBullet(enemy, enemy.aPostion, hero.aPostion, boulder, hit);
                // One frame at 30 fps lets the bullet set its trajectory's target.
                GameSession.Step(1f / 30f);
                Vector2 anchor = MathUtil.LocalToWorld(enemy.aTrans, OtherUtil.GetUnitAnchorOffset(enemy, boulder.anchorType));
                // The aim must be the first unit's anchor point, turned into world space through
                // its transform, plus the offset (0, 50).
                Assert.Equal(anchor + new Vector2(0, 50), bullet.aCurTra.aTargetPos);
            }
            finally
            {
                parabola.targetPosOffset = offset;
            }
        });
        LeaveBattle();
    }

    [Fact]
    public void WaveAdvancesWhenAllItsEnemiesDieAndTheTimerStartsAgain()
    {
        Account(null);
        StartStage(FirstStage, 3);
        // Waits for wave 1 of 3 with the battle running before clearing it.
        Assert.True(Fight(() => GameSession.Label("BattleFrame/RoundLabel") == "1/3" && !Battle.PauseTime));
        Battle.KillAllEnemies();
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnNextListener") != null));
        Assert.True(Battle.WaveCleared);
        // Clearing a wave does not advance it; CurWave stays 1 until the next button is pressed.
        Assert.Equal(1, Battle.CurWave);
        GameSession.Click("BtnNextListener");
        Assert.True(Fight(() => GameSession.Label("BattleFrame/RoundLabel") == "2/3" && BattleApp.aBattle.aInitWaveEnd));
        Assert.Equal(2, Battle.CurWave);
        Assert.False(Battle.WaveCleared);
        // The timer must have restarted: a value from 85000 to 90000 means it is near its start
        // again, not continuing the first wave's count.
        Assert.InRange(Battle.RemainTime, 85000, 90000);
        // Every monster of wave 2 must be on the field.
        Assert.Equal(PVEConfig.dic[FirstStage].wave2.Length, Units(UnitLeftOrRight.Right).Count);
        LeaveBattle();
    }

    [Fact]
    public void ATapOnAHeroWithFullEnergyCastsItsActiveSkill()
    {
        Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            BattleFrameNGUI view = ((BaseFrame)App.UI.GetActivedFrame(FrameID.BATTLE_FRAME)).FrameObj.GetComponent<BattleFrameNGUI>();
            UnitProp hero = Battle.GetPlayerHero()[0];
            BevUnit unit = BattleApp.aBattle.GetBevUnitByUID(hero.UID);
            UnitSkill active = unit.aSkills.First(k => k.aSkillConf.skillType == (int)SkillType.ActiveSkill);
            GameSession.Click("Hero1/IconScript");          // not full: nothing
            Assert.False(view.BattleHeroScript[0].SkillCastObj.activeSelf);

            // Filling the energy directly stands in for the fight earning it.
            hero.CurEP = UnitProp.MAX_EP;
            // The ready mark shows; a tap while its opening animation plays is ignored.
            Assert.True(GameSession.StepUntil(() => view.BattleHeroScript[0].SkillReadyObj.activeSelf && !view.BattleHeroScript[0].SkillWillObj.activeSelf), "no skill-ready mark");
            // HP before the tap, so any enemy losing HP shows the skill's damage.
            var enemies = Units(UnitLeftOrRight.Right).ToDictionary(u => u, u => u.aUnitAttribute.aUnitProp.CurHP);
            GameSession.Click("Hero1/IconScript");
            // The tap spends all the energy at once and shows the cast mark.
            Assert.Equal(0, hero.CurEP);
            Assert.True(view.BattleHeroScript[0].SkillCastObj.activeSelf);
            // The skill plays (its key frame deals the damage) though every other skill is held.
            Assert.True(GameSession.StepUntil(() => enemies.Any(e => e.Key.aUnitAttribute.aUnitProp.CurHP < e.Value), 5f),
                "the active skill " + active.aSkillConf.id + " hurt no one");
        });
        LeaveBattle();
    }

    [Fact]
    public void RunningOutOfTimeLosesTheStage()
    {
        string account = Account(null);
        StartStage(FirstStage, 3);
        Freeze(() =>
        {
            Assert.True(Fight(() => !Battle.PauseTime));
            // Half a second left, with every skill held, so time runs out before the enemies can
            // be killed.
            Battle.RemainTime = 500;
            Assert.True(Fight(() => Shows(FrameID.BATTLE_LOSS_FRAME), 20f));
            Assert.Equal(BattleState.BattleResult.Lose, Battle.Result);
            // Enemies still alive show that the loss came from the timer; the new account's stage
            // has no record at all.
            Assert.True(Units(UnitLeftOrRight.Right).Count > 0);
            Assert.Null(Stage(account, FirstStage));
        });
        LeaveBattle();
    }

    [Fact]
    public void AWinLosesAStarForEachFallenHero()
    {
        string account = Account(null);
        StartStage(FirstStage, 3);
        Assert.True(Fight(() => !Battle.PauseTime));
        BevUnit fallen = Units(UnitLeftOrRight.Left)[0];
        // One hero dies before any wave is cleared.
        fallen.aUnitBrain.KillSelf();
        Assert.True(Fight(() => fallen.aUnitAttribute.aUnitProp.Dead));
        while (!Shows(FrameID.BATTLE_WIN_FRAME))
        {
            int wave = Battle.CurWave;
            Battle.KillAllEnemies();
            // Each pass kills a wave's enemies; Fight's own clicks on the next-wave button move
            // the battle on until the win frame shows.
            Assert.True(Fight(() => Shows(FrameID.BATTLE_WIN_FRAME) || (Battle.CurWave > wave && BattleApp.aBattle.aInitWaveEnd && !Battle.PauseTime)));
        }
        // Three heroes with one fallen gives two stars, both in the battle and on the server.
        Assert.Equal(2, Battle.WinStar);
        Assert.Equal(2, Stage(account, FirstStage).appraisal);
        LeaveBattle();
    }

    [Fact]
    public void MonstersCastNothingWhileTheirSwitchIsOff()
    {
        Account(null);
        StartStage(FirstStage, 3);
        // Monsters may still fight with plain attacks, so the HP check below allows for that; the
        // flag is cleared in finally for later tests.
        ExceptionUI.forbidMonsterCastSkill = true;
        try
        {
            Assert.True(Fight(() => !Battle.PauseTime));
            var full = Units(UnitLeftOrRight.Left).ToDictionary(u => u, u => u.aUnitAttribute.aUnitProp.CurHP);
            // Watches until wave 2 or 15 s of battle time, whichever comes first.
            Assert.True(Fight(() => Battle.CurWave == 2 || Battle.ElapseTime > 15000));
            foreach (var hero in full) Assert.True(hero.Key.aUnitAttribute.aUnitProp.CurHP >= hero.Value, "a monster hurt " + hero.Key.aUnitAttribute.aUnitProp.ID);
        }
        finally
        {
            ExceptionUI.forbidMonsterCastSkill = false;
        }
        LeaveBattle();
    }

    [Fact]
    public void PurchasesPastTheVipLimitAreRefused()
    {
        const int elite = 11101;
        string account = Account(p => { p.Player.gold = 1000; });
        VIPConfig vip = VIPConfig.dic[0];

        // Calls the server directly, past the screens, up to the VIP limit of resets for the elite
        // stage.
        for (int i = 0; i < vip.pveReset1Count; i++) App.RPC.Remote.buyPVECount(elite);
        // Each purchase i costs PurchaseConfig.dic[i]'s price: with prices 20 and 40 and a limit
        // of 2, the account keeps 940 gold.
        long gold = 1000 - Enumerable.Range(0, vip.pveReset1Count).Sum(i => PurchaseConfig.dic[i].resetAdvancedPve);
        Assert.True(GameSession.StepUntil(() => App.Prop.GetPVEByID(elite).ResetCount == vip.pveReset1Count && App.Prop.Player.Gold == gold));
        // One purchase past the limit: after a second, neither the reset count nor the gold may
        // have changed.
        App.RPC.Remote.buyPVECount(elite);
        GameSession.Step(1f);
        Assert.Equal(vip.pveReset1Count, Stage(account, elite).resetCount);
        Assert.Equal(gold, ServerPlayer(account).Player.gold);

        // Calls campReset one time more than the limit; both the client's and the server's daily
        // counts must stop at the limit.
        for (int i = 0; i <= vip.pveReset2Count; i++) App.RPC.Remote.campReset();
        GameSession.Step(1f);
        Assert.Equal(vip.pveReset2Count, App.Prop.Player.DailyPVE2);
        Assert.Equal(vip.pveReset2Count, ServerPlayer(account).Player.pveReset2Daily);
    }
}
