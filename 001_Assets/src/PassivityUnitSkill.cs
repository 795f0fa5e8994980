/*
 * Passive skills with triggerCondtion 0 register with the skill timer on Init, as normal skills
 * do. Their animation trigger only logs the description before the base handling.
 */
using UnityEngine;

/// <summary>
/// 被动技能
/// </summary>
internal class PassivityUnitSkill : UnitSkill
{
    public PassivityUnitSkill(SkillConfig skillCnf, BevUnit skillOwner) : base(skillCnf, skillOwner)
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

    protected override void OnTriggerSkillAni()
    {
        Logger.LogMsg("PassivityUnitSkill:" + m_SkillConf.desc);
        base.OnTriggerSkillAni();
    }
}
