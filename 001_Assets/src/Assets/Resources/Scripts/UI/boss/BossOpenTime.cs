/*
 * Drives the boss frame while the boss fight is open, together with a crowd of hero figures that
 * walk to the boss and strike it. Active requests boss info and shows the connecting frame, and
 * Refresh resets the spawn counters and wires the four buttons. Each Update refreshes the
 * coin-boost and battle timers and can start one battle when auto battle is on. It then advances
 * the living HeroBev figures and spawns a new one when UpHeroCount has flagged a boss HP change
 * and a random interval has passed. After six spawns the next due spawn becomes a three-second
 * pause, after which all figures are cleared and assets released.
 */
using UnityEngine;
using System.Collections.Generic;
using dalmetor;

partial class BossOpenTime : BossFrameLogic
{
    string m_BossName;
    int m_BossLv;

    /// <summary>
    /// Seconds that must pass before the next spawn. It starts at 2 and is re-rolled between 0.75
    /// and 1.25 at each due spawn.
    /// </summary>
    float m_RandomTimeLen = 2f;
    /// <summary>
    /// Seconds gathered since the last spawn. Refresh sets it to 2, which already meets any
    /// interval, so the first HP change after Refresh spawns a hero on the next Update.
    /// </summary>
    float m_AddupTimeLen;
    int m_RandomCount;
    /// <summary>
    /// Counts down the pause after a wave. While it is positive, Update returns before the spawn
    /// logic.
    /// </summary>
    float m_WaitTimeLen;
    List<HeroBev> m_Heros = new List<HeroBev>();
    bool m_IsAutoBattle;
    bool m_UseGoldSupport;
    /// <summary>
    /// Makes auto battle issue OnStartBattle only once per activation. DeActive clears it again.
    /// </summary>
    bool m_StartedBattle;

    /// <summary>
    /// Set by UpHeroCount and consumed by each due spawn, so at most one hero spawns per reported
    /// HP change.
    /// </summary>
    bool m_CanUpdateHeroCount;
    double m_BossHpChange;

    public BossOpenTime(BossFrame bossFrame, BossFrameNGUI script) : base(bossFrame, script)
    {
        m_IsAutoBattle = false;
        m_StartedBattle = false;
    }

    public override void Active(BossWrap wrap)
    {
        base.Active(wrap);
        App.RPC.Remote.BossInfo();
        App.UI.Active(FrameID.CONNECTING_FRAME);
    }

    public override void Refresh(BossWrap wrap)
    {
        base.Refresh(wrap);
        ClearHero();
        m_Script.OpenObj.SetActive(true);
        m_Script.footNameObj.SetActive(false);
        m_AddupTimeLen = 2f;
        m_RandomCount = 0;
        m_WaitTimeLen = 0f;

        m_Script.BtnAutoBattleListener.onClick = OnAutoBattle;
        m_Script.BtnStoneSupportListener.onClick = OnStoneSupport;
        m_Script.BtnGoldSupportListener.onClick = OnGoldSupport;
        m_Script.BtnStartBattleListener.onClick = OnStartBattle;
    }

    public override void DeActive()
    {
        base.DeActive();
        ClearHero();
        m_StartedBattle = false;
    }

