using System;
using UnityEngine;
using Xunit;

// A game session for the tests that play the game, in the "engine" collection:
//   - the game is booted once (BootTests.Boot: the first scene, then frames until the login screen);
//   - the game server stand-in runs in-process on a free port (Server; its Store holds the players), listed
//     in ServerConf.ServerList as servers.txt would list it and chosen in the login screen's server list;
//   - LoginNewAccount() logs a fresh account in as a player does: back to the login screen (the sign-in
//     SDK's account switch if signed in), choose the server, type the account, Enter (the SDK stand-in signs
//     the account in on a later frame), Enter again (connect, playerAuth), then frames until the hall is
//     shown. Login(account) does the same for a given (new or known) account. The SDK signs an account in
//     with its user id (AndroidSdk.UserId(account)), which names the player on the server.
//   - StepUntil(() => condition) runs frames (1/30 s each) until the condition holds (false after a time-out);
//     Step(seconds) runs that much game time; Click(name) touches the shown object whose name or path ends
//     with name, as the player's "click" does; Shown(name) finds it (null if none).
// Example:
//     string account = GameSession.LoginNewAccount();
//     GameSession.Click("BtnMailListener");
//     Assert.True(GameSession.StepUntil(() => App.UI.GetActivedFrame(FrameID.EMAIL_FRAME) != null));
internal static class GameSession
{
    /// <summary>
    /// Created on first use and kept for every test in the collection, so all logins go to one
    /// server.
    /// </summary>
    static GameServer s_Server;
    /// <summary>
    /// Only counts accounts, keeping the names of this run apart.
    /// </summary>
    static int s_Accounts;

    // The in-process game server stand-in (started by the first login).
    public static GameServer Server
    {
        get
        {
            if (s_Server == null)
            {
                s_Server = new GameServer(Configs.DefaultFolder, null);
                // Port 0 has the system choose a free port. Server.Port is read only after Start.
                s_Server.Start(0);
            }
            return s_Server;
        }
    }

    // The server's entry in the client's server list.
    public static ServerConf.ServerInfo ServerInfo
    {
        // A new ServerInfo is built on each call, so entries are matched by contents
        // (HasServerInfo, the Addr and Port match in EnterAccount), never by reference.
        get { return new ServerConf.ServerInfo("99,Test,127.0.0.1," + Server.Port + ",0"); }
    }

    public static HallFrame Hall
    {
        get { return App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame; }
    }

    // Logs a new account in; returns its name.
    public static string LoginNewAccount()
    {
        // For example "t3_9f1c2a": the counter plus six hex characters of a Guid.
        string account = "t" + (++s_Accounts) + "_" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Login(account);
        return account;
    }

    // Logs the account in from the login screen and waits for the hall (the test fails if it is not reached).
    public static void Login(string account)
    {
        EnterAccount(account);
        // The state alone is not enough: the hall frame must also exist and have finished loading
        // before buttons can be clicked.
        Assert.True(StepUntil(() => App.State.ActivedState is HallState && Hall != null && Hall.Loaded), "the hall was not reached");
    }

    // The login screen, the server chosen, the account typed, Enter (the SDK signs the account in) and,
    // once the SDK has signed it in, Enter again (connect and playerAuth); returns without waiting for the
    // server. When the SDK refused the account, the second Enter is not pressed.
    public static void EnterAccount(string account)
    {
        ToLoginScreen();
        Click("BtnChooseListener");
        // LoginFrame names the button of ServerList[i] 9999 - i.
        Click((9999 - ServerConf.ServerList.FindIndex(s => s.Addr == "127.0.0.1" && s.Port == Server.Port)).ToString("D4"));
        // Type returns false when the input cannot take the text. That fails here rather than at
        // login.
        Assert.True(UIInput.Type(Shown("AccountInput"), account));
        Click("BtnEnterListener");
        // 3 frames.
        Step(0.1f);   // the SDK answers on a later frame
        // A refused account leaves the SDK signed out, so there is nothing to connect with.
        if (!App.PlatMgr.platFuc.isLogined()) return;
        Click("BtnEnterListener");
    }

    // Back to the login screen, with the test server in the server list: the SDK's account switch when an
    // account is signed in (playerLogout, the player cleared, LOGIN_STATE), else LOGIN_STATE entered again
    // (which shows the login screen afresh).
    public static void ToLoginScreen()
    {
        Assert.True(BootTests.Boot(), "the game did not boot");
        // Added once only, however many logins follow.
        if (!ServerConf.HasServerInfo(ServerInfo)) ServerConf.ServerList.Add(ServerInfo);
        if (App.PlatMgr.platFuc.isLogined())
        {
            // Sent as the SDK's own callback would be, so the game runs its account-switch path.
            AndroidSdk.UnitySendMessage("PlatObj", "SwitchCallBack", "switch");
        }
        else
        {
            App.State.SetActive(StateID.LOGIN_STATE);
        }
        PlayerLoop.Step(1f / 30f);   // the screen left behind is destroyed at the end of a frame
        Assert.True(StepUntil(() =>
        {
            LoginFrame login = App.UI.GetActivedFrame(FrameID.LOGIN_FRAME) as LoginFrame;
            return App.State.ActivedState is LoginState && login != null && login.Loaded && Shown("BtnEnterListener") != null;
        }), "the login screen was not shown");
    }

    // Runs frames until done() holds; false after `seconds` of real time.
    public static bool StepUntil(Func<bool> done, float seconds = 20f)
    {
        // Wall-clock time, not game time: the 20 s limit holds however many frames run.
        DateTime end = DateTime.Now.AddSeconds(seconds);
        // The condition is checked before any frame runs, so a condition that already holds steps
        // nothing.
        while (!done())
        {
            if (DateTime.Now > end) return false;
            PlayerLoop.Step(1f / 30f);
        }
        return true;
    }

    // Runs `seconds` of game time in frames of `frame` seconds.
    public static void Step(float seconds, float frame = 1f / 30f)
    {
        // Unlike ComponentTests.Step there is no margin, so float build-up may add one more frame
        // than seconds / frame.
        for (float t = 0f; t < seconds; t += frame) PlayerLoop.Step(frame);
    }

    // A touch on the shown object whose name or path ends with name (the test fails if there is none).
    public static void Click(string name)
    {
        GameObject target = Shown(name);
        Assert.True(target != null, "no shown object " + name);
        UICamera.Click(target);
    }

    // The shown object whose name or path ends with name, one that can be touched first; null if none.
    // Shown: active and not under a frame that BaseFrame.DeActive moved out of sight.
    public static GameObject Shown(string name)
    {
        GameObject best = null;
        int bestRank = -1;
        foreach (GameObject go in Player.Program.Shown())
        {
            // A suffix match, so callers pass enough of the path to pick one object. Any remaining
            // ties are settled by rank.
            if (!go.transform.GetPath().EndsWith(name, StringComparison.Ordinal)) continue;
            // A touchable object (listener or input) scores 2, and an exact name scores 1 more. A
            // button therefore wins over a child label whose path ends the same way.
            int rank = (go.GetComponent<UIEventListener>() != null || go.GetComponent<UIInput>() != null ? 2 : 0) + (go.name == name ? 1 : 0);
            // Strict > keeps the first of equal rank in Player.Program.Shown() order.
            if (rank > bestRank) { best = go; bestRank = rank; }
        }
        return best;
    }

    // The text of the shown label whose name or path ends with name; null if none is shown.
    public static string Label(string name)
    {
        GameObject go = Shown(name);
        UILabel label = go != null ? go.GetComponent<UILabel>() : null;
        return label != null ? label.text : null;
    }
}
