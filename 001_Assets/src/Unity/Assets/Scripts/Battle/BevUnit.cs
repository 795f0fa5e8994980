/*
 * Models a battle unit as a hub of components. PreInit builds its attribute, skill, transform,
 * status, brain, move and attach-effect parts, computes the scale from the figure config and skin,
 * and starts the figure load; OnFigureLoaded finishes set-up once the asset arrives. Each frame
 * UpdateEx runs skills first, then movement. A skill state machine moves from Normal to
 * Guide_Skill on OnSkillStart, to Cast_Skill on OnCastSkill, and back to Normal on OnSkillEnd or
 * an animation switch, and the end time feeds the cooldown check in IsInGCD. Cosplay swaps the
 * figure bundle while keeping every active costume keyed by guid, so a revert can fall back to one
 * that remains. SimpleFigureUnit underneath loads the figure, keeps its BoneAnimation and derives
 * depth from height.
 */
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;
using dalmetor;

/// <summary>
/// 战斗中的基类.
/// </summary>
class BevUnit:SimpleFigureUnit,IUpdate
{
    #region 属性

    /// <summary>
    /// 唯一ID
    /// </summary>
    private long m_uid;

    /// <summary>
    /// 大脑
    /// </summary>
    private UnitBrain m_UnitBrain;

    /// <summary>
    /// 召唤Owner
    /// </summary>
    private BevUnit m_Owner;

    /// <summary>
    /// 能否替换owner
    /// </summary>
    private bool m_CanReplaceOwner;

    /// <summary>
    /// 召唤源自技能效果
    /// </summary>
    private ImpUnitSkill m_CallerImpSkill;

    /// <summary>
    /// 能否移动到下一波.
    /// </summary>
    private bool m_CanMoveToNextWave;


    /// <summary>
    /// 移动组件
    /// </summary>
    private UnitMoveCompnent m_UnitMove;

    private FigureUnitConfig m_FigureUnitCnf;

    private UnitAttribute m_UnitAttribute;

    private UnitAttachEffect m_UnitAttachEffect;

    private List<Buff> m_BuffList;

    private Status m_status;


    /// <summary>
    /// Battle time when the last skill ended. The value -100000 marks no cooldown, because
    /// ElapseTime minus it exceeds any pubCd below 100000 plus the elapsed time.
    /// </summary>
    private long m_gCDTick;


    /// <summary>
    /// Set by IgnorePubCD while a skill is running and consumed by OnSkillEnd, which would
    /// otherwise overwrite an immediate reset.
    /// </summary>
    private bool m_IgnoreCDTick;

    private tk2dUnitNormalEvent m_Tk2dUnitNormalEvent;

    private bool m_FigureLoaded;

    /// <summary>
    /// 当前正在读的技能
    /// </summary>
    private UnitSkill m_CastingSkill;

    private UnitSkillCompnent m_UnitSkillCompnent;

    private UnitTransCompnent m_UnitTransCompnent;

    private UnitStatusCompnent m_UnitStatusCompnent;

    /// <summary>
    /// Scale shared by the figure and its effects. It is built in PreInit and reduced in
    /// OnFigureLoaded for right-side units in boss battles.
    /// </summary>
    private Vector3 m_unitScale = Vector3.one;

    /// <summary>
    /// 称号皮肤资源切换列表
    /// </summary>
    private Dictionary<string,string> m_FigureBundleNameDic = new Dictionary<string, string>();

    /// <summary>
    /// 当前角色持有的技能
    /// </summary>
    public UnitSkill[] aSkills
    {
        get
        {
            return m_UnitSkillCompnent.aSkills;
        }
    }

    /// <summary>
    /// 大脑
    /// </summary>
    public UnitBrain aUnitBrain
    {
        get
        {
            return m_UnitBrain;
        }
    }

    /// <summary>
    /// 移动组件
    /// </summary>
    public UnitMoveCompnent aUnitMove
    {
        get
        {
            return m_UnitMove;
        }
    }

    public UnitAttribute aUnitAttribute
    {
        get
        {
            return m_UnitAttribute;
        }
    }

    public FigureUnitConfig aFigureUnitCnf
    {
        get
        {
            return m_FigureUnitCnf;
        }
    }

