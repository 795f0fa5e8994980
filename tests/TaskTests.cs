/*
 * Plays the daily sign, daily tasks, achievements, meal tasks, vitality stars and events against
 * the in-process game server. Each test seeds a fresh account through ShopTests.LoginWith's
 * player-data mutator, opens a frame by its hall button, clicks UI paths through GameSession and
 * waits on the client's App.Prop state. Many tests then read the server's stored record through
 * ShopTests.Player(account) to confirm what the client shows. The meal test swaps the server clock
 * and restores it in a finally block, logging in again both times.
 */
using System;
using System.Linq;
using Xunit;

// The daily sign, tasks, vitality and events, played through their frames against the game
// server stand-in in-process (GameSession; ShopTests' helpers).
[Collection("engine")]
public class TaskTests
{
    // The path of the shown task row whose title is `title` (TaskFrame names a row '0' or '1' and its index).
    static string TaskRow(string title)
    {
        // Tries indices 0 to 19, each with the prefixes "0" and "1" (index 3 gives "03", then
        // "13"), and returns the first path whose title label matches.
        for (int i = 0; i < 20; i++)
        {
            foreach (string name in new[] { "0" + i, "1" + i })
            {
                if (GameSession.Label("GridGrid/" + name + "/Title/TitleContentLabel") == title) return "GridGrid/" + name;
            }
        }
        // Null when none of the 40 candidate paths shows the title, so callers can wait for a row
        // to appear or to disappear.
        return null;
    }

    [Fact]
    public void SigningGivesTheDaysAwardOnceADay()
    {
        // The empty mutator keeps the seeded account; the returned name is used later to read its
        // record on the server.
        string account = ShopTests.LoginWith(p => { });
        ShopTests.Open<SignFrame>("BtnSignListener", FrameID.SIGN_FRAME);
        ShopTests.Wait(() => GameSession.Shown("SignGridGrid/01") != null);
        // SignedList index 0 is day 1 and grid row "01"; day 5 is index 4 and row "05".
        SignedWrap day1 = App.Prop.SignedList[0];
        Assert.Equal("x" + day1.bonusCounts[0], GameSession.Label("SignGridGrid/01/LabCount"));
        Assert.Equal("1", GameSession.Label("SignGridGrid/05/DoubleObj/LabVIP"));

        GameSession.Click("SignGridGrid/01");
        ShopTests.Wait(() => App.Prop.Player.SignedDays == 1);
        // Equality with the bare award presumes the new account holds no coin before signing.
        Assert.Equal(day1.bonusCounts[0], App.Prop.Player.Coin);
        Assert.Equal(1, App.Prop.Player.Signed);
        // Text 401 is formatted with the number of days signed, here 1.
        Assert.Equal(string.Format(TextConfig.dic[401].value, 1), GameSession.Label("TitleDailyLabel"));
        Assert.NotNull(GameSession.Shown("SignGridGrid/01/SignMask"));

        // Once a day.
        GameSession.Click("SignGridGrid/01");
        // The refused second click changes nothing to wait for, so a fixed half second passes
        // before the server record is checked for unchanged coin and signedTimes.
        GameSession.Step(0.5f);
        Assert.Equal(day1.bonusCounts[0], ShopTests.Player(account).Player.coin);
        Assert.Equal(1, ShopTests.Player(account).Player.signedTimes);
    }

