/*********************************
 * 一般子弹
 *********************************/
using UnityEngine;

/// <summary>
/// Plain path bullet. When it hits, it tears itself down and then runs PathBullet's removal of
/// itself and its trigger bodies.
/// </summary>
class NormalBullet : PathBullet
{
    public NormalBullet(BevUnit target, UnityEngine.Vector2 targetPos, UnityEngine.Vector2 beginPos,
        BulletConfig bulletConf, ImpUnitSkill skill)
        : base(target, targetPos, beginPos, bulletConf, skill)
    {

    }

    public override void OnBomb()
    {
        Destroy();
        base.OnBomb();
    }
}