    public List<Buff> aBuffList
    {
        get
        {
            return m_BuffList;
        }
    }

    public tk2dUnitNormalEvent aTk2dUnitNormalEvent
    {
        get
        {
            return m_Tk2dUnitNormalEvent;
        }
    }

    public UnitAttachEffect aUnitAttachEffect
    {
        get
        {
            return m_UnitAttachEffect;
        }
    }

    /// <summary>
    /// 战斗角色身上特效资源统一缩放值
    /// </summary>
    public Vector3 BattleUnitScale
    {
        get
        {
            return m_unitScale;
        }
    }

    public bool aFigureLoaded
    {
        get
        {
            return m_FigureLoaded;
        }
    }

    /// <summary>
    /// 当前英雄的技能释放状态
    /// </summary>
    public BevUnit.Status aSkillStatus
    {
        get
        {
            return m_status;
        }
    }

    /// <summary>
    /// 获取uid属性
    /// </summary>
    /// <returns>UID的值</returns>
    public long UID
    {
        get { return m_uid; }
        set { m_uid = value; }
    }

    #endregion
    #region 生命周期

    public void PreInit(FigureUnitConfig figureUnitCnf,UnitProp heroProp,UnitLeftOrRight lor)
    {
        // The attribute must exist before the skin lookups below, which read it.
        m_uid = heroProp.UID;
        m_UnitAttribute = new UnitAttribute(this, heroProp, lor);
        m_FigureUnitCnf = figureUnitCnf;
        m_UnitSkillCompnent = new UnitSkillCompnent(this);
        m_UnitTransCompnent = new UnitTransCompnent(this);
        m_UnitStatusCompnent = new UnitStatusCompnent(this);
        m_BuffList = new List<Buff>();
        m_UnitBrain = new UnitBrain(this);
        m_UnitMove = new UnitMoveCompnent(this);
        m_UnitAttachEffect = new UnitAttachEffect(this);
        // For example, battleScale 1.2 with a skin scale of 1.5 gives a uniform scale of 1.8.
        float newScale = m_FigureUnitCnf.battleScale;
        //如果有皮肤，要加成
        newScale *= m_UnitAttribute.GetSkinScale();

        m_unitScale = new Vector3(newScale, newScale, newScale);
        m_Tk2dUnitNormalEvent = new tk2dUnitNormalEvent(this);
        // The base overload loads the bundle for the skin index and calls OnFigureLoaded when it
        // arrives, so the scale must already be set here.
        PreInit(figureUnitCnf, GetSkinIdx());
        // Starts with no global cooldown, so the first skill is not blocked.
        m_gCDTick = -100000L;
    }

    public void Init()
    {
    }

    public void ReInit()
    {
        m_UnitSkillCompnent.ReInit();
        BattleState bs = App.State.ActivedState as BattleState; 
        m_gCDTick = -100000L;//无影决这种类型的角色每次复活后不需要GCD限制
    }

    protected override void OnFigureLoaded()
    {
        base.OnFigureLoaded();

        //登场 默认换装
        m_FigureBundleNameDic.Add(System.Guid.NewGuid().ToString(),m_FigureUnitCnf.unitCollectionName[GetSkinIdx()]);

        m_FigureLoaded = true;
         // Right-side units in boss battles are shrunk, for example from 1.8 to 1.08.
         if (BattleApp.aBattle.aBattleState.BattleType == BattleType.BOSS && m_UnitAttribute.aUnitLOR == UnitLeftOrRight.Right)
         {
             m_unitScale *= 0.6f;
         }
        SetUnitScale(null, m_unitScale, false, System.Guid.NewGuid().ToString());
        // Attach effects are set up only after the figure exists. For a boss they apply a further
        // SetUnitScale of their own.
        m_UnitAttachEffect.Init();
        m_UnitTransCompnent.SetUnitOrientation(m_UnitAttribute.aUnitLOR);
        // Born skills fire only once the figure has loaded.
        m_UnitSkillCompnent.TriggerBornSkill();
    }

