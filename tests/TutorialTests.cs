using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using tutorial;

// The tutorial: TutorialManager with the shipped TutorialConfig/TutorialItemConfig tables, its
// TutorialFrame, the hint arrow (UIMgr.ShowHint) and the click gate (InputManager.validateOP), played through
// the login screen, the first battle, the hall, the stage map and the team screen (GameSession).
[Collection("engine")]
public class TutorialTests
{
    static TutorialManager Tutorial { get { return TutorialManager.Get(); } }

    // The button the hint arrow points at (null when no arrow is shown).
    static GameObject Pointer
    {
        // HintDest may still hold the last target after the arrow is hidden, so it counts only
        // while HintObj is active.
        get { return App.UI.Root.HintObj.activeInHierarchy ? App.UI.HintDest : null; }
    }

    /// <summary>
    /// Stepping 0.1 s after the hall event lets the manager act on it before the caller asserts.
    /// </summary>
    static void SendHallShown()
    {
        Tutorial.SendEvent(new EventDefault((int)FrameID.HALL_FRAME));
        GameSession.Step(0.1f);
    }

    // A new account in the hall with no tutorial started yet (not FORCE_TUTORIAL: PropMgr leaves them alone);
    // returns the account typed.
    static string NewAccountInTheHall()
    {
        string account = GameSession.LoginNewAccount();
        Tutorial.HideCurTutorialItem();
        Assert.False(Tutorial.IsInTutorial());
        return account;
    }

    [Fact]
    public void HallTutorialStartsOnlyInItsLevelWindowAfterTheFirstBattleOne()
    {
        NewAccountInTheHall();
        // The window is edited in the shared config table, so the original bounds are kept and
        // restored in finally for later tests.
        TutorialConfig conf = TutorialConfig.dic[20002];
        int min = conf.triggerLvMin, max = conf.triggerLvMax;
        try
        {
            // Before 10002 (the end of the first battle) is finished, nothing starts.
            Tutorial.Refresh();
            SendHallShown();
            Assert.False(Tutorial.IsInTutorial());

            // Finished, but the player is below the level window, then above it.
            conf.triggerLvMin = App.Prop.Player.Level + 1;
            Tutorial.FinishTutorial(20001);
            Tutorial.FinishTutorial(10002);
            SendHallShown();
            Assert.False(Tutorial.IsInTutorial());
            Assert.Null(Pointer);
            conf.triggerLvMin = min;
            // Setting the maximum to one below the player's level puts the player just above the
            // window.
            conf.triggerLvMax = App.Prop.Player.Level - 1;
            Tutorial.Refresh();
            SendHallShown();
            Assert.False(Tutorial.IsInTutorial());

            // In the window: the hall's step points at its button, with its tip.
            conf.triggerLvMax = max;
            Tutorial.Refresh();
            SendHallShown();
            Assert.True(Tutorial.IsInTutorial());
            Assert.Same(Tutorial.GetButton("hall_stage").gameObject, Pointer);
            Assert.Equal(TutorialItemConfig.dic[200021].tip, GameSession.Label("TutorialFrame/hintObj/hintInfoLabel"));
        }
        finally
        {
            conf.triggerLvMin = min;
            conf.triggerLvMax = max;
            Tutorial.HideCurTutorialItem();
        }
    }

    [Fact]
    public void LockedStepRefusesAnotherButtonAndGoesOnWithItsOwn()
    {
        NewAccountInTheHall();
        Tutorial.FinishTutorial(20001);
        Tutorial.FinishTutorial(10002);
        SendHallShown();
        Assert.Same(Tutorial.GetButton("hall_stage").gameObject, Pointer);

        GameSession.Step(1f);   // a click in the first half second is not taken for a click elsewhere
        GameSession.Click("BtnHeroListener");
        GameSession.Step(1f);
        Assert.Null(App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME));
        Assert.Same(Tutorial.GetButton("hall_stage").gameObject, Pointer);

