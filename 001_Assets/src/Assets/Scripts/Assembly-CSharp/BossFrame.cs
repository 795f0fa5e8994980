/*
 * Drives the world boss screen. Init creates two BossFrameLogic objects, and the one matching
 * m_Wrap.bossStarted handles Active, Refresh and Update; Refresh deactivates the old one when the
 * phase flips. SetWrap must come before Active or Refresh, because both read m_Wrap; it also
 * caches attack count, last battle time and boost values. The frame shows HP, rank and damage
 * labels, countdowns and a boss figure under the dedicated boss camera. That camera is switched on
 * with the frame and off when it closes, after which unused resources are released.
 */
using System;
using dalmetor;
using UnityEngine;
using UnityFramework.Resource;
using tutorial;

internal class BossFrame : BaseFrame
{
    /// <summary>
    /// Index 0 handles the not-started phase (BossUnOpenTime), index 1 the started phase
    /// (BossOpenTime).
    /// </summary>
    private BossFrameLogic[] m_Logic = new BossFrameLogic[2];

    private int m_LogicIdx;

    private BossWrap m_Wrap;

    /// <summary>
    /// Read by BossBonusFrame.Active; while true, the reward popup is stored but not opened.
    /// </summary>
    public static bool IsConServToBattle = false;

    private int m_PlayerAttackCount;

    private double m_curBossHp;

    private UnitFigure m_BossFigure;

    private double m_MyDamage;

    /// <summary>
    /// This and the next two boost fields are written only through BossBoost.
    /// </summary>
    public long m_LastCoinBoostTime;

    public int m_StoneBoostCount;

    public int m_BoostLv;

    /// <summary>
    /// Set from the wrap and reset to 0 by BossRevive.
    /// </summary>
    public long m_LastBattleTime;

    public BossFrame()
        : base(FrameID.BOSS_FRAME, "BossFrame")
    {
    }

    private BossFrameNGUI Script
    {
        get { return (FrameObj ? FrameObj.GetComponent<BossFrameNGUI>() : null); }
    }

    public override void Init()
    {
        if (Script != null)
        {
            m_LogicIdx = 1;
            m_Logic[1] = new BossOpenTime(this, Script);
            m_Logic[0] = new BossUnOpenTime(this, Script);
            BattleCamMgr.Init(App.Instance.tk2dBossFrameCam);
            BossFrameLogic[] logic = m_Logic;
            for (int i = 0; i < logic.Length; i++)
            {
                logic[i].Init();
            }

            // Team 10 is created from the player's heroes when it is missing or has no heroes.
            if (App.Prop.GetTeamByID(10) == null)
            {
                CreateBossTeam();
            }
            else if (App.Prop.GetTeamByID(10).Heros.Length == 0)
            {
                CreateBossTeam();
            }

            Script.changeHpLabel.gameObject.SetActive(false);
            Script.BtnManualListener.onClick = (go) => { App.UI.Active(FrameID.BOSS_EXPLAIN_FRAME); };
            Script.BtnRankingListener.onClick = (go) => { App.UI.Active(FrameID.BOSS_HURT_RANK_FRAME); };
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnStartBattleListener, "start_boss_battle");
        }