    public void Cosplay(string bundleName, bool isRevert, string guid)
    {
        // Dead or edge-dead units ignore both applying and reverting, so the dictionary is left
        // unchanged for them.
        if (GetEdgeDeadOrDeadState()) 
        {
            return;
        }

        if (!isRevert)
        {
            // Dictionary.Add throws if the guid is already present, so every apply needs a fresh
            // guid.
            m_FigureBundleNameDic.Add(guid, bundleName);
            Cosplay(bundleName);
        }
        else
        {
            m_FigureBundleNameDic.Remove(guid);

            string preBundleName = string.Empty;
            // Takes the last value the dictionary enumerates. If no entry remains, preBundleName
            // stays empty.
            foreach (string name in m_FigureBundleNameDic.Values)
            {
                preBundleName = name;
            }

            Cosplay(preBundleName);
        }
    }

    private void Cosplay(string bundleName)
    {
        // Skips the reload when the requested bundle is already showing.
        if (m_Animator.name == bundleName)
        {
            return;
        }

        // Runs after the new figure loads. It breaks any skill, then calls the base OnFigureLoaded
        // rather than this override, so the animator and idle state are rebound without adding a
        // default entry, reinitialising effects or firing born skills. It then reapplies the
        // costume scale and replays the death animation if the unit died during the load.
        CosPlayFigure(bundleName, () =>
        {
            OnSwitchAnimtion();
            base.OnFigureLoaded();
            m_UnitTransCompnent.SetUnitCosplayScale();
            if (GetEdgeDeadOrDeadState())
            {
                m_UnitBrain.PlayDeadAni();
            }
        });
    }

    // ---------------------------------------------------------------------------------------
    // 技能释放状态监听
    // ---------------------------------------------------------------------------------------
    #region SkillStatus

