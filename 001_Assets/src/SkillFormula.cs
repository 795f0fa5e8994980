/*
 * Provides static battle formulas. GetProp builds an effective property from the unit's base
 * value, buff capacity, boss bonuses, summon scaling and buff attribute values. IsDodge and
 * GetDamage use it with tuning constants from GetConst, which returns 0 for ids missing from
 * FightConstParam. GetDamage returns negative values for harm and positive ones for healing, the
 * sign convention ImpUnitSkill.OnHurt relies on.
 */
using System;
using UnityEngine;

internal class SkillFormula
{
    public SkillFormula()
    {
    }

    public static double GetProp(BevUnit unit, UnitProp.PropDef pt, ImpUnitSkill impSkill = null)
    {
        //单位往上的增幅
        double capacity = BattleApp.aBuff.GetBuffStateValue(unit, BuffStateType.Capacity);

        //获取单位当前属性（含装备，buff加成）
        double prop =  unit.aUnitAttribute.aUnitProp.GetProp(pt) * capacity;

        // While the boss buff is active, entry 0 of BossDataConfig adds flat amounts to physical
        // attack, magic attack, HP regeneration and EP regeneration.
        if (MoraleFrame.HasBossBuff())
        {
            switch (pt)
            {
               case UnitProp.PropDef.ATK_PHY:
                    prop += BossDataConfig.dic[0].phyAttack;
                    break;
                case UnitProp.PropDef.ATK_MAG:
                    prop += BossDataConfig.dic[0].magicAttack;  
                    break;
                case UnitProp.PropDef.HP_RES:
                    prop += BossDataConfig.dic[0].hpRevive;  
                    break;
                case UnitProp.PropDef.EP_RES:
                    prop += BossDataConfig.dic[0].epRevive;  
                    break;
            }
        }

        //技能上的属性
        if (impSkill != null && unit.aUnitAttribute.aUnitProp is CallUnitProp)
        {
            var skillLv = unit.GetSkillLv(impSkill.aUnitSkill.aSkillConf.id);
            var skillLvHeroLimit = impSkill.aUnitSkill.aSkillConf.lvHeroLimit;
            var heroLv = unit.aUnitAttribute.aUnitProp.Level;

            prop = (prop * ((skillLv + skillLvHeroLimit) / heroLv) * unit.GetCallerImpSkill().aImpSkillCnf.callUnitAttriFixed);
        }

        // Buff attribute values are added last. The listed properties are floored at 0, while all
        // others may end up negative.
        switch (pt)
        {
            case UnitProp.PropDef.HP_MAX:
            case UnitProp.PropDef.ATK_PHY:
            case UnitProp.PropDef.ATK_MAG:
            case UnitProp.PropDef.DEF_PHY:
            case UnitProp.PropDef.DEF_MAG:
            case UnitProp.PropDef.CRT_PHY:
            case UnitProp.PropDef.CRT_MAG:
            case UnitProp.PropDef.HP_RES:
            case UnitProp.PropDef.EP_RES:
            case UnitProp.PropDef.DOG: //闪避取这个
            case UnitProp.PropDef.NEG_PHY:
            case UnitProp.PropDef.NEG_MAG:
            case UnitProp.PropDef.VAM: //吸血
            case UnitProp.PropDef.HP_HEAL: //生命治疗效果加成
            case UnitProp.PropDef.EP_HEAL:
                return Math.Max(0, BattleApp.aBuff.GetBuffAttriValue(unit, pt) +prop);
            default:
                return BattleApp.aBuff.GetBuffAttriValue(unit, pt)+prop;
        }
    }

    public static double GetConst(int constID)
    {
        if (!FightConstParam.dic.ContainsKey(constID))
        {
            return 0f;
        }

        return FightConstParam.dic[constID].constparameter;
    }

    public static bool IsDodge(ImpUnitSkill impSkill, BevUnit unit, BevUnit target)
    {
        SkillConfig skillConf = impSkill.aUnitSkill.aSkillConf;
        // Only normal attacks against units on the other side can be dodged.
        if (skillConf.skillType != (int) SkillType.NormalAttack)
        {
            return false;
        }

        if (target.aUnitAttribute.aUnitLOR == unit.aUnitAttribute.aUnitLOR)
        {
            return false;
        }
        else
        {
            var dogPoint = GetProp(target, UnitProp.PropDef.DOG, impSkill);
            // The chance is DOG / (DOG + constant 8). For example, DOG 50 with constant 150 gives
            // 0.25.
            return UnityEngine.Random.Range(0f, 1f) < dogPoint / (dogPoint + GetConst(8));
        }
    }