    [Fact]
    public void VipDoubleDayGivesTheAwardTwiceToItsVipLevel()
    {
        // Four days signed this month: today is day 5, doubled from VIP 1.
        Action<PlayerData> fourDays = p =>
        {
            // Signed counts today's claims: 1 after a plain claim and 2 after a doubled one, as
            // the waits below expect.
            p.Player.signedTimes = 4;
            p.Player.signed = 0;
            p.LastSignTime = GameSession.Server.Now();
        };
        // VIP 1 meets day5.vipLvDouble of 1, so the day's award is paid twice.
        string vip = ShopTests.LoginWith(p => { fourDays(p); p.Player.vip = 1; });
        ShopTests.Open<SignFrame>("BtnSignListener", FrameID.SIGN_FRAME);
        ShopTests.Wait(() => GameSession.Shown("SignGridGrid/05") != null);
        SignedWrap day5 = App.Prop.SignedList[4];
        Assert.Equal(1, day5.vipLvDouble);
        GameSession.Click("SignGridGrid/05");
        ShopTests.Wait(() => App.Prop.Player.Signed == 2);
        // Twice itemCounts[0] presumes the item is not held before the claim.
        Assert.Equal(2 * day5.itemCounts[0], App.Prop.GetItemByID(day5.itemIDs[0]).Count);
        Assert.Equal(ItemConfig.dic[day5.itemIDs[0]].name + " x" + day5.itemCounts[0] + "(VIP)", GameSession.Label("BonusCountVipLabel"));
        GameSession.Click("BtnBonusOKListener");

        // Below the day's VIP level: the award once, and the VIP question for the second.
        string plain = ShopTests.LoginWith(fourDays);
        ShopTests.Open<SignFrame>("BtnSignListener", FrameID.SIGN_FRAME);
        ShopTests.Wait(() => GameSession.Shown("SignGridGrid/05") != null);
        GameSession.Click("SignGridGrid/05");
        ShopTests.Wait(() => App.Prop.Player.Signed == 1);
        Assert.Equal(day5.itemCounts[0], App.Prop.GetItemByID(day5.itemIDs[0]).Count);
        GameSession.Click("BtnBonusOKListener");
        GameSession.Click("SignGridGrid/05");
        ShopTests.Wait(() => ShopTests.Message == string.Format(TextConfig.dic[403].value, 1));
        GameSession.Click("BtnNoListener");
        Assert.Equal(1, ShopTests.Player(plain).Player.signed);
    }

    [Fact]
    public void DailyTaskIsDoneThroughItsGoButtonAndPaysItsAward()
    {
        string account = ShopTests.LoginWith(p => p.Player.gold = 100);
        TaskConfig coinMaker = TaskConfig.dic[203];
        ShopTests.Open<TaskFrame>("BtnDailyTaskListener", FrameID.TASK_FRAME);
        string row = TaskRow(coinMaker.name);
        // Task 203 needs one coin making, so its counter starts at "0/1".
        Assert.Equal("0/1", GameSession.Label(row + "/UnCompletObj/CompletCountLabel"));

        // Go: the coin making screen; make coins once.
        GameSession.Click(row + "/BtnGoListener");
        ShopTests.Wait(() => App.UI.GetActivedFrame(FrameID.MAKE_COIN_FRAME) != null && GameSession.Shown("BtnUseListener") != null);
        GameSession.Click("BtnUseListener");
        ShopTests.Wait(() => App.Prop.GetTaskByID(203).Progress == 1);
        // Captured only after the coin making, so the later comparisons measure the award alone.
        long coin = App.Prop.Player.Coin;
        int exp = App.Prop.Player.ExpTotal;
        GameSession.Click("TopObj/BtnBackListener");
        // The row is looked up again instead of reused, because row paths are grid positions.
        ShopTests.Wait(() => App.UI.GetActivedFrame(FrameID.TASK_FRAME) != null && TaskRow(coinMaker.name) != null);

        // Done: touching the row claims the award (the award popup), and the task leaves the list.
        row = TaskRow(coinMaker.name);
        Assert.Null(GameSession.Shown(row + "/UnCompletObj"));
        GameSession.Click(row);
        ShopTests.Wait(() => App.Prop.GetTaskByID(203).Finished && GameSession.Label("AwardHintFrame/TitleLabel") == TextConfig.dic[2400].value);
        // For this task bonusCounts[1] is coin and bonusCounts[0] is experience.
        Assert.Equal(coin + coinMaker.bonusCounts[1], App.Prop.Player.Coin);
        Assert.Equal(exp + coinMaker.bonusCounts[0], App.Prop.Player.ExpTotal);
        GameSession.Click("AwardHintFrame/BtnBackListener");
        ShopTests.Wait(() => TaskRow(coinMaker.name) == null);
        // The daily task stays in the server's list, flagged finished. The claimed achievement
        // below is removed instead.
        Assert.True(ShopTests.Player(account).Full.tasks.Single(t => t.taskID == 203).finished);
    }

