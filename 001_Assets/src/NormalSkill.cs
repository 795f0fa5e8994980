/*
 * Creates hit effects for the resolved targets by pairing targets with configured hit ids. OnHurt
 * is called once per pair, so a target paired with several ids is hurt several times.
 */
using UnityEngine;

internal class NormalSkill : ImpUnitSkill
{
    public NormalSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf) : base(unitSkill, impSkillConf)
    {
    }

    protected override void OnExecute(Vector2 pos)
    {
        CreateBeHits();
    }

    private void CreateBeHits()
    {
        if (m_SkillTargets.Count == 0)
        {
            return;
        }

        if (m_SkillTargets[0] == null)
        {
            return;
        }

        // Target-driven pairing gives every target one hit and cycles through the ids. For
        // example, 3 targets with 2 ids give (t0,id0), (t1,id1), (t2,id0). A failing HP condition
        // ends the whole loop.
        if (m_ImpSkillCnf.targetsToBeHits)
        {
            for (int i = 0, j = 0; i < m_SkillTargets.Count; i++, j++)
            {
                if (j >= m_ImpSkillCnf.beHitIds.Length)
                {
                    j = 0;
                }

                if (!CheckTriggerCond(m_SkillTargets[i]))
                {
                    return;
                }

                CreateBeHit(m_SkillTargets[i], m_ImpSkillCnf.beHitIds[j]);
            }
        }
        else
        {
            // Id-driven pairing uses every id once and cycles through the targets. For example, 2
            // targets with 3 ids give (t0,id0), (t1,id1), (t0,id2).
            for (int i = 0, j = 0; i < m_ImpSkillCnf.beHitIds.Length; i++, j++)
            {
                if (j >= m_SkillTargets.Count)
                {
                    j = 0;
                }

                if (!CheckTriggerCond(m_SkillTargets[j]))
                {
                    return;
                }

                CreateBeHit(m_SkillTargets[j], m_ImpSkillCnf.beHitIds[i]);
            }
        }
    }

    private void CreateBeHit(BevUnit target, int beHitConfId)
    {
        OtherUtil.CheckCollectionContain(BeHitConfig.dic, beHitConfId);

        BeHit beHit = Factory.CreateBeHit(target, BeHitConfig.dic[beHitConfId], m_UnitSkill.aSkillOwner);
        
        // The visual hit is created before the damage is applied.
        OnHurt(target);
    }
}
