/*
 * Applies one attribute effect of a buff to every target unit of the owning Buff: an HP change, an
 * EP change or an acceleration factor. The amount comes from a base value plus growth per skill
 * level of the owner's skill. Init applies the effect once, only when the buff config sets
 * triggerInInit. DeInit only reverts the acceleration factor.
 */
using UnityEngine;

class BuffAttribute
{
    /// <summary>
    /// buff属性配置
    /// </summary>
    private BuffAttriFuncConfig m_BuffAttriConf;
    private Buff m_Buff;

    /// <summary>
    /// 构造一个buff属性
    /// </summary>
    /// <param name="buffAttriConf"></param>
    public BuffAttribute(BuffAttriFuncConfig buffAttriConf, Buff buff)
    {
        m_BuffAttriConf = buffAttriConf;
        m_Buff = buff;
    }

    /// <summary>
    /// 初始化buff属性
    /// </summary>
    public void Init()
    {
        // The effect is applied at init only when the buff config asks for it.
        if (m_Buff.aBuffConf.triggerInInit)
        {
            TriggerBuff();
        }
    }

    /// <summary>
    /// 反初始化属性
    /// </summary>
    public void DeInit()
    {
        //如果没有Buff属性就直接返回
        if (m_BuffAttriConf == null)
        {
            return;
        }
        foreach (var unit in m_Buff.aTargetUnits)
        {
            // Only AccFactor is reverted, and it is set to 0 rather than to an earlier value. HP
            // and EP changes stay.
            if (m_BuffAttriConf.propType == (int)BuffAttriType.AccFactor)
            {
                unit.aUnitAttribute.aAccFactor = 0;
            }
        }
    }

    /// <summary>
    /// 激发加血
    /// </summary>
    public virtual void TriggerBuff()
    {
        //如果没有Buff属性就直接返回
        if (m_BuffAttriConf == null)
        {
            return;
        }
        //设置HP
        if (m_BuffAttriConf.propType == (int)BuffAttriType.HP)
        {
            float value = GetBuffValue();
            // The heal bonus only scales non-negative values. For example, value 100 with bonus
            // 0.2 gives hp 120, while value -50 stays -50.
            float bonus = (value < 0) ? 0 : BattleApp.aBuff.GetBuffAttriValue(
                m_Buff.aImpUnitSkill.aUnitSkill.aSkillOwner, UnitProp.PropDef.HP_HEAL);
            foreach (BevUnit i in m_Buff.aTargetUnits)
            {
                int hp = (int)((1 + bonus) * value);
                i.aUnitBrain.ChangeHpBuff(hp, m_Buff.aImpUnitSkill);

                // Shows the be-hit effect when the unit can be hurt by this skill or when the
                // change is a heal.
                if (UnitBrainAssist.CheckReceiveHurt(i, m_Buff.aImpUnitSkill.aUnitSkill) || hp > 0)
                {
                    m_Buff.TriggerBeHit(i);
                }
            }
        }
        //设置Ep
        else if (m_BuffAttriConf.propType == (int)BuffAttriType.EP)
        {
            float ep = GetBuffValue();
            foreach (BevUnit i in m_Buff.aTargetUnits)
            {
                // Units that are dead or edge-dead get no EP.
                if (i.GetEdgeDeadOrDeadState())
                {
                    continue;
                }
                i.aUnitBrain.ChangeEp((int)ep);
            }
        }
        else if (m_BuffAttriConf.propType == (int)BuffAttriType.AccFactor)
        {
            foreach (var unit in m_Buff.aTargetUnits)
            {
                unit.aUnitAttribute.aAccFactor = GetBuffValue();
            }
        }
    }

    /// <summary>
    /// 获取buff属性值
    /// </summary>
    /// <returns></returns>
    public float GetBuffValue()
    {
        //如果没有Buff属性就直接返回
        if (m_BuffAttriConf == null)
        {
            return 0;
        }
        int skillId = m_Buff.aImpUnitSkill.aUnitSkill.aSkillConf.id;
        int skillLv = m_Buff.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv(skillId);
        // At level 1 the result is the base value. With base 10, growth 2 and level 3 the result
        // is 10 + 2*2 = 14.
        return (float)(m_BuffAttriConf.propBaseValue + (skillLv - 1) * m_BuffAttriConf.propGrownValue);
    }
}
