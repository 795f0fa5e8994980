/*
 * Normal skills whose triggerCondtion is 0 register with the skill timer on Init and resume it
 * when their animation trigger fires; other values skip the timer entirely.
 */
using UnityEngine;

/// <summary>
/// 普通技能
/// </summary>
internal class NormalUnitSkill : UnitSkill
{
    public NormalUnitSkill(SkillConfig skillCnf, BevUnit skillOwner) : base(skillCnf, skillOwner)
    {
    }

    public override void Init()
    {
        if (m_SkillConf.triggerCondtion == 0)
        {
            BattleApp.aSkillTime.AddUnitSkill(this);
        }
        base.Init();
    }

    public override void TriggerSkillAni()
    {
        if (m_SkillOwner.aObj.name == "12")
        {
            Debug.LogError(m_SkillOwner.aObj.name);
        }
        base.TriggerSkillAni();
    }

    protected override void OnTriggerSkillAni()
    {
        if (m_SkillConf.triggerCondtion == 0)
        {
            BattleApp.aSkillTime.ResumeTime(this);
        }
        base.OnTriggerSkillAni();
    }
}