    public override void Update()
    {
        // Whole seconds elapsed since m_LastCoinBoostTime. While this is below the configured
        // boostTime, the button is refreshed with false, and otherwise with true.
        long coinBoostRemainTime = (App.Clock.LocalUTCMillis - m_BossFrame.m_LastCoinBoostTime) / 1000;
        if (coinBoostRemainTime < BossDataConfig.dic[0].boostTime)
        {
            m_BossFrame.RefreshCoinSupportBtn(false, coinBoostRemainTime);
        }
        else
        {
            m_BossFrame.RefreshCoinSupportBtn(true, coinBoostRemainTime);
        }

        long battleRemainTime = (App.Clock.LocalUTCMillis - m_BossFrame.m_LastBattleTime) / 1000;
        m_BossFrame.RefreshBattleStart(true, battleRemainTime);

        // With auto battle on, the first Update after activation starts the battle and skips the
        // rest of that frame.
        if (m_IsAutoBattle && !m_StartedBattle)
        {
            m_StartedBattle = true;
            OnStartBattle(null);
            return;
        }

        // Finished heroes stay in the list, hidden, until ClearHero removes them.
        foreach (var item in m_Heros)
        {
            if (item.aCompleteTask)
                continue;

            item.Update();
        }

        // When the pause runs out, every hero is destroyed and ReleaseAssets runs. Nothing spawns
        // while the pause lasts.
        if (m_WaitTimeLen > 0f)
        {
            m_WaitTimeLen -= Time.deltaTime;
            if (m_WaitTimeLen <= 0f)
            {
                ClearHero();
                ReleaseAssets();
            }
            return;
        }

        m_AddupTimeLen += Time.deltaTime;
        // Example: after Refresh the counter is 2, so the first UpHeroCount spawns a hero. The
        // interval is then re-rolled, say to 0.9 s, and the counter restarts at 0. The seventh due
        // spawn makes no hero; it starts the 3 s pause and resets the count without resetting the
        // counter.
        if (m_AddupTimeLen >= m_RandomTimeLen && m_CanUpdateHeroCount)
        {
            m_CanUpdateHeroCount = false;
            m_RandomTimeLen = Random.Range(0.75f, 1.25f);
            m_RandomCount++;

            if (m_RandomCount > 6)
            {
                m_WaitTimeLen = 3f;
                m_RandomCount = 0;
                return;
            }

            m_AddupTimeLen = 0f;

            // Every hero walks toward m_Poss[3], inherited from BossFrameLogic, and clones
            // footNameObj for its name label.
            m_Heros.Add(new HeroBev(this, m_Poss[3], m_Script.footNameObj));
        }
    }

    /// <summary>
    /// The stored change is read by each HeroBev when it is constructed and later shown as its HP
    /// jump number.
    /// </summary>
    public void UpHeroCount(double hpChange)
    {
        m_BossHpChange = hpChange;
        m_CanUpdateHeroCount = true;
    }

    public double GetBossHpChange()
    {
        return m_BossHpChange;
    }

    /// <summary>
    /// Destroys every hero's objects, whether finished or not, then empties the list.
    /// </summary>
    private void ClearHero()
    {
        foreach (var item in m_Heros)
        {
            item.Destroy();
        }
        m_Heros.Clear();
    }

    void ReleaseAssets()
    {
        sm2dResManager.ReleaseAllResExceptBoss();
        UnityFramework.Resource.UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A toggle. Turning it on again after a battle has started does nothing more until DeActive
    /// clears m_StartedBattle.
    /// </summary>
    void OnAutoBattle(GameObject obj)
    {
        m_IsAutoBattle = !m_IsAutoBattle;
    }

    /// <summary>
    /// The price shown is the bossBoost of the PurchaseConfig entry keyed by the current
    /// stone-boost count. If that key is absent, the last entry is used, so with a count of 5 and
    /// no key 5, the last row's price appears. Confirming sends BossBoost(true).
    /// </summary>
    void OnStoneSupport(GameObject obj)
    {
        int nextRechargeId = 0;
        if(PurchaseConfig.dic.ContainsKey(m_BossFrame.m_StoneBoostCount))
        {
            nextRechargeId = PurchaseConfig.dic[m_BossFrame.m_StoneBoostCount].bossBoost;
        }
        else
        {
            nextRechargeId = PurchaseConfig.arr[PurchaseConfig.arr.Count-1].bossBoost;
        }
        MsgFrame.ActiveFrame(TextConfig.dic[8104].value + "[ff0000]" + nextRechargeId.ToString() + TextConfig.dic[8105].value, MsgFrame.MsgType.MSG_YESNO, () =>
        {
            App.RPC.Remote.BossBoost(true);
        });
    }

    /// <summary>
    /// Shows the configured coin cost. Confirming sends BossBoost(false), where the stone path
    /// sends true.
    /// </summary>
    void OnGoldSupport(GameObject obj)
    {
        MsgFrame.ActiveFrame(TextConfig.dic[8104].value + "[ff0000]" + BossDataConfig.dic[0].boostCoinCost.ToString() + TextConfig.dic[8106].value, MsgFrame.MsgType.MSG_YESNO, () =>
        {
            App.RPC.Remote.BossBoost(false);
        });
    }
}

/// <summary>
/// One hero in the open-time crowd. It gets a random figure and a random robot name, walks toward
/// the boss, plays one attack whose key frame shows the hit effect and the HP jump, then hides
/// itself. Update does nothing in Unknow, which lasts until the figure's animator is ready.
/// </summary>
class HeroBev
{
    enum HeroState
    {
        Unknow = 0,
        Attack,         // 攻击
        Move,           // 移动
        AttackComplete, // 攻击完成
    }

