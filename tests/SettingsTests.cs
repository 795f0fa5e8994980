/*
 * Drives the game client through GameSession to check the system settings. It covers the sound and
 * notification switches, how they are saved to PlayerPrefs and read back by LoadSetting, gift-code
 * redemption, music loading and pausing, which notifications are due given the vigor and SP
 * shortfall, scheduling on focus loss with the clock sync on focus gain, and the announcement and
 * expedition-rules frames. Shows checks that a frame is up, SdkCalls records the SDK calls made
 * while its body runs, and Audio reads the AudioSources on the "Audio" object. Tests that change
 * shared state (sound, notifications, platform, server clock, GAME_DATA_DIR) set it back in
 * finally blocks, because every test in the "engine" collection runs on the same engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The settings, sound and notifications, played as a player plays them (GameSession), and the
// small frames: the login announcement, the expedition's rules. Then the rules: when a notification is due.
[Collection("engine")]
public class SettingsTests
{
    static bool Shows(FrameID id)
    {
        // The `as` cast gives null both for a missing frame and for one that is not a BaseFrame,
        // so either case counts as not shown. A frame that is active but not yet Loaded also
        // counts as not shown.
        var frame = App.UI.GetActivedFrame(id) as BaseFrame;
        return frame != null && frame.Loaded;
    }

    // The platform SDK's calls (method, arguments) while body runs; the SDK stand-in still answers them.
    static List<KeyValuePair<string, object[]>> SdkCalls(Action body)
    {
        var calls = new List<KeyValuePair<string, object[]>>();
        // The old handler is kept for two reasons: the wrapper passes each call on to it, so the
        // game still gets its answers, and the finally block puts it back even if body throws.
        Func<string, string, object[], object> sdk = AndroidSdk.Handler;
        AndroidSdk.Handler = (cls, method, args) =>
        {
            // Only the method name and its arguments are kept. The class name is dropped, so
            // callers filter on the method alone.
            calls.Add(new KeyValuePair<string, object[]>(method, args));
            return sdk(cls, method, args);
        };
        try
        {
            body();
        }
        finally
        {
            AndroidSdk.Handler = sdk;
        }
        // The list is in call order, which lets tests index it, for example due[0] for vigor and
        // due[1] for SP.
        return calls;
    }

    // AudioMgr's sources: the music's, then the effects'.
    static AudioSource[] Audio { get { return GameObject.Find("Audio").GetComponents<AudioSource>(); } }

    [Fact]
    public void SoundAndNotificationSwitchesAreKeptAcrossARestart()
    {
        string account = GameSession.LoginNewAccount();
        GameSession.Click("BtnHeadListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.PLAYER_INFO_FRAME)));
        GameSession.Click("BtnSettingListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.SYS_SETTING_FRAME)));
        // Text entry 2701 is the sound button's label while sound is on; once it is switched off
        // the label becomes entry 2700.
        Assert.Equal(TextConfig.dic[2701].value, GameSession.Label("SysSettingFrame/MainObj/BtnSoundListener/Label"));
        Assert.Equal("[19f5ff]ON", GameSession.Label("SysSettingFrame/MainObj/btnCoreGrid/btnCoreObj/0000/LabBtn"));

        // Both switches are clicked inside SdkCalls, so the StopJPush call made when notifications
        // go off is captured.
        List<KeyValuePair<string, object[]>> sdk = SdkCalls(() =>
        {
            GameSession.Click("SysSettingFrame/MainObj/BtnSoundListener");
            GameSession.Click("SysSettingFrame/MainObj/btnCoreGrid/btnCoreObj/0000/EventListener");
        });
        Assert.Equal(TextConfig.dic[2700].value, GameSession.Label("SysSettingFrame/MainObj/BtnSoundListener/Label"));
        Assert.Equal("[d3d3d3]OFF", GameSession.Label("SysSettingFrame/MainObj/btnCoreGrid/btnCoreObj/0000/LabBtn"));
        Assert.All(Audio, source => Assert.False(source.enabled));
        Assert.False(App.NotiCenter.IsON);
        Assert.Contains(sdk, call => call.Key == "StopJPush");
        PlayerData server = GameSession.Server.Store.Find(AndroidSdk.UserId(account), false);
        // The server copy is updated asynchronously, so it is polled. With notifications back on,
        // the registration id is appended to this same string.
        Assert.True(GameSession.StepUntil(() => server.NotifyId == ",False,"));

        // A restart: the saved preferences in a new data folder, read as App.Init reads them.
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        // The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder
        // name.
        string restarted = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(restarted);
        // Only playerprefs.txt is copied, so the new folder holds just the saved preferences.
        File.Copy(Path.Combine(Application.persistentDataPath, "playerprefs.txt"), Path.Combine(restarted, "playerprefs.txt"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", restarted);
        try
        {
            // Sound and notifications are forced on in memory first. That way the false values
            // asserted after LoadSetting can only have come from the copied file.
            App.Prop.Account.SoundOpen = true;
            App.NotiCenter.IsON = true;
            App.Prop.Account.LoadSetting();
            Assert.False(App.Prop.Account.SoundOpen);
            Assert.False(App.NotiCenter.IsON);
            Assert.All(Audio, source => Assert.False(source.enabled));
            Assert.Equal(AndroidSdk.UserId(account), App.Prop.Account.Name);
        }
        finally
        {
            // The old data folder is restored before the temp copy is deleted. The two clicks then
            // switch sound and notifications back on, which the asserts below verify.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Directory.Delete(restarted, true);
            GameSession.Click("SysSettingFrame/MainObj/BtnSoundListener");
            GameSession.Click("SysSettingFrame/MainObj/btnCoreGrid/btnCoreObj/0000/EventListener");
        }
        Assert.True(App.Prop.Account.SoundOpen);
        Assert.True(App.NotiCenter.IsON);
        Assert.True(GameSession.StepUntil(() => server.NotifyId == ",False," + App.PlatMgr.basePlatFuc.QueryRegistrationID()));
        // PlayerPrefs keeps each switch as an int, with 1 meaning on.
        Assert.Equal(1, PlayerPrefs.GetInt("soundOpen"));
        Assert.Equal(1, PlayerPrefs.GetInt("Noti_isOn"));
        Assert.All(Audio, source => Assert.True(source.enabled));
        GameSession.Click("SysSettingFrame/MainObj/BtnCloseListener");
        GameSession.Click("PlayerInfoFrame/MainObj/BtnCloseListener");
    }

    [Fact]
    public void GiftCodeFromTheSettingsIsRedeemedByTheServer()
    {
        string account = GameSession.LoginNewAccount();
        GameSession.Click("BtnHeadListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.PLAYER_INFO_FRAME)));
        GameSession.Click("BtnSettingListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.SYS_SETTING_FRAME)));

        GameSession.Click("SysSettingFrame/MainObj/BtnGiftKeyListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.PLAYER_NAME_FRAME)));
        // The gift code is typed into the player-name frame; asserting the random-name button is
        // absent shows the frame is in code mode.
        Assert.Null(GameSession.Shown("BtnRandListener"));
        Assert.True(UIInput.Type(GameSession.Shown("NameInInput"), "HEROPACK"));
        GameSession.Click("BtnNameOKListener");

        PlayerWrap w = GameSession.Server.Store.Find(AndroidSdk.UserId(account), false).Player;
        // Client gold and level must both match the server copy. Level is included because
        // redeeming can raise it, which is why a level-up frame may appear below.
        Assert.True(GameSession.StepUntil(() => w.gold > 0 && App.Prop.Player.Gold == w.gold && App.Prop.Player.Level == w.level));
        Assert.True(GameSession.StepUntil(() => !Shows(FrameID.PLAYER_NAME_FRAME) && Shows(FrameID.AWARD_HINT_FRAME)));
        GameSession.Click("AwardHintFrame/BtnBackListener");
        // The level-up frame is closed only if it came up, since the reward may or may not raise
        // the level.
        if (Shows(FrameID.LEVEL_UP_FRAME)) GameSession.Click("LevelUpFrame/MaskListener");
        GameSession.Click("SysSettingFrame/MainObj/BtnCloseListener");
        GameSession.Click("PlayerInfoFrame/MainObj/BtnCloseListener");
    }

    [Fact]
    public void MusicAndEffectsAreLoadedByNameAndPausedWhileTheSoundIsOff()
    {
        Assert.True(BootTests.Boot());
        AudioSource music = Audio[0];
        try
        {
            AudioMgr.PlayBGM("bgm_battle");
            Assert.True(GameSession.StepUntil(() => music.clip != null && music.clip.name == "bgm_battle" && music.isPlaying));
            // An unknown music name leaves the current clip in place; the half-second step gives a
            // load time to act before the check.
            AudioMgr.PlayBGM("no_such_music");
            GameSession.Step(0.5f);
            Assert.Equal("bgm_battle", music.clip.name);

            // Switching sound off disables both sources at once, with no stepping needed.
            // Switching it back on resumes the music that was already loaded.
            App.Prop.Account.SoundOpen = false;
            Assert.False(music.enabled);
            Assert.False(music.isPlaying);
            Assert.False(Audio[1].enabled);
            App.Prop.Account.SoundOpen = true;
            Assert.True(music.isPlaying);
            Assert.True(Audio[1].enabled);
        }
        finally
        {
            // Sound is forced back on and the music stopped, even if an assert failed.
            App.Prop.Account.SoundOpen = true;
            AudioMgr.StopBGM();
        }
    }

    [Fact]
    public void NotificationsAreDueWhenVigorAndSPWouldBeFull()
    {
        GameSession.LoginNewAccount();
        PlayerProp player = App.Prop.Player;
        SysTimeConfig time = SysTimeConfig.arr[0];
        long now = App.Clock.LocalUTCMillis;

        // As the server sends them once vigor and SP were spent: 5 and 2 short of full.
        App.RPC.Local.PlayerUpdateVigor(player.MaxVigor - 5, now);
        App.RPC.Local.PlayerUpdateSP(player.MaxSP - 2, now);
        // Only the ScheduleNotification argument arrays are kept. The delay is the shortfall times
        // the regen time in milliseconds, as a string: with vigorTime 360, five vigor short gives
        // 5*360*1000 = "1800000" under id "1001". The SP notice uses id "1002". The third argument
        // is empty and the fourth is the notice text.
        var due = SdkCalls(App.NotiCenter.SaveNotifications).Where(c => c.Key == "ScheduleNotification").Select(c => c.Value).ToList();
        Assert.Equal(2, due.Count);
        Assert.Equal(new object[] { (5L * time.vigorTime * 1000).ToString(), "1001", string.Empty, TextConfig.dic[5001].value }, due[0]);
        Assert.Equal(new object[] { (2L * time.spTime * 1000).ToString(), "1002", string.Empty, TextConfig.dic[5002].value }, due[1]);

        // Full SP is due no more; nothing is due while notifications are off.
        App.RPC.Local.PlayerUpdateSP(player.MaxSP, now);
        due = SdkCalls(App.NotiCenter.SaveNotifications).Where(c => c.Key == "ScheduleNotification").Select(c => c.Value).ToList();
        Assert.Equal("1001", Assert.Single(due)[1]);
        // With IsON false SaveNotifications schedules nothing at all. The finally block turns it
        // back on for the following tests.
        App.NotiCenter.IsON = false;
        try
        {
            Assert.DoesNotContain(SdkCalls(App.NotiCenter.SaveNotifications), c => c.Key == "ScheduleNotification");
        }
        finally
        {
            App.NotiCenter.IsON = true;
        }
    }

    [Fact]
    public void OnADeviceLosingFocusSchedulesTheNotificationsAndRegainingItSyncsTheClock()
    {
        GameSession.LoginNewAccount();
        App.RPC.Local.PlayerUpdateVigor(App.Prop.Player.MaxVigor - 1, App.Clock.LocalUTCMillis);
        App.RPC.Local.PlayerUpdateSP(App.Prop.Player.MaxSP - 1, App.Clock.LocalUTCMillis);
        // The server's clock function is kept so the finally block can restore it.
        Func<long> serverNow = GameSession.Server.Now;
        long tomorrow = serverNow() + 24L * 3600 * 1000;
        try
        {
            // In the editor the game leaves focus alone.
            Assert.DoesNotContain(SdkCalls(() => PlayerLoop.SendFocus(false)), c => c.Key == "ScheduleNotification");

            // On Android, losing focus schedules both notices, vigor first and then SP.
            Application.platform = RuntimePlatform.Android;
            var due = SdkCalls(() => PlayerLoop.SendFocus(false)).Where(c => c.Key == "ScheduleNotification").ToList();
            Assert.Equal(new object[] { "1001", "1002" }, due.Select(c => c.Value[1]));

            // The server clock is moved one day ahead. Regaining focus must bring the client clock
            // within a minute of that time.
            GameSession.Server.Now = () => tomorrow;
            PlayerLoop.SendFocus(true);
            Assert.True(GameSession.StepUntil(() => Math.Abs(App.Clock.LocalUTCMillis - tomorrow) < 60000));
        }
        finally
        {
            // The platform and server clock are restored and the client re-synced. The final
            // StepUntil is not asserted, so a slow re-sync does not fail the test.
            Application.platform = RuntimePlatform.WindowsEditor;
            GameSession.Server.Now = serverNow;
            App.RPC.Remote.playerSyncTime();
            GameSession.StepUntil(() => Math.Abs(App.Clock.LocalUTCMillis - serverNow()) < 60000);
        }
    }

    [Fact]
    public void LoginScreenShowsTheAnnouncementFile()
    {
        GameSession.ToLoginScreen();
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.ANNOUNCE_FRAME)));
        // The announcement path is resolved against the parent of Application.dataPath, and the
        // label must match the file's full text.
        string file = Path.GetFullPath(Path.Combine(Application.dataPath, "..", SysConf.ANNOUNCEMENT_URL));
        Assert.Equal(File.ReadAllText(file), GameSession.Label("AnnounceFrame/OffsetObj/LabAnnounceLabel"));

        GameSession.Click("AnnounceFrame/OffsetObj/BtnCloseListener");
        Assert.True(GameSession.StepUntil(() => !Shows(FrameID.ANNOUNCE_FRAME)));
    }

    [Fact]
    public void ExpeditionRulesOpenFromTheExpeditionMap()
    {
        string account = GameSession.LoginNewAccount();
        PlayerWrap w = GameSession.Server.Store.Find(AndroidSdk.UserId(account), false).Player;
        // The server copy is raised to the level given by text entry 3111, with that level's exp
        // requirement, and then logged in again so the client loads it.
        w.level = int.Parse(TextConfig.dic[3111].value);
        w.exp = LevelConfig.dic[w.level].expRequire;
        GameSession.Login(account);

        GameSession.Click("BtnExpeditionListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.STAGE_INFO_FRAME)));
        GameSession.Click("BtnExplainListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.EXPEDITON_EXPLAIN_FRAME)));
        // The config text stores line breaks as the two characters backslash-n, while the label
        // shows real newlines.
        Assert.Equal(TextConfig.dic[40102].value.Replace("\\n", "\n"), GameSession.Label("ExpeditionExplainFrame/Offset/ContentLabel"));

        GameSession.Click("ExpeditionExplainFrame/Offset/BtnBackListener");
        Assert.True(GameSession.StepUntil(() => !Shows(FrameID.EXPEDITON_EXPLAIN_FRAME)));
        // Returns to the hall so the next test starts from there.
        HallFrame.ClickBack();
    }
}
