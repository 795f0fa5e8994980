/*
 * Bullet that moves along the trajectories listed in its config, one at a time. Init builds the
 * current trajectory and the hit trigger bodies, and only then starts the animations. UpdateEx
 * forwards every frame to the current trajectory, and IntoNextTrajectory moves to the next one.
 * Only the last trajectory is given the target unit. OnBomb removes the bullet and frees every
 * trigger body. Destroy also frees the trajectories.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹类
/// </summary>
class PathBullet : BaseBullet
{
    Vector2 m_OriBeginPos; //施法位置
    Vector2 m_TargetPos;  //目标初始位置。

    //一个子弹有多个轨迹，只取当前的轨迹运动
    Trajectory[] m_Trajectorys;
    int m_CurTraIdx;

    /// <summary>
    /// Hit detectors created from bulletTargetType. OnBomb frees them and sets the array to null.
    /// </summary>
    private SkillHurtTriggerBody[] m_TriggerBodys;

    public PathBullet(BevUnit target, Vector2 targetPos, Vector2 beginPos,
        BulletConfig bulletConf, ImpUnitSkill skill): base(target, bulletConf, skill)
    {
        m_OriBeginPos = beginPos;

        m_TargetPos = targetPos;
        m_CurTraIdx = 0;
    }

    public Trajectory aCurTra
    {
        // Only valid after Init has built the trajectory array.
        get { return m_Trajectorys[m_CurTraIdx]; }
    }

    public int aCurTraIdx
    {
        get { return m_CurTraIdx; }
    }


    /// <summary>
    /// 初始化子弹
    /// </summary>
    public override void Init()
    {
        // The trajectory and trigger bodies are built before the base starts loading animations.
        CreateTrajectory(m_TargetPos, m_OriBeginPos);
        CreateTriggerBody(m_TargetPos);

        base.Init();
    }

    public override void Destroy()
    {
        base.Destroy();
        if (m_Trajectorys != null)
        {
            foreach (var tra in m_Trajectorys)
            {
                if (tra != null)
                {
                    tra.DeInit();
                }
            }
            m_Trajectorys = null;
        }
    }
    
    public override void UpdateEx()
    {
        m_Trajectorys[m_CurTraIdx].UpdateEx();
    }

    /// <summary>
    /// 判断是否是最后一段轨迹
    /// </summary>
    /// <returns></returns>
    public bool IsLastTrajectory()
    {
        // With three trajectory ids, this is true when the index is 2.
        if(m_CurTraIdx == m_Trajectorys.Length - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 切换到下一段弹道
    /// </summary>
    public void IntoNextTrajectory(Vector2 beginPos)
    {
        // Callers must check IsLastTrajectory first, or the index runs past trajectoryIds.
        // CreateTrajectory allocates a new array that holds only the current slot, with beginPos
        // as both start and target.
        m_CurTraIdx++;
        TrajectoryConfig trajectoryConf = TrajectoryConfig.dic[m_BulletConf.trajectoryIds[m_CurTraIdx]];
        Vector2 targetPosOffset = MathUtil.GetVec2(trajectoryConf.targetPosOffset);
        CreateTrajectory(beginPos, beginPos);
    }

    /// <summary>
    /// 子弹碰到目标后做什么事情
    /// </summary>
    public override void OnBomb()
    {
        BattleApp.aBullet.RemoveBullet(this);

        // Null slots are skipped. Each body is freed and removed from the trigger-body manager.
        foreach (SkillHurtTriggerBody skltrigger in m_TriggerBodys)
        {
            if(skltrigger == null)
            {
                continue;
            }
            skltrigger.DeInit();
            BattleApp.aTriggerBody.Remove(skltrigger);
        }
        m_TriggerBodys = null;
    }

    private void CreateTrajectory(Vector2 targetPos,Vector2 beginPos)
    {
        m_Trajectorys = new Trajectory[m_BulletConf.trajectoryIds.Length];
        // IsLastTrajectory reads the new array, whose length equals trajectoryIds.Length. Earlier
        // trajectories get no unit.
        BevUnit bevUnit = IsLastTrajectory() ? m_UnitTarget : null;
        OtherUtil.CheckCollectionContain(TrajectoryConfig.dic, m_BulletConf.trajectoryIds[m_CurTraIdx]);
        m_Trajectorys[m_CurTraIdx] = Factory.CreateTrajectory(bevUnit, targetPos, beginPos, 
            TrajectoryConfig.dic[m_BulletConf.trajectoryIds[m_CurTraIdx]]);
        m_Trajectorys[m_CurTraIdx].InstallBullet(this);
    }

    private void CreateTriggerBody(Vector2 targetPos)
    {
        BevUnit targetUnit = null;
        Vector3 endPos = Vector3.zero;
        // LockTarget gives one circle body on the target. FireTargetPos gives one circle body at
        // the target position with no unit. Direction gives LineX bodies: for advance bullets, one
        // per unit found by the target selector around the bullet; otherwise one body on the
        // target, or at the target position when there is no target.
        switch ((TrajectoryTargetType)m_BulletConf.bulletTargetType)
        {
            case TrajectoryTargetType.LockTarget:
                targetUnit = m_UnitTarget;
                m_TriggerBodys = new SkillHurtTriggerBody[1];
                m_TriggerBodys[0] = Factory.CreateTriggerBody( this, targetUnit, endPos,
                    TriggerBodyType.Circle);
                break;
            case TrajectoryTargetType.FireTargetPos:
                endPos = targetPos;
                m_TriggerBodys = new SkillHurtTriggerBody[1];
                m_TriggerBodys[0] = Factory.CreateTriggerBody(this, targetUnit, endPos,
                    TriggerBodyType.Circle);
                break;
            case TrajectoryTargetType.Direction:
                if (m_BulletConf.isAdvanceBullet)
                {
                    OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_BulletConf.targetSelectorId);
                    List<BevUnit> col = UnitBrainAssist.GetAttackTargets(
                            TargetSelectorConfig.dic[m_BulletConf.targetSelectorId],
                            m_ImpUnitSkill.aUnitSkill.aSkillOwner, aEntity.aPostion);
                    m_TriggerBodys = new SkillHurtTriggerBody[col.Count];
                    for (int i = 0; i < col.Count; i++)
                    {
                        m_TriggerBodys[i] = Factory.CreateTriggerBody(this, col[i], endPos,
                            TriggerBodyType.LineX);
                    }
                }
                else
                {
                    m_TriggerBodys = new SkillHurtTriggerBody[1];
                    if (m_UnitTarget != null)
                    {
                        targetUnit = m_UnitTarget;
                    }
                    else
                    {
                        endPos = targetPos;
                    }
                    m_TriggerBodys[0] = Factory.CreateTriggerBody(this, targetUnit, endPos, 
                        TriggerBodyType.LineX);
                }
                
                break;
        }
    }
}
