/*
 * Fires the configured bullets at the resolved targets, pairing targets with bullet ids the same
 * way NormalSkill pairs hit ids. The Execute position is the launch offset on the owner. No damage
 * is applied here; the trigger bodies apply it through the bullet's effect.
 */
using UnityEngine;

/// <summary>
/// 造成伤害
/// </summary>
internal class SkillShoot : ImpUnitSkill
{
    public SkillShoot(UnitSkill unitSkill, ImpSkillConfig impSkillConf) : base(unitSkill, impSkillConf)
    {
    }

    protected override void OnExecute(Vector2 pos)
    {
        CreateBullets(pos);
    }

    private void CreateBullets(Vector2 offsetPos)
    {
        if (m_SkillTargets.Count == 0)
        {
            return;
        }

        if (m_SkillTargets[0] == null)
        {
            return;
        }

        // Target-driven pairing cycles through the bullet ids; otherwise every id is fired once
        // while cycling through the targets. A failing HP condition stops all remaining bullets.
        if (m_ImpSkillCnf.targetsToBullets)
        {
            for (int i = 0, j = 0; i < m_SkillTargets.Count; i++, j++)
            {
                if (j >= m_ImpSkillCnf.bulletIds.Length)
                {
                    j = 0;
                }

                if (!CheckTriggerCond(m_SkillTargets[i]))
                {
                    return;
                }
                BaseBullet bullet = CreateBullet(m_SkillTargets[i], m_ImpSkillCnf.bulletIds[j], offsetPos);
            }
        }
        else
        {
            for (int i = 0, j = 0; i < m_ImpSkillCnf.bulletIds.Length; i++, j++)
            {
                if (j >= m_SkillTargets.Count)
                {
                    j = 0;
                }

                if (!CheckTriggerCond(m_SkillTargets[j]))
                {
                    return;
                }
                BaseBullet bullet = CreateBullet(m_SkillTargets[j], m_ImpSkillCnf.bulletIds[i], offsetPos);
            }
        }
    }

    private BaseBullet CreateBullet(BevUnit target, int bulletConfId, Vector2 anchorPos)
    {
        OtherUtil.CheckCollectionContain(BulletConfig.dic, bulletConfId);

        var bulletConf = BulletConfig.dic[bulletConfId];
        // The launch point is the anchor offset from Execute, taken in the owner's animation
        // transform.
        Vector2 startPos = MathUtil.LocalToWorld(m_UnitSkill.aSkillOwner.aAniTrans, anchorPos);
        Vector2 endPos = Vector2.zero;

        switch ((TrajectoryTargetType) bulletConf.bulletTargetType)
        {
            //追踪目标
            case TrajectoryTargetType.LockTarget:
                // Tracking bullets get the target unit and an end point equal to the start.
                endPos = startPos;
                return Factory.CreateBullet(target, endPos, startPos, bulletConf, this);

            //朝目标位置
            case TrajectoryTargetType.FireTargetPos:
                // Bullets aimed at a position get no unit; their end point is fixed from the
                // target's anchor at the moment of firing.
                Vector2 offsetPos = OtherUtil.GetUnitAnchorOffset(target, bulletConf.anchorType);
                endPos = MathUtil.LocalToWorld(target.aAniTrans, offsetPos);
                return Factory.CreateBullet(null, endPos, startPos, bulletConf, this);

            case TrajectoryTargetType.Direction:
                // Direction bullets get neither a unit nor a separate end point.
                endPos = startPos;
                return Factory.CreateBullet(null, endPos, startPos, bulletConf, this);

            default:
                // Unknown trajectory types log an error and return null.
                Debug.LogError("trajectoryTargetType error");
                return null;
        }
    }
}