    /// <summary>
    /// Shared by all heroes. It grows with every loaded figure until DebugClear is called.
    /// </summary>
    static List<string> m_DegbugNames = new List<string>();

    bool m_CompleteTask;
    public bool aCompleteTask { get { return m_CompleteTask; } }

    UnitFigure m_Figure;
    int m_FigureId;
    Vector3 m_BossWorldPos;
    float m_AttackDis;
    HeroState m_State;
    GameObject m_FigureName;
    float m_MoveSpeed;
    GameObject m_BeHitObj;
    GameObject m_BossChangeHpObj;
    BossOpenTime m_OpenTimeLogic;
    double m_BossHpChange;

    /// <summary>
    /// Shared by all heroes and filled from BossDataConfig's showHeros on first use. Later calls to
    /// GenerateFigureId leave it unchanged.
    /// </summary>
    static List<int> m_FigureIdList = new List<int>();

    public HeroBev(BossOpenTime logic, Vector3 bossPos, GameObject uiName)
    {
        m_OpenTimeLogic = logic;
        m_BossHpChange = logic.GetBossHpChange();
        GenerateFigureId();

        m_BossWorldPos = bossPos;
        m_State = HeroState.Unknow;
        // The label is a clone of uiName under the same parent. It is parked at x 10000 until Move
        // first positions it beside the figure.
        m_FigureName = Object.Instantiate(uiName) as GameObject;
        m_FigureName.SetActive(true);
        m_FigureName.transform.parent = uiName.transform.parent;
        OtherUtil.NormalGameObj(m_FigureName);
        m_FigureName.transform.localPosition = new Vector3(10000, 1, 1);

        int idx = Random.Range(0, m_FigureIdList.Count);
        int figureId = m_FigureIdList[idx];

        UILabel label = m_FigureName.GetComponentInChildren<UILabel>();
        // Random.Range with ints excludes its upper bound, so the name comes from ArenaRobotConfig
        // indices 0 to 1001.
        label.text = ArenaRobotConfig.arr[Random.Range(0, 1002)].name;

        m_FigureId = figureId;
        int isRight = Random.Range(0, 2);

        // The distance at which the hero stops to attack comes from the target selector of the
        // figure's first skill.
        m_AttackDis = TargetSelectorConfig.dic[SkillConfig.dic[FigureUnitConfig.dic[figureId].skillIds[0]].targetSelectorId].attackDis;

        // Only when this callback runs does the state become Move. It scales the figure to 60% of
        // its battle scale and places it at x 224, with y picked as 250 or 320. isRight is a
        // random 0 or 1.
        m_Figure = new UnitFigure(figureId, FigureUnitConfig.dic[figureId].name, App.Instance.tk2dBossFrameCam.transform, (dalmetorAni) =>
        {
            BossFrameLogic.InitFigure(dalmetorAni, 1, (float)FigureUnitConfig.dic[figureId].battleScale * 0.6f);
            float posY = Random.Range(0, 2) == 1 ? 250 : 320;
            dalmetorAni.aPostion = new Vector3(224.0f, posY, 0.0f);
            dalmetorAni.Play("move");
            m_State = HeroState.Move;

            m_DegbugNames.Add(FigureUnitConfig.dic[figureId].name);
        }, isRight);

        // The hit effect is requested now. ShowBeHit does nothing while m_BeHitObj is still null.
        ReqBeHit();
    }

    public void Update()
    {
        switch (m_State)
        {
            case HeroState.Move:
                Move();
                break;
            case HeroState.Attack:
                Attack();
                break;
            case HeroState.AttackComplete:
                m_CompleteTask = true;
                m_Figure.SetActive(false);
                m_FigureName.SetActive(false);
                break;
            default:
                break;
        }
    }

