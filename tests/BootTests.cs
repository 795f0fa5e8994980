/*
 * Boots the game once, shares that boot across every test here, and checks what it left behind:
 * the login screen, the loaded tables, the system config and the shipped table checks. The lazy
 * flag runs the boot the first time any test calls Boot, so the tests need no fixed order. The
 * boot also saves the login frame's state straight away, before later tests can change it. Frames
 * are advanced by StepUntil, which polls a condition against a wall-clock deadline. Tests that
 * write persistent copies reload the shipped data when they finish, so the shared state is left as
 * the boot set it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The boot as the player runs it: the first scene, then frames until the login screen. The engine is
// static, so everything that drives it runs one test at a time in the "engine" collection, on one
// boot shared by the tests below.
[Collection("engine")]
public class BootTests
{
    /// <summary>
    /// With Lazy's default thread-safety mode, BootOnce runs at most once. If it throws, the
    /// exception is cached and every later Boot call rethrows it.
    /// </summary>
    static readonly Lazy<bool> s_Booted = new Lazy<bool>(BootOnce);

    // The scene is built once; frames are stepped until LOGIN_STATE (false after 60 s).
    internal static bool Boot() { return s_Booted.Value; }

    static bool BootOnce()
    {
        // An existing value is kept. Otherwise each run gets a fresh temp directory named with a
        // 32-hex-digit GUID, set before the scene is built so the build can see it.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        Player.Scene.Build();
        // A timeout gives false but does not stop the method, so the login state is still captured
        // for the asserts.
        bool reached = StepUntil(() => App.State.ActivedState is LoginState, 60f);
        var login = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
        s_LoginShown = login.Actived;
        s_ChosenServer = login.CurServerInfo;
        // Takes the last configured server, or null when the list is empty.
        s_LastServer = ServerConf.ServerList.Count > 0 ? ServerConf.ServerList[ServerConf.ServerList.Count - 1] : null;
        return reached;
    }

    // What the boot showed (the tests that play on, GameSession's, leave the login screen).
    static bool s_LoginShown;
    static ServerConf.ServerInfo s_ChosenServer, s_LastServer;

    /// <summary>
    /// The condition is checked before every step, so one that already holds returns true without
    /// stepping. Each step advances game time by 1/30 s, but the deadline is measured in real
    /// seconds.
    /// </summary>
    static bool StepUntil(Func<bool> done, float seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now > end) return false;
            PlayerLoop.Step(1f / 30f);
        }
        return true;
    }

    /// <summary>
    /// GetFullPath resolves the two ".." segments from the data path to the package's resource
    /// folder.
    /// </summary>
    static string PackageRes { get { return Path.GetFullPath(Application.dataPath + "/../../res/android"); } }

    static string PersistentRes { get { return Application.persistentDataPath + "/res/android"; } }

    [Fact]
    public void BootReachesTheLoginScreenWithEveryTableLoaded()
    {
        Assert.True(Boot());
        Assert.True(ConfFact.AllLoaded);
        Assert.True(SysConf.Loaded);
        Assert.Equal("127.0.0.1", s_LastServer.Addr);
        Assert.True(s_LoginShown);
        // Same checks that the login frame picked that exact server instance, not just an equal
        // one.
        Assert.Same(s_LastServer, s_ChosenServer);
    }

    [Fact]
    public void ConfFactHandsEachTableItsTextAndTurnsAllLoadedWithTheLastOne()
    {
        Assert.True(Boot());
        // On a device whose numbers take a decimal comma, as the tables' decimal points are not.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            // AllLoaded is false right after this call, which shows that loading finishes over
            // later frames, not inside LoadAll.
            ConfFact.LoadAll();
            Assert.False(ConfFact.AllLoaded);
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!ConfFact.AllLoaded)
            {
                // Until the last table finishes, the count must stay below the total.
                Assert.True(ConfFact.LoadedCount < ConfFact.TotalCount);
                Assert.True(DateTime.Now < end, "tables still loading");
                PlayerLoop.Step(1f / 30f);
            }
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(ConfFact.TotalCount, ConfFact.LoadedCount);
        // This value is parsed with a decimal point even though the loop ran under fr-FR.
        Assert.Equal(0.6, SkillConfig.dic[10011].initCD);
        // Splitting drops empty entries, so a trailing newline does not count as a row.
        string[] rows = File.ReadAllText(PackageRes + "/conf/RandNameConfig.dk").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(rows.Length, RandNameConfig.arr.Count);
        Assert.Equal(DesUtil.Decrypt(rows[0]).Split(',')[1], RandNameConfig.arr[0].firstName);
    }

    [Fact]
    public void RowWhoseLastColumnStartsWithOneIsSkipped()
    {
        Assert.True(Boot());
        // A persistent (hot-updated) copy of the table wins over the package's.
        string table = PersistentRes + "/conf/TaskConditions.dk";
        Directory.CreateDirectory(Path.GetDirectoryName(table));
        // Two encrypted rows whose last columns are 0 and 1.
        File.WriteAllText(table, DesUtil.Encrypt("9001,kept,0") + "\n" + DesUtil.Encrypt("9002,skipped,1") + "\n");
        ResPathManager.InitUpgradeResDic();
        // A rise in LoadedCount is the only signal that this single table has finished loading.
        int loaded = ConfFact.LoadedCount;
        TaskConditions.Load();
        Assert.True(StepUntil(() => ConfFact.LoadedCount > loaded, 10f));

        Assert.Equal("kept", TaskConditions.dic[9001].desc);
        Assert.False(TaskConditions.dic.ContainsKey(9002));

        // Puts the shipped table back into the persistent slot and reloads it, so later tests see
        // the shipped rows again.
        File.Copy(PackageRes + "/conf/TaskConditions.dk", table, true);
        loaded = ConfFact.LoadedCount;
        TaskConditions.Load();
        Assert.True(StepUntil(() => ConfFact.LoadedCount > loaded, 10f));
    }

    [Fact]
    public void NewerConfigWinsBetweenPackageAndPersistentCopies()
    {
        Assert.True(Boot());
        // Takes the first non-blank token after "VERSION =" in the package's config.
        string packageVersion = Regex.Match(File.ReadAllText(PackageRes + "/config.txt"), @"VERSION\s*=\s*(\S+)").Groups[1].Value;
        string stale = PersistentRes + "/conf/Stale.dk";
        Directory.CreateDirectory(Path.GetDirectoryName(stale));
        PlayerPrefs.SetInt(SysConf.FLAG_SAVE_CONFIG, 1);
        try
        {
            // Older persistent copy: the package's is used and the persistent resources are cleared.
            File.WriteAllText(PersistentRes + "/config.txt", "VERSION = 0.0.1\nTIME_ZONE = 3\n");
            File.WriteAllText(stale, "");
            Assert.True(LoadSysConf());
            Assert.Equal(packageVersion, SysConf.VERSION);
            Assert.Equal(8, SysConf.TIME_ZONE);
            Assert.False(File.Exists(stale));

            // Newer persistent copy (an upgrade saved it): it is used.
            File.WriteAllText(PersistentRes + "/config.txt", "VERSION = 99.0.0\nTIME_ZONE = 3\nURLS_CONFIG = ../res/android/urls.txt\n");
            Assert.True(LoadSysConf());
            Assert.Equal("99.0.0", SysConf.VERSION);
            Assert.Equal(3, SysConf.TIME_ZONE);
        }
        finally
        {
            // Clears the flag, deletes the persistent config and reloads, so later tests see the
            // package's values again.
            PlayerPrefs.SetInt(SysConf.FLAG_SAVE_CONFIG, 0);
            File.Delete(PersistentRes + "/config.txt");
            Assert.True(LoadSysConf());
        }
    }

    static bool LoadSysConf()
    {
        bool loaded = false;
        // The callback is cleared afterwards so that a later load cannot set this captured local.
        SysConf.onLoaded = () => loaded = true;
        SysConf.Load();
        bool done = StepUntil(() => loaded, 10f);
        SysConf.onLoaded = null;
        return done;
    }

    // The first commit's own checks (Tests/), run after a boot that loaded the shipped tables.
    [Fact]
    public void IntegrationTestMainPasses()
    {
        Assert.True(Boot());
        var test = new TestMain();
        test.Main();
        test.PostMain();
        new TestSecretData().Test();
    }

    [Theory]
    [InlineData(nameof(ConfigTesterMain.TestArenaConfig))]
    [InlineData(nameof(ConfigTesterMain.TestArenaRobotConfig))]
    [InlineData(nameof(ConfigTesterMain.TestBeHitConfig))]
    [InlineData(nameof(ConfigTesterMain.TestBonusConfig))]
    [InlineData(nameof(ConfigTesterMain.TestHeroConfig))]
    [InlineData(nameof(ConfigTesterMain.TestDialogueConfig))]
    [InlineData(nameof(ConfigTesterMain.TestHeroGradeConfig))]
    [InlineData(nameof(ConfigTesterMain.TestMonsterConfig))]
    [InlineData(nameof(ConfigTesterMain.TestResAniConfig))]
    public void ShippedTablesPassConfigTesterMain(string check)
    {
        Assert.True(Boot());
        try
        {
            // GetMethod finds the public check by its name, and Invoke with two nulls calls it as
            // a static method with no arguments.
            typeof(ConfigTesterMain).GetMethod(check).Invoke(null, null);
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // Rethrows the inner exception so the test reports the check's own failure, not the
            // reflection wrapper.
            throw e.InnerException;
        }
    }

    [Fact]
    public void ScriptInstantiatorMakesAndCleansUpAScript()
    {
        Assert.True(Boot());
        var instantiator = new ScriptInstantiator();
        ServerScript script = instantiator.InstantiateScript<ServerScript>();
        Assert.Equal("ServerScript(Test)", script.name);
        instantiator.CleanUp();
        // Unity's overloaded == is true for a destroyed object even while the C# reference is
        // still held.
        Assert.True(script == null);
    }
}
