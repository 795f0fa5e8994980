/*
 * Straight-line bullet path. CalculateParams aims a unit direction from the begin point to the
 * target and takes the configured speed, and NextPoint moves along it while the speed grows by acc
 * each frame. CheckTargetPos restarts the line from the bullet's current position whenever a
 * tracked unit's anchor moves.
 */
using System;
using UnityEngine;

internal class Line : Trajectory
{
    public const int TypeId = 551;
    private Vector2 m_vector;
    private float m_speed;
    public Line()
    {

    }

    public override void UpdateEx()
    {
        base.UpdateEx();
    }

    protected override void CalculateParams()
    {
        m_vector = m_TargetPos - m_BeginPos;
        m_vector.Normalize();
        m_speed = m_TraConf.trajectorySpeed;

		if(m_TraConf.rotation)
		{
            Vector3 direction = (Vector3)(m_TargetPos - m_BeginPos);
			direction.Normalize();
			// Example: a target straight above gives 90 degrees; with the owner facing Right it
			// becomes -90.
			float angle = Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            
            Vector3 angles = m_Bullet.aEntity.aEluerAngle;
			if(m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Right)
			{
				angle -= 180;
			}
			
			m_Bullet.aEntity.aEluerAngle = new Vector3( angles.x, angles.y, angle );//把旋转添加到局部的效果上面去
		}
	}

    protected override Vector3 NextPoint()
    {
        // The move uses the speed from before this frame's acceleration: speed 100, acc 50 and dt
        // 0.1 move 10 units, then the speed becomes 105.
        m_TraPos += (Vector3)m_vector * Time.deltaTime * m_speed;
        m_speed += Time.deltaTime * m_TraConf.acc;
        return m_TraPos;
    }

    protected override bool CheckTargetPos()
    {
        if (m_BevUnitTarget == null)
            return false;

        Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_BevUnitTarget, m_Bullet.aBulletConf.anchorType);

        offset = MathUtil.LocalToWorld(m_BevUnitTarget.aTrans, offset);

        Vector2 beginPos = Vector2.zero;
        SetPosOffset(ref beginPos,ref offset);

        if (m_TargetPos == offset)
            return false;

        m_TargetPos = offset;
        m_BeginPos = (Vector2)m_Bullet.aEntity.aPostion;
        m_TraPos = (Vector3)m_BeginPos;
        return true;
    }
}
