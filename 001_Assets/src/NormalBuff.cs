/*
 * A buff that adds a BuffDisplay at buffPos when its config lists animations; target selection
 * uses the target's own position.
 */
using UnityEngine;

class NormalBuff:Buff
{
    public NormalBuff(BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf, Vector3 buffPos)
        : base(target, impUnitSkill, buffConf, target.aPostion)
    {
        if (buffConf.resAniIds.Length != 0)
        {
            m_SkillBuffDisplay = new BuffDisplay(buffConf, this, buffPos);
        }
        
    }
}