    /// <summary>
    /// 技能开始.
    /// </summary>
    /// <param name="skill"></param>
    public void OnSkillStart(UnitSkill skill)
    {
        // Only active skills show the skill circle.
        if (skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
        {
            m_UnitAttachEffect.ActiveSkillCircle(true);
        }

        // Movement pauses for the whole skill; UpdateEx also skips Move while the status is not
        // Normal.
        m_UnitMove.Pause();

        //技能引导开始
        m_CastingSkill = skill;

        m_status = Status.Guide_Skill;
    }

    public void OnCastSkill()
    {
        m_status = Status.Cast_Skill;

    }

    /// <summary> 
    /// 技能结束
    /// </summary>
    public void OnSkillEnd()
    {
        m_UnitAttachEffect.ActiveSkillCircle(false);
        m_UnitMove.Resume();

        //技能引导结束
        m_CastingSkill = null;

        m_status = Status.Normal;

        BattleState bs = App.State.ActivedState as BattleState;
        // Starts the global cooldown from the moment the skill ends.
        m_gCDTick = bs.ElapseTime;
        if (m_IgnoreCDTick)
            m_gCDTick = -100000L;
        m_IgnoreCDTick = false;
    }

    public void IgnorePubCD()
    {
        // With no skill running the cooldown clears at once. Otherwise the clear waits for
        // OnSkillEnd, which would overwrite an immediate reset.
        if (m_status == Status.Normal)
            m_gCDTick = -100000L;
        else
            m_IgnoreCDTick = true;
    }

    /// <summary>
    /// 是否处于全局CD中
    /// </summary>
    /// <returns></returns>
    public bool IsInGCD()
    {
        BattleState bs = App.State.ActivedState as BattleState;
        // With no battle state active, the unit counts as in cooldown, which blocks casting.
        if (bs == null)
            return true;
        // With pubCd 1500 and a skill ended at 4000, time 5000 gives 1000, which is still in
        // cooldown. Time 5600 gives 1600, which is free; the test is strictly greater.
        if (bs.ElapseTime - m_gCDTick > m_UnitAttribute.aPubCd)
            return false;
        return true;
    }

    #endregion
    //end SkillStatus

 
    protected override bool IsValidToSwitchAnimation(string name, bool forceSwitch)
    {
        // Passing the current status lets the status component refuse switches that would cut into
        // a skill.
        return m_UnitStatusCompnent.IsValidToSwitchAnimation(name, forceSwitch, m_status);
    }

    protected override void OnSwitchAnimtion()
    {
        // Any animation switch interrupts the current skill and returns the unit to Normal.
        SkillBreak();
        m_status = Status.Normal;
    }


    #region 组件驱动

    public void UpdateEx()
    {
        //技能
        if (m_UnitSkillCompnent != null)
            m_UnitSkillCompnent.UpdateEx();

        //移动
        if (m_UnitMove != null)
        {
            // Automatic movement runs only in Normal, but the move component's own update below
            // runs in every state.
            if (m_status == Status.Normal)
            {
                m_UnitMove.Move();
            }

            m_UnitMove.UpdateEx();
        }
    }

    #endregion

    /// <summary>
    /// 销毁gameObject
    /// </summary>
    public override void Destroy()
    {
        // The components below are dereferenced without null checks, so Destroy expects PreInit to
        // have run and to be called only once.
        base.Destroy();
        if (m_BuffList != null)
        {
            foreach (var b in m_BuffList)
            {
                if (b != null)
                {
                    b.DeInit(true, false);
                }
            }
            m_BuffList.Clear();
            m_BuffList = null;
        }
        if (m_Tk2dUnitNormalEvent != null)
        {
            m_Tk2dUnitNormalEvent.DeInit();
            m_Tk2dUnitNormalEvent = null;
        }
        m_UnitBrain.Destroy();
        m_UnitBrain = null;

        m_UnitSkillCompnent.Destroy();
        m_UnitSkillCompnent = null;

        m_UnitMove.DeInit();
        m_UnitMove = null;

        m_UnitTransCompnent.Destroy();
        m_UnitTransCompnent = null;

        m_UnitStatusCompnent.Destroy();
        m_UnitStatusCompnent = null;

        m_UnitAttribute.DeInit();
        m_UnitAttribute = null;

        m_UnitAttachEffect.DeInit();
        m_UnitAttachEffect = null;

        GameObject.Destroy(aObj);
        GameObject.DestroyImmediate(this);
    }

    #endregion

    #region override函数

    public override void Pause()
    {
        // Only fully dead units skip pausing; edge-dead units still pause their effects and skill.
        if (m_UnitAttribute.aLifeState == UnitLiftState.Dead)
        {
            return;
        }
        m_UnitAttachEffect.Pause();
        if (m_CastingSkill != null)
        {
            m_CastingSkill.Pause();
        }

        base.Pause();
    }

    public override void Resume()
    {
        if (m_UnitAttribute.aLifeState == UnitLiftState.Dead)
        {
            return;
        }
        m_UnitAttachEffect.Resume();
        if (m_CastingSkill != null)
        {
            m_CastingSkill.Resume();
        }

        base.Resume();
    }

    #endregion

    #region  getter/setter

    public BevUnit GetOwner()
    {
        return m_Owner;
    }

    public void SetOwner(BevUnit owner)
    {
        m_Owner = owner;
    }

    /// <summary>
    /// 是否为召唤单位
    /// </summary>
    /// <returns></returns>
    public bool GetIsCallUnit()
    {
        return m_UnitAttribute.aIsCalledUnit;
    }

    /// <summary>
    /// 设置召唤单位
    /// </summary>
    /// <param name="isCallUnit"></param>
    public void SetIsCallUnit(bool isCallUnit)
    {
        m_UnitAttribute.aIsCalledUnit = isCallUnit;
    }

    public bool GetCanReplaceOwner()
    {
        return m_CanReplaceOwner;
    }

    public void SetCanReplaceOwner(bool replace)
    {
        m_CanReplaceOwner = replace;
    }

    public void SetCallerImpSkill(ImpUnitSkill impSkill)
    {
        m_CallerImpSkill = impSkill;
    }

    public ImpUnitSkill GetCallerImpSkill()
    {
        return m_CallerImpSkill;
    }

    /// <summary>
    /// 能否移动到下一波.
    /// </summary>
    /// <returns></returns>
    public bool GetCanMoveToNextWave()
    {
        return m_CanMoveToNextWave;
    }

    /// <summary>
    /// 能否移动到下一波.
    /// </summary>
    /// <param name="canMoveToNextWave"></param>
    public void SetCanMoveToNextWave(bool canMoveToNextWave)
    {
        m_CanMoveToNextWave = canMoveToNextWave;
    }

    public void AddAngerPoint(float angerPoint)
    {
        m_UnitAttribute.AddAngerPoint(angerPoint);
    }

    public bool GetEdgeDeadOrDeadState()
    { 
        return m_UnitAttribute.GetEdgeDeadOrDeadState();
    }

    public bool GetDeadState()
    {
        return m_UnitAttribute.GetDeadState();
    }

    public bool GetEdgeDeadState()
    {
        return m_UnitAttribute.GetEdgeDeadState();
    }

    public void HpAndEpRes()
    {
        m_UnitAttribute.HpAndEpRes();
    }

    /// <summary>
    /// 获取皮肤(称号)index
    /// </summary>
    /// <returns></returns>
    public int GetSkinIdx()
    {
        return m_UnitAttribute.aSkinIdx;
    }

    public void ShowBattleUIOfBecaller(BevUnit caller)
    {
        m_UnitAttribute.ShowBattleUIOfBecaller(caller);
    }


    /// <summary>
    /// 波被清理之前
    /// </summary>
    public void OnWaveEnd()
    {
        m_UnitSkillCompnent.OnWaveEnd();
    }

    #endregion

    #region 攻击相关
    public void SkillBreak()
    {
        // Does nothing when no skill is being cast.
        if (m_CastingSkill == null)
        {
            return;
        }
        m_CastingSkill.Break();
    }

    /// <summary>
    /// 播放受击动作. 被技能打中时调用.
    /// </summary>
    public void PlayBeHitAni(int impSkillConfId)
    {
        m_UnitStatusCompnent.PlayBeHitAni(impSkillConfId, m_status);
    }

    /// <summary>
    /// 受击者检测到攻击者死亡
    /// Damage时检测
    /// </summary>
    public void BeAttackerDead(BevUnit beAttacker)
    {
        m_UnitStatusCompnent.BeAttackerDead(beAttacker, m_CastingSkill);
    }

    #endregion

    #region trans相关
    public void SetUnitColor(bool force, Color color, bool isRevert,string guid)
    {
        m_UnitTransCompnent.SetUnitColor(force, color, isRevert,guid);
    }

    public Color GetUnitCloor()
    {
        return m_UnitTransCompnent.GetUnitCloor();
    }

    public override void SetUnitScale(IUpdate sender, Vector3 scale, bool isRevert,string guid)
    {
        // Replaces the empty base version and hands the current skill and status to the transform
        // component along with the scale.
        m_UnitTransCompnent.SetUnitScale(sender, scale, m_CastingSkill ,m_status, isRevert,guid);
    }

    public void SetUnitOrientation(UnitLeftOrRight lor)
    {
        m_UnitTransCompnent.SetUnitOrientation(lor);
    }

    public void SetMainSkillLayer(GameObject obj, int layer)
    {
        m_UnitTransCompnent.SetMainSkillLayer(obj, layer);
    }

    #endregion 

    #region 技能相关

    /// <summary>
    /// 施法的技能
    /// </summary>
    /// <returns></returns>
    public UnitSkill GetCastingSkill()
    {
        return m_CastingSkill;
    }

    public void TriggerAcitveSkill(float? randomValue)
    {
        m_UnitSkillCompnent.TriggerAcitveSkill(randomValue);
    }

    public bool CheckActiveSkillTrigger()
    {
        return m_UnitSkillCompnent.CheckActiveSkillTrigger();
    }

    public void TriggerPassivitySkill(ImpUnitSkill impSkill)
    {
        m_UnitSkillCompnent.TriggerPassivitySkill(impSkill);
    }

    /// <summary>
    /// 受到攻击时触发（被动SkillTriggerCondtion）
    /// </summary>
    public bool TriggerPassivitySkillWhenHurt()
    {
        return m_UnitSkillCompnent.TriggerSkillWhenHurt();
    }

    /// <summary>
    /// 被动触发条件,杀死某个怪后触发（SkillTriggerCondtion）
    /// </summary>
    public void TriggerSkillWhenKillSomeOne()
    {
        m_UnitSkillCompnent.TriggerSkillWhenKillSomeOne();
    }

    /// <summary>
    /// 被动技能触发
    /// </summary>
    /// <param name="triggerSkillId"></param>
    /// <param name="triggerRate"></param>
    public void TriggerTheSkill(int triggerSkillId, float triggerRate,bool ignorePubCd)
    {
        m_UnitSkillCompnent.TriggerTheSkill(triggerSkillId, triggerRate,ignorePubCd);
    }

    public bool CheckIsCastingActiveSkill()
    {
        // Returns false when no skill is being cast, since an is-check on null fails.
        return m_CastingSkill is ActiveUnitSkill;
    }

    public UnitSkill GetSkill(int skillId)
    {
        return m_UnitSkillCompnent.GetSkill(skillId);
    }

    public int GetSkillLv(int skillId)
    {
        return m_UnitSkillCompnent.GetSkillLv(skillId);
    }

    /// <summary>
    /// 技能是否存在
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public bool ExistSkill(int skillId)
    {
        return m_UnitSkillCompnent.ExistSkill(skillId);
    }

    public int GetCountOfTriggerCondition(SkillTriggerCondtion cond)
    {
        return m_UnitSkillCompnent.GetCountOfTriggerCondition(cond);
    }

    public void PvpTriggerBornSkill(UnitSkill skill)
    {
        m_UnitSkillCompnent.PvpTriggerBornSkill(skill);
    }

    // 触发出生技能
    public void TriggerBornSkill()
    {
        m_UnitSkillCompnent.TriggerBornSkill();
    }

    #endregion

    #region AOI 

    /// <summary>
    /// 屏幕内自动移动
    /// </summary>
    public void Move()
    {
        m_UnitMove.Move();
    }

    /// <summary>
    /// 向目标移动.
    /// </summary>
    public void Move(BevUnit target)
    {
        m_UnitMove.Move(target);
    }

    #endregion
     
    #region enmus
    /// <summary>
    /// 角色状态
    /// </summary>
    public enum Status
    {
        Normal=0,
        Guide_Skill,
        Cast_Skill,
    }
    #endregion
}



/// <summary>
/// 表现单位
/// </summary>
class SimpleFigureUnit : dalmetorAnimator
{
    protected BoneAnimation m_Animator;