        base.Init();
    }

    public override void Active()
    {
        if (Script != null)
        {
            // When ArenaUID is zero or below, the player name frame is opened as well.
            if (App.Prop.Player.ArenaUID <= 0)
            {
                PlayerNameFrame.ActiveFrame(false, true);
            }

            // BossBonusFrame closes itself again if no reward wrap is stored.
            App.UI.Active(FrameID.BOSS_BONUS_FRAME);
            Script.OpenObj.SetActive(false);
            Script.UnOpenObj.SetActive(false);
            App.Instance.tk2dBossFrameCam.gameObject.SetActive(true);
            // Both phase panels are hidden first, then the logic for the current phase is
            // activated.
            m_LogicIdx = (m_Wrap.bossStarted ? 1 : 0);
            m_Logic[m_LogicIdx].Active(m_Wrap);
            // The figure uses the monster from boss config entry 0; the load callback sets up its
            // animator with the scale from the figure unit config.
            m_BossFigure = new UnitFigure(MonsterConfig.dic[BossDataConfig.dic[0].monsterID].figureID, "boss", App.Instance.tk2dBossFrameCam.transform, delegate (dalmetorAnimator dalmetorAni)
            {
                BossFrameLogic.InitFigure(dalmetorAni, 3, (float)FigureUnitConfig.dic[2104].battleScale);
            });
        }

        base.Active();
    }

    public override void DeActive()
    {
        // Tears down in order: the figure, then the camera, then both logics, and last the
        // resource release.
        base.DeActive();
        if (Script != null)
        {
            if (m_BossFigure != null)
            {
                m_BossFigure.DeInit();
                m_BossFigure = null;
            }

            App.Instance.tk2dBossFrameCam.gameObject.SetActive(false);
            BossFrameLogic[] logic = m_Logic;
            foreach (BossFrameLogic bossFrameLogic in logic)
            {
                bossFrameLogic.DeActive();
            }

            ReleaseAni();
        }
    }

    private void ReleaseAni()
    {
        // Frees the 2D animation resources and the framework's unused objects first, then asks
        // Unity to unload assets that are no longer referenced.
        sm2dResManager.ReleaseAllResource();
        UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script != null)
        {
            // If the visible panel belongs to the other phase, the logic at the old index is
            // deactivated before the index switches.
            if (m_Wrap.bossStarted && Script.UnOpenObj.activeInHierarchy)
            {
                m_Logic[m_LogicIdx].DeActive();
            }
            else if (!m_Wrap.bossStarted && Script.OpenObj.activeInHierarchy)
            {
                m_Logic[m_LogicIdx].DeActive();
            }

            Script.OpenObj.SetActive(false);
            Script.UnOpenObj.SetActive(false);
            m_LogicIdx = (m_Wrap.bossStarted ? 1 : 0);
            m_Logic[m_LogicIdx].Refresh(m_Wrap);
            Script.attackCountLabel.text = "[19f5ff]" + m_PlayerAttackCount + TextConfig.dic[10007].value;
            Script.goldCountLabel.text = BossDataConfig.dic[0].boostCoinCost.ToString();
            // The wrap's own figures are passed with the local UID, so rank and damage labels
            // refresh too.
            RefreshHurtRankBossHp(m_Wrap.damage, m_Wrap.rank, m_Wrap.bossHP, App.Prop.Player.UID);
            RefreshBoostUI();
        }
    }

    public override void Update()
    {
        base.Update();
        if (Script != null)
        {
            m_Logic[m_LogicIdx].Update();
        }
    }

    public void SetWrap(BossWrap wrap)
    {
        m_Wrap = wrap;
        m_curBossHp = wrap.bossHP;
        m_LastBattleTime = wrap.lastBattleTime;
        m_PlayerAttackCount = wrap.attackCount;
        BossBoost(wrap.boostLv, wrap.lastBoostTime, wrap.goldBoostCount);
    }

    /// <summary>
    /// Handles a damage update for any player. Only the started-phase logic receives the damage
    /// value, and rank and personal damage change only when the update carries the local player's
    /// UID.
    /// </summary>
    public void UpdateHp(double bossHP, BossDamWrap wrap)
    {
        if (Script == null)
        {
            return;
        }

        BossOpenTime bossOpenTime = m_Logic[m_LogicIdx] as BossOpenTime;
        if (bossOpenTime != null)
        {
            bossOpenTime.UpHeroCount(wrap.damage);
        }

        RefreshHurtRankBossHp(wrap.damage, wrap.rank, bossHP, wrap.playerUID);
    }

    public void BossRevive()
    {
        m_LastBattleTime = 0L;
    }

    public void EnterBattle()
    {
        m_PlayerAttackCount++;
    }

    public void ResetPlayerAttackCount()
    {
        m_PlayerAttackCount = 0;
    }

    public void BossBoost(int lv, long lastCoinBoostTime, int goldBoostCount)
    {
        m_LastCoinBoostTime = lastCoinBoostTime;
        m_StoneBoostCount = goldBoostCount;
        m_BoostLv = lv;
        RefreshBoostUI();
    }

    /// <summary>
    /// Max HP is base + bossLv × per-level growth from boss config entry 0: base 100000, growth
    /// 5000 and level 4 give 120000. Below 10% remaining, the current HP number is hidden. Below
    /// 20%, the bar switches sprite. Bar width is the ratio × 393.
    /// </summary>
    private void RefreshHurtRankBossHp(double dam, int rank, double bossHP, long uid)
    {
        double num = BossDataConfig.dic[0].baseProps[0] + (double)(m_Wrap.bossLv * BossDataConfig.dic[0].propPerLvs[0]);
        double num2 = bossHP / num;
        string text = ((long)bossHP).ToString("f0") + " / " + num.ToString("f0");
        if (num2 < 0.10000000149011612)
        {
            text = "xxxxxx / " + num.ToString("f0");
        }

        Script.bossHpLabel.text = text;
        Script.bossHpSpSprite.spriteName = ((!(num2 < 0.20000000298023224)) ? "boss_xue_1" : "boss_xue_2");
        Script.bossHpSpSprite.transform.localScale = new Vector3((float)num2 * 393f, Script.bossHpSpSprite.transform.localScale.y, 1f);
        // m_MyDamage holds the last value for the local player, so other players' updates redraw
        // the share with it.
        if (uid == App.Prop.Player.UID)
        {
            m_MyDamage = dam;
            Script.curRankLabel.text = "[19f5ff]" + rank;
        }

        // Share = my damage / HP lost so far, with the divisor at least 10: 3000 of 12000 lost
        // shows 25.00%.
        Script.addUpHurtLabel.text = "[19f5ff]" + m_MyDamage.ToString("f0") + "[ffffff](" + (m_MyDamage * 100.0 / Math.Max(10.0, num - bossHP)).ToString("f2") + "%)";
    }

    private void RefreshBoostUI()
    {
        if (Script == null)
        {
            return;
        }

        // Each boost level adds 10% to the label: level 3 shows 30%.
        Script.hurtAddLabel.text = "[ff3c00]" + TextConfig.dic[8108].value + "： " + 10 * m_BoostLv + "%";
        // The stone cost is read by boost count, clamped to the last purchase entry: with 5
        // entries, count 7 uses entry 4.
        Script.stoneCountLabel.text = PurchaseConfig.dic[Math.Min(PurchaseConfig.arr.Count - 1, m_StoneBoostCount)].bossBoost.ToString();
    }

    /// <summary>
    /// names must hold at least three entries, for first to third place.
    /// </summary>
    public void RefreshUnOpenPlayerName(string[] names)
    {
        Script.stNameLabel.text = names[0];
        Script.ndNameLabel.text = names[1];
        Script.rdNameLabel.text = names[2];
        Script.stFootNameLabel.text = names[0];
        Script.ndFootNameLabel.text = names[1];
        Script.rdFootNameLabel.text = names[2];
        Script.killNameLabel.text = m_Wrap.killer.playerName;
    }

    public void RefreshBossLevel(int level)
    {
        Script.bossLevelLabel.text = "[ffaa0a]Lv" + level;
        Script.bossFootNameLabel.text = FigureUnitConfig.dic[MonsterConfig.dic[BossDataConfig.dic[0].monsterID].figureID].name;
    }

    /// <summary>
    /// When support is unavailable, the button's collider is off and a countdown replaces the cost.
    /// Remaining = boostTime − elapsed seconds, shown as mm:ss: 600 − 135 = 465 shows 07:45.
    /// </summary>
    public void RefreshCoinSupportBtn(bool canSupport, long coinSupportElapseS)
    {
        UIImageButton component = Script.BtnGoldSupportListener.GetComponent<UIImageButton>();
        UISprite componentInChildren = Script.BtnGoldSupportListener.GetComponentInChildren<UISprite>();
        if (componentInChildren == null)
        {
            return;
        }

        if (canSupport)
        {
            component.GetComponent<BoxCollider>().enabled = true;
            componentInChildren.spriteName = "jbgw";
            component.normalSprite = "jbgw";
            component.hoverSprite = "jbgw";
            component.pressedSprite = "jbgw_2";
            component.disabledSprite = "jbgw";
            Script.goldCountLabel.gameObject.SetActive(true);
            Script.goldIconSprite.gameObject.SetActive(true);
            Script.goldTimeLabel.gameObject.SetActive(false);
        }
        else
        {
            component.GetComponent<BoxCollider>().enabled = false;
            componentInChildren.spriteName = "jbgw_3";
            component.normalSprite = "jbgw_3";
            component.hoverSprite = "jbgw_3";
            component.pressedSprite = "jbgw_3";
            component.disabledSprite = "jbgw_3";
            Script.goldCountLabel.gameObject.SetActive(false);
            Script.goldIconSprite.gameObject.SetActive(false);
            Script.goldTimeLabel.gameObject.SetActive(true);
            long num = BossDataConfig.dic[0].boostTime - coinSupportElapseS;
            Script.goldTimeLabel.text = (num / 60L).ToString("D2") + ":" + (num % 60L).ToString("D2");
        }
    }

    public void RefreshBattleStart(bool canStart, long dieElapseS)
    {
        if (canStart)
        {
            Script.startBattleLabel.text = TextConfig.dic[8109].value;
            Script.stoneIconSprite.gameObject.SetActive(false);
            // The open window starts at today's local date with the hour and minute from config.
            // Remaining seconds are bossTime minus the seconds elapsed since that start.
            DateTime dateTime = new DateTime(App.Clock.LocalTime.Year, App.Clock.LocalTime.Month, App.Clock.LocalTime.Day, BossDataConfig.dic[0].startTime[0], BossDataConfig.dic[0].startTime[1], 0);
            long utcMsByDateTime = DateTimeUtils.GetUtcMsByDateTime(dateTime);
            long num = (long)BossDataConfig.dic[0].bossTime - (App.Clock.LocalUTCMillis - utcMsByDateTime) / 1000;
            Script.startBattleDescLabel.text = "[ecbb66]" + TextConfig.dic[8110].value + "：[ffefd7]" + (num / 60L).ToString("D2") + ":" + (num % 60L).ToString("D2");
        }
        else
        {
            // Otherwise the revive countdown is reviveTime − seconds since death, next to the
            // revive gold cost.
            long num2 = (long)BossDataConfig.dic[0].reviveTime - dieElapseS;
            Script.startBattleLabel.text = "[ff0000]" + (num2 / 60L).ToString("D2") + ":" + (num2 % 60L).ToString("D2") + "[-]" + TextConfig.dic[8111].value;
            Script.startBattleDescLabel.text = "[ecbb66]" + TextConfig.dic[8112].value + "：     [ffefd7]" + BossDataConfig.dic[0].reviveGoldCost.ToString();
            Script.stoneIconSprite.gameObject.SetActive(true);
        }
    }

    public void RefreshRemainOpenTime(long remainTimeLenS)
    {
        // Formats seconds as hh:mm:ss: 3725 shows 01:02:05.
        Script.remainOpenTimeLabel.text = "[ffefd7]" + (remainTimeLenS / 3600L).ToString("D2") + ":" + (remainTimeLenS % 3600 / 60L).ToString("D2") + ":" + (remainTimeLenS % 3600 % 60L).ToString("D2");
    }

    private void CreateBossTeam()
    {
        if (App.Prop.Heros.Count == 0)
        {
            return;
        }

        // The array length equals the hero count, but only the first five entries get UIDs; any
        // others stay 0.
        long[] array = new long[App.Prop.Heros.Count];
        for (int i = 0; i < App.Prop.Heros.Count; i++)
        {
            if (i < 5)
            {
                array[i] = App.Prop.Heros[i].UID;
            }
        }

        App.RPC.Remote.heroTeams(10, array);
    }

    public int GetBosstLv()
    {
        return m_BoostLv;
    }

    public int GetBossLv()
    {
        return m_Wrap.bossLv;
    }

    /// <summary>
    /// Clones the hidden template label under the same parent and transform, then moves it up to y
    /// 100 over 0.8 s while fading it out over 1 s. The clone is returned to the caller; nothing in
    /// this frame destroys it.
    /// </summary>
    public GameObject ShowBossJumpHp(int hp)
    {
        if (Script == null)
        {
            return null;
        }

        GameObject gameObject = UnityEngine.Object.Instantiate(Script.changeHpLabel.gameObject) as GameObject;
        gameObject.transform.parent = Script.changeHpLabel.transform.parent;
        gameObject.transform.localPosition = Script.changeHpLabel.transform.localPosition;
        gameObject.transform.localScale = Script.changeHpLabel.transform.localScale;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.SetActive(true);
        gameObject.GetComponent<UILabel>().text = "[ff0000]" + hp;
        TweenPosition.Begin(gameObject, 0.8f, new Vector3(gameObject.transform.localPosition.x, 100f, gameObject.transform.localPosition.z));
        TweenAlpha.Begin(gameObject, 1f, 0f);
        return gameObject;
    }
}
