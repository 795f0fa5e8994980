/*
 * Holds each unit's registered skills sorted by priority, and each frame picks at most one skill
 * per unit to trigger. Additions and removals are queued and only applied at the start of Trigger,
 * so the lists never change while Trigger walks them. Init must run before any other call, since
 * the constructor leaves the collections null. Pause and Resume forward to every skill and also
 * gate some skill types in Trigger.
 */
using System;
using System.Collections.Generic;

class SkillMgr
{
    List<UnitSkill> m_SkillRemoveList;
    List<UnitSkill> m_SkillAddLaterList;
    Dictionary<BevUnit, List<UnitSkill>> m_unitSkillDic;

    bool m_Pause;

    public SkillMgr()
    {
    }

    public void Init()
    {
        m_SkillRemoveList = new List<UnitSkill>();
        m_SkillAddLaterList = new List<UnitSkill>();
        m_unitSkillDic = new Dictionary<BevUnit, List<UnitSkill>>();

    }
    /// <summary>
    /// Only queues the skill, ignoring repeats already in the queue; randomValue is not used here,
    /// and the skill's random value is initialised with null when the addition is applied.
    /// </summary>
    public void AddSkill(UnitSkill unitSkill, float? randomValue)
    {
        if (!m_SkillAddLaterList.Contains(unitSkill))
        {
            m_SkillAddLaterList.Add(unitSkill);
        }
    }

    /// <summary>
    /// Removals are applied before additions. Each added skill goes into its owner's list, which is
    /// created on first use, unless it is already there, and the list is re-sorted after each
    /// insert.
    /// </summary>
    private void UpdateSkillDic()
    {
        if (m_SkillRemoveList.Count != 0)
        {
            foreach (var skill in m_SkillRemoveList)
            {
                m_unitSkillDic[skill.aSkillOwner].Remove(skill);
            }
            m_SkillRemoveList.Clear();
        }

        if (m_SkillAddLaterList.Count != 0)
        {
            foreach (var skill in m_SkillAddLaterList)
            {
                List<UnitSkill> skillList = null;
                if (!m_unitSkillDic.ContainsKey(skill.aSkillOwner))
                {
                    m_unitSkillDic.Add(skill.aSkillOwner, new List<UnitSkill>());
                }
                skillList = m_unitSkillDic[skill.aSkillOwner];
                if (skillList.Contains(skill))
                {
                    continue;
                }
                skill.InitRandomValue(null);

                skillList.Add(skill);
                skillList.Sort(SortByPriority);
            }
            m_SkillAddLaterList.Clear();
        }
    }

    /// <summary>
    /// Orders by descending priority, e.g. priorities 2 and 5 sort as 5 then 2; equal priorities
    /// compare as 0.
    /// </summary>
    static int SortByPriority(UnitSkill skill1, UnitSkill skill2)
    {
        if (skill1.aSkillConf.priority > skill2.aSkillConf.priority)
        {
            return -1;
        }
        if (skill1.aSkillConf.priority < skill2.aSkillConf.priority)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Removal waits until the next Trigger. It applies only to skills already in their owner's
    /// list, not to ones still waiting to be added.
    /// </summary>
    public void RemoveSkill(UnitSkill unitSkill)
    {
        if (!m_unitSkillDic.ContainsKey(unitSkill.aSkillOwner))
        {
            return;
        }
        if (!m_unitSkillDic[unitSkill.aSkillOwner].Contains(unitSkill))
        {
            return;
        }

        m_SkillRemoveList.Add(unitSkill);
    }

    public void Trigger()
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }

        UpdateSkillDic();

        foreach (var bev in m_unitSkillDic.Keys)
        {
            if (!bev.aFigureLoaded)
            {
                continue;
            }

            if (bev.GetDeadState())
            {
                continue;
            }
            var unitSkillList = m_unitSkillDic[bev];

            if (unitSkillList.Count == 0)
            {
                continue;
            }
            // Defaults to the highest-priority skill; the loop below replaces it with the first
            // skill in priority order that currently has targets.
            UnitSkill tempSkill = unitSkillList[0];

            foreach (UnitSkill unitSkill in unitSkillList)
            {
                if (unitSkill.CalcuAttackTarget().Count > 0)
                {
                    tempSkill = unitSkill;
                    break;
                }
            }
            // A unit in the edge-dead state proceeds only when the chosen skill has trigger
            // condition 1.
            if (bev.GetEdgeDeadState() && tempSkill.aSkillConf.triggerCondtion != 1)
            {
                continue;
            }
            if (tempSkill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
            {

                if (UnitBrainAssist.CheckSkillIsCanTrigger(tempSkill.aSkillOwner, tempSkill))
                {
                    tempSkill.TriggerSkillAni();
                }

            }
            else
            {
                if (tempSkill.aSkillConf.triggerCondtion != 0)
                {
                    tempSkill.TriggerSkillAni();
                }
                else
                {
                    // This return leaves Trigger entirely, so units later in the dictionary are
                    // not processed this frame either.
                    if (m_Pause)
                    {
                        return;
                    }
                    if (tempSkill.aSkillConf.skillType == (int)SkillType.PassivitySkill)
                    {
                        tempSkill.TriggerSkillAni();
                    }
                    else
                    {
                        // The remaining skill types need all of these: the unit in Normal status
                        // and out of its global cooldown, not a monster while monster casting is
                        // forbidden, and a passing brain check.
                        if (bev.aSkillStatus != BevUnit.Status.Normal)
                        {
                            continue;
                        }
                        if (bev.IsInGCD())
                        {
                            continue;
                        }
                        if (ExceptionUI.forbidMonsterCastSkill && tempSkill.aSkillOwner.aUnitAttribute.aUnitType == UnitType.Monster)
                        {
                            continue;
                        }
                        if (tempSkill != null && UnitBrainAssist.CheckSkillIsCanTrigger(tempSkill.aSkillOwner, tempSkill))
                        {
                            tempSkill.TriggerSkillAni();
                        }
                    }
                }
            }
        }
    }

    public void Pause(BevUnit exceptUnit)
    {
        m_Pause = true;
        foreach (var skillList in m_unitSkillDic.Values)
        {
            foreach (var skill in skillList)
            {
                // Each list holds one owner's skills, so meeting the excepted owner on the first
                // skill skips that whole list.
                if (exceptUnit != null && exceptUnit == skill.aSkillOwner)
                {
                    break;
                }
                skill.Pause();
            }
        }
    }

    public void Resume()
    {
        m_Pause = false;
        foreach (var skillList in m_unitSkillDic.Values)
        {
            foreach (var skill in skillList)
            {
                skill.Resume();
            }
        }
    }

    public void Clear()
    {
        m_SkillRemoveList.Clear();
        m_SkillAddLaterList.Clear();
        m_unitSkillDic.Clear();
    }
}