        GameSession.Click("BtnStageListener");
        // The null check comes first because the pointer is null between screens.
        Assert.True(GameSession.StepUntil(() => Pointer != null && Pointer == Tutorial.GetButton("stage_info_stage10101").gameObject));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.STAGE_INFO_FRAME));
        Assert.Equal(TutorialItemConfig.dic[200022].tip, GameSession.Label("TutorialFrame/hintObj/hintInfoLabel"));
        Tutorial.HideCurTutorialItem();
    }

    [Fact]
    public void FinishedTutorialDoesNotStartAgainAfterARestart()
    {
        string account = NewAccountInTheHall();
        Tutorial.FinishTutorial(20001);
        Tutorial.FinishTutorial(10002);
        Tutorial.FinishTutorial(20002);
        // A finished tutorial is saved as PlayerPrefs key "tutorial_<UID>_<id>" with value 1.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_" + App.Prop.Account.UID + "_20002"));

        // A restart: the saved preferences in a new data folder, the same account logged in again.
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        // A fresh folder per run, so no earlier run's data is read back.
        string restarted = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(restarted);
        // Only the preferences file is carried over, so the finished state can come only from it.
        File.Copy(Path.Combine(Application.persistentDataPath, "playerprefs.txt"), Path.Combine(restarted, "playerprefs.txt"));
        // GAME_DATA_DIR is put back in finally before the folder is deleted.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", restarted);
        try
        {
            GameSession.Login(account);
            Assert.True(Tutorial.IsTutorialFinished(20002));
            Tutorial.Refresh();
            SendHallShown();
            // 20002's hall step is not shown again; the one after it (20003) is.
            Assert.Same(Tutorial.GetButton("hall_task").gameObject, Pointer);

            // Another account has its own.
            GameSession.LoginNewAccount();
            // The new account has its own UID, so the key written for the first account does not
            // apply to it.
            Assert.False(Tutorial.IsTutorialFinished(20002));
        }
        finally
        {
            Tutorial.HideCurTutorialItem();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Directory.Delete(restarted, true);
        }
    }

    [Fact]
    public void TasksTutorialLeadsBackToTheHallOnceTheClaimedAwardIsClosed()
    {
        // With task 101 at progress 1 it is done and can be claimed, which is where the tasks
        // tutorial points.
        ShopTests.LoginWith(p => p.Full.tasks.Single(t => t.taskID == 101).progress = 1);
        Tutorial.FinishTutorial(20002);
        SendHallShown();
        GameSession.Click("BtnTaskListener");
        // A parent named "GridGrid" marks the arrow as being on a row of the task list.
        Assert.True(GameSession.StepUntil(() => Pointer != null && Pointer.transform.parent.name == "GridGrid"), "no arrow on the done task");

        // The claim's award interrupts "Back to the hall."; its OK brings the step back on the task screen.
        UICamera.Click(Pointer);
        ShopTests.Wait(() => GameSession.Shown("AwardHintFrame/BtnBackListener") != null);
        // No arrow is shown while the award window is open.
        Assert.Null(Pointer);
        GameSession.Click("AwardHintFrame/BtnBackListener");
        Assert.True(GameSession.StepUntil(() => Pointer != null && Pointer == Tutorial.GetButton("task_return").gameObject), "no arrow back to the hall");
        Assert.Equal(TutorialItemConfig.dic[200033].tip, GameSession.Label("TutorialFrame/hintObj/hintInfoLabel"));
        UICamera.Click(Pointer);
        // Clicking "task_return" finishes 20003.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_" + App.Prop.Account.UID + "_20003"));
    }

    [Fact]
    public void NewAccountIsLedThroughTheFirstBattleTheHallTheStageAndTheTeamScreen()
    {
        // FORCE_TUTORIAL lives in a private static map, so it is reached by reflection; the prior
        // value is kept for finally.
        var conf = (Dictionary<string, string>)typeof(SysConf).GetField("confMap",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        string old;
        conf.TryGetValue("FORCE_TUTORIAL", out old);
        try
        {
            GameSession.EnterAccount("tut_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            conf["FORCE_TUTORIAL"] = "True";   // as config.txt sets it (set once the login screen has read the config)
            // The failure message carries the state and the battle's timers to show where the
            // start stalled.
            Assert.True(GameSession.StepUntil(() => App.State.ActivedState is BattleState && GameSession.Shown("storyBGListener") != null), "no opening dialogue: " + App.State.ActivedState + " " + (App.State.ActivedState is BattleState b ? b.ElapseTime + " " + b.PauseTime : ""));
            BattleState battle = (BattleState)App.State.ActivedState;
            Assert.True(battle.PauseTime);
            Assert.Equal(DialogueConfig.dic[DialogureGroupConfig.dic[1].dialogues[0]].content, GameSession.Label("storyInfoLabel"));

            // The story, clicked through; then the arrow on the hero whose skill is ready, the battle held.
            Assert.True(GameSession.StepUntil(() =>
            {
                if (GameSession.Shown("storyBGListener") != null) GameSession.Click("storyBGListener");
                GameSession.Step(0.2f);
                return Pointer != null;
            }, 60f), "no arrow on a hero");
            Assert.EndsWith("/IconScript", Pointer.transform.GetPath());
            Assert.True(battle.PauseTime);
            GameObject hero = Pointer;

            // The buttons the arrow leads through, in order: each is clicked as a player clicks it.
            var led = new List<GameObject>();
            Assert.True(GameSession.StepUntil(() =>
            {
                if (GameSession.Shown("storyBGListener") != null) GameSession.Click("storyBGListener");
                else if (Pointer != null)
                {
                    // The arrow stays on a button for several 0.2 s steps, so a button is recorded
                    // only when it differs from the last one.
                    if (led.Count == 0 || led[led.Count - 1] != Pointer) led.Add(Pointer);
                    UICamera.Click(Pointer);
                }
                GameSession.Step(0.2f);
                // Five buttons are expected, hero through team start; the loop ends once all are
                // led through and the arrow is gone.
                return led.Count >= 5 && Pointer == null;
            }, 120f), "not led to the second battle: " + string.Join(", ", led.ConvertAll(g => g.transform.GetPath())));
            Assert.True(GameSession.StepUntil(() => App.State.ActivedState is BattleState && BattleApp.aBattle != null && BattleApp.aBattle.aInitWaveEnd), "the stage's battle did not start");

            Assert.Same(hero, led[0]);
            Assert.Same(Tutorial.GetButton("hall_stage").gameObject, led[1]);
            Assert.Same(Tutorial.GetButton("stage_info_stage10101").gameObject, led[2]);
            Assert.Same(Tutorial.GetButton("stage_info_paly").gameObject, led[3]);
            Assert.Same(Tutorial.GetButton("team_battle_start").gameObject, led[4]);
            Assert.True(Tutorial.IsTutorialFinished(10001));
            Assert.True(Tutorial.IsTutorialFinished(10002));
            Assert.True(Tutorial.IsTutorialFinished(20002));
        }
        finally
        {
            // The key is removed if it was absent before, rather than left as "True".
            if (old == null) conf.Remove("FORCE_TUTORIAL");
            else conf["FORCE_TUTORIAL"] = old;
            Tutorial.HideCurTutorialItem();
            // The battle is left so that later tests begin in the hall.
            if (App.State.ActivedState is BattleState) HallState.LeaveBattleToHall();
            GameSession.Step(0.5f);
        }
    }
}
