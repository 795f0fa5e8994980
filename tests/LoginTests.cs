/*
 * Plays the client through login and the hall as a player would, by driving GameSession, which
 * runs the login screen, the SDK, the client's network code and the in-process GameServer
 * together, and then asserting on labels, frames and the client's and server's player data. Every
 * test shares the one GameServer reached through GameSession.Server, and the xUnit "engine"
 * collection keeps them from running in parallel against it. A test that changes shared server
 * state, such as the time source, an account's status or a stopped server, puts it back in a
 * finally block so later tests start from a normal, running server. Resync asks the server's time
 * and steps until the client clock matches, so the clock tests can move the time and then restore
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Logging in and the hall (HallFrame), played as a player plays them: the login screen,
// the sign-in SDK stand-in, the client's own network code and the game server stand-in in-process
// (GameSession), then the hall's buttons and the server's updates.
[Collection("engine")]
public class LoginTests
{
    /// <summary>
    /// Read from GameSession on every use, so each test works with the same server instance, which
    /// is stopped and restarted on the same port rather than replaced.
    /// </summary>
    static GameServer Server { get { return GameSession.Server; } }

    /// <summary>
    /// Looks the hall state up by its ID and casts it, so a state of another type registered under
    /// HALL_STATE would throw here rather than yield a stack.
    /// </summary>
    static Stack<UIData> UIStack { get { return ((HallState)App.State.GetState(StateID.HALL_STATE)).UIStack; } }

    [Fact]
    public void NewAccountLogsInFromTheLoginScreenIntoTheHall()
    {
        // The server files the player under AndroidSdk.UserId(account), not the raw account
        // string, so every lookup and name check in these tests goes through UserId.
        string account = GameSession.LoginNewAccount();

        // The server's copy of the player; the hall's labels must show the same values the server
        // holds.
        PlayerData p = Server.Store.Find(AndroidSdk.UserId(account), true);
        Assert.NotNull(p);
        PlayerWrap w = p.Player;
        Assert.Equal(AndroidSdk.UserId(account), GameSession.Label("HallFrame/TopObj/NameLabel"));
        Assert.Equal(w.level.ToString(), GameSession.Label("HallFrame/TopObj/LevelLabel"));
        Assert.Equal(w.vip.ToString(), GameSession.Label("HallFrame/TopObj/BtnVIPListener/VIPLabel"));
        Assert.Equal(w.gold.ToString(), GameSession.Label("HallFrame/TopObj/GoldLabel"));
        Assert.Equal(w.coin.ToString(), GameSession.Label("HallFrame/TopObj/CoinLabel"));
        // The label shows current vigor over the maximum for the player's level, e.g. vigor 40 at
        // a level whose maxVigor is 60 reads "40/60".
        Assert.Equal(w.vigor + "/" + LevelConfig.dic[w.level].maxVigor, GameSession.Label("HallFrame/TopObj/VigorLabel"));
        Assert.Null(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));

        // What later jobs start from: the starting heroes in the stage team, the prologue passed.
        Assert.Equal(PlayerInitConfig.arr[0].heroIDs, App.Prop.Heros.Select(h => h.ID).OrderBy(id => id));
        // Both sides are sorted by UID so slot order in the team doesn't matter, and null entries
        // (empty slots) are skipped.
        Assert.Equal(App.Prop.Heros.Select(h => h.UID).OrderBy(u => u), App.Prop.GetTeamByID(1).Heros.Where(h => h != null).Select(h => h.UID).OrderBy(u => u));
        Assert.True(App.Prop.GetPVEByID(10001).Passed);

        // The tutorial finds the hall's buttons by the keys of its data.
        Assert.Same(GameSession.Shown("BtnStageListener").GetComponent<UIEventListener>(), tutorial.TutorialManager.Get().GetButton("hall_stage"));
        Assert.Same(GameSession.Shown("BtnHeroListener").GetComponent<UIEventListener>(), tutorial.TutorialManager.Get().GetButton("hall_hero"));
        Assert.Same(GameSession.Shown("BtnTaskListener").GetComponent<UIEventListener>(), tutorial.TutorialManager.Get().GetButton("hall_task"));
    }

    [Fact]
    public void KnownAccountLogsInAgainWithItsPlayer()
    {
        string account = GameSession.LoginNewAccount();
        // Taken after the first login so the second one must return this existing player rather
        // than create another.
        long uid = App.Prop.Player.UID;

        GameSession.Login(account);

        Assert.Equal(uid, App.Prop.Player.UID);
        Assert.Equal(AndroidSdk.UserId(account), GameSession.Label("HallFrame/TopObj/NameLabel"));
        // Exactly one record shows the second login didn't add a duplicate player on the server.
        Assert.Equal(1, Server.Store.All.Count(x => x.Account.name == AndroidSdk.UserId(account)));
    }

    [Fact]
    public void RememberedAccountSignsInAgainAsTheSamePlayer()
    {
        string account = GameSession.LoginNewAccount();
        long uid = App.Prop.Player.UID;

        // Signed out, then a start: the saved account is read, and the login screen shows the user id the SDK answered.
        GameSession.ToLoginScreen();
        App.Prop.Account.LoadSetting();
        GameSession.ToLoginScreen();
        // The test signs in with whatever the screen filled in, so a wrong or empty remembered id
        // fails the assertions below.
        string remembered = GameSession.Shown("AccountInput").GetComponent<UIInput>().text;
        Assert.Equal(AndroidSdk.UserId(account), remembered);
        GameSession.Login(remembered);

        Assert.Equal(uid, App.Prop.Player.UID);
        Assert.Equal(1, Server.Store.All.Count(x => x.Account.name == remembered));
    }

    [Fact]
    public void EmptyAccountIsNotSignedInAndATypedOneThenIs()
    {
        int players = Server.Store.Count;

        GameSession.EnterAccount(string.Empty);
        // One second of stepping gives any sign-in or connection the chance to start before the
        // assertions check that none did.
        GameSession.Step(1f);

        Assert.False(App.PlatMgr.platFuc.isLogined());
        Assert.IsType<LoginState>(App.State.ActivedState);
        Assert.Null(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));
        // An unchanged count shows the empty entry created no player on the server.
        Assert.Equal(players, Server.Store.Count);

        GameSession.LoginNewAccount();
        Assert.Equal(players + 1, Server.Store.Count);
    }

    [Fact]
    public void SuspendedAccountIsRefusedWithTheAuthErrorMessage()
    {
        string account = GameSession.LoginNewAccount();
        PlayerData p = Server.Store.Find(AndroidSdk.UserId(account), true);
        // Set on the server's record so the next login with this account is refused; the finally
        // block sets it back to 0 even when an assertion fails.
        p.Account.status = 7;
        try
        {
            GameSession.EnterAccount(account);
            Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == TextConfig.dic[4110].desc));
            Assert.IsType<LoginState>(App.State.ActivedState);
        }
        finally
        {
            p.Account.status = 0;
        }
    }

    [Fact]
    public void DroppedConnectionReconnectsWhenTheServerIsBackAndRestoresThePlayer()
    {
        string account = GameSession.LoginNewAccount();
        // Kept so the server can be restarted on the same port the client reconnects to.
        int port = Server.Port;

        Server.Stop();
        // The first drop reconnects at once; that fails too, and the message asks the player.
        Assert.True(GameSession.StepUntil(() => GameSession.Label("MsgFrame/Offset/LabDescLabel") == TextConfig.dic[2502].value));
        Assert.False(App.RPC.Connected);
        // Meanwhile the server's copy changed.
        Server.Store.Find(AndroidSdk.UserId(account), true).Player.gold = 123;

        Server.Start(port);
        // Pressing Ok on the message is what makes the client try to reconnect.
        GameSession.Click("BtnOkListener");

        Assert.True(GameSession.StepUntil(() => App.Prop.Player.Gold == 123 && App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) == null));
        Assert.True(App.RPC.Connected);
        Assert.IsType<HallState>(App.State.ActivedState);
        Assert.Equal(AndroidSdk.UserId(account), App.Prop.Player.Name);
        Assert.True(GameSession.StepUntil(() => App.UI.GetActivedFrame(FrameID.MSG_FRAME) == null));
    }

    [Fact]
    public void ReconnectToAServerThatDoesNotKnowThePlayerReturnsToTheLoginFrame()
    {
        GameSession.LoginNewAccount();
        int port = Server.Port;
        Server.Stop();
        Assert.True(GameSession.StepUntil(() => GameSession.Label("MsgFrame/Offset/LabDescLabel") == TextConfig.dic[2502].value));

        // A server started afresh, without the players of the one that stopped: PlayerAuthError(1).
        var fresh = new GameServer(Configs.DefaultFolder, null);
        fresh.Start(port);
        try
        {
            GameSession.Click("BtnOkListener");
            Assert.True(GameSession.StepUntil(() => App.UI.GetActivedFrame(FrameID.LOGIN_FRAME) != null && GameSession.Shown("BtnEnterListener") != null));
            Assert.Null(App.UI.GetActivedFrame(FrameID.HALL_FRAME));
            Assert.Null(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));
        }
        finally
        {
            fresh.Stop();
            // Waits up to 5f for the client to notice the drop; the result isn't asserted, so
            // cleanup carries on and the shared server is restarted either way.
            GameSession.StepUntil(() => !App.RPC.Connected, 5f);
            Server.Start(port);
        }
    }

    [Fact]
    public void SwitchingAccountLogsOutClearsThePlayerAndReturnsToTheLoginScreen()
    {
        GameSession.LoginNewAccount();

        // Delivers the switch callback the way the SDK's message to the "PlatObj" object does.
        AndroidSdk.UnitySendMessage("PlatObj", "SwitchCallBack", "switch");
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("BtnEnterListener") != null));

        Assert.IsType<LoginState>(App.State.ActivedState);
        Assert.Null(App.UI.GetActivedFrame(FrameID.HALL_FRAME));
        Assert.Equal(0, App.Prop.Player.UID);
        Assert.Empty(App.Prop.Heros);
        Assert.False(App.PlatMgr.platFuc.isLogined());
        // The server took playerLogout: the connection is no longer logged in (PlayerError shows its text).
        App.RPC.Remote.playerSign(0);
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "not logged in"));
    }

    [Fact]
    public void ClockTakesTheServerTimeOnItsPeriodAndTheConnectionStays()
    {
        GameSession.LoginNewAccount();
        // Kept so the finally block can give the server its real clock back.
        Func<long> realTime = Server.Now;
        long t = new DateTimeOffset(2030, 6, 1, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
        Server.Now = () => t;
        try
        {
            // ClockMgr's period is 120 s of game time; the heartbeat pings every 10 s meanwhile.
            GameSession.Step(121f, 1f);
            Assert.True(GameSession.StepUntil(() => Math.Abs(App.Clock.LocalUTCMillis - t) < 60000));
            Assert.True(App.RPC.Connected);
            Assert.IsType<HallState>(App.State.ActivedState);
        }
        finally
        {
            Server.Now = realTime;
            // Pulls the client clock back to the real time, so later tests don't start with the
            // frozen one.
            Resync();
        }
    }

    [Fact]
    public void ClockStartsFromTheServerTimeOfTheLogin()
    {
        Func<long> realTime = Server.Now;
        long t = new DateTimeOffset(2030, 6, 1, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
        Server.Now = () => t;
        try
        {
            // No sync is asked: the login's own time (FullPlayerWrap.sysTime) sets the clock, for a new account and a known one.
            string account = GameSession.LoginNewAccount();
            Assert.True(Math.Abs(App.Clock.LocalUTCMillis - t) < 5000);
            // A day ahead (86,400,000 ms); only the known account's login can move the clock that
            // far, since no sync is asked in between.
            t += 24L * 3600 * 1000;
            GameSession.Login(account);
            Assert.True(Math.Abs(App.Clock.LocalUTCMillis - t) < 5000);
        }
        finally
        {
            Server.Now = realTime;
            Resync();
        }
    }

    [Fact]
    public void VigorAndSPGrowWithSysTimeConfig()
    {
        GameSession.LoginNewAccount();
        Func<long> realTime = Server.Now;
        long t = new DateTimeOffset(2030, 6, 1, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
        Server.Now = () => t;
        try
        {
            Resync();
            PlayerProp player = App.Prop.Player;
            int max = player.MaxVigor;
            // As the server sends them once vigor and SP were spent.
            App.RPC.Local.PlayerUpdateVigor(max - 5, t);
            App.RPC.Local.PlayerUpdateSP(0, t);
            Assert.Equal(max - 5, player.Vigor);
            Assert.Equal(0, player.SP);

            SysTimeConfig conf = SysTimeConfig.arr[0];
            // Two vigor periods plus one second: if vigorTime were 300 s, t moves 601,000 ms,
            // vigor grows by 2 to max - 3, and the SP check below expects 601 / spTime (integer
            // division) capped at MaxSP.
            t += 2L * conf.vigorTime * 1000 + 1000;
            // Moves the client clock to the new t, which is what the vigor and SP growth is
            // measured against.
            Resync();

            Assert.Equal(max - 3, player.Vigor);
            Assert.Equal(Math.Min(player.MaxSP, (2 * conf.vigorTime + 1) / conf.spTime), player.SP);
            Assert.True(GameSession.StepUntil(() => GameSession.Label("HallFrame/TopObj/VigorLabel") == (max - 3) + "/" + max));
        }
        finally
        {
            Server.Now = realTime;
            Resync();
        }
    }

    // The client asks the server's time as ClockMgr does, and takes the answer.
    static void Resync()
    {
        // Read before the request, so the check works whether Now is the real clock or the frozen
        // one.
        long now = Server.Now();
        App.RPC.Remote.playerSyncTime();
        // Within 5000 ms counts as in step, leaving room for the time the answer takes to arrive.
        Assert.True(GameSession.StepUntil(() => Math.Abs(App.Clock.LocalUTCMillis - now) < 5000));
    }

    [Fact]
    public void HallOpensScreensOnItsStackAndBackReturnsToThePreviousOne()
    {
        GameSession.LoginNewAccount();
        Assert.Empty(UIStack);
        Assert.Null(GameSession.Shown("HallFrame/TopObj/BtnBackListener"));

        GameSession.Click("BtnRechargeListener");
        // Assert.Single also fails if the stack holds anything besides the recharge screen.
        Assert.Equal(FrameID.RECHARGE_FRAME, Assert.Single(UIStack).ID);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME));
        Assert.NotNull(GameSession.Shown("HallFrame/TopObj/BtnBackListener"));
        Assert.Null(GameSession.Shown("BtnStageListener"));

        // A screen opened from another one hides it (a pop-up, hidePre false, would leave it shown).
        HallFrame.ActiveFrame(new ShopData(ShopProp.ShopType.normal));
        // A Stack enumerates from the top, so the screen opened last comes first.
        Assert.Equal(new[] { FrameID.SHOP_FRAME, FrameID.RECHARGE_FRAME }, UIStack.Select(d => d.ID));
        Assert.Null(App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME));
        // Lets the frame change settle before Back is clicked.
        GameSession.Step(0.5f);

        // Back pops the top screen and shows the one beneath it again.
        GameSession.Click("HallFrame/TopObj/BtnBackListener");
        GameSession.Step(0.5f);
        Assert.Null(App.UI.GetActivedFrame(FrameID.SHOP_FRAME));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME));
        Assert.Equal(FrameID.RECHARGE_FRAME, Assert.Single(UIStack).ID);
        GameSession.Step(0.5f);

        GameSession.Click("HallFrame/TopObj/BtnBackListener");
        GameSession.Step(0.5f);
        Assert.Null(App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME));
        Assert.Empty(UIStack);
        // With the stack empty the hall's own buttons come back and Back is hidden.
        Assert.NotNull(GameSession.Shown("BtnStageListener"));
        Assert.Null(GameSession.Shown("HallFrame/TopObj/BtnBackListener"));
    }

    [Fact]
    public void LockedButtonRefusesUntilThePlayerReachesItsLevel()
    {
        GameSession.LoginNewAccount();
        // The lock text is template 2013 filled with text 3105's value, which is also the unlock
        // level parsed below.
        string locked = string.Format(TextConfig.dic[2013].value, TextConfig.dic[3105].value);
        Assert.Equal(locked, GameSession.Label("ArenaLockLabel"));

        GameSession.Click("BtnArenaListener");
        Assert.Empty(UIStack);
        Assert.Null(App.UI.GetActivedFrame(FrameID.ARENA_FRAME));
        Assert.Equal(locked, GameSession.Label("ErrorMsg/Label"));
        GameSession.Step(3.5f);   // the toast fades (its TweenAlpha)
        Assert.Equal(0f, GameSession.Shown("NGUIRoot/ErrorMsg").GetComponent<UIPanel>().alpha);

        // The level the arena opens at, as the server announces a level-up.
        int level = int.Parse(TextConfig.dic[3105].value);
        // Passing expRequire of that level as the exp mirrors a full level-up update from the
        // server.
        App.RPC.Local.PlayerUpdateLevelExp(level, LevelConfig.dic[level].expRequire);
        Assert.Null(GameSession.Shown("ArenaLockLabel"));
        Assert.Equal("Arena", GameSession.Label("UnlockLabel"));

        GameSession.Click("BtnArenaListener");
        Assert.Equal(FrameID.ARENA_FRAME, Assert.Single(UIStack).ID);
    }

    [Fact]
    public void HallShowsTheServersUpdatesAndItsRedDots()
    {
        string account = GameSession.LoginNewAccount();
        // After login the hall shows the sign hint, so its disappearance below can only come from
        // the sign.
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("SignHintSprite") != null));

        // The day's sign, as the sign screen sends it: the award comes back as updates.
        App.RPC.Remote.playerSign(1);
        PlayerWrap w = Server.Store.Find(AndroidSdk.UserId(account), true).Player;
        Assert.True(GameSession.StepUntil(() => GameSession.Shown("SignHintSprite") == null));
        Assert.Equal(w.coin.ToString(), GameSession.Label("HallFrame/TopObj/CoinLabel"));
        Assert.Equal(w.gold.ToString(), GameSession.Label("HallFrame/TopObj/GoldLabel"));
        // The award must raise at least one of coin and gold, so the label checks compare values
        // the sign actually set.
        Assert.True(w.coin + w.gold > 0);
    }
}
