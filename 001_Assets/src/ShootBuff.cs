/*
 * A buff that, once attached, creates a bullet for each of its targets. Each bullet starts at the
 * target's position and heads to the first unit a target selector picks from it.
 */
using UnityEngine;
using System.Collections.Generic;

class ShootBuff : Buff
{
	public ShootBuff(BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf )
        :base(target, impUnitSkill, buffConf, target.aPostion)
	{
	}
	
	public override void Init()
	{
		base.Init();
        if (m_UnitTargets == null)
        {
			return;
		}

        if (BulletConfig.dic.ContainsKey(m_BuffConf.bulletId))
        {
			foreach(BevUnit target in m_UnitTargets)
	        {
				// Null targets and units already held by a bullet are skipped; targets other than
				// the skill's caster have their current skill interrupted.
				if(target==null)
				{
					continue;
				}
				if(BattleApp.aBullet.ContainEntity(target))
				{
					continue;
				}
				if(target!=m_ImpUnitSkill.aUnitSkill.aSkillOwner)
				{
					target.SkillBreak();
				}
				Logger.LogMsg("attach buff id:" + m_BuffConf.id + "  bevunit id:" + target.aFigureUnitCnf.id);
                Factory.CreateBullet(target, GetMoveToTargetPos(target), target.aPostion, 
                    BulletConfig.dic[m_BuffConf.bulletId],
                    m_ImpUnitSkill);
	        }
        }
	}
	
	public Vector2 GetMoveToTargetPos(BevUnit bulletUnit)
	{
		if(TargetSelectorConfig.dic.ContainsKey(m_BuffConf.bulletMoveTo))
	    {
			List<BevUnit> unitList=UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_BuffConf.bulletMoveTo],
				                                                    bulletUnit, 
				                                                    bulletUnit.aPostion);
			if(unitList!=null&&unitList.Count>0)
			{
				return unitList[0].aPostion;
			}
	    }
		// Without a configured selector or a selected unit, the bullet's destination is its own
		// position.
		return bulletUnit.aPostion;
	}
}
