/*
 * Runs OnHurt on every resolved target without the HP trigger condition, then shows the first
 * configured hit effect on that target, if there is one.
 */
using UnityEngine;

internal class RegulationHpEpSkill : ImpUnitSkill
{
    public RegulationHpEpSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf) : base(unitSkill, impSkillConf)
    {
    }

    protected override void OnExecute(Vector2 pos)
    {
        foreach (var target in m_SkillTargets)
        {
            OnHurt(target);
			
			if (m_ImpSkillCnf.beHitIds.Length > 0) {
				Factory.CreateBeHit (target, BeHitConfig.dic [m_ImpSkillCnf.beHitIds[0]], m_UnitSkill.aSkillOwner);
			}
        }
    }
}
