/*
 * Base bullet path driven by UpdateEx. After an optional start delay, each frame it checks
 * collision on the previous step, moves the bullet through the subclass's NextPoint, and lets the
 * subclass re-aim through CheckTargetPos and CalculateParams. Init must be followed by
 * InstallBullet before UpdateEx runs; InstallBullet resolves the target point, applies offsets
 * mirrored by facing, sets the start and calls CalculateParams. On collision the bullet either
 * moves on to its next trajectory or, on its last one, bombs, which stops further movement.
 */
using UnityEngine;

internal class Trajectory : IUpdate
{
    private float m_AddUpTime;

    protected bool m_Runing;

    protected BevUnit m_BevUnitTarget;

    protected PathBullet m_Bullet;

    protected TrajectoryConfig m_TraConf;

    protected Vector3 m_TraPos;

    protected bool m_IsBomb;

    protected Vector2 m_BeginPos;

    protected Vector2 m_TargetPos;

    protected Vector2 m_lastPos;

    public Vector2 aTargetPos
    {
        get
        {
            return m_TargetPos;
        }
    }

    public Trajectory()
    {
        
    }

    public virtual void Init(BevUnit target, Vector2 targetPos, Vector2 beginPos, TrajectoryConfig trajectryConf)
    {
        m_TraConf = trajectryConf;
        // A unit target takes priority over targetPos; its anchor point is resolved in
        // InstallBullet once the bullet's anchor type is known.
        if(target!=null)
        {
            m_BevUnitTarget = target;
        }
        else
        {
            m_TargetPos = targetPos;
        }
        m_BeginPos = beginPos;

        // With a delay, UpdateEx adds up time and starts the run only after the total exceeds
        // delayTime.
        if (m_TraConf.delayTime == 0)
        {
            m_Runing = true;
        }
    }

    public void DeInit()
    {
        m_BevUnitTarget = null;
        m_Bullet = null;
    }

    public virtual void InstallBullet(PathBullet bullet)
    {
        m_Bullet = bullet;
        //设置目标需要的偏移
        if (m_BevUnitTarget != null)
        {
            Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_BevUnitTarget, bullet.aBulletConf.anchorType);
            m_TargetPos = MathUtil.LocalToWorld(m_BevUnitTarget.aTrans, offset);
        }

        SetPosOffset(ref m_BeginPos, ref m_TargetPos);

        // useTargetPos snaps begin coordinates to the offset target; for example, X starts the
        // bullet at the target's x but at its own y.
        switch ((UseTargetPos)m_TraConf.useTargetPos)
        {
            case UseTargetPos.X:
                m_BeginPos.x = m_TargetPos.x;
                break;
            case UseTargetPos.Y:
                m_BeginPos.y = m_TargetPos.y;
                break;
            case UseTargetPos.XY:
                m_BeginPos.y = m_TargetPos.y;
                m_BeginPos.x = m_TargetPos.x;
                break;
        }
        
        // The entity, current and previous points all start at the begin point, so the first
        // collision test covers a zero-length step.
        m_Bullet.aEntity.aPostion = (m_lastPos = (m_TraPos = (Vector3)m_BeginPos));
        CalculateParams();
    }

    public virtual void UpdateEx()
    {
        if (m_TraConf.delayTime != 0 && !m_Runing)
        {
            m_AddUpTime += Time.deltaTime;
            // The frame in which the delay runs out still returns, so movement starts on the next
            // UpdateEx.
            if (m_AddUpTime > m_TraConf.delayTime)
            {
                m_Runing = true;
            }

            return;
        }

        // Collision is tested before moving, so it uses the step made in the previous frame.
        CheckBomb();
        SetPos();

        if (CheckTargetPos())
        {
            CalculateParams();
        }
    }

    protected virtual void CalculateParams()
    {

    }

    protected virtual void CheckBomb()
    {
        if (IsCollide())
        {
			Vector3 temp = (Vector3)m_TargetPos;
			// z takes the target's y, as SetPos does for ground units.
			temp.z = m_TargetPos.y;
			m_Bullet.aEntity.aPostion = temp;
			
            if (m_Bullet.IsLastTrajectory())
            {
                if (m_Bullet.aBulletConf.traWall)
                {
                    // x is clamped to [sceneWidth - 1086, sceneWidth - 50]; with a width of 2000
                    // that is [914, 1950].
                    temp.x = Mathf.Clamp(temp.x,BattleApp.aScene.GetSceneWidth() - 1136 + 50, BattleApp.aScene.GetSceneWidth() - 50);
					m_Bullet.aEntity.aPostion = temp;
                }

                m_IsBomb = true;
                m_Bullet.OnBomb();
            }
            else
            {
                m_Bullet.IntoNextTrajectory(m_Bullet.aEntity.aPostion);
            }
        }
    }

    protected bool IsCollide()
    {
		if(MathUtil.IsInTwoPointInter(m_TraPos,m_lastPos,m_TargetPos))
			return true;
		
        return false;
    }

    protected virtual bool CheckTargetPos()
    {


        return false;
    }

    protected void SetPosOffset(ref Vector2 beginPos, ref Vector2 targetPos)
    {
        float dir = 0;
        // dir mirrors the x of the offsets. For a UnitBullet whose entity isn't the owner, dir is
        // +1 when the owner faces Left. For the owner itself, and for every other bullet, dir is
        // -1 when the owner faces Left.
        if (m_Bullet is UnitBullet)
        {
            BevUnit beHitUnit = m_Bullet.aEntity as BevUnit;
            BevUnit skillOwnner = m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner;
            if (skillOwnner.UID != beHitUnit.UID)
            {
                dir = skillOwnner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? 1 : -1;
            }
            else
                dir = skillOwnner.aUnitAttribute.aUnitOrientation == UnitLeftOrRight.Left ? -1 : 1;
        }
        else
			dir = m_Bullet.aImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation==UnitLeftOrRight.Left ? -1 : 1;

        if (m_TraConf.targetPosOffset != null)
        {
            Vector2 vec2 = MathUtil.GetVec2(m_TraConf.targetPosOffset);
            // Only x is mirrored: offset (30, 10) with dir -1 becomes (-30, 10); null offsets are
            // skipped.
            vec2.x *= dir;
            targetPos = targetPos + vec2;
        }

        if (m_TraConf.beginPosOffset != null)
        {
            Vector2 vec2 = MathUtil.GetVec2(m_TraConf.beginPosOffset);
            vec2.x *= dir;
            beginPos = beginPos + vec2;
        }
    }

    protected virtual Vector3 NextPoint()
    {
        return Vector3.zero;
    }

    protected void SetPos()
    {
        if (m_IsBomb)
            return;
		// The previous point is stored before moving, so IsCollide and Parabola's rotation see
		// this frame's step.
		m_lastPos = (Vector2)m_TraPos;
        Vector3 pos = NextPoint();

        if (m_Bullet.aBulletConf.traWall)
        {
            pos.x = Mathf.Clamp(pos.x, BattleApp.aScene.GetSceneWidth() - 1136 + 50, BattleApp.aScene.GetSceneWidth() - 50);
        }
        bool isGroundUnit = m_Bullet.aEntity is BevUnit;//是否击中地面单位
        // Unit entities get z equal to y; other entities get y - 80.
        pos.z = isGroundUnit? pos.y : pos.y - 80f;
		if(isGroundUnit)
			m_Bullet.aEntity.aPostion = pos;//子弹的局部坐标+flyHigh
		else
            m_Bullet.aEntity.aPostion = pos;
    }

}
