/*
 * Tracks a cooldown timer for each unit skill, and in debug auto-cast mode outside replays it
 * casts skills whose timer has reached their cooldown length. Skills are registered with
 * AddUnitSkill. Cast hands a skill to the battle skill manager, then pauses and zeroes its timer,
 * which stays paused until ResumeTime is called. A global pause stops all timers, and Clear drops
 * either the right-side units' skills or everything.
 */
using System.Collections.Generic;

class SkillCoolingTimeMgr : IUpdate
{
    Dictionary<UnitSkill, UnitSkillData> m_SkillTimeDic;

    public SkillCoolingTimeMgr()
    {
        m_SkillTimeDic = new Dictionary<UnitSkill, UnitSkillData>();
    }

    bool m_Pause;
    /// <summary>
    /// Set by ResumeTime so that the next update accrues no time; that update then clears it.
    /// </summary>
    bool m_ResetVirgin;
    public void UpdateEx()
    {
        if (m_Pause)
        {
            return;
        }

        if (m_ResetVirgin)
        {
            m_ResetVirgin = false;
            return;
        }

        foreach (var kv in m_SkillTimeDic)
        {
            if (kv.Value.Pause)
            {
                continue;
            }
            kv.Value.CoolingTime += UnityEngine.Time.deltaTime;
            // Timers are not capped: a skill past its cooldown keeps counting until Cast resets
            // it.
            if (kv.Value.CoolingTime >= kv.Key.aSkillConf.cdTimeLength)
            {
                if (DebugBattle.AutoCastSkill && !BattleApp.aBattle.IsRePlay())
                {
                    Cast(kv.Key);
                }
            }
        }
    }

    public void Cast(UnitSkill skill, float? randomValue = null)
    {
        if (skill.aSkillOwner.GetEdgeDeadOrDeadState())
        {
            return;
        }
        if (!DebugBattle.EnemyCanCastSkill && skill.aSkillOwner.aUnitAttribute.aUnitType == UnitType.Monster)
        {
            return;
        }

        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }

        BattleApp.aSkill.AddSkill(skill, randomValue);
        PauseTime(skill);
        ResetCoolingTime(skill);
    }

    public void AddUnitSkill(UnitSkill skill)
    {
        UnitSkillData data = new UnitSkillData();
        // Starts the timer initCD short of ready, e.g. a 10 s cooldown with initCD 3 starts at 7
        // and is ready after 3 s. Dictionary.Add throws if the skill is already registered.
        data.CoolingTime = (float)(skill.aSkillConf.cdTimeLength - skill.aSkillConf.initCD);
        m_SkillTimeDic.Add(skill, data);
    }

    public void InitUnitSkillTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            return;
        }
        m_SkillTimeDic[skill].CoolingTime = (float)(skill.aSkillConf.cdTimeLength - skill.aSkillConf.initCD);
        m_SkillTimeDic[skill].Pause = false;
    }

    public void RemoveUnitSkill(UnitSkill skill)
    {
        m_SkillTimeDic.Remove(skill);
    }

    public void PauseTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            return;
        }
        m_SkillTimeDic[skill].Pause = true;
    }

    public void ResumeTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            return;
        }
        m_SkillTimeDic[skill].Pause = false;
        m_ResetVirgin = true;
    }

    public bool ContainSkill(UnitSkill skill)
    {
        return m_SkillTimeDic.ContainsKey(skill);
    }

    public void ResetCoolingTime(UnitSkill skill)
    {
        if (!m_SkillTimeDic.ContainsKey(skill))
        {
            Logger.LogError("m_SkillTimeDic does not contains the skill," + skill.aSkillConf.id);
            return;
        }

        m_SkillTimeDic[skill].CoolingTime = 0f;
    }

    public void Clear(bool isLastWave)
    {
        if (!isLastWave)
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws.
            List<UnitSkill> list = new List<UnitSkill>();
            foreach (var kv in m_SkillTimeDic)
            {
                // When it is not the last wave, only the right-side units' skills are dropped, and
                // the left side keeps its timers.
                if (kv.Key.aSkillOwner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right)
                {
                    list.Add(kv.Key);
                }
            }
            foreach (var skill in list)
            {
                m_SkillTimeDic.Remove(skill);
            }
        }
        else
        {
            m_SkillTimeDic.Clear();
        }
    }

    public void Pause()
    {
        m_Pause = true;
    }

    public void Resume()
    {
        m_Pause = false;
    }

    class UnitSkillData
    {
        public float CoolingTime;
        public bool Pause;
    }
}
