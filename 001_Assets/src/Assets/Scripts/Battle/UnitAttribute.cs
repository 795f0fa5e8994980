/*
 * Holds one battle unit's runtime state around its UnitProp: life state, side, boss flag, speed
 * factor and summon flags, plus derived values such as the global cooldown and maximum HP. The
 * constructor links it to the owning BevUnit, which the HP, regen and summon hand-off code call
 * back into. DeInit drops that link, so those members need the unit still set. BevUnit forwards
 * its death checks, regen, anger and summon UI methods here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

class UnitAttribute
{
    /// <summary>
    /// 拟物对象.
    /// </summary>
    private BevUnit m_FigureUnit;

    /// <summary>
    /// 单位左右
    /// </summary>
    private UnitLeftOrRight m_Lor;

    /// <summary>
    /// 生存状态
    /// </summary>
    private UnitLiftState m_LifeState;

    /// <summary>
    /// Base global cooldown before speed scaling; it is read only through aPubCd.
    /// </summary>
    private int m_PubCd;

    public UnitLiftState aLifeState
    {
        get
        {
            return m_LifeState;
        }
        set
        {
            m_LifeState = value;
        }
    }

    public UnitType aUnitType
    {
        get;
        set;
    }

    public UnitProp aUnitProp
    {
        get;
        set;
    }

    public UnitLeftOrRight aUnitLOR
    {
        get
        {
            return m_Lor;
        }
    }

    /// <summary>
    /// 行军顺序值，权重大的优先
    /// </summary>
    public int aWeight
    {
        get;
        set;
    }

    public UnitLeftOrRight aUnitOrientation
    {
        get;
        set;
    } 

    public bool aIsBoss
    {
        get;
        set;
    }

    /// <summary>
    /// 加速系数.
    /// </summary>
    public float aAccFactor
    {
        get;
        set;
    }

    public bool aCanCallUnit
    {
        get;
        set;
    }

    /// <summary>
    /// 是否为召唤单位.
    /// </summary>
    public bool aIsCalledUnit
    {
        get;
        set;
    }

    /// <summary>
    /// 拥有的称号皮肤资源
    /// </summary>
    public int aSkinIdx
    {
        get
        {
            return aUnitProp.SkinIdx;
        }
    }

    /// <summary>
    /// 当前皮肤等级
    /// </summary>
    public int aSkinLevel
    {
        get
        {
            // SkinIdx is one-based, with 0 meaning no skin, so skin 1 reads SkinsLevel[0].
            if (aUnitProp.SkinIdx > 0)
                return aUnitProp.SkinsLevel[aUnitProp.SkinIdx - 1];
            return 0;
        }
    }

    /// <summary>
    /// 角色的当前GCD时间
    /// </summary>
    public int aPubCd{
        get
        {
            // The speed factor shortens the cooldown, and the result is truncated and then capped
            // by FightConstParam entry 10. For example, 1000 with factor 0.25 gives 800, which a
            // limit of 600 cuts to 600.
            int curPubCd = (int)(m_PubCd / (1.0f + aAccFactor));
            float limitTime = FightConstParam.dic[10].constparameter;
            return Mathf.Clamp(curPubCd, 0, (int)limitTime);
        }
        set
        {
            m_PubCd = value;
        }
    }

    /// <summary>
    /// 角色的最大hp（包含召唤技能附加的值）
    /// </summary>
    public float aMaxHp
    {
        get
        {
            //计算buff加成后的最大Hp
            float buffMaxHp = BattleApp.aBuff.GetBuffAttriValue(m_FigureUnit, UnitProp.PropDef.HP_MAX);

            // A factor of 1 leaves the base HP unchanged for units not summoned by a skill.
            float impMaxHp = 1.0f;

            //计算召唤技能附加的攻防血后的最大hp
            if (m_FigureUnit.GetCallerImpSkill() != null)
            {
                var impSkill = m_FigureUnit.GetCallerImpSkill();
                int skillLevel = impSkill.aUnitSkill.aSkillOwner.GetSkillLv(impSkill.aUnitSkill.aSkillConf.id);
                float lvHeroLimit = impSkill.aUnitSkill.aSkillConf.lvHeroLimit;
                int heroCurLevel = impSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.Level;
                float callUnitAttriFixed = (float)impSkill.aImpSkillCnf.callUnitAttriFixed;

                // The factor compares skill level plus lvHeroLimit with the summoner's level. For
                // example, level 3 plus 2, over hero level 10, times 1.5 gives 0.75.
                impMaxHp = (skillLevel + lvHeroLimit) / heroCurLevel * callUnitAttriFixed;
            }

            float oriMaxHp = (float) aUnitProp.GetProp(UnitProp.PropDef.HP_MAX);
            // When this figure matches the figure of the monster in BossDataConfig entry 0, the
            // base HP comes from the battle state instead of the prop.
            if (m_FigureUnit.aFigureUnitCnf.id == MonsterConfig.dic[BossDataConfig.dic[0].monsterID].figureID)
            {//这里用于处理特殊活动boss最大血量可能会改变的问题
                BattleState bs = App.State.GetState(StateID.BATTLE_STATE) as BattleState;
                oriMaxHp = bs.GetBossMaxHp();
            }

            //最后同时计算buff和召唤技能带来的最大血量
            float maxHp = oriMaxHp * impMaxHp;

            // The buff part is added after scaling, so the summon factor never multiplies it. For
            // example, base 1000, factor 0.75 and buff 200 give 950.
            return buffMaxHp + maxHp;
        }
    }

    public float GetSkinScale()
    {
        if (aSkinIdx > 0)
        {
            // Props that are not HeroProp fall through and get scale 1.
            var hp = aUnitProp as HeroProp;
            if (hp != null)
            {
                var skinConfig = HeroSkinConfig.dic[hp.Conf.heroSkinId[aSkinIdx - 1]];
                if (aSkinLevel >= 0)
                {
                    // The skin level is used directly as an index into scaleRate.
                    return skinConfig.scaleRate[aSkinLevel];
                }
            }
        }

        return 1.0f;
    }

    public UnitAttribute(BevUnit figureUnit, UnitProp heroProp,UnitLeftOrRight lor)
    {
        m_FigureUnit = figureUnit;
        aUnitProp = heroProp;

        //由死到生
        heroProp.Dead = false;

        m_Lor = lor;

        aAccFactor = 0.0f;

        m_PubCd = BattleInitConfig.dic[0].pubCD;

        // The boss check compares references, so only the exact BossProp instance counts, not an
        // equal copy.
        if (heroProp == BattleApp.aBattle.aBattleState.BossProp)
        {
            aIsBoss = true;
        }
    }

    public void DeInit()
    {
        m_FigureUnit = null;
    }

    /// <summary>
    /// 是否显示enhp战斗UI界面
    /// </summary>
    /// <returns></returns>
    public bool GetShowBattleUI()
    {
        return aUnitProp.ShowBattleUI;
    }

    /// <summary>
    /// 设置是否显示enhp战斗UI界
    /// </summary>
    /// <param name="isShow"></param>
    public void SetShowBattleUI(bool isShow)
    {
        aUnitProp.ShowBattleUI = isShow;
    }

    /// <summary>
    /// 已死掉或者已经播放濒死动作.
    /// </summary>
    /// <returns></returns>
    public bool GetEdgeDeadOrDeadState()
    {//濒死也代表死亡
        if (m_LifeState == UnitLiftState.EdgeDead
            || m_LifeState == UnitLiftState.Dead)
            return true;
        return false;
    }

    /// <summary>
    /// 已死掉
    /// </summary>
    /// <returns></returns>
    public bool GetDeadState()
    {
        if (m_LifeState == UnitLiftState.Dead)
            return true;
        return false;
    }

    /// <summary>
    /// 已经播放濒死动作.
    /// </summary>
    /// <returns></returns>
    public bool GetEdgeDeadState()
    {
        if (m_LifeState == UnitLiftState.EdgeDead)
            return true;
        return false;
    }

    /// <summary>
    /// 自动回复
    /// </summary>
    public void HpAndEpRes()
    {
        // Units on the Right side get no regeneration at all.
        if (m_Lor == UnitLeftOrRight.Right)     //召唤单位不复原
            return;

        double hpRes = SkillFormula.GetProp(m_FigureUnit, UnitProp.PropDef.HP_RES);
        double epRes = SkillFormula.GetProp(m_FigureUnit, UnitProp.PropDef.EP_RES);

        // Regen values are truncated to int before they are applied, so a rate of 2.9 heals 2.
        m_FigureUnit.aUnitBrain.ChangeHp((int)hpRes, m_FigureUnit);
        m_FigureUnit.aUnitBrain.ChangeEp((int)epRes);
    }

    public void AddAngerPoint(float angerPoint)
    {
        aUnitProp.CurEP += angerPoint;
        // Only the upper bound is enforced; a negative angerPoint can push CurEP below zero.
        if (aUnitProp.CurEP > UnitProp.MAX_EP)
        {
            aUnitProp.CurEP = UnitProp.MAX_EP;
        }
    }

    public void ShowBattleUIOfBecaller(BevUnit caller)
    {
        List<UnitProp> lstHeroProp = BattleApp.aBattle.aBattleState.GetPlayerHero();

        // Both this unit's prop and the caller's must be in the player hero list; otherwise
        // nothing changes.
        if (!lstHeroProp.Contains(this.aUnitProp))
        {
            return;
        }

        if(!lstHeroProp.Contains(caller.aUnitAttribute.aUnitProp))
        {
            return;
        }

        // Swap edits the list returned by GetPlayerHero in place.
        Swap(lstHeroProp, caller.aUnitAttribute.aUnitProp);



        // The UI flags change hands: this unit is shown and the caller is hidden.
        SetShowBattleUI(true);
        caller.aUnitAttribute.SetShowBattleUI(false);
        m_FigureUnit.SetCanMoveToNextWave(true);

        BattleFrame battleFrame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        battleFrame.ReviveHeroIcon(aUnitProp);
        battleFrame.ResetMainSkillListen();

        // 刷新ep及hp
        aUnitProp.CurEP = aUnitProp.CurEP;
        aUnitProp.CurHP = aUnitProp.CurHP;

    }

    private void Swap(List<UnitProp> list,UnitProp target)
    {
        // Moves target to the end and leaves this prop in whichever of the two slots came first.
        // Trace for [C, T, S]: insert S at 1 gives [C, S, T, S], RemoveAt(2) gives [C, S, S],
        // removing the last S gives [C, S], and adding T gives [C, S, T].
        int i = list.IndexOf(target);
        list.Insert(i,this.aUnitProp);
        list.RemoveAt(i + 1);
        list.RemoveAt(list.LastIndexOf(this.aUnitProp));
        list.Add(target);
    }
}
