/*
 * Provides a bullet trigger with no latch, so Trigger runs on every update whose collision test
 * passes. The test runs before base UpdateEx stores the new position.
 */
using UnityEngine;

/// <summary>
/// 穿透，穿线，穿越
/// </summary>
internal class TriggerX : SkillHurtTriggerBody
{
    private float m_PreVectorX;

    public TriggerX()
    {
    }

    /// <summary>
    /// 查看是否碰撞
    /// </summary>
    public override void UpdateEx()
    {
        if (IsCollide())
        {
            Trigger();
        }

        base.UpdateEx();
    }

    protected bool IsCollide()
    {
        if (m_Bullet == null || m_Bullet.aEntity == null)
        {
            return false;
        }

        if (TestIsCollide())
        {
            return true;
        }

        return false;
    }
}