    void Move()
    {
        // The speed is rolled once, on the first Move, between the configured moveSpd and twice
        // that.
        if (m_MoveSpeed == 0)
        {
            float defMoveSpd = BattleInitConfig.dic[0].moveSpd;
            m_MoveSpeed = Random.Range(defMoveSpd, 2.0f * defMoveSpd);
        }

        // Each frame the figure steps straight toward the boss at m_MoveSpeed units per second.
        // The label follows it in NGUI coordinates, 20 units lower.
        Vector3 move = m_BossWorldPos - m_Figure.Trans.position;
        Vector3 tempPos = move.normalized * (m_MoveSpeed * Time.deltaTime);
        m_Figure.Trans.position += tempPos;

        Vector3 pos = MathUtil.tkToNgui(App.Instance.tk2dBossFrameCam, m_Figure.Trans.position);
        m_FigureName.transform.localPosition = new Vector3(pos.x, pos.y - 20.0f, 0);

        if (Vector3.Distance(m_Figure.Trans.position, m_BossWorldPos) <= m_AttackDis)
        {
            m_State = HeroState.Attack;
        }
    }

    /// <summary>
    /// The 'attack' key-frame event shows the hit effect and the HP jump. The end callback sets
    /// AttackComplete, which the next Update turns into hiding the figure and label.
    /// </summary>
    public void Attack()
    {
        m_Figure.PlayAnimation("attack", dalmetorAnimator.WrapMode.Once, (info) =>
        {
            m_State = HeroState.AttackComplete;
        }, (eventID, eventKey) =>
        {
            switch (MathUtil.StartWith(eventKey))
            {
                case "attack":
                    // 技能关键帧事件
                    ShowBeHit();
                    JumpChangeHp();
                    break;
                default:
                    break;
            }
        });
    }

    /// <summary>
    /// Releases the hit effect, the figure, the name label and the HP jump object, and nulls each
    /// reference. ClearHero calls this for every hero in the list.
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(m_BeHitObj);
        m_BeHitObj = null;
        m_Figure.DeInit();
        m_Figure = null;
        Object.Destroy(m_FigureName);
        m_FigureName = null;
        Object.Destroy(m_BossChangeHpObj);
        m_BossChangeHpObj = null;
    }

    /// <summary>
    /// Shows the HP change captured when this hero was constructed, truncated to an int.
    /// </summary>
    void JumpChangeHp()
    {
        BossFrame frame = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
        m_BossChangeHpObj = frame.ShowBossJumpHp((int)m_BossHpChange);
    }

    void GenerateFigureId()
    {
        if (m_FigureIdList.Count > 0) return;

        for(int i = 0; i < BossDataConfig.dic[0].showHeros.Length; i++)
        {
            m_FigureIdList.Add(BossDataConfig.dic[0].showHeros[i]);
        }
    }

    /// <summary>
    /// If the hero has already finished when the effect is delivered, nothing is instantiated.
    /// Otherwise the effect is placed hidden under the boss camera at a fixed spot, on layer 12.
    /// </summary>
    void ReqBeHit()
    {
        ResManager.ReqFXGameObjectAnimation(ResAniConfig.dic[1500].aniResName[0], (obj) =>
        {
            if(m_State == HeroState.AttackComplete)
            {
                return;
            }
            GameObject beHitsObj = Object.Instantiate(obj) as GameObject;
            beHitsObj.SetActive(false);
            NGUITools.SetLayer(beHitsObj, 12);
            beHitsObj.transform.parent = App.Instance.tk2dBossFrameCam.transform;
            beHitsObj.transform.localPosition = new Vector3(873, 305, 0);
            beHitsObj.transform.localScale = Vector3.one;
            beHitsObj.transform.localRotation = Quaternion.identity;
            m_BeHitObj = beHitsObj;
        });
    }

    void ShowBeHit()
    {
        if (m_BeHitObj != null)
            m_BeHitObj.SetActive(true);
    }

    public static void DebugClear()
    {
        m_DegbugNames.Clear();
    }

    public static void LogDebugNames()
    {
        foreach (string item in m_DegbugNames)
        {
            Logger.LogMsg(item);
        }
    }
}
