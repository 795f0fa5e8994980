/*
 * Handles per-update collision for a bullet flying at a unit or a point. It keeps the bullet's
 * position from the previous update and an aim point. Subclasses test for collision before calling
 * base UpdateEx, which then stores the new previous position and re-aims at a target that has
 * moved. Trigger applies the bullet's skill and damage either to the single target or to units
 * chosen around the bullet.
 */
using UnityEngine;

internal class SkillHurtTriggerBody : IUpdate
{
    protected PathBullet m_Bullet;

    protected BevUnit m_TargetUnit;

    protected Vector3 m_TargetPos;

    protected Vector3 m_PreFramePos;

    public SkillHurtTriggerBody()
    {
    }

    public void Init(PathBullet bullet, BevUnit target, Vector3 targetPos)
    {
        m_Bullet = bullet;

        //目标位置
        m_TargetPos = targetPos;
        m_TargetUnit = target;

        // The aim point is adjusted before the start position is stored, so the first collision
        // test already allows for a target that has moved.
        TargetPosOffset();
        m_PreFramePos = bullet.aEntity.aPostion;
    }

    public void DeInit()
    {
        m_Bullet = null;
        m_TargetUnit = null;
    }

    public virtual void UpdateEx()
    {
        if (m_Bullet == null || m_Bullet.aEntity == null)
        {
            return;
        }

        m_PreFramePos = m_Bullet.aEntity.aPostion;

        TargetPosOffset();
    }

    private void TargetPosOffset()
    {
        // When the target unit's position differs from the stored aim point, the aim point becomes
        // the target's anchor offset for this bullet's anchorType, converted to world space. With
        // no target unit, the fixed position is kept.
        if (m_TargetUnit != null)
        {
            if (m_TargetUnit.aPostion != m_TargetPos) //目标单位偏移了
            {
                Vector2 offsetPos =
                    OtherUtil.GetUnitAnchorOffset(
                        m_TargetUnit,
                        m_Bullet.aBulletConf.anchorType
                    );
                offsetPos = MathUtil.LocalToWorld(m_TargetUnit.aTrans, offsetPos);
                m_TargetPos = offsetPos;
            }
        }
    }

    protected bool TestIsCollide()
    {
        // Passes the previous and current bullet positions, together with the aim point, to
        // MathUtil.IsInTwoPointInter. Subclasses call this before base UpdateEx overwrites the
        // previous position.
        return MathUtil.IsInTwoPointInter(m_PreFramePos, m_Bullet.aEntity.aPostion, m_TargetPos);
    }

    protected virtual void Trigger()
    {
        var isTriggerSkillForefront = false; // 是否是释放者自己身上的子弹,(攻击主单位的子弹被别人挡注了，dot的子弹也需要在这里触发)
        if (m_Bullet == null)
        {
            return;
        }

        // passTriggerHurt is indexed by the bullet's current trajectory index; a false entry there
        // means this segment deals nothing.
        if (m_Bullet.aBulletConf.passTriggerHurt.Length > 0 && !m_Bullet.aBulletConf.passTriggerHurt[m_Bullet.aCurTraIdx])
        {
            return;
        }

        // Group targeting is used only when passTriggerHurt is empty or its first entry is false.
        if (m_Bullet.aBulletConf.passTriggerHurt.Length == 0 || (m_Bullet.aBulletConf.passTriggerHurt.Length > 0 && !m_Bullet.aBulletConf.passTriggerHurt[0]))
        {
            isTriggerSkillForefront = true;
        }

        // Advance bullets pick targets around their own position and create hit effects before
        // OnHurt. Otherwise the single target gets OnHurt before its hit effect.
        if (m_Bullet.aBulletConf.isAdvanceBullet && isTriggerSkillForefront)
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_Bullet.aBulletConf.targetSelectorId);
            var targets = UnitBrainAssist.GetAttackTargets(
                              TargetSelectorConfig.dic[m_Bullet.aBulletConf.targetSelectorId],
                              m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner,
                              m_Bullet.aEntity.aPostion
                          );
            m_Bullet.TriggerBulletSkill(targets);
            foreach (var target in targets)
            {
                m_Bullet.CreateBeHit(target, Vector2.zero);
            }
            m_Bullet.aImpUnitSkill.OnHurt(targets);
        }
        else
        {
            // The bullet skill is triggered even when the target unit is null, with a list that
            // holds that null.
            m_Bullet.TriggerBulletSkill(new System.Collections.Generic.List<BevUnit>() {m_TargetUnit});
            if (m_TargetUnit != null)
            {
                m_Bullet.aImpUnitSkill.OnHurt(m_TargetUnit);
                m_Bullet.CreateBeHit(m_TargetUnit, Vector2.zero);
            }
        }
    }
}