    public virtual void PreInit(FigureUnitConfig figureUnitCnf, int skinIdx)
    {
        // Skin index 0 selects the first bundle name, so unskinned units use the default figure.
        Load(figureUnitCnf.unitCollectionName[skinIdx],this.OnFigureLoaded);
    }

    protected virtual void OnFigureLoaded()
    {
        // Takes the first BoneAnimation among the children, including inactive ones.
        m_Animator = this.aObj.GetComponentsInChildren<BoneAnimation>(true)[0];

        if (m_Animator == null)
        {
            Logger.LogError("the obj smoothMOve ani is null");
        }

        //默认关闭SmoothMove自动播放
        PlayAutomatically(false);
        // Each load reparents the unit under the battle root, starts idle explicitly because
        // autoplay is off, and reports to WaveResLoaded, which also happens after cosplay reloads.
        aParent = BattleApp.aBattleApp.transform;
        Play("idle");
        BattleApp.aBattle.WaveResLoaded();
    }

    public virtual void SetUnitScale(IUpdate sender, Vector3 scale, bool isRevert, string guid)
    {
    }

    public override void Destroy()
    {
        base.Destroy();
        GameObject.Destroy(aObj);
    }

    /// <summary>
    /// 默认情况下不能对其进行坐标的设置，需要走aPosition；
    /// </summary>
    public override Vector3 aPostion
    {
        set
        {
            // Any z passed in is discarded and derived from y. For example, y 2 with UnitPosZScale
            // 0.1 gives z 0.2.
            value.z = value.y *BattleSysConf.UnitPosZScale;
            base.aPostion = value;
        }
        get
        {
            return base.aPostion;
        }
    }

    //--------------------------------------------------------------------------------------------------------

    public Transform aAniTrans
    {
        get
        {
            // Falls back to the unit's own transform until the figure has loaded.
            if (m_Animator == null)
            {
                return aTrans;
            }
            else
            {
                return m_Animator.transform;
            }
        }
    }
}
