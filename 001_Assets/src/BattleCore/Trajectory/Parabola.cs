/*
 * Moves a projectile along a ballistic arc: CalculateParams fixes a constant horizontal speed and
 * solves the starting vertical speed so the arc passes through the target, and NextPoint then
 * steps position and velocity each frame. UpdateEx can turn the bullet to face its motion.
 */
using System;
using UnityEngine;
internal class Parabola : Trajectory
{
    public const int TypeId = 552;
    private float m_Vx;
    private float m_Vy;
    private bool m_needCheckDir;
    private float m_acc = -2500;
    public Parabola()
    {

    }

    public override void Init(BevUnit target, Vector2 targetPos, Vector2 beginPos, TrajectoryConfig trajectryConf)
    {
        base.Init(target, targetPos, beginPos, trajectryConf);
    }

    public override void UpdateEx()
    {
        base.UpdateEx();
        if (m_Runing && (!m_IsBomb))
        {
            if (m_TraConf.rotation)
            {
                Vector2 delta = (Vector2)m_TraPos - m_lastPos;
                // Heading in degrees, taken from this frame's displacement since the previous
                // position.
                float angle = (float)Math.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
                if (m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Right)
                {
                    angle -= 180;
                }
				m_Bullet.aEntity.aEluerAngle = new Vector3(m_Bullet.aEntity.aEluerAngle.x,m_Bullet.aEntity.aEluerAngle.y,angle);
            }
        }
    }

    protected override void CalculateParams()
    {
        Vector2 dir = m_TargetPos - (Vector2)m_TraPos;

        if (dir.magnitude == 0)
        {
            m_needCheckDir = true;
        }
        m_Vx = (float)m_TraConf.trajectorySpeed * Mathf.Sign(dir.x);

        // A target straight above or below cannot be timed by horizontal travel, so the bullet is
        // launched vertically at full speed.
        if (dir.x == 0)
        {
            m_Vx = 0;
            m_Vy = (float)m_TraConf.trajectorySpeed;
        }

        m_acc = (float)m_TraConf.acc;

        if (m_acc == 0 && dir.x == 0)
        {
            Debug.LogError("m_acc == 0f && dir.x == 0f  when CalculateParams in Parabola!!!");
        }

        if (dir.x != 0)
        {
            // Flight time is the horizontal distance over horizontal speed; vy then satisfies dy =
            // vy·t + acc·t²/2. Example: dx=1000, speed 500 gives t=2; with dy=0 and acc=-2500,
            // vy=2500.
            float deltaTime = Math.Abs(dir.x / m_Vx);
            m_Vy = dir.y / deltaTime - m_acc * 0.5f * deltaTime;
        }
    }

    protected override Vector3 NextPoint()
    {
        m_TraPos.x += Time.deltaTime * m_Vx;
        m_TraPos.y += Time.deltaTime * m_Vy;
        // Velocity changes after the position step, so the frame path only approximates the exact
        // arc.
        m_Vy += Time.deltaTime * m_acc;
        return m_TraPos;
    }

    protected override bool CheckTargetPos()
    {
        if (m_BevUnitTarget == null)
            return false;
        Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_BevUnitTarget, m_Bullet.aBulletConf.anchorType);

        offset = MathUtil.LocalToWorld(m_BevUnitTarget.aTrans, offset);

        Vector2 beginPos = Vector2.zero;
        SetPosOffset(ref beginPos, ref offset);

        // Returns false when the aim point is unchanged.
        if (m_TargetPos == offset)
            return false;

        m_TargetPos = offset;
        return true;
    }

    protected override void CheckBomb()
    {
        // When launched at its own target, the bullet cannot explode while it still moves against
        // the acceleration, that is, before the apex.
        if (m_needCheckDir && m_acc * m_Vy < 0)
            return;
        base.CheckBomb();
    }
}
