/*
 * Represents one buff that a skill applies to one or more units. The constructor picks the
 * targets, the attribute function and the state functions from config tables. Init attaches the
 * buff to each target's buff list and starts its display, state functions and attribute. UpdateEx
 * counts elapsed time, fires TriggerBuff every triggerSpace seconds and, once timeLength has
 * passed, sets the end tag and removes the buff. DeInit tears everything down once, and only after
 * the end tag is set or when forced.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


class Buff : IUpdate
{
    /// <summary>
    /// Starts as the single constructor target; an advance buff replaces it with the units its
    /// target selector returns.
    /// </summary>
    protected List<BevUnit> m_UnitTargets;
    protected BuffConfig m_BuffConf;
    private float m_SinceBeginTime = 0f;
    protected float m_WaitingTime = 0f;
    protected ImpUnitSkill m_ImpUnitSkill;
    protected BuffDisplay m_SkillBuffDisplay;
    protected BuffStateFunction[] m_BuffFuncs;
    //buff结束tag在使用的时候需要注意下，如果在buff的runtick里面删除了buff,那么当前的tick并不会终止，所以需要重新使用该
    //变量来控制
    protected bool m_EndBuffTag = false;
    //buff属性函数相关
    protected BuffAttriFuncConfig m_BuffAttriFuncConf;
    /// <summary>
    /// Set while TriggerBuff runs, so that a DeInit reached during it leaves the target list, which
    /// is passed to the triggered skills, uncleared.
    /// </summary>
    protected bool m_bLockTargetList;
    private BuffAttribute m_BuffAttri;
    /// <summary>
    /// True from Init until the first DeInit that passes its guards, so teardown runs at most once
    /// per Init.
    /// </summary>
    private bool m_Invalid = false;

    public Buff(BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf, Vector3 buffPos)
    {
        m_ImpUnitSkill = impUnitSkill;
        m_BuffConf = buffConf;

        m_UnitTargets = new List<BevUnit>();
        m_UnitTargets.Add(target);

        // Needs m_ImpUnitSkill and m_BuffConf, which are set above.
        GetAttackTargets(buffPos);
        // If the attribute function id is not in the table, the config stays null and
        // BuffAttribute is built with null.
        if (BuffAttriFuncConfig.dic.ContainsKey(m_BuffConf.buffAttriFuncId))
        {
            m_BuffAttriFuncConf = BuffAttriFuncConfig.dic[m_BuffConf.buffAttriFuncId];
        }
        m_BuffAttri = new BuffAttribute(m_BuffAttriFuncConf, this);
        //创建buff的函数
        if (buffConf.buffStateFuncIds.Length > 0)
        {
            m_BuffFuncs = new BuffStateFunction[buffConf.buffStateFuncIds.Length];
        }
        // With no state function ids the array stays null; Init and DeInit check for that.
        for (int i = 0; i < buffConf.buffStateFuncIds.Length; i++)
        {
            m_BuffFuncs[i] = new BuffStateFunction(BuffStateFuncConfig.dic[buffConf.buffStateFuncIds[i]], this);
        }

    }



    public BuffConfig aBuffConf
    {
        get { return m_BuffConf; }
    }

    public List<BevUnit> aTargetUnits
    {
        get { return m_UnitTargets; }
    }

    public BuffStateFunction[] aBuffFuncs
    {
        get { return m_BuffFuncs; }
    }

    public BuffAttriFuncConfig aBuffAttriFuncConf
    {
        get { return m_BuffAttriFuncConf; }
    }

    public ImpUnitSkill aImpUnitSkill
    {
        get { return m_ImpUnitSkill; }
    }

    public virtual void Init()
    {
        m_Invalid = true;
        // On failure the buff is taken out of the battle buff manager and set up no further.
        if (!AddBuffToBevUnit())
        {
            Debug.LogError("remove the buff");
            DeInit(false, false);
            BattleApp.aBuff.RemoveBuff(this);
            return;
        }
        //初始化buff显示
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Init();
        }
        //初始化Buff函数
        if (m_BuffFuncs != null)
        {
        	foreach(BuffStateFunction buffStateFunc in m_BuffFuncs)
        	{
            	buffStateFunc.Init();
        	}
        }
        m_BuffAttri.Init();
    }
    public void DeInit(bool forceExe, bool removeBuffFromeUnit)
    {
        if (!m_Invalid)
        {
            return;
        }
        // A buff whose end tag is not set is torn down only when forceExe is true; otherwise the
        // call returns with nothing changed.
        if (!m_EndBuffTag && !forceExe)
        {
            return;
        }
        m_Invalid = false;
        //反初始化buff显示
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.DeInit();
            m_SkillBuffDisplay = null;
        }
        //反初始化buff函数
        if (m_BuffFuncs != null)
        {
            foreach (var funcs in m_BuffFuncs)
            {
                funcs.DeInit();
            }
            m_BuffFuncs = null;
        }
        //需要判断是否需要从unit的list中移除
        if (removeBuffFromeUnit)
        {
            RemoveBuffFromBevUnit();
        }

        m_BuffAttri.DeInit();
        m_BuffAttri = null;

        m_ImpUnitSkill = null;
        if (!m_bLockTargetList && m_UnitTargets != null)
        {
            m_UnitTargets.Clear();
        }

    }

    public virtual void UpdateEx()
    {
        if (m_EndBuffTag)
        {
            return;
        }
        //认为每个tick的时间是相等的
        m_SinceBeginTime += Time.deltaTime;
        m_WaitingTime += Time.deltaTime;

        // The buff ends on the first frame its age exceeds timeLength. With a display,
        // BuffDisplay.BuffEnd decides when DeInit runs; without one, DeInit runs here.
        if (m_SinceBeginTime > m_BuffConf.timeLength)
        {
            m_EndBuffTag = true;
            if (m_SkillBuffDisplay != null)
            {
                m_SkillBuffDisplay.BuffEnd();
            }
            else
            {
                DeInit(false, true);
            }
            BattleApp.aBuff.RemoveBuff(this);
            return;
        }

        //检查是否需要执行Buff
        if (m_BuffConf.triggerSpace == 0.0f)
        {
            // A triggerSpace of zero means the buff only lasts and never fires.
            return;
        }
        //执行buff
        if (m_WaitingTime >= m_BuffConf.triggerSpace)
        {
            // At most one trigger happens per frame, and the surplus carries over. Example:
            // triggerSpace 0.5 and frames of 0.2 s give waits of 0.2, 0.4 and 0.6, then a trigger,
            // leaving 0.1.
            TriggerBuff();
            m_WaitingTime -= (float)m_BuffConf.triggerSpace;
        }
    }

    public void TriggerBeHit(BevUnit target)
    {
        //如果存在被击类型的话需要执行
        if (!BeHitConfig.dic.ContainsKey(m_BuffConf.beHitId))
        {
            return;
        }
        // Runs only when the config's beHitId is in the table; the caster of the buff's skill is
        // passed as the effect's owner.
        BeHit beHit = Factory.CreateBeHit(target, BeHitConfig.dic[m_BuffConf.beHitId],
            m_ImpUnitSkill.aUnitSkill.aSkillOwner);
    }

    public virtual void TriggerBuff()
    {
        m_bLockTargetList = true;
        //首先执行属性函数
        m_BuffAttri.TriggerBuff();
        if (m_BuffConf.impSkillIds.Length != 0)
        {
            //有触发技能表现技能释放
            Vector3 buffPos = m_SkillBuffDisplay == null ? Vector3.zero : m_SkillBuffDisplay.GetPos();
            // The display's position is used when there is a display. Otherwise, or when that
            // position is exactly zero, the first target's position is used.
            if (buffPos == Vector3.zero) { buffPos = m_UnitTargets[0].aPostion; }
            // Each id creates and executes its own triggered skill over the same target list.
            foreach (int impSkillGuid in m_BuffConf.impSkillIds)
            {
                OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, impSkillGuid);
                TriggerBuffImpSkill(m_ImpUnitSkill.aUnitSkill, 
                    ImpSkillConfig.dic[impSkillGuid], 
                    buffPos,
                    m_UnitTargets);
            }
        }
        m_bLockTargetList = false;
    }

    public void TriggerBuffImpSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf, Vector2 skillTriggerPos, List<BevUnit> targets)
    {
        ImpUnitSkill impUnitSkill = Factory.CreateTriggerImpSkill(unitSkill, impSkillConf, skillTriggerPos, targets, null);
        impUnitSkill.Execute();
    }
    

    public float GetBuffValue()
    {
        return m_BuffAttri.GetBuffValue();
    }

    protected void GetAttackTargets(Vector2 refPos)
    {
        if (m_BuffConf.isAdvanceBuff)
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_BuffConf.targetSelectorId);
            m_UnitTargets = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_BuffConf.targetSelectorId],
                                                             m_ImpUnitSkill.aUnitSkill.aSkillOwner,
                                                             refPos);
        }
    }

    protected bool AddBuffToBevUnit()
    {
        // An empty target list or any null target fails the whole add. A null target stops the
        // loop at once, so earlier targets may already hold the buff.
        if (m_UnitTargets.Count == 0)
        {
            Logger.LogError("buff target length is 0");
            return false;
        }
        foreach (BevUnit target in m_UnitTargets)
        {
            if (target == null)
            {
                Debug.LogError("AddBuffToBevUnit the target is null");
                return false;
            }
            // Dead or dying targets are skipped without failing the add.
            if (target.GetEdgeDeadOrDeadState())
            {
                continue;
            }
            // An overLayCount of 0 means there is no stacking limit.
            if (m_BuffConf.overLayCount == 0)
            {
                OnAddBuffToBevUnit(target);
                continue;
            }
            int count = 0;
            Buff firstBuff = null;
            foreach (var buff in target.aBuffList)
            {
                if (count == 0)
                {
                    firstBuff = buff;
                }
                if (buff.aBuffConf.id == m_BuffConf.id)
                {
                    count++;
                }
            }
            // Example: overLayCount is 2 and the target already holds two buffs with this config
            // id, so count is 2. The buff at the head of the target's list is force-ended and
            // removed before this one is added.
            if (count >= m_BuffConf.overLayCount)
            {
                firstBuff.m_EndBuffTag = true;
                firstBuff.DeInit(true, true);
                BattleApp.aBuff.RemoveBuff(firstBuff);
                target.aBuffList.Remove(firstBuff);
            }
            OnAddBuffToBevUnit(target);
        }
        return true;
    }

    public void RemoveBuffFromBevUnit()
    {
        if (m_UnitTargets == null)
        {
            return;
        }
        foreach (BevUnit target in m_UnitTargets)
        {
            // A null target ends the loop, leaving later targets' lists unchanged.
            if (target == null)
            {
                Logger.LogMsg("RemoveBuffFromBevUnit the target is target");
                return;
            }
            target.aBuffList.Remove(this);
            Logger.LogMsg("remove buff from unit " + " unit uid:" + target.UID + "--buffConf id:" + m_BuffConf.id);
        }
    }

    private void OnAddBuffToBevUnit(BevUnit unit)
    {

        // A duplicate is only logged; the buff is still added again.
        if (unit.aBuffList.Contains(this))
        {
            Debug.LogError("the list aready contain the buff");
        }
        unit.aBuffList.Add(this);
        Logger.LogMsg("add buff to unit " + " unit uid:" + unit.UID + "--buffConf id:" + m_BuffConf.id);
    }

    public void Pause()
    {
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Pause();
        }
    }

    public void Resume()
    {
        if (m_SkillBuffDisplay != null)
        {
            m_SkillBuffDisplay.Resume();
        }
    }
}