    [Fact]
    public void AchievementLeavesForTheNextOfItsChainAndUnfinishedOnesAreRefused()
    {
        // Progress 1 makes task 101 claimable. Task 104 is left unfinished for the refusal check.
        string account = ShopTests.LoginWith(p => p.Full.tasks.Single(t => t.taskID == 101).progress = 1);
        ShopTests.Open<TaskFrame>("BtnTaskListener", FrameID.TASK_FRAME);
        TaskConfig first = TaskConfig.dic[101];
        TaskConfig next = TaskConfig.dic[102];
        // The next achievement of the chain is not listed until the first is claimed.
        Assert.Null(TaskRow(next.name));

        // Not finished: the frame says so, and so does the server.
        string level = TaskRow(TaskConfig.dic[104].name);
        Assert.Equal(TextConfig.dic[2102].value, ShopTests.ToastAfter(() => GameSession.Click(level)));
        // A direct remote call for the same task gets the same refusal text 2102, so the check is
        // not only client-side.
        Assert.Equal(TextConfig.dic[2102].value, ShopTests.ToastAfter(() => App.RPC.Remote.taskReward(104)));

        GameSession.Click(TaskRow(first.name));
        // Both conditions are awaited: the claimed task leaves and its successor arrives in the
        // same update.
        ShopTests.Wait(() => App.Prop.GetTaskByID(101) == null && App.Prop.GetTaskByID(102) != null);
        Assert.Equal(first.itemCounts[0], App.Prop.GetItemByID(first.itemIDs[0]).Count);
        Assert.Equal(first.bonusCounts[1], App.Prop.Player.Coin);
        GameSession.Click("AwardHintFrame/BtnBackListener");
        ShopTests.Wait(() => TaskRow(next.name) != null && TaskRow(first.name) == null);
        // The server drops the claimed achievement from the stored task list.
        Assert.DoesNotContain(ShopTests.Player(account).Full.tasks, t => t.taskID == 101);
    }

    [Fact]
    public void MealTaskIsClaimedOnlyInItsHours()
    {
        string account = ShopTests.LoginWith(p => { });
        GameServer server = GameSession.Server;
        // Keeps the original clock delegate so the finally block can restore it.
        Func<long> realTime = server.Now;
        DateTime today = DateTimeUtils.GetDateTimeByUTC(realTime()).Date;
        long lunch = DateTimeUtils.GetUtcMsByDateTime(today.AddHours(13));
        // Holds the server clock within the first second after 13:00 UTC today while still
        // ticking. A real time of 20:00:00.250 gives (25,200,250 % 1000) = 250, so the server
        // reads 13:00:00.250.
        server.Now = () => lunch + (realTime() - lunch) % 1000;
        try
        {
            // Logging in again makes the client pick up the shifted clock.
            ShopTests.Relogin(account);
            TaskConfig lunchFeast = TaskConfig.dic[301];
            ShopTests.Open<TaskFrame>("BtnDailyTaskListener", FrameID.TASK_FRAME);
            string row = TaskRow(lunchFeast.name);
            // At lunch time the lunch task is already complete, so its progress object is hidden.
            Assert.Null(GameSession.Shown(row + "/UnCompletObj"));

            // The dinner is not served at lunch time.
            Assert.Equal(TextConfig.dic[2102].value, ShopTests.ToastAfter(() => App.RPC.Remote.taskReward(302)));

            int vigor = App.Prop.Player.Vigor;
            GameSession.Click(row);
            ShopTests.Wait(() => App.Prop.GetTaskByID(301).Finished);
            // This task's bonusCounts[0] is paid as vigor.
            Assert.Equal(vigor + lunchFeast.bonusCounts[0], App.Prop.Player.Vigor);
            GameSession.Click("AwardHintFrame/BtnBackListener");
        }
        finally
        {
            server.Now = realTime;
            // Logging in again after the restore puts later tests in the collection back on real
            // time.
            ShopTests.Relogin(account);
        }
    }

