/*
 * Summons a unit once the skill's targets have been resolved. It looks up the configured figure,
 * places the new unit at that figure's initial offset from the first target, and passes it to the
 * battle's CallUnit. The called unit's uid is generated once on the owning UnitSkill and reused on
 * later executions. During replay no uid is generated at all.
 */
using UnityEngine;

internal class CallUnitSkill : ImpUnitSkill
{
    public CallUnitSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf) : 
        base(unitSkill, impSkillConf)
    {
    }

    protected override void OnExecute(Vector2 pos)
    {
        if (!FigureUnitConfig.dic.ContainsKey(m_ImpSkillCnf.callUnitFigureId))
        {
            return;
        }
        Logger.LogMsg("callUnit UId:" + m_UnitSkill.aCalledUnitUid);

        // This is set before the uid and replay checks below, so the owner's flag is raised even
        // on paths that then return without calling a unit.
        m_UnitSkill.aSkillOwner.aUnitAttribute.aCanCallUnit = true;

        Vector2 offsetPos = MathUtil.GetVec2(FigureUnitConfig.dic[m_ImpSkillCnf.callUnitFigureId].unitInitPos);
        // The offset is local to the first target's transform, so the spawn point is placed
        // relative to that target.
        Vector2 callWorldPos = MathUtil.LocalToWorld(m_SkillTargets[0].aTrans, offsetPos);
        // A nonzero uid already stored on the UnitSkill is reused, so only the first execution
        // draws from Random.
        if (m_UnitSkill.aCalledUnitUid == 0)
        {
            if (BattleApp.aBattle.IsRePlay())
            {
                return; // 返回，不真实产生一次UID， 避免影响随机数
            }
            m_UnitSkill.aCalledUnitUid = Random.Range(0, System.Int32.MaxValue);
        }

        int unitFigureId = m_ImpSkillCnf.callUnitFigureId;
        // When the configured figure id is 105, the first target's own figure id is called
        // instead.
        if (unitFigureId == 105)
        {
            unitFigureId = m_SkillTargets[0].aFigureUnitCnf.id;
        }

        //在释放者自己身上召唤
        BevUnit callTarget = m_SkillTargets[0].aUnitAttribute.aUnitLOR == m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitLOR
            ? m_SkillTargets[0] : m_UnitSkill.aSkillOwner;
        // The called unit is attached to the first target when that target is on the owner's side,
        // and to the owner otherwise. Either way, the spawn position above stays relative to the
        // first target.
        BattleApp.aBattle.CallUnit(callTarget, unitFigureId, callWorldPos, this);
    }
}
