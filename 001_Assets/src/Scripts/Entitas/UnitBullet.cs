/*
 * Moves an existing unit along a path instead of a bullet object. The base gets no target, its new
 * GameObject is destroyed, and the unit takes its place. Destroy is empty, so the unit is kept.
 */
using UnityEngine;

class UnitBullet : PathBullet
{
    public UnitBullet(BevUnit target, UnityEngine.Vector2 targetPos, UnityEngine.Vector2 beginPos,
        BulletConfig bulletConf, ImpUnitSkill skill) :
        base(null, targetPos, beginPos,
        bulletConf, skill)
    {
        GameObject.Destroy(m_BulletEntity.aObj);
        m_BulletEntity = target;
    }

    public override void OnBomb()
    {
        base.OnBomb();
    }

    public override void Destroy()
    {
    }
}