    /// <summary>
    /// Only the normal-attack branch writes the out crit flag.
    /// </summary>
    public static double GetDamage(ImpUnitSkill impSkill, BevUnit unit, BevUnit target, out bool crt)
    {
        crt = false;
        ImpSkillConfig impSkillConf = impSkill.aImpSkillCnf;
        SkillConfig skillConf = impSkill.aUnitSkill.aSkillConf;
        int level = unit.aUnitAttribute.aUnitProp.GetSkillLv(skillConf.id);

        var d = 0.0;

        //普攻
        if (skillConf.skillType == (int) SkillType.NormalAttack)
        {
            if (IsDodge(impSkill, unit, target))
            {
                return 0f;
            }

            var CRT = GetProp(unit, UnitProp.PropDef.CRT_PHY, impSkill);
            // Crit chance uses the same saturating form with constant 3.
            var isCrt = UnityEngine.Random.Range(0f, 1f) < CRT / (CRT + GetConst(3));
            crt = isCrt;
            var UATK = GetProp(unit, UnitProp.PropDef.ATK_PHY, impSkill);          // 物理攻击力
            var TDEF = GetProp(target, UnitProp.PropDef.DEF_PHY, impSkill);
            var UNEG = GetProp(unit, UnitProp.PropDef.NEG_PHY, impSkill);;
            var curRevise = GetProp(unit, UnitProp.PropDef.CUR_ATK_NOR, impSkill);
            // Example: ATK 100, DEF 60, NEG 10 and constant 1 at 1 give 10000 / max(50, 150) =
            // 66.7. Because the divisor never drops below half the attack, base damage is at most
            // twice ATK. An attack at or below 0.1 deals 0.
            d = UATK > 0.1 ? UATK * UATK / Math.Max(0.5 * UATK, UATK + (TDEF - UNEG) * GetConst(1)) : 0;
            if (isCrt)
            {
                // A crit multiplies by constant 2; then the flat CUR_ATK_NOR revision is added and
                // the total is floored at 0 before the sign flip.
                d *= GetConst(2);
            }

            d += curRevise;
            d = Math.Max(0d, d);
            d = -d;
        }
        else if (impSkillConf.skillAddHp)
        {
            // Healing returns a positive amount: (skillConst × magic attack + skillBaseHurt +
            // (level − 1) × skillPerValue + CUR_ATK_HEAL) × (1 + HP_HEAL), floored at 0. At level
            // 1 the per-level term is 0.
            var UATK = GetProp(unit, UnitProp.PropDef.ATK_MAG, impSkill); //魔法攻击力
            var hpHealAdd = GetProp(unit, UnitProp.PropDef.HP_HEAL, impSkill);
            var healBaseRevise = GetProp(unit, UnitProp.PropDef.CUR_ATK_HEAL, impSkill);
            d = Math.Max(
                    0,
                    (impSkillConf.skillConst * UATK + impSkillConf.skillBaseHurt + (level - 1) * impSkillConf.skillPerValue
                     + healBaseRevise) 
                    * (1 + hpHealAdd)
                );
        }
        else
        {
            bool isMag = skillConf.skillPropType == (int) SkillPropType.Magic;

            var CRT = GetProp(unit, isMag ? UnitProp.PropDef.CRT_MAG : UnitProp.PropDef.CRT_PHY, impSkill);
            var isCrt = UnityEngine.Random.Range(0f, 1f) < CRT / (CRT + (isMag ? GetConst(5) : GetConst(3)));

            var ATK = GetProp(unit, isMag ? UnitProp.PropDef.ATK_MAG : UnitProp.PropDef.ATK_PHY, impSkill);
            var DEF = GetProp(target, isMag ? UnitProp.PropDef.DEF_MAG : UnitProp.PropDef.DEF_PHY, impSkill);
            var NEG = GetProp(unit, isMag ? UnitProp.PropDef.NEG_MAG : UnitProp.PropDef.NEG_PHY, impSkill);
            var curRevise = GetProp(unit, UnitProp.PropDef.CUR_ATK_SKILL, impSkill);
            // Defence is reduced by NEG times constant 6 and never counts below 0. Example:
            // skillConst 1.5, ATK 200, DEF 80, NEG 20, constant 6 at 1, base 50, level 3 and
            // per-level 10 give 300 - 60 + 50 + 20 = 310.
            d = Math.Max(0, impSkillConf.skillConst * ATK - Math.Max(0, DEF - NEG * GetConst(6))
                            + impSkillConf.skillBaseHurt + (level - 1) * impSkillConf.skillPerValue);
            if (isCrt)
            {
                d *= GetConst(4);
            }

            // The flat CUR_ATK_SKILL revision is added only to positive damage.
            if (d > 0)
            {
                d += curRevise;
            }

            // The final floor at 0 applies only when at least one of the three coefficients is
            // positive.
            if (impSkillConf.skillConst > 0 || impSkillConf.skillBaseHurt > 0 || impSkillConf.skillPerValue > 0)
            {
                d = Math.Max(0, d);
            }
            d = -d;
        }

        return d;
    }

    public static void CalcBuffDamage(Buff buff, BevUnit unit, BevUnit target)
    {
        BuffAttriFuncConfig baConf = buff.aBuffAttriFuncConf;
        if (baConf != null)
        {
            var skillConfId = buff.aImpUnitSkill.aUnitSkill.aSkillConf.id;
            int skillLv = buff.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitProp.GetSkillLv(skillConfId);
            if (baConf.propType == 29)
            {
                double skillValue = baConf.propBaseValue + (skillLv - 1) * baConf.propGrownValue;
            }
            else if (baConf.propType == 30)
            {
                double skillValue = baConf.propBaseValue + (skillLv - 1) * baConf.propGrownValue;
            }
        }
    }
}
