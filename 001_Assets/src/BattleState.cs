/*
 * Runs one battle from setup to result: the StartBattle overloads fill the hero list and up to
 * three enemy wave lists, and LoadBattleLevel then enters the battle scene. Replay overloads
 * instead queue tick-sorted playback commands. Update is the per-frame driver: it counts a
 * 90-second wave timer down, checks both sides for deaths, and either clears the wave or ends the
 * battle. It sends a battle-end tutorial first when one is pending, then routes the outcome to Win
 * or Loss by battle type. Exit tears everything down through ResetBattle and then EndBattle, so
 * the state object can be reused for the next battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tutorial;
using UnityEngine;

internal class BattleState : BaseState
{
    public enum BattleResult
    {
        InValid,
        Win,
        Lose
    }

    /// <summary>
    /// Update advances the battle through these states. Init becomes Runing once the battle object
    /// exists. SwitchWave and BattleEndTutorial hold the flow until OnNewWave, or the end tutorial,
    /// moves it on.
    /// </summary>
    private enum Status
    {
        InValid,
        Init,
        Runing,
        Pausing,
        SwitchWave,
        BattleEndTutorial,
        ShowResult
    }

    /// <summary>
    /// Snapshot of one unit taken when the battle ends; the camp result report sends its HP and EP
    /// rates.
    /// </summary>
    public class BattleUnitProp
    {
        public bool IsEnemy;
        public long UID;
        public double HPRate;
        public double EPRate;

        public override string ToString()
        {
            return "IsEnemy:" + IsEnemy + " UID:" + UID + " HPRate:" + HPRate + " EPRate:" + EPRate;
        }
    }

    private string _sid;

    private int _pveID;

    private int _campID;

    private BattleBonusWrap _bonus;

    private bool _pauseTime;

    /// <summary>
    /// First unit of the third wave, captured by StoreBossProp during PVE setup; other setups leave
    /// it unchanged.
    /// </summary>
    private UnitProp _bossProp;

    /// <summary>
    /// One-based wave number: ResetBattle sets it to 1 and MoveNextWave increments it.
    /// AllEnemiesDead reads list CurWave - 1.
    /// </summary>
    private int _curWave;

    /// <summary>
    /// Set when the current wave's enemies are all dead; while set, Update stops the timer and the
    /// death checks.
    /// </summary>
    private bool _waveCleared;

    private BattleType m_battleType;

    /// <summary>
    /// One-shot flags so the BattleStart and WaveStart tutorial events are each sent once.
    /// OnNewWave re-arms only the wave flag.
    /// </summary>
    private bool m_bTriggerStartEvent;

    private bool m_bTrriggerWaveStartEvent;

    private float m_MaxBossHp;

    private Status m_status = Status.InValid;

    private BattleResult m_result = BattleResult.InValid;

    private List<UnitProp> _heros = new List<UnitProp>();

    /// <summary>
    /// One list per wave, indexed 0 to 2. PVE fills all three. Other setups fill only index 0.
    /// </summary>
    private List<UnitProp>[] _enemies = new List<UnitProp>[3];

    private List<ItemProp> _itemsGotten = new List<ItemProp>();

    /// <summary>
    /// Filled by OnBattleEnd from the battle's left and right sides; OnCampBattleEnd needs them set
    /// before it runs.
    /// </summary>
    private List<BattleUnitProp> m_battleEndLeftUnitPropList;

    private List<BattleUnitProp> m_battleEndRightUnitPropList;

    /// <summary>
    /// A scheduled refill of one hero's EP in a demo battle. Tick is in seconds, because Update
    /// compares Tick * 1000 with ElapseTime in milliseconds.
    /// </summary>
    private class HelpAddEpData
    {
        public int HeroID;

        public float Tick;

        public int EpValue;
    }

    /// <summary>
    /// Stays null outside demo battles. Update only touches it after a null check.
    /// </summary>
    private List<HelpAddEpData> m_helpAddEpDataList;

    /// <summary>
    /// Tutorials this battle started. EndBattle marks each one finished, even if the player never
    /// completed it.
    /// </summary>
    private List<int> m_battleTutorialList = new List<int>();

    /// <summary>
    /// Pending end-of-battle tutorial ID. Any value of zero or below means none, since only values
    /// above zero are acted on.
    /// </summary>
    private int m_battleEndTutorial = -1;

    public List<UnitProp> Heros
    {
        get
        {
            return _heros;
        }
    }

    public List<UnitProp>[] Enemies
    {
        get
        {
            return _enemies;
        }
    }

    public List<ItemProp> ItemsGotten
    {
        get
        {
            return _itemsGotten;
        }
    }

    public BattleReportInfo ReportInfo
    {
        get;
        set;
    }

    public int PveID
    {
        get
        {
            return _pveID;
        }
    }

    public PVEConfig PveConf
    {
        get
        {
            // Returns null for a negative or unknown ID. The non-PVE setups store -1, so there the
            // config is null unless one is keyed -1.
            return PVEConfig.dic.ContainsKey(_pveID) ? PVEConfig.dic[_pveID] : null;
        }
    }

    public PVEGroupConfig PVEGroupConf
    {
        get
        {
            return PveConf != null ? PVEGroupConfig.dic[PveConf.pveGroupID] : null;
        }
    }

    public CampConfig CampConf
    {
        get
        {
            return CampConfig.dic.ContainsKey(_campID) ? CampConfig.dic[_campID] : null;
        }
    }

    public BattleBonusWrap BonusWrap
    {
        get
        {
            return _bonus;
        }
    }

    public UnitProp BossProp
    {
        get
        {
            return _bossProp;
        }
    }

    public int HeroExps
    {
        get
        {
            // Amounts come from the PVE config's bonus table, not from anything earned in the
            // fight, and are 0 outside PVE.
            return GetBonusValue(PlayerProp.AwardType.HERO_EXP);
        }
    }

    public int ExpGotten
    {
        get
        {
            return GetBonusValue(PlayerProp.AwardType.EXP);
        }
    }

    public int CoinGotten
    {
        get;
        set;
    }

    public int CurWave
    {
        get
        {
            return _curWave;
        }
    }

    public bool WaveCleared
    {
        get
        {
            return _waveCleared;
        }
    }

    public int MaxWave
    {
        get
        {
            // Counts waves by the last non-empty wave array. A non-empty wave3 gives 3, an empty
            // wave3 with a non-empty wave2 gives 2, and anything else, or no config, gives 1.
            return PveConf != null ? PveConf.wave3.Length > 0 ? 3 : PveConf.wave2.Length > 0 ? 2 : 1 : 1;
        }
    }

    public BattleType BattleType
    {
        get
        {
            return m_battleType;
        }
    }

    public long ElapseTime
    {
        get
        {
            // Milliseconds used of the current wave's 90-second budget. For example, RemainTime
            // 87000 gives 3000, which is past the 2500 threshold for the start events.
            return 90 * 1000 - RemainTime;
        }
    }

    public long RemainTime
    {
        get;
        set;
    }

    public bool PauseTime
    {
        get
        {
            return _pauseTime;
        }
        set
        {
            _pauseTime = value;
        }
    }

    public int WinStar
    {
        get;
        set;
    }

    public BattleResult Result
    {
        get
        {
            return m_result;
        }
    }

    public BattleState()
        : base(StateID.BATTLE_STATE)
    {
        // The three wave lists are created once here. ResetBattle and later setups only clear them
        // or swap in new lists.
        for (int i = 0; i < _enemies.Length; i++)
        {
            _enemies[i] = new List<UnitProp>();
        }
        ResetBattle();
    }

    public string CreateSID()
    {
        _sid = SysUtil.CreateGUID();
        return _sid;
    }

    public override void Enter()
    {
        base.Enter();
        // Clears any leftover state and result, so Update does nothing until LoadBattleLevel sets
        // Init.
        m_status = Status.InValid;
        m_result = BattleResult.InValid;
        AudioMgr.PlayBGM("bgm_battle");
        AudioMgr.PlaySE("battle_begin");
    }

    public override void Exit()
    {
        base.Exit();
        // ResetBattle runs first to clear the units and timer. EndBattle then shuts down the
        // battle app and finishes this battle's tutorials.
        ResetBattle();
        EndBattle();
        App.Playback.DeInit();
        ResManager.ReleaseAllResource();
        UnityFramework.Runtime.UFRuntime.ClearObjectPool();
        UnityFramework.Resource.UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();
    }

    public override void Update()
    {
        base.Update();
        // Init moves to Runing only once BattleApp.Enter has produced a battle object. Until then
        // every later check is skipped by the null return below.
        if (m_status == Status.Init && BattleApp.aBattle != null)
        {
            m_status = Status.Runing;
        }
        if (BattleApp.aBattle == null)
        {
            return;
        }
        // While the end tutorial is showing, the timer and death checks are frozen. Once the
        // tutorial reports finished, the result stored by OnBattleEnd is finally applied through
        // Win or Loss.
        if (m_status == Status.BattleEndTutorial)
        {
            if (TutorialManager.Get().IsTutorialFinishOp(m_battleEndTutorial))
            {
                m_status = Status.ShowResult;
                if (m_result == BattleResult.Win)
                {
                    Win();
                }
                else if (m_result == BattleResult.Lose)
                {
                    Loss();
                }
            }
            return;
        }

        // Both events wait until 2.5 seconds of the wave have passed. OnNewWave resets RemainTime
        // and the wave flag, so WaveStart fires again 2.5 seconds into each new wave.
        if (!m_bTriggerStartEvent && ElapseTime > 2500)
        {
            m_bTriggerStartEvent = true;
            TutorialManager.Get().SendEvent(new BattleStart());
        }
        if (!m_bTrriggerWaveStartEvent && ElapseTime > 2500)
        {
            m_bTrriggerWaveStartEvent = true;
            TutorialManager.Get().SendEvent(new WaveStart(_curWave));
        }
        bool isBattleEnd = false;
        // The timer only runs while unpaused and before the wave is cleared. Pausing in ClearWave,
        // OnBattleEnd, Win or Loss therefore stops both the countdown and these checks.
        if (!PauseTime && !WaveCleared)
        {
            RemainTime -= App.Clock.DeltaMillis;
            if (RemainTime <= 0 || AllHeroDead())
            {
                isBattleEnd = true;
                m_result = BattleResult.Lose;
            }
            // The enemy check runs after the lose check. On the last wave, a simultaneous timeout
            // or hero wipe is overwritten to Win when all enemies are also dead.
            if (AllEnemiesDead())
            {
                _waveCleared = true;
                if (CurWave == MaxWave)
                {
                    isBattleEnd = true;
                    m_result = BattleResult.Win;
                }
                else
                {
                    ClearWave();
                }
            }
            if (isBattleEnd)
            {
                OnBattleEnd();
                // OnBattleEnd switches the status to BattleEndTutorial when a tutorial is pending.
                // In that case Win or Loss is deferred to the branch above instead of running now.
                if (m_status != BattleState.Status.BattleEndTutorial)
                {
                    if (m_result == BattleResult.Win)
                    {
                        Win();
                    }
                    else if (m_result == BattleResult.Lose)
                    {
                        Loss();
                    }
                }
            }
            // Only the head entry is checked, so at most one refill fires per frame, in list
            // order. For example, Tick 10 fires once ElapseTime passes 10000, which means
            // RemainTime has dropped below 80000.
            if (m_helpAddEpDataList != null && m_helpAddEpDataList.Count > 0)
            {
                HelpAddEpData tempData = m_helpAddEpDataList[0];
                if (tempData.Tick * 1000 < ElapseTime)
                {
                    m_helpAddEpDataList.RemoveAt(0);
                    BevUnit tempBevUnit = BattleApp.aBattle.GetBevUnitByHeroID(tempData.HeroID);
                    if (tempBevUnit != null)
                    {
                        // Sets EP straight to the maximum; the entry's EpValue is not read here.
                        tempBevUnit.aUnitAttribute.aUnitProp.CurEP = UnitProp.MAX_EP;
                    }
                }
            }
        }
    }

    private void OnBattleEnd()
    {
        // Both sides are captured before anything else changes, so camp results reflect the exact
        // end-of-fight HP and EP.
        m_battleEndLeftUnitPropList = BattleApp.aBattle.SaveBattleUnitProp(true);
        m_battleEndRightUnitPropList = BattleApp.aBattle.SaveBattleUnitProp(false);
        PauseTime = true;
        // Pending EP refills are dropped, so none fire after the battle has ended.
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
        if (m_battleEndTutorial > 0)
        {
            m_status = Status.BattleEndTutorial;
            TutorialManager.Get().Init(m_battleEndTutorial);
            TutorialManager.Get().SendEvent(new BattleEnd());
        }
    }

    public void Win()
    {
        AudioMgr.PlayBGM("bgm_battle_win", false);
        PauseTime = true;
        if (m_battleType == BattleType.PVE)
        {
            // Stars are only rated for configs with isAppraisal. Otherwise WinStar stays 0 and is
            // sent as such.
            WinStar = 0;
            if (PveConf != null && PveConf.isAppraisal)
            {
                WinStar = 3;
                // Starts at 3 stars and loses one per dead hero, never going below 1; summoned
                // CallUnitProp units are ignored. For example, one dead hero gives 2, and three or
                // more give 1.
                for (int i = 0; i < _heros.Count; i++)
                {
                    if (_heros[i] is CallUnitProp)
                    {
                        continue;
                    }
                    if (_heros[i].Dead)
                    {
                        WinStar = Math.Max(WinStar - 1, 1);
                    }
                }
            }
            AudioMgr.PlaySE("battle_cheer");
            App.RPC.Remote.pveBattleWin(_pveID, WinStar);
        }
        else if (BattleApp.aBattle.IsRePlay())
        {
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (battleFrame != null)
            {
                battleFrame.OnBattleEnd(true);
            }
            AudioMgr.PlaySE("battle_cheer");
        }
        else if (m_battleType == BattleType.DemoBattle)
        {
            // The demo win grants the first hero in the player's list, then leaves for the hall
            // state.
            App.Prop.PushAddNewHero(App.Prop.Heros[0]);
            HallState.EnterState();
        }
        else if (m_battleType == BattleType.CAMP)
        {
            AudioMgr.PlaySE("battle_cheer");
            // On a win the camp result is sent before the frame is told. Loss does the same two
            // steps in the opposite order.
            OnCampBattleEnd(true);
            BattleFrame battleFrame2 = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (battleFrame2 != null)
            {
                battleFrame2.OnBattleEnd(true);
            }
        }
        //本地战斗直接结束
        if (SysConf.LOCAL_TEST)
        {
            BattleFrame battleFrame2 = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (battleFrame2 != null)
            {
                battleFrame2.OnBattleEnd(true);
            }
        }
    }

    private void OnCampBattleEnd(bool isWin)
    {
        // Copies both snapshots into parallel UID, HP and EP arrays for the server call. The
        // left-side rates are also written back to the matching local HeroProp by UID. Left units
        // without a matching hero, such as summons, are only sent and not stored.
        long[] leftUID = new long[m_battleEndLeftUnitPropList.Count];
        double[] leftHP = new double[m_battleEndLeftUnitPropList.Count];
        double[] leftEP = new double[m_battleEndLeftUnitPropList.Count];
        long[] rightUID = new long[m_battleEndRightUnitPropList.Count];
        double[] rightHP = new double[m_battleEndRightUnitPropList.Count];
        double[] rightEP = new double[m_battleEndRightUnitPropList.Count];
        for (int i = 0; i < m_battleEndLeftUnitPropList.Count; i++)
        {
            leftUID[i] = m_battleEndLeftUnitPropList[i].UID;
            leftHP[i] = m_battleEndLeftUnitPropList[i].HPRate;
            leftEP[i] = m_battleEndLeftUnitPropList[i].EPRate;
            for (int j = 0; j < Heros.Count; j++)
            {
                var hero = Heros[j] as HeroProp;
                if (hero == null)
                {
                    continue;
                }
                if (hero.UID == leftUID[i])
                {
                    hero.SetCampHPRate(leftHP[i]);
                    hero.SetCampEPRate(leftEP[i]);
                    break;
                }
            }
        }
        for (int i = 0; i < m_battleEndRightUnitPropList.Count; i++)
        {
            rightUID[i] = m_battleEndRightUnitPropList[i].UID;
            rightHP[i] = m_battleEndRightUnitPropList[i].HPRate;
            rightEP[i] = m_battleEndRightUnitPropList[i].EPRate;
        }
        App.RPC.Remote.campBattleEnd(_campID, isWin, leftUID, leftHP, leftEP, rightUID, rightHP, rightEP);
    }

    public void ClearWave()
    {
        // SwitchWave keeps the status off Runing, and PauseTime stops the timer. Both hold until
        // OnNewWave resumes the wave.
        m_status = Status.SwitchWave;
        PauseTime = true;
        BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        if (battleFrame != null)
        {
            battleFrame.OnWaveCleared();
        }
        // Skill timing is paused together with the wave timer. OnNewWave resumes both.
        BattleApp.aSkillTime.Pause();
        // Any EP refills not yet fired are dropped here, so in a multi-wave battle only refills
        // due within the first wave can take effect.
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
    }

    public void Loss()
    {
        AudioMgr.PlayBGM("bgm_battle_lose", false);
        PauseTime = true;
        // For PVE and replays the battle frame alone presents the loss; nothing is sent to the
        // server here.
        if (m_battleType == BattleType.PVE || BattleApp.aBattle.IsRePlay())
        {
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (battleFrame != null)
            {
                battleFrame.OnBattleEnd(false);
            }
        }
        else if (m_battleType == BattleType.DemoBattle)
        {
            // The demo loss grants the hero named first in the player's starting config and
            // returns to the hall, just as a demo win does.
            App.Prop.PushAddNewHero(App.Prop.GetHeroByID(PlayerInitConfig.dic[0].heroIDs[0]));
            HallState.EnterState();
        }
        else if (m_battleType == BattleType.CAMP)
        {
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (battleFrame != null)
            {
                battleFrame.OnBattleEnd(false);
            }
            OnCampBattleEnd(false);
        }
    }

    private bool AllHeroDead()
    {
        List<UnitProp> heroList = null;
        heroList = _heros;
        // In PVP the player's side is not fixed to the left, so GetPlayerHero picks the list that
        // holds the player's own heroes.
        if (m_battleType == BattleType.PVP || m_battleType == BattleType.PVP_REPLAY)
        {
            heroList = GetPlayerHero();
        }
        // An empty list counts as all dead, so a battle with no heroes ends as a loss on its first
        // unpaused frame.
        for (int i = 0; i < heroList.Count; i++)
        {
            if (!heroList[i].Dead)
            {
                return false;
            }
        }
        return true;
    }

    private bool AllEnemiesDead()
    {
        // Looks at the current wave's list, for example CurWave 2 reads _enemies[1]. The Math.Max
        // guard keeps the index at 0 if CurWave is ever 0.
        List<UnitProp> enemyList = _enemies[Math.Max(0, CurWave - 1)];
        if (m_battleType == BattleType.PVP || m_battleType == BattleType.PVP_REPLAY)
        {
            enemyList = GetEnemyHero();
        }
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (!enemyList[i].Dead)
            {
                return false;
            }
        }
        return true;
    }

    public void KillAllEnemies()
    {
        List<BevUnit> tempList = BattleApp.aBattle.aBevUnitList;
        if (tempList != null)
        {
            for (int i = 0; i < tempList.Count; i++)
            {
                // Every unit not on the left side is killed through its own brain, which includes
                // summoned units on the right.
                if (tempList[i].aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    continue;
                }
                else
                {
                    BevUnit tempBevUnit = tempList[i];
                    UnitBrain tempUnitBrain = tempBevUnit.aUnitBrain;
                    tempUnitBrain.KillSelf();
                }
            }
        }
    }

    public void StartBattle(int pveID, List<UnitProp> heros)
    {
        StartBattle(pveID, heros, null);
    }

    public void StartBattle(int demoBattleID)
    {
        // Recording starts only when playback is idle, so an active replay keeps its mode.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.None)
        {
            App.Playback.Play(PlayBackMgr.Mode.Record);
        }
        DemoBattleConfig demoCfg = DemoBattleConfig.dic[demoBattleID];
        ArenaRobotConfig heroRobotCfg = ArenaRobotConfig.dic[demoCfg.leftRobotTeam];
        ArenaRobotConfig enemyRobotCfg = ArenaRobotConfig.dic[demoCfg.RightRobotTeam];
        List<UnitProp> heros = new List<UnitProp>();
        // Each robot entry becomes a full HeroProp built from config level, grade, star, equipment
        // and paired skill and skill-level arrays. ResetProp then runs after these values are set.
        // The enemy loop below does the same for the right team.
        for (int i = 0; i < heroRobotCfg.robots.Length; i++)
        {
            RobotConfig cfg = RobotConfig.dic[heroRobotCfg.robots[i]];
            HeroProp robotHero = new HeroProp(cfg.heroID);
            robotHero.Level = cfg.level;
            robotHero.Grade = cfg.grade;
            robotHero.Star = cfg.star;
            foreach (int equipID in cfg.equips)
            {
                robotHero.EquipDic.Add(equipID, 0);
            }
            for (int j = 0; j < cfg.skillIDs.Length; j++)
            {
                robotHero.SkillDic.Add(cfg.skillIDs[j], cfg.skillLvs[j]);
            }
            robotHero.ResetProp();
            heros.Add(robotHero);
        }
        List<UnitProp> enemies = new List<UnitProp>();
        for (int i = 0; i < enemyRobotCfg.robots.Length; i++)
        {
            RobotConfig cfg = RobotConfig.dic[enemyRobotCfg.robots[i]];
            HeroProp robotHero = new HeroProp(cfg.heroID);
            robotHero.Level = cfg.level;
            robotHero.Grade = cfg.grade;
            robotHero.Star = cfg.star;
            foreach (int equipID in cfg.equips)
            {
                robotHero.EquipDic.Add(equipID, 0);
            }
            for (int j = 0; j < cfg.skillIDs.Length; j++)
            {
                robotHero.SkillDic.Add(cfg.skillIDs[j], cfg.skillLvs[j]);
            }
            robotHero.ResetProp();

            enemies.Add(robotHero);
        }
        // Tutorials the player has already finished are skipped. The rest are started now and
        // recorded, so EndBattle can close them.
        foreach (int id in demoCfg.tutorialID)
        {
            if (TutorialManager.Get().IsTutorialFinished(id))
            {
                continue;
            }
            m_battleTutorialList.Add(id);
            TutorialManager.Get().Init(id);
        }

        if (!TutorialManager.Get().IsTutorialFinished(demoCfg.endBattleTutorialID))
        {
            m_battleEndTutorial = demoCfg.endBattleTutorialID;
        }
        m_helpAddEpDataList = new List<HelpAddEpData>();
        // The three epAdd arrays are read in parallel by index, so they must be the same length.
        for (int i = 0; i < demoCfg.epAddHeroIDs.Length; i++)
        {
            m_helpAddEpDataList.Add(new HelpAddEpData() { HeroID = demoCfg.epAddHeroIDs[i], EpValue = demoCfg.epAddPoints[i], Tick = demoCfg.epAddTicks[i] });
        }
        StartBattle(heros, enemies, demoCfg.scene, BattleType.DemoBattle);
    }

    public void StartBattle(int pveID, List<UnitProp> heros, BattleBonusWrap bonusWrap)
    {
        if (App.Playback.GetMode() == PlayBackMgr.Mode.None)
        {
            App.Playback.Play(PlayBackMgr.Mode.Record);
        }
        // Only a recording session stores the setup command, so a replay does not record itself
        // again.
        if (App.Playback.GetMode() == PlayBackMgr.Mode.Record)
        {
            PlayBackCreateBattle cmd = new PlayBackCreateBattle
            {
                PVEID = pveID,
                Heros = heros
            };
            App.Playback.Enquene(cmd);
        }
        m_battleType = BattleType.PVE;
        _pveID = pveID;
        _bonus = bonusWrap;
        // Without a PVE config nothing else is set up: no units, no frame and no level load.
        if (PveConf != null)
        {
            DebugBattleState.DebugAddHeros(heros);
            _heros = GetSortedUnits(heros);
            for (int i = 0; i < PveConf.wave1.Length; i++)
            {
                MonsterProp monsterProp = new MonsterProp(PveConf.wave1[i]);
                // Each wave gets its own negative UID block with the monster index added. For
                // example, wave 2 monster 3 gets -9797, and wave 1 monster 0 gets -9900.
                monsterProp.SetUID(-9900 + i);
                monsterProp.SetDeadItems(GetMonsterItems(1, i));
                _enemies[0].Add(monsterProp);
            }
            for (int i = 0; i < PveConf.wave2.Length; i++)
            {
                MonsterProp monsterProp = new MonsterProp(PveConf.wave2[i]);
                monsterProp.SetUID(-9800 + i);
                monsterProp.SetDeadItems(GetMonsterItems(2, i));
                _enemies[1].Add(monsterProp);
            }
            for (int i = 0; i < PveConf.wave3.Length; i++)
            {
                MonsterProp monsterProp = new MonsterProp(PveConf.wave3[i]);
                monsterProp.SetUID(-9700 + i);
                monsterProp.SetDeadItems(GetMonsterItems(3, i));
                _enemies[2].Add(monsterProp);
            }
            DebugBattleState.DebugAddEnemies(_enemies);
            // The boss is captured before sorting, so it is the first wave-3 monster in config
            // order. Sorting builds new lists but keeps the same unit objects.
            StoreBossProp();
            for (int i = 0; i < _enemies.Length; i++)
            {
                if (_enemies[i] != null)
                {
                    _enemies[i] = GetSortedUnits(_enemies[i]);
                }
            }
            App.UI.Active(FrameID.BATTLE_FRAME);
            foreach (int id in PveConf.tutorialIDs)
            {
                if (TutorialManager.Get().IsTutorialFinished(id))
                {
                    continue;
                }
                m_battleTutorialList.Add(id);
                TutorialManager.Get().Init(id);
            }
            if (!TutorialManager.Get().IsTutorialFinished(PveConf.endBattleTutorialID))
            {
                m_battleEndTutorial = PveConf.endBattleTutorialID;
            }
            LoadBattleLevel();
        }

    }

    private void LoadBattleLevel()
    {
        // Heroes are sorted again here, since some callers reach this point without going through
        // GetSortedUnits.
        _heros = GetSortedUnits(_heros);
        // Init here, together with BattleApp.Enter, is what lets Update move into Runing once the
        // battle object appears.
        m_status = Status.Init;
        BattleApp.Enter();
    }

    private List<ItemProp> GetMonsterItems(int waveIdx, int monsterIdx)
    {
        // Without a bonus wrapper the result is null, not an empty list. Wave numbers are
        // one-based and monster indexes zero-based, matching the PVE setup calls. itemIDs and
        // itemCounts are read as parallel arrays.
        if (_bonus != null)
        {
            var items = new List<ItemProp>();
            for (int i = 0; i < _bonus.monsterBonus.Length; i++)
            {
                if (_bonus.monsterBonus[i].waveIdx == waveIdx && _bonus.monsterBonus[i].monsterIdx == monsterIdx)
                {
                    for (int j = 0; j < _bonus.monsterBonus[i].itemIDs.Length; j++)
                    {
                        items.Add(new ItemProp(_bonus.monsterBonus[i].itemIDs[j], _bonus.monsterBonus[i].itemCounts[j]));
                    }
                }
            }
            return items;
        }
        return null;
    }

    /// <summary>
    /// 回放战报
    /// </summary>
    internal void StartBattle(BattleReport wrap, bool isReplay)
    {
        // Unlike the other setups, this one does not fill the unit lists itself. It builds a
        // create command and the report's skill and effect commands, and playback in Replay mode
        // takes over from there.
        ReportInfo = wrap.info;
        Logger.LogMsg("play report, leftWin=" + wrap.info.isLeftWin);
        List<UnitProp> leftHeros = new List<UnitProp>();
        foreach (var item in wrap.info.leftTeam.heros)
        {
            var hero = new HeroProp();
            hero.ParseWrap(item);
            leftHeros.Add(hero);
        }
        List<UnitProp> rightHeros = new List<UnitProp>();
        foreach (var item in wrap.info.rightTeam.heros)
        {
            var hero = new HeroProp();
            hero.ParseWrap(item);
            rightHeros.Add(hero);
        }
        var cmdList = new List<PlayBackEntityBase>();
        var cmd = new PlayBackCreateBattle
        {
            Tick = -1,
            IsPVP = true,
            BattleType = isReplay ? BattleType.PVP_REPLAY : BattleType.PVP,
            PVEID = -1,
            enemies = rightHeros,
            Heros = leftHeros
        };
        cmdList.Add(cmd);
        foreach (var item in wrap.reportSkills)
        {
            var skillCmd = new PlayBackPVPSkill();
            skillCmd.Tick = item.timestamp;
            skillCmd.UID = item.uid;
            skillCmd.SkillID = item.skillID;
            // Reports hold a single fight, so every command is tagged as wave 1.
            skillCmd.Wave = 1;
            skillCmd.TargetList = item.targetUIDs;
            skillCmd.CallUnitUID = item.callUnitUID;
            cmdList.Add(skillCmd);
            Logger.LogWarning(SkillConfig.dic[skillCmd.SkillID].desc + "  uid:" + item.uid + " tick:" + item.timestamp);
        }
        foreach (var item in wrap.reportEffect)
        {
            var effectCmd = new PlayBackSkillEffect();
            effectCmd.Tick = item.timestamp;
            effectCmd.UID = item.uid;
            effectCmd.Wave = 1;
            effectCmd.curEP = item.curEP;
            effectCmd.buffIDs = item.buffIDs;
            effectCmd.curHP = item.curHP;
            effectCmd.srcCurEP = item.srcCurEP;
            effectCmd.srcCurHP = item.srcCurHP;
            effectCmd.srcSkillImplID = item.srcSkillImplID;
            effectCmd.srcUID = item.srcUID;
            effectCmd.effectState = item.effectState;
            effectCmd.srcBuffID = item.srcBuffID;
            cmdList.Add(effectCmd);
        }

        // Skill and effect entries are merged into a single tick-ordered queue before playback
        // starts.
        cmdList.Sort(PlayBackEntityBase.SortByTick);
        Queue<PlayBackEntityBase> queue = new Queue<PlayBackEntityBase>();
        for (int i = 0; i < cmdList.Count; i++)
        {
            queue.Enqueue(cmdList[i]);
        }
        App.Playback.InitData(queue);
        App.Playback.Play(PlayBackMgr.Mode.Replay);
    }

    /// <summary>
    /// 回放战报
    /// </summary>
    internal void StartBattle(BossBattleReport wrap)
    {
        //添加我方英雄
        var heroArray = App.Prop.GetTeamByID(10).Heros;
        // Empty slots in the team's hero array are skipped.
        var heros = new List<UnitProp>();
        foreach (var hero in heroArray)
        {
            if (hero == null)
            {
                continue;
            }
            heros.Add(hero);
        }

        List<UnitProp> bosss = new List<UnitProp>();
        // A single boss is built from the first boss config entry. The report supplies its UID and
        // starting HP.
        var boss = new MonsterProp(BossDataConfig.dic[0].monsterID);
        boss.SetUID(wrap.bossUID);
        boss.CurHP = wrap.bossHP;
        bosss.Add(boss);
        var cmdList = new List<PlayBackEntityBase>();
        var cmd = new PlayBackCreateBattle
        {
            Tick = -1,
            IsPVP = true,
            BattleType = BattleType.BOSS,
            PVEID = -1,
            enemies = bosss,
            Heros = heros
        };
        cmdList.Add(cmd);
        foreach (var item in wrap.reportSkills)
        {
            var skillCmd = new PlayBackPVPSkill();
            skillCmd.Tick = item.timestamp;
            skillCmd.UID = item.uid;
            skillCmd.SkillID = item.skillID;
            skillCmd.Wave = 1;
            skillCmd.TargetList = item.targetUIDs;
            skillCmd.CallUnitUID = item.callUnitUID;
            cmdList.Add(skillCmd);
            Logger.LogWarning(SkillConfig.dic[skillCmd.SkillID].id + " " + SkillConfig.dic[skillCmd.SkillID].name + "  uid:" + item.uid + " tick:" + item.timestamp);
        }
        foreach (var item in wrap.reportEffect)
        {
            var effectCmd = new PlayBackSkillEffect();
            effectCmd.Tick = item.timestamp;
            effectCmd.UID = item.uid;
            effectCmd.Wave = 1;
            effectCmd.curEP = item.curEP;
            effectCmd.buffIDs = item.buffIDs;
            effectCmd.curHP = item.curHP;
            effectCmd.srcCurEP = item.srcCurEP;
            effectCmd.srcCurHP = item.srcCurHP;
            effectCmd.srcSkillImplID = item.srcSkillImplID;
            effectCmd.srcUID = item.srcUID;
            effectCmd.effectState = item.effectState;
            effectCmd.srcBuffID = item.srcBuffID;
            cmdList.Add(effectCmd);
        }

        cmdList.Sort(PlayBackEntityBase.SortByTick);
        Queue<PlayBackEntityBase> queue = new Queue<PlayBackEntityBase>();
        for (int i = 0; i < cmdList.Count; i++)
        {
            queue.Enqueue(cmdList[i]);
        }
        App.Playback.InitData(queue);
        App.Playback.Play(PlayBackMgr.Mode.Replay);
    }


    internal void StartBattle(HeroWrap[] myheros, CampTeamWrap wrap)
    {
        List<UnitProp> leftHeros = new List<UnitProp>();
        foreach (var item in myheros)
        {
            Debug.LogWarning("hero:" + item.uid);
            var hero = new HeroProp();
            hero.ParseWrap(item);
            // Current EP and HP are taken from the camp values, so a hero enters a camp fight with
            // whatever was left from earlier fights.
            hero.CurEP = hero.CampEP;
            hero.CurHP = hero.CampHP;
            leftHeros.Add(hero);
        }
        List<UnitProp> rightHeros = new List<UnitProp>();
        foreach (var item in wrap.heros)
        {
            Debug.LogWarning("enemy:" + item.uid);
            var hero = new HeroProp();
            hero.ParseWrap(item);
            hero.CurEP = hero.CampEP;
            hero.CurHP = hero.CampHP;
            rightHeros.Add(hero);
        }
        _campID = wrap.campID;
        StartBattle(leftHeros, rightHeros, "bbg_darkforest_bridge", BattleType.CAMP);
    }

    public void StartBattle(List<UnitProp> heros, List<UnitProp> enemies, string scene, BattleType battleType)
    {
        // Used for demo and camp battles. PveID -1 leaves PveConf null, so MaxWave is 1, rewards
        // are 0, and only wave list 0 is used.
        m_battleType = battleType;
        _pveID = -1;
        _heros = GetSortedUnits(heros);
        _enemies[0] = GetSortedUnits(enemies);
        App.UI.Active(FrameID.BATTLE_FRAME);
        LoadBattleLevel();
    }

    public void MoveNextWave()
    {
        // Increments the wave so AllEnemiesDead checks the next list. The timer stays paused until
        // OnNewWave.
        _waveCleared = false;
        _curWave++;
        BattleApp.aBattle.MoveToNextWave();
    }

    public void OnNewWave()
    {
        m_status = Status.Runing;
        var battleFrame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        if (battleFrame != null)
        {
            battleFrame.RefreshWaveLab();
        }
        PauseTime = false;
        // Each wave gets a fresh 90-second budget, which also resets ElapseTime to 0 for the
        // start-event and EP timing.
        RemainTime = 90 * 1000;
        BattleApp.aSkillTime.Resume();
        m_bTrriggerWaveStartEvent = false;
        App.Playback.Reset();
        BattleApp.aBattle.OnNextWave();
    }

    public void ResetBattle()
    {
        // Battle type, camp ID, bonus and boss are not cleared here; the next setup overwrites
        // them.
        _pveID = 0;
        _heros.Clear();
        for (int i = 0; i < _enemies.Length; i++)
        {
            _enemies[i].Clear();
        }
        CoinGotten = 0;
        _itemsGotten.Clear();
        RemainTime = 90 * 1000;
        // Starts paused, so Update runs no countdown until OnNewWave unpauses.
        PauseTime = true;
        _curWave = 1;
        _waveCleared = false;
        WinStar = 0;
    }

    public void EndBattle()
    {
        // The battle app is exited only when a battle object exists.
        if (BattleApp.aBattle != null)
        {
            BattleApp.aBattleApp.Exit();
        }
        m_bTriggerStartEvent = false;
        m_bTrriggerWaveStartEvent = false;
        if (m_helpAddEpDataList != null)
        {
            m_helpAddEpDataList.Clear();
        }
        m_helpAddEpDataList = null;
        foreach (int id in m_battleTutorialList)
        {
            TutorialManager.Get().ClearTutorialData(id);
            TutorialManager.Get().FinishTutorial(id);
        }
        m_battleTutorialList.Clear();
        // The pending end tutorial is marked finished as well, so it does not come back next time.
        if (m_battleEndTutorial > 0)
        {
            TutorialManager.Get().FinishTutorial(m_battleEndTutorial);
        }
        m_battleEndTutorial = -1;
    }

    private int GetBonusValue(PlayerProp.AwardType awardType)
    {
        if (PveConf == null)
        {
            return 0;
        }
        // bonusIDs and bonusCounts are read as parallel arrays. The first entry matching the award
        // type wins, and 0 means not listed.
        for (int i = 0; i < PveConf.bonusIDs.Length; i++)
        {
            if (PveConf.bonusIDs[i] == (int)awardType)
            {
                return PveConf.bonusCounts[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// Insertion sort into a new list, ordered by RowType and then ID, both ascending; the input
    /// list is left as is. A unit goes after units with equal keys. For example, inserting RowType
    /// 1 ID 1 into [RowType 0 ID 5, RowType 1 ID 2] puts it at index 1.
    /// </summary>
    private List<UnitProp> GetSortedUnits<T>(List<T> units) where T : UnitProp
    {
        var list = new List<UnitProp>();
        for (int i = 0; i < units.Count; i++)
        {
            int j = 0;
            for (j = 0; j < list.Count; j++)
            {
                var unit1 = list[j];
                var unit2 = (UnitProp)units[i];
                if (unit2.RowType < unit1.RowType)
                {
                    break;
                }
                if (unit2.RowType == unit1.RowType && unit2.ID < unit1.ID)
                {
                    break;
                }
            }
            list.Insert(j, units[i]);
        }
        return list;
    }

    private void StoreBossProp()
    {
        // Only index 2, the third wave, is used, and only its first unit is taken. An empty third
        // wave leaves the stored boss unchanged.
        for (int i = 0; i < _enemies.Length; i++)
        {
            if (_enemies[i] != null && i == 2)
            {
                for (int j = 0; j < _enemies[i].Count; j++)
                {
                    if (j == 0)
                    {
                        _bossProp = _enemies[i][j];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides by the first non-summoned unit on the right side. If its UID is one of the player's
    /// own heroes, the right side is the player's; otherwise the left is. Returns null when the
    /// right side has only summons or is empty.
    /// </summary>
    public List<UnitProp> GetPlayerHero()
    {
        //竞技场玩家战斗左右席位是随机的，需要判断哪边是玩家，目前方法是通过玩家英雉UID是否有效，我们认为由玩家出手的技能是合法的

        foreach (var unit1 in _enemies[0])
        {
            if (unit1 is CallUnitProp)
            {

            }
            else
            {
                HeroProp hero = App.Prop.GetHeroByUID(unit1.UID);
                if (hero != null)
                {
                    return _enemies[0];
                }
                else
                {
                    return _heros;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Mirror of GetPlayerHero, judged from the left side. A left unit that is not one of the
    /// player's heroes means the left side is the enemy.
    /// </summary>
    public List<UnitProp> GetEnemyHero()
    {
        //竞技场玩家战斗左右席位是随机的，需要判断哪边是玩家，目前方法是通过玩家英雉UID是否有效，我们认为由玩家出手的技能是合法的

        foreach (var unit1 in _heros)
        {
            if (unit1 is CallUnitProp)
            {

            }
            else
            {
                HeroProp hero = App.Prop.GetHeroByUID(unit1.UID);
                if (hero == null)
                {
                    return _heros;
                }
                else
                {
                    return _enemies[0];
                }
            }
        }
        return null;
    }

    public void SetBossMaxHp(int lv)
    {
        // Max HP grows linearly from the first config entry's first base and per-level values. For
        // example, base 1000, per-level 50 and level 3 give 1150.
        m_MaxBossHp = BossDataConfig.dic[0].baseProps[0] + lv * BossDataConfig.dic[0].propPerLvs[0];
    }

    public float GetBossMaxHp() {
        return m_MaxBossHp;
    }
}
