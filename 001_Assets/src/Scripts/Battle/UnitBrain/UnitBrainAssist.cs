/*
 * Static helpers for choosing skill targets and for reading a unit's buff states. GetAttackTargets
 * runs a fixed pipeline. GetUnitOfAttTarType picks candidates by side through GetUnits.
 * GetUnitOfAtkDis keeps those within horizontal range. GetUnitOfTarSelPriority picks one unit, and
 * GetUnitOfAOEType expands that unit into the final list. When SetReplayTargetUIds has stored
 * recorded target ids, the next GetAttackTargets call returns those units instead and clears the
 * ids. The Check methods scan every function of every buff on the unit and return as soon as one
 * function decides the answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UnitBrainAssist
{
    /// <summary>
    /// Shared across all callers. The next GetAttackTargets call consumes it, whoever makes that
    /// call.
    /// </summary>
    private static long[] m_TargetUIds;
    public UnitBrainAssist()
    {
    }

    public static void SetReplayTargetUIds(long[] targetUIds)
    {
        m_TargetUIds = targetUIds;
    }

    /// <summary>
    /// Uses the selector of the last NormalAttack skill, ignoring the FocusAble buff state. With no
    /// such skill the selector stays null, GetAttackTargets returns an empty list and the result is
    /// false. If replay target ids are pending, this call consumes them.
    /// </summary>
    public static bool CanTriggerNormalAttack(BevUnit figureUnit)
    {
        TargetSelectorConfig targetSelectorConfig = null;
        foreach (UnitSkill current in figureUnit.aSkills)
        {
            if (current.aSkillConf.skillType == (int)SkillType.NormalAttack)
            {
                targetSelectorConfig = TargetSelectorConfig.dic[current.aSkillConf.targetSelectorId];
            }
        }
        List<BevUnit> attackTargets = UnitBrainAssist.GetAttackTargets(targetSelectorConfig, figureUnit, figureUnit.aPostion, true);
        return attackTargets.Count > 0;
    }

    /// <summary>
    /// Picks the living, focusable enemy with the smallest vertical distance. Because the test uses
    /// &lt;=, a tie goes to the unit later in the battle list. Returns null when there is no
    /// candidate.
    /// </summary>
    public static BevUnit GetMoveToTarget(BevUnit figureUnit)
    {
        float num = float.MaxValue;
        BevUnit result = null;
        foreach (BevUnit current in BattleApp.aBattle.aBevUnitList)
        {
            if (!current.GetEdgeDeadOrDeadState())
            {
                if (BattleApp.aBuff.CheckBuffState(current, BuffStateType.FocusAble))
                {
                    if (current.aUnitAttribute.aUnitLOR != figureUnit.aUnitAttribute.aUnitLOR)
                    {
                        float num2 = Mathf.Abs(current.aPostion.y - figureUnit.aPostion.y);
                        if (num2 <= num)
                        {
                            num = num2;
                            result = current;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// isEnd is set only for Own, which makes GetAttackTargets return the owner without range,
    /// priority or AOE steps. All lists left-side units before right-side units. An unknown type
    /// yields an empty list.
    /// </summary>
    public static List<BevUnit> GetUnitOfAttTarType(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, ref bool isEnd, bool ignoreBuff)
    {
        List<BevUnit> list = new List<BevUnit>();
        switch ((AttackTargetType)targetSelectorConf.attackTargetType)
        {
            case AttackTargetType.OppositeSide:
                if (skillOwner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    list = UnitBrainAssist.GetUnits(UnitLeftOrRight.Right, skillOwner, false, ignoreBuff);
                }
                else
                {
                    list = UnitBrainAssist.GetUnits(UnitLeftOrRight.Left, skillOwner, false, ignoreBuff);
                }
                break;
            case AttackTargetType.Own:
                list.Add(skillOwner);
                isEnd = true;
                break;
            case AttackTargetType.OwnSide:
                list = UnitBrainAssist.GetUnits(skillOwner.aUnitAttribute.aUnitLOR, skillOwner, false, ignoreBuff);
                break;
            case AttackTargetType.All:
                list = UnitBrainAssist.GetUnits(UnitLeftOrRight.Left, skillOwner, false, ignoreBuff);
                list.AddRange(UnitBrainAssist.GetUnits(UnitLeftOrRight.Right, skillOwner, false, ignoreBuff));
                break;
            case AttackTargetType.OwnExceptCallUnit:
                list = UnitBrainAssist.GetUnits(skillOwner.aUnitAttribute.aUnitLOR, skillOwner, true, ignoreBuff);
                break;
        }
        return list;
    }

    /// <summary>
    /// Range is measured on x only. For example, with assignPos.x 100 and attackDis 50, units at x
    /// 50 to 150 are kept. A null exceptTargets excludes nothing.
    /// </summary>
    public static List<BevUnit> GetUnitOfAtkDis(TargetSelectorConfig targetSelectorConf, List<BevUnit> units, Vector2 assignPos, List<BevUnit> exceptTargets)
    {
        List<BevUnit> list = new List<BevUnit>();
        foreach (BevUnit current in units)
        {
            if (exceptTargets == null || !exceptTargets.Contains(current))
            {
                float num = Math.Abs(assignPos.x - current.aPostion.x);
                if (num <= targetSelectorConf.attackDis)
                {
                    list.Add(current);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns null for an empty list or an unknown priority. The strict comparisons keep the first
    /// unit among ties. The HP priorities compare CurHP / aMaxHp: 30/100 = 0.3 and 50/200 = 0.25,
    /// so HpPersecondLow picks the second unit. Random uses the int overload of Range, whose upper
    /// bound is exclusive.
    /// </summary>
    public static BevUnit GetUnitOfTarSelPriority(TargetSelectorConfig targetSelectorConf, List<BevUnit> units, Vector2 assignPos)
    {
        float num = float.MaxValue;
        BevUnit result = null;
        switch ((TargetSelectPriorit)targetSelectorConf.targetSelectPriority)
        {
            case TargetSelectPriorit.Farthest:
                {
                    num = float.MinValue;
                    foreach (BevUnit current in units)
                    {
                        float num3 = Vector2.Distance(current.aPostion, assignPos);
                        if (num3 > num)
                        {
                            num = num3;
                            result = current;
                        }
                    }
                    break;
                }
            case TargetSelectPriorit.HpPersecondLow:
                {
                    double num4 = int.MaxValue;
                    foreach (BevUnit current2 in units)
                    {
                        double num5 = current2.aUnitAttribute.aUnitProp.CurHP / current2.aUnitAttribute.aMaxHp;
                        if (num5 < num4)
                        {
                            num4 = num5;
                            result = current2;
                        }
                    }
                    break;
                }
            case TargetSelectPriorit.HpPersecondHeight:
                {
                    double num6 = int.MinValue;
                    foreach (BevUnit current3 in units)
                    {
                        double num7 = current3.aUnitAttribute.aUnitProp.CurHP / current3.aUnitAttribute.aMaxHp;
                        if (num7 > num6)
                        {
                            num6 = num7;
                            result = current3;
                        }
                    }
                    break;
                }
            case TargetSelectPriorit.Nearest:
                {
                    foreach (BevUnit current4 in units)
                    {
                        float num3 = Vector2.Distance(current4.aPostion, assignPos);
                        if (num3 < num)
                        {
                            num = num3;
                            result = current4;
                        }
                    }
                    break;
                }
            case TargetSelectPriorit.Random:
                {
                    if (units.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, units.Count);
                        result = units[index];
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// A null target gives an empty list. An unknown AOE type also gives an empty list.
    /// </summary>
    public static List<BevUnit> GetUnitOfAOEType(TargetSelectorConfig targetSelectorConf, BevUnit target, List<BevUnit> units, BevUnit skillOwner, bool ignoreBuff)
    {
        List<BevUnit> list = new List<BevUnit>();
        if (target == null)
        {
            return list;
        }
        switch ((AOEType)targetSelectorConf.AOEType)
        {
            case AOEType.Circle:
                {
                    bool isEnd = false;
                    // Circle ignores the range-filtered units passed in. It gathers the side
                    // candidates again and keeps those within AOERange of the target, measured in
                    // a straight line. Because the count is checked after adding, it returns at
                    // least one unit whenever one is in range.
                    units = UnitBrainAssist.GetUnitOfAttTarType(targetSelectorConf, skillOwner, ref isEnd, ignoreBuff);
                    foreach (BevUnit current in units)
                    {
                        float num = Vector2.Distance(current.aPostion, target.aPostion);
                        if (num <= targetSelectorConf.AOERange)
                        {
                            if (!list.Contains(current))
                            {
                                list.Add(current);
                                if (list.Count >= targetSelectorConf.AOEMaxCount)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
            case AOEType.Single:
                {
                    if (target != null)
                    {
                        list.Add(target);
                    }
                    break;
                }
            case AOEType.Range:
                {
                    float x = 0f;
                    // Range builds a rectangle attackDis wide and AOERange tall, centred
                    // vertically on the owner. For example, with the owner at (200, 50), attackDis
                    // 80 and AOERange 40, orientation Right covers x 200–280 and any other
                    // orientation covers x 120–200, with y 30–70 in both cases.
                    float num2 = (skillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Right) ? -1f : 1f;
                    if (num2 == -1f)
                    {
                        x = skillOwner.aPostion.x;
                    }
                    else
                    {
                        x = skillOwner.aPostion.x + (float)targetSelectorConf.attackDis * num2 * -1f;
                    }
                    float num4 = skillOwner.aPostion.y - (float)(targetSelectorConf.AOERange / 2);
                    Rect rect = new Rect(x, num4, (float)targetSelectorConf.attackDis, (float)targetSelectorConf.AOERange);
                    foreach (BevUnit current2 in units)
                    {
                        if (rect.Contains(current2.aPostion))
                        {
                            // The cap is checked before adding, so at most AOEMaxCount units are
                            // added. If none fit, the selected target alone is returned.
                            if (list.Count >= targetSelectorConf.AOEMaxCount)
                            {
                                break;
                            }
                            list.Add(current2);
                        }
                    }
                    if (list.Count == 0)
                    {
                        list.Add(target);
                    }
                    break;
                }
        }
        return list;
    }

    public static List<BevUnit> GetAttackTargets(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, Vector3 refPos)
    {
        return UnitBrainAssist.GetAttackTargets(targetSelectorConf, skillOwner, refPos, false);
    }

    public static List<BevUnit> GetAttackTargets(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, Vector3 refPos, bool ignoreBuff)
    {
        return UnitBrainAssist.GetAttackTargets(targetSelectorConf, skillOwner, refPos, null, ignoreBuff);
    }

    public static List<BevUnit> GetAttackTargets(TargetSelectorConfig targetSelectorConf, BevUnit skillOwner, Vector3 refPos, List<BevUnit> exceptTargets, bool ignoreBuff)
    {
        if (targetSelectorConf == null)
        {
            return new List<BevUnit>();
        }
        // Stored replay ids replace the whole pipeline and are cleared after one use. An empty id
        // array falls back to the first living enemy.
        if (UnitBrainAssist.m_TargetUIds != null)
        {
            List<BevUnit> list = new List<BevUnit>();
            long[] targetUIds = UnitBrainAssist.m_TargetUIds;
            for (int i = 0; i < targetUIds.Length; i++)
            {
                long uId = targetUIds[i];
                list.Add(BattleApp.aBattle.GetBevUnitByUID(uId));
            }
            UnitBrainAssist.m_TargetUIds = null;
            if (list.Count == 0)
            {
                list.Add(UnitBrainAssist.GetEnemy(skillOwner));
            }
            return list;
        }
        bool flag = false;
        List<BevUnit> unitOfAttTarType = UnitBrainAssist.GetUnitOfAttTarType(targetSelectorConf, skillOwner, ref flag, ignoreBuff);
        if (flag)
        {
            return unitOfAttTarType;
        }
        // exceptTargets only affects the range step. Circle AOE gathers candidates again without
        // it.
        unitOfAttTarType = UnitBrainAssist.GetUnitOfAtkDis(targetSelectorConf, unitOfAttTarType, refPos, exceptTargets);
        BevUnit unitOfTarSelPriority = UnitBrainAssist.GetUnitOfTarSelPriority(targetSelectorConf, unitOfAttTarType, refPos);
        return UnitBrainAssist.GetUnitOfAOEType(targetSelectorConf, unitOfTarSelPriority, unitOfAttTarType, skillOwner, ignoreBuff);
    }

    /// <summary>
    /// Returns the first skill of the given type, or null.
    /// </summary>
    public static UnitSkill GetSkill(SkillType skillType, BevUnit unit)
    {
        UnitSkill[] aSkills = unit.aSkills;
        for (int i = 0; i < aSkills.Length; i++)
        {
            UnitSkill result = aSkills[i];
            if (result.aSkillConf.skillType == (int)skillType)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves out dead units, call units when exceptCallUnit is set, and units without FocusAble
    /// unless ignoreBuff is set. If the attacker has an attackOwnSide buff, the side test is
    /// inverted: units not on lor are kept and the attacker itself is skipped. For example, a
    /// reflected Left attacker asking for Right gets Left units other than itself.
    /// </summary>
    public static List<BevUnit> GetUnits(UnitLeftOrRight lor, BevUnit attacker, bool exceptCallUnit, bool ignoreBuff)
    {
        List<BevUnit> list = new List<BevUnit>();
        List<BevUnit> aBevUnitList = BattleApp.aBattle.aBevUnitList;
        for (int i = 0; i < aBevUnitList.Count; i++)
        {
            BevUnit bevUnit = aBevUnitList[i];
            if (!exceptCallUnit || !bevUnit.GetIsCallUnit())
            {
                if (!bevUnit.GetEdgeDeadOrDeadState())
                {
                    if (BattleApp.aBuff.CheckBuffState(bevUnit, BuffStateType.FocusAble) || ignoreBuff)
                    {
                        if (UnitBrainAssist.CheckAttackReflect(attacker))
                        {
                            if (bevUnit.aUnitAttribute.aUnitLOR == lor)
                            {
                                continue;
                            }
                            if (bevUnit == attacker)
                            {
                                continue;
                            }
                        }
                        else if (bevUnit.aUnitAttribute.aUnitLOR != lor)
                        {
                            continue;
                        }
                        list.Add(bevUnit);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the first living unit on the other side in list order, without checking FocusAble.
    /// Returns null if there is none.
    /// </summary>
    public static BevUnit GetEnemy(BevUnit own)
    {
        foreach (BevUnit current in BattleApp.aBattle.aBevUnitList)
        {
            if (current.aUnitAttribute.aUnitLOR == own.aUnitAttribute.aUnitLOR)
            {
                continue;
            }
            if (!current.GetEdgeDeadOrDeadState())
            {
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// False while the bullet system holds the unit, while any buff state uses the "stop"
    /// animation, or when any buff function forbids the skill's type. Type 1 checks usePhysicSkill
    /// and type 2 checks useMagicSkill. Other types pass this check.
    /// </summary>
    public static bool CheckSkillIsCanTrigger(BevUnit unit, UnitSkill skill)
    {
        if (BattleApp.aBullet.ContainEntity(unit))
        {
            return false;
        }
        if (!UnitBrainAssist.CheckBuffCanPlayAni(unit, null))
        {
            return false;
        }
        List<Buff> aBuffList = unit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (skill.aSkillConf.skillPropType == 1)
                    {
                        if (!current.aBuffStateFuncConf.usePhysicSkill)
                        {
                            return false;
                        }
                    }
                    else if (skill.aSkillConf.skillPropType == 2 && !current.aBuffStateFuncConf.useMagicSkill)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Requires the unit's config to allow moving and every buff function to allow it.
    /// </summary>
    public static bool CheckCanMove(BevUnit unit)
    {
        if (!unit.aFigureUnitCnf.canMove)
        {
            return false;
        }
        List<Buff> aBuffList = unit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (!current.aBuffStateFuncConf.canMove)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True if any buff function has attackOwnSide set. GetUnits uses this to invert side
    /// selection.
    /// </summary>
    public static bool CheckAttackReflect(BevUnit unit)
    {
        List<Buff> aBuffList = unit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (current.aBuffStateFuncConf.attackOwnSide)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Skill type 2 checks receiveMagicHurt. Every other type checks receivePhysicHurt. A unit with
    /// no buff functions always receives hurt.
    /// </summary>
    public static bool CheckReceiveHurt(BevUnit beAttackUnit, UnitSkill attatcerSkill)
    {
        List<Buff> aBuffList = beAttackUnit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (attatcerSkill.aSkillConf.skillPropType == 2)
                    {
                        if (!current.aBuffStateFuncConf.receiveMagicHurt)
                        {
                            return false;
                        }
                    }
                    else if (!current.aBuffStateFuncConf.receivePhysicHurt)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The function passed as exceptState is skipped, so a caller can ask whether any other state
    /// holds a "stop" animation.
    /// </summary>
    public static bool CheckBuffCanPlayAni(BevUnit unit, BuffStateFunction exceptState)
    {
        List<Buff> aBuffList = unit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (current != exceptState)
                    {
                        if (current.aBuffStateFuncConf.stateAniName == "stop")
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True if any buff function on the unit has a non-zero scale.
    /// </summary>
    public static bool CheckGrowState(BevUnit unit)
    {
        List<Buff> aBuffList = unit.aBuffList;
        for (int i = 0; i < aBuffList.Count; i++)
        {
            Buff buff = aBuffList[i];
            if (buff.aBuffFuncs != null)
            {
                foreach (BuffStateFunction current in buff.aBuffFuncs)
                {
                    if (current.aBuffStateFuncConf.scale != 0.0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
