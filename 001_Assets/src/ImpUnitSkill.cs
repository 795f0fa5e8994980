/*
 * Holds the base class for one configured effect of a skill, plus the HP-threshold test that gates
 * it per target. Execute runs CheckTrigger, which decides from the call count and the config
 * whether this call fires. It then resolves targets from a target selector, from the owning
 * UnitSkill, or from those given earlier to InitTriggerSkill, and calls the subclass OnExecute.
 * Subclasses create hits, bullets or buffs and call OnHurt, which computes damage or healing
 * through SkillFormula, applies lifesteal, energy and buffs, and sets the UnitSkill's EPCalced
 * flag. Reset zeroes the call counter and Destroy clears the target lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class ImpSkillTriggerCondtion
{
    private ImpSkillTriggerCondtionConfig m_TriggerCondConf;
    public ImpSkillTriggerCondtion(ImpSkillTriggerCondtionConfig triggerCondConf)
    {
        m_TriggerCondConf = triggerCondConf;
    }

    /// <summary>
    /// check trigger condtion
    /// </summary>
    /// <returns>true over, false no!</returns>
    public bool CheckTriggerCond(BevUnit target)
    {
        if (m_TriggerCondConf.hpOperator != 0)
        {
            var hpPercent = (target.aUnitAttribute.aUnitProp.CurHP / target.aUnitAttribute.aMaxHp);
            if (m_TriggerCondConf.hpOperator == 1 && hpPercent > m_TriggerCondConf.hpValue)
            {
                return true;
            }

            if (m_TriggerCondConf.hpOperator == 2 && hpPercent <= m_TriggerCondConf.hpValue)
            {
                return true;
            }
        }

        return false;
    }
}

internal class ImpUnitSkill
{
    protected ImpSkillConfig m_ImpSkillCnf;
    protected UnitSkill m_UnitSkill;
    /// <summary>
    /// This is either the list given to InitTriggerSkill, the selector's result, or the very same
    /// list object as the UnitSkill's targets, so it is not a private copy.
    /// </summary>
    protected List<BevUnit> m_SkillTargets;
    protected List<BevUnit> m_ExceptTargets;
    protected ImpSkillTriggerCondtion m_SkillTriggerCond;
    /// <summary>
    /// Counts Execute calls since construction or the last Reset; CheckTrigger reads it.
    /// </summary>
    protected int m_TriggerCount;

    private Vector2 m_TriggerAnchorPos;
    protected Vector3 m_SkillTriggerPos;
    /// <summary>
    /// Set by InitTriggerSkill and never cleared in this class. Once true, CalculateAttackTarget
    /// keeps the supplied targets or trigger position.
    /// </summary>
    protected bool m_IsTriggerSkill;
    public ImpUnitSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf)
    {
        m_UnitSkill = unitSkill;
        m_ImpSkillCnf = impSkillConf;
        // The HP condition exists only when its id is found in the config; without it,
        // CheckTriggerCond lets every target pass.
        if (ImpSkillTriggerCondtionConfig.dic.ContainsKey(impSkillConf.ImpSkillTriggerCondtionId))
        {
            m_SkillTriggerCond = new ImpSkillTriggerCondtion(
                ImpSkillTriggerCondtionConfig.dic[impSkillConf.ImpSkillTriggerCondtionId]);
        }
    }

    public ImpSkillConfig aImpSkillCnf
    {
        get { return m_ImpSkillCnf; }
    }

    public List<BevUnit> aSkillTargets
    {
        get { return m_SkillTargets; }
    }

    public List<BevUnit> aExceptTargets
    {
        get { return m_ExceptTargets; }
    }

    public UnitSkill aUnitSkill
    {
        get { return m_UnitSkill; }
    }

    public Vector2 aTriggerAnchorPos
    {
        get { return m_TriggerAnchorPos; }
    }

    /// <summary>
    /// 预触发
    /// </summary>
    public void InitTriggerSkill(Vector2 skillTriggerPos, List<BevUnit> targets, List<BevUnit> exceptTargets)
    {
        m_IsTriggerSkill = true;
        m_SkillTargets = targets;
        m_SkillTriggerPos = skillTriggerPos;
        m_ExceptTargets = exceptTargets;
    }

    public void Execute()
    {
        Execute(Vector2.zero);
    }

    /// <summary>
    /// pos is kept as the anchor and passed on to OnExecute; SkillShoot uses it as the bullet
    /// launch offset on the owner. OnExecute is skipped when the counter check fails or no first
    /// target was resolved.
    /// </summary>
    public void Execute(Vector2 pos)
    {
        m_TriggerAnchorPos = pos;
        if (CheckTrigger())
        {
            CalculateAttackTarget();
            if (m_SkillTargets.Count != 0 && m_SkillTargets[0] != null)
            {
                OnExecute(pos);
            }
        }
    }

    protected virtual void OnExecute(Vector2 pos)
    {
    }


    /// <summary>
    /// The counter is incremented first, so n = m_TriggerCount - 1 is the number of earlier calls.
    /// With sinceFrameTrigger s at 0, only the first call passes when triggerLimit is set, and
    /// every call passes otherwise. With s nonzero, every call after call s+1 fails, and with
    /// triggerLimit the calls before it fail too. Example with s = 2 and triggerLimit: calls 1 and
    /// 2 fail, call 3 passes, and call 4 onward fail. Without triggerLimit, calls 1 to 3 pass.
    /// </summary>
    protected bool CheckTrigger()
    {
        m_TriggerCount++;

        if ((m_ImpSkillCnf.sinceFrameTrigger == 0) && (m_TriggerCount - 1 != 0) && m_ImpSkillCnf.triggerLimit)
        {
            return false;
        }

        if (m_ImpSkillCnf.sinceFrameTrigger != 0)
        {
            if (m_ImpSkillCnf.sinceFrameTrigger < (m_TriggerCount - 1))
            {
                return false;
            }
            else if (m_ImpSkillCnf.sinceFrameTrigger > (m_TriggerCount - 1)
                     && m_ImpSkillCnf.triggerLimit)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Advance configs query the target selector around the trigger position, which is the owner's
    /// current position unless InitTriggerSkill supplied one. Non-advance configs take the
    /// UnitSkill's targets unless InitTriggerSkill already set them.
    /// </summary>
    private void CalculateAttackTarget()
    {
        if (m_ImpSkillCnf.isAdvanceImpSkill)
        {
            if (!m_IsTriggerSkill)
            {
                m_SkillTriggerPos = m_UnitSkill.aSkillOwner.aPostion;
            }
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_ImpSkillCnf.targetSelectorId);
            m_SkillTargets = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_ImpSkillCnf.targetSelectorId],
                m_UnitSkill.aSkillOwner, m_SkillTriggerPos, m_ExceptTargets, false);
        }
        else
        {
            if (!m_IsTriggerSkill)
            {
                m_SkillTargets = m_UnitSkill.aSkillTargets;
            }
        }
    }

    /// <summary>
    /// Subclass callers stop their whole loop at the first target that fails this check.
    /// </summary>
    protected bool CheckTriggerCond(BevUnit target)
    {
        if (m_SkillTriggerCond != null)
        {
            return m_SkillTriggerCond.CheckTriggerCond(target);
        }
        return true;
    }

    /// <summary>
    /// Does nothing during replay. Buff ids are processed in config order, and a null buff from the
    /// factory is logged before the loop moves on.
    /// </summary>
    private void AttachBuff(BevUnit beAttacker, Vector3 skillTriggerPos)
    {
        if (BattleApp.aBattle.IsRePlay())
        {
            return; //返回，不真实产生一次buff对象， 避免影响随机数
        }
        if (m_ImpSkillCnf.buffIds != null)
        {
            foreach (var buffId in m_ImpSkillCnf.buffIds)
            {
                Logger.LogMsg("attach buffId :" + buffId);
                OtherUtil.CheckCollectionContain(BuffConfig.dic, buffId);

                //dot的buff,只对攻击目标造成影响,或辅助Buff
                if (!UnitBrainAssist.CheckReceiveHurt(beAttacker, m_UnitSkill)
                    && !BuffConfig.dic[buffId].isHelpFulBuff)
                {
                    return;
                }

                Buff buff = Factory
                    .CreateBuff(beAttacker, this, BuffConfig.dic[buffId], skillTriggerPos);
                if (buff == null)
                {
                    Logger.LogWarning("the buff is null BuffConfig id:" + buffId);
                    continue;
                }
            }
        }
    }

    public void OnHurt(List<BevUnit> beAttackers)
    {
        foreach (var unit in beAttackers)
        {
            OnHurt(unit, Vector2.zero);
        }
    }

    public void OnHurt(BevUnit target)
    {
        OnHurt(target, Vector2.zero);
    }

    /// <summary>
    /// Applies one hit of this effect to one target. GetDamage returns a negative value for harm
    /// and a positive one for healing, and immunity states zero it. The order matters: lifesteal
    /// and energy are computed first, buffs are rolled against pre-hit HP, then HP is changed, and
    /// energy is written last, so the target's energy uses its post-hit HP. skillTriggerPos is only
    /// forwarded to AttachBuff.
    /// </summary>
    public void OnHurt(BevUnit target, Vector3 skillTriggerPos)
    {
        if (BattleApp.aBattle.IsRePlay())
        {
            return; // 返回，不真实产生一次buff对象， 避免影响随机数
        }
        if (target == null)
        {
            Logger.LogError("beAttacker is null");
        }

        BattleInitConfig battleConf = BattleInitConfig.arr[0];
        SkillConfig skillConf = m_UnitSkill.aSkillConf;
        ImpSkillConfig impSkill = aImpSkillCnf;

        // Here isMagSkill only suppresses the dodge text below for SkillBuff effects.
        bool isMagSkill = (this is SkillBuff);

        bool isPassiveSkill = m_UnitSkill.aSkillConf.skillType == (int) SkillType.PassivitySkill;
        // Passive skills, or a UnitSkill whose energy was already counted by an earlier OnHurt, do
        // not add the base attack energy again.
        bool isCalcEP = m_UnitSkill.EPCalced || m_UnitSkill.aSkillConf.skillType == (int) SkillType.PassivitySkill;
        double skillUnitVamPoint = 0f;
        double skillUnitEpAddPoint = 0f;
        double beAttackerEpAddPoint = 0f;

        double trgCurHpChgPoint = 0f;
        bool dodge = SkillFormula.IsDodge(this, m_UnitSkill.aSkillOwner, target);
        // The dodge text appears only for non-buff effects that do not target their own caster.
        if (dodge && !isMagSkill && m_UnitSkill.aSkillOwner != target)
        {
            BattleApp.aBattle.atk2dBattleFrame.ShowText(
                target,
                BattleJumpTextConfig.dic[9].desc,
                BattleJumpTextConfig.dic[9].texIdx,
                Vector3.one * 0.5f
                , LanguageType.Chinese);
        }
        bool crt = false;
        double trgHpCurHurt = SkillFormula.GetDamage(this, m_UnitSkill.aSkillOwner, target, out crt);

        if (m_UnitSkill.aSkillConf.skillPropType == (int) SkillPropType.Magic)
        {
            //魔免
            if (BattleApp.aBuff.CheckBuffState(target, BuffStateType.MagAvoid))
            {
                trgHpCurHurt = 0;
            }
        }
        else
        {
            //物免
            if (BattleApp.aBuff.CheckBuffState(target, BuffStateType.PhyAvoid))
            {
                trgHpCurHurt = 0;
            }
        }

        trgCurHpChgPoint += trgHpCurHurt;

        // Only a harmful hit grants the target energy: the base beat value plus the effect's own
        // return.
        if (trgHpCurHurt < 0)
        {
            beAttackerEpAddPoint += battleConf.beatEP;
            beAttackerEpAddPoint += impSkill.targetEPRet;
        }

        if (!dodge && trgHpCurHurt < 0)
        {
            if (m_UnitSkill.aSkillConf.skillPropType == (int) SkillPropType.Physic)
            {
                //吸血 伤血整数
                double vamPoint = SkillFormula.GetProp(m_UnitSkill.aSkillOwner, UnitProp.PropDef.VAM, this);
                if (vamPoint > 0)
                {
                    // Lifesteal example: a hit of -100 with VAM 50 and constant 7 at 150 gives
                    // -100*50/200 = -25. Subtracting that makes skillUnitVamPoint +25 HP for the
                    // owner.
                    vamPoint = trgHpCurHurt * vamPoint / (vamPoint + SkillFormula.GetConst(7));
                }
                if (impSkill.skillVam > 0)
                {
                    // A positive skillVam replaces the property-based ratio. For example, 0.2 with
                    // a -100 hit gives -20, so the owner regains 20.
                    vamPoint = (impSkill.skillVam * trgHpCurHurt);
                }
                skillUnitVamPoint -= vamPoint;
            }
            else
            {
                //吸血 伤血整数
                double vamPoint = SkillFormula.GetProp(m_UnitSkill.aSkillOwner, UnitProp.PropDef.VAM, this)
                                  + SkillFormula.GetProp(m_UnitSkill.aSkillOwner, UnitProp.PropDef.CUR_VAM_SKILL, this);
                // Non-physical skills add the skill-specific lifesteal property to VAM before
                // applying the same ratio.
                if (vamPoint > 0)
                {
                    vamPoint = trgHpCurHurt * vamPoint / (vamPoint + SkillFormula.GetConst(7));
                }
                if (impSkill.skillVam > 0)
                {
                    vamPoint = (impSkill.skillVam * trgHpCurHurt);
                }
                skillUnitVamPoint -= vamPoint;
            }
        }

        // Caster energy is accumulated only for UnitSkills that are not ActiveUnitSkill. For
        // those, attEP is added once per UnitSkill through EPCalced, while skillEPRet is added on
        // every hit.
        if (!(m_UnitSkill is ActiveUnitSkill))
        {
            if (!isCalcEP)
            {
                skillUnitEpAddPoint += battleConf.attEP;
            }
            skillUnitEpAddPoint += impSkill.skillEPRet;
        }

        // This uses HP before the hit. A -80 hit on 100 HP leaves 20, so passives fire and buffs
        // roll; a killing or dodged hit skips both.
        if ((trgHpCurHurt + target.aUnitAttribute.aUnitProp.CurHP) > 0
            && !dodge)
        {
            m_UnitSkill.aSkillOwner.TriggerPassivitySkill(this);

            //buff描述
            var aiUnitLv = target.aUnitAttribute.aUnitProp.Level;
            var heroSkillLv = m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv(skillConf.id);
            // The buff chance falls as the target's level exceeds the skill level plus
            // lvHeroLimit, scaled by constant 9. Example: target level 30, skill level 20, limit 5
            // and constant 20 give 1 - 5/20 = 0.75.
            var skillAddBuffRate = 1 - Math.Max(0d, (aiUnitLv - heroSkillLv - m_UnitSkill.aSkillConf.lvHeroLimit) /
                                                    SkillFormula.GetConst(9));
            skillAddBuffRate = Mathf.Clamp((float) skillAddBuffRate, 0, 1);
            // A positive configured buffHitRate overrides the level-based chance.
            if (impSkill.buffHitRate > 0)
            {
                skillAddBuffRate = impSkill.buffHitRate;
            }
            if (UnityEngine.Random.Range(0f, 1f) < skillAddBuffRate)
            {
                AttachBuff(target, skillTriggerPos);
            }
        }

        // A dodged harmful hit changes nothing. A zero or positive value goes through ChangeHp,
        // which ignores zero.
        if (!dodge && trgHpCurHurt < 0)
        {
            target.aUnitBrain.BeHurted((int) (-trgHpCurHurt), m_UnitSkill.aSkillOwner, this, crt);
        }
        else if (trgHpCurHurt >= 0)
        {
            ChangeHp((int) trgCurHpChgPoint, target, crt);
        }

        //吸血 
        if (m_UnitSkill.aSkillOwner != target)
        {
            // Self-targeted hits give no lifesteal.
            ChangeHp((int) skillUnitVamPoint, m_UnitSkill.aSkillOwner, false);
        }

        //技能能量回复
        var skillEpAddValue = (skillUnitEpAddPoint + m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.CurEP);
        // Owner energy is clamped to the range 0 to MAX_EP.
        m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.CurEP = Math.Min(UnitProp.MAX_EP, skillEpAddValue > 0 ? skillEpAddValue : 0);

        //受击能量回复
        var beAttackEpAddValue = beAttackerEpAddPoint + target.aUnitAttribute.aUnitProp.CurEP;
        // The target's energy becomes 0 when the hit left it at 0 HP or below; otherwise it is
        // capped at MAX_EP.
        target.aUnitAttribute.aUnitProp.CurEP = Math.Min(UnitProp.MAX_EP, target.aUnitAttribute.aUnitProp.CurHP > 0 ? beAttackEpAddValue : 0);

        // Marks energy as counted, so later OnHurt calls for the same UnitSkill skip attEP.
        m_UnitSkill.EPCalced = true;
    }

    private void ChangeHp(int point, BevUnit target, bool isCrt)
    {
        if (point == 0)
        {
            return;
        }

        target.aUnitBrain.ChangeHp(point, isCrt, m_UnitSkill.aSkillOwner);
    }

    public void Reset()
    {
        m_TriggerCount = 0;
    }

    public void End()
    {
    }

    /// <summary>
    /// The target lists are cleared before being dropped. Because m_SkillTargets can be the
    /// UnitSkill's own list or the list passed to InitTriggerSkill, this clear also empties the
    /// list its other holder sees.
    /// </summary>
    public void Destroy()
    {
        if (m_UnitSkill != null)
        {
            m_UnitSkill = null;
        }
        if (m_SkillTargets != null)
        {
            m_SkillTargets.Clear();
            m_SkillTargets = null;
        }
        if (m_ExceptTargets != null)
        {
            m_ExceptTargets.Clear();
            m_ExceptTargets = null;
        }
    }

}
