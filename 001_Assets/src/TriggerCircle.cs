/*
 * Provides a bullet trigger that fires at most once: the first collision sets a latch, after which
 * IsCollide returns false for this instance. The test runs before base UpdateEx, so it uses the
 * previous update's position.
 */
using UnityEngine;

/// <summary>
/// 跳弹
/// </summary>
internal class TriggerCircle : SkillHurtTriggerBody
{
    private bool m_AreadyTrigger;

    public TriggerCircle()
    {
    }


    public override void UpdateEx()
    {
        if (IsCollide())
        {
            m_AreadyTrigger = true;
            Trigger();
        }

        base.UpdateEx();
    }

    protected bool IsCollide()
    {
        if (m_AreadyTrigger)
        {
            return false;
        }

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
