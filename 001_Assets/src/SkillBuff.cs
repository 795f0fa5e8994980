/*
 * Runs OnHurt, with the stored trigger position, on each target in order until one fails the HP
 * condition. Any buffs come from OnHurt's roll. During replay it does nothing.
 */
using UnityEngine;

internal class SkillBuff : ImpUnitSkill
{
    public SkillBuff(UnitSkill unitSkill, ImpSkillConfig impSkillConf) : base(unitSkill, impSkillConf)
    {
    }

    protected override void OnExecute(Vector2 pos)
    {
        CreateBuff();
    }

    protected virtual void CreateBuff()
    {
        if (BattleApp.aBattle.IsRePlay())
        {
            return; //返回，不真实产生一次buff对象， 避免影响随机数
        }

        for (var j = 0; j < m_SkillTargets.Count; j++)
        {
            if (!CheckTriggerCond(m_SkillTargets[j]))
            {
                return;
            }
            OnHurt(m_SkillTargets[j], m_SkillTriggerPos);
        }
    }
}