    [Fact]
    public void VitalityStarsAreCollectedInTurnOnceTheirPointsAreReached()
    {
        string account = ShopTests.LoginWith(p => p.Player.gold = 100);
        App.RPC.Remote.buyCoin();
        // The coin purchase alone yields 20 activity points. It also completes task 203, shown
        // below as "1/1" with its mask.
        ShopTests.Wait(() => App.Prop.Player.ActPoint == 20);
        ShopTests.Open<VitalityFrame>("BtnVitalityListener", FrameID.VITALITY_FRAME);
        Assert.Equal("20", GameSession.Label("Points/CurrentLabel"));
        // The vitality list holds one entry per task of type 1.
        Assert.Equal(TaskConfig.arr.Count(t => t.type == 1), App.Prop.AactTaskGMWrap.Count);
        // Rows are named "00" to "09". First throws if no row describes task 203.
        string coinRow = Enumerable.Range(0, 10).Select(i => "Tasks/View/GridGrid/" + i.ToString("D2"))
            .First(r => GameSession.Label(r + "/DescLabel") == TaskConfig.dic[203].desc);
        Assert.Equal("1/1", GameSession.Label(coinRow + "/ProgressLabel"));
        Assert.NotNull(GameSession.Shown(coinRow + "/MaskObj"));

        // The second star needs 40 points.
        GameSession.Click("GridAwardGrid/01");
        Assert.Equal(string.Format(TextConfig.dic[9132].value, 40), GameSession.Label("SelectTipLabel"));
        Assert.Equal(string.Format(TextConfig.dic[9132].value, 40), ShopTests.ToastAfter(() => GameSession.Click("BtnGetAwardListener")));

        GameSession.Click("GridAwardGrid/00");
        long coin = App.Prop.Player.Coin;
        GameSession.Click("BtnGetAwardListener");
        // ActProgress counts stars collected. The first star pays 1000 coin.
        ShopTests.Wait(() => App.Prop.Player.ActProgress == 1);
        Assert.Equal(coin + 1000, App.Prop.Player.Coin);
        Assert.Equal(TextConfig.dic[9133].value, GameSession.Label("SelectTipLabel"));
        Assert.NotNull(GameSession.Shown("GottenSprite"));
        Assert.Equal(1, ShopTests.Player(account).Player.actProgress);
    }

    [Fact]
    public void EventAwardIsCollectedOnceItsGoalIsReached()
    {
        // Level 5 with exactly the experience level 5 requires reaches only the first level award;
        // the second row has no claim button.
        string account = ShopTests.LoginWith(p => { p.Player.level = 5; p.Player.exp = LevelConfig.dic[5].expRequire; });
        ShopTests.Open<OperatingActFrame>("BtnActivityListener", FrameID.OPERATINGACTING_FRAME);
        ShopTests.Wait(() => GameSession.Shown("ActItemGridGrid/02") != null);
        Assert.Equal("Level Rewards", GameSession.Label("Content/Title"));
        Assert.NotNull(GameSession.Shown("OperaingAwardItemGridGrid/00/BtnGetAwardListener"));
        Assert.Null(GameSession.Shown("OperaingAwardItemGridGrid/01/BtnGetAwardListener"));

        GameSession.Click("OperaingAwardItemGridGrid/00/BtnGetAwardListener");
        // Exactly 5000 coin presumes a coin-less account and the first level award alone.
        ShopTests.Wait(() => App.Prop.Player.Coin == 5000 && GameSession.Label("AwardHintFrame/TitleLabel") == TextConfig.dic[2400].value);
        Assert.EndsWith(TextConfig.dic[9133].value, GameSession.Label("OperaingAwardItemGridGrid/00/TitleLabel").Split('\n')[0]);
        Assert.Null(GameSession.Shown("OperaingAwardItemGridGrid/00/BtnGetAwardListener"));
        // A repeated claim sent straight to the server is refused with this literal text, and the
        // stored coin stays at 5000.
        Assert.Equal("this award is collected already", ShopTests.ToastAfter(() => App.RPC.Remote.ActivityReceiveAward(1, 0)));
        Assert.Equal(5000, ShopTests.Player(account).Player.coin);

        // A top-up event not reached: its awards lead to the top-up screen.
        GameSession.Click("AwardHintFrame/BtnBackListener");
        GameSession.Click("ActItemGridGrid/01");
        Assert.Equal("Top-up Rewards", GameSession.Label("Content/Title"));
        // An unreached top-up award offers a recharge button, which opens the recharge frame.
        GameSession.Click("OperaingAwardItemGridGrid/00/BtnRechargeListener");
        ShopTests.Wait(() => App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME) != null);
    }
}
