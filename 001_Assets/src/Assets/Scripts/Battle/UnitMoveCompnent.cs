/*
 * Moves one battle unit each frame through a small state machine. The unit can walk toward a
 * target until it can attack, walk off the right side of the scene to the next wave, or take a
 * short vertical sidestep that spreads crowded allies apart. Callers pick a target with Move or
 * MoveTo, or call MoveToNextWave, and UpdateEx advances the current state while the unit is alive,
 * not stopped, not paused and allowed to move. When the unit reaches attack range, TestQSS finds
 * an overlapping ally above or below, and NotifyQSS passes the push along a chain of allies, each
 * limited by the battlefield's top and bottom edges. GetNearlyUnit does the overlap test used by
 * these steps, and every speed comes from the first BattleInitConfig entry.
 */
using UnityEngine;
using System;

/// <summary>
///这个是由 Unit 组成的组件， 会被Update 驱动,
/// 由各个单元落实业务处理
/// </summary>
class UnitMoveCompnent : IUpdate
{
    private BevUnit m_BevUnit;
    private BevUnit m_TargetUnit;
    /// <summary>
    /// m_IsMoving is the pause flag, toggled by Pause, Resume and SwitchState. m_IsStop is a
    /// separate external stop that also blocks new MoveTo calls. Both must allow movement before
    /// UpdateEx does anything.
    /// </summary>
    private bool m_IsMoving;
    private bool m_IsStop;
    /// <summary>
    /// Target point of the current sidestep. Only its y differs from the position it was copied
    /// from.
    /// </summary>
    private Vector3 m_QSSPos;

    private MoveState m_MoveState;
    private Action<BevUnit> m_MoveCallback;

    public UnitMoveCompnent(BevUnit figureUnit)
    {
        m_BevUnit = figureUnit;
        m_IsStop = false;
    }

    public void MoveToNextWave()
    {
        SwitchState(MoveState.MoveToNextWave);
    }

    // 开始移动
    public void MoveTo(BevUnit targetUnit)
    {
        if (m_IsStop)
        {
            return;
        }
        // MoveToNextWave takes priority: target requests are dropped until OnMoveToNextWave
        // switches back to Normal at the scene edge.
        if (m_MoveState == MoveState.MoveToNextWave)
        {
            return;
        }
        if (!UnitBrainAssist.CheckCanMove(m_BevUnit))
        {
            return;
        }
        bool ok = UnitBrainAssist.CanTriggerNormalAttack(m_BevUnit);
        // 如果已在攻击范围内，则不触发移动操作
        if (ok)
        {
            return;
        }
        m_TargetUnit = targetUnit;
        SetUnitOrientation();
        SwitchState(MoveState.MoveToTarget);
    }

    // 停止移动
    public void Stop()
    {
        m_IsStop = true;
    }

    // 取消停止移动
    public void UnStop()
    {
        m_IsStop = false;
    }

    // 暂停
    public void Pause()
    {
        m_IsMoving = false;
    }

    // 恢复移动
    public void Resume()
    {
        m_IsMoving = true;
    }

    public MoveState GetMoveState()
    {
        return m_MoveState;
    }

    // 更新
    public void UpdateEx()
    {

        // A dead unit, a paused or stopped component, or a unit that cannot move keeps its state
        // unchanged and simply does not advance this frame.
        if (m_BevUnit.GetEdgeDeadOrDeadState())
        {
            return;
        }
        if (!m_IsMoving)
        {
            return;
        }
        if (m_IsStop)
        {
            return;
        }
        if (!UnitBrainAssist.CheckCanMove(m_BevUnit))
        {
            return;
        }
        switch (m_MoveState)
        {
            case MoveState.Normal:
                break;
            case MoveState.MoveToTarget:
                {

                    PlayAni("move");
                    MoveToTarget();
                }
                break;
            case MoveState.MoveToNextWave:
                {
                    OnMoveToNextWave();
                }
                break;
            case MoveState.QucikShortStep:
                {
                    PlayAni("move");
                    MoveQSS();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///  移动状态切换操作
    /// 1.移动状态切换的播放相关动作
    /// 2.移动状态切换的数据影响
    /// </summary>
    /// <param name="state"></param>
    private void SwitchState(MoveState state)
    {
        switch (state)
        {
            case MoveState.Normal:
                {
                    // Returning to Normal pauses movement, so a later state change must set
                    // m_IsMoving again, which the other branches do.
                    Pause();

                    PlayAni("idle");
                }
                break;
            case MoveState.MoveToTarget:
            case MoveState.MoveToNextWave:
                {
                    /*由 NotifyQSS 接口调用的特殊情况，该情况下会将单元标记为排挤状态，
                     名称上不期待修改， 
                     所以用设置移动状态进行覆盖处理
                     */
                    m_IsMoving = true;

					PlayAni("move");
                }
                break;
            case MoveState.QucikShortStep:
                {

                    /*由 NotifyQSS 接口调用的特殊情况，该情况下会将单元标记为排挤状态，
                     名称上不期待修改， 
                     所以用设置移动状态进行覆盖处理
                     */
                    // 如果不是在施法状态，那么需要设置循环坐标
                    if (m_BevUnit.aSkillStatus == BevUnit.Status.Normal)
                    {
                        // A unit whose skill status is not Normal records the sidestep target but
                        // stays paused. It only slides once something calls Resume.
                        m_IsMoving = true;
                    }

					PlayAni("move");
                }
                break;
            default:
                break;
        }
        m_MoveState = state;
    }

    public void OnMoveToNextWave()
    {
        Vector3 pos = m_BevUnit.aPostion;
        // Moves only along x, at moveOutSpd per second, and keeps y unchanged.
        pos.x += GetMovSpdPerFrame();
        m_BevUnit.aPostion = pos;
        if (m_MoveCallback != null)
        {
            m_MoveCallback(m_BevUnit);
        }

        // The unit counts as gone once its x passes 200 beyond the scene width. It then idles, and
        // the battle is queued to run UnitMoveToNextWaveComplete.
        float x = BattleApp.aScene.GetSceneWidth() + 200;
        if (pos.x > x)
        {
            SwitchState(MoveState.Normal);
            m_BevUnit.aPostion = pos;
            BattleApp.aBattle.AddAction(BattleApp.aBattle.UnitMoveToNextWaveComplete);
        }
    }

    /// <summary>
    /// 测试是否触发快速短步
    /// </summary>
    private void TestQSS()
    {
        float moveDis = 0;
        QSSForward forward = QSSForward.Up;
        // 首先看下 上边有没有阻挡物，如果没有则向上移动
        BevUnit unit = GetNearlyUnit(QSSForward.Up, m_BevUnit, out moveDis);
        // 没有向上阻挡，那么判断下方障碍物
        if (unit == null)
        {
            forward = QSSForward.Down;
            unit = GetNearlyUnit(QSSForward.Down, m_BevUnit, out moveDis);
        }
        // With no overlapping ally above or below, there is nothing to spread, so the unit just
        // goes idle.
        if (unit == null)
        {
            SwitchState(MoveState.Normal);
            return;
        }
        // The found ally is pushed away in the search direction by the full overlap and reports
        // how far it could actually go.
        float actualMoveDis = unit.aUnitMove.NotifyQSS(forward, moveDis, false);

        // When the ally is below and none is above, this unit moves up by the part the ally could
        // not cover. For example, an overlap of 30 with the ally moving 20 gives a step of 10 up.
        if (forward == QSSForward.Down)
        {
            SwitchState(MoveState.QucikShortStep);
            m_QSSPos = m_BevUnit.aPostion;
            m_QSSPos.y += Math.Abs(moveDis - actualMoveDis);
        }
        // 说明目标单元不能移动，或者已经移动到一边了
        else
        {
            // 先试试下边有没有单元
            forward = QSSForward.Down;
            unit = GetNearlyUnit(QSSForward.Down, m_BevUnit, out moveDis);
            if (unit == null)
            {
                // 下边没有单元，那么直接向下移动
                SwitchState(MoveState.QucikShortStep);
                m_QSSPos = m_BevUnit.aPostion;
                m_QSSPos.y -= Math.Abs(moveDis - actualMoveDis);
            }
            // 如果下边还有，需要继续向下
            else
            {
                // 为保证锚点准确， 所以下边这里用实际位移来下结论
                float getCanMovedDis = unit.aUnitMove.NotifyQSS(forward, Math.Abs(moveDis - actualMoveDis), false);
                // If the ally below covers part of the remainder, this unit's step shrinks. For
                // example, a remainder of 10 with 4 moved by the lower ally leaves a step of 6
                // down.
                SwitchState(MoveState.QucikShortStep);
                m_QSSPos = m_BevUnit.aPostion;
                m_QSSPos.y -= Math.Abs(Math.Abs(moveDis - actualMoveDis) - getCanMovedDis);
            }
        }
    }

    /// <summary>
    ///  移动短步操作
    /// </summary>
    /// 从对面来的短步，意味着自己必然要向另外一个方向移动
    /// 所以通知自己错开， 其他的采用跑最近路线的方式进行短步跑动
    /// <returns></returns>
    public float NotifyQSS(QSSForward forwrad, float moveDis, bool isLeader)
    {
        // 方向不确定，先获取最近的单元
        float skip = 0;
        // Recursion: each unit asks the nearest overlapping ally in the push direction to move
        // first, then takes the same distance that ally reports. As a result, the whole chain
        // moves by what the far end could manage.
        BevUnit unit = GetNearlyUnit(forwrad, m_BevUnit, out skip);

        // 用于记录自己需要移动的位置
        float x = 0;
        float y = 0;
        // 移动距离
        float moving = 0;
        if (unit == null)
        {
            // 如果边缘已经不可以走了,不用按照移动指示走了
            switch (forwrad)
            {
                // At the end of the chain, the step is limited by the space to the battlefield
                // edge. For example, at aY 40 with the top at 100 and moveDis 80, the unit moves
                // 60.
                case QSSForward.Up:
                    // 需要移动距离的话
                    y = BattleSysConf.BattleTopBoard - m_BevUnit.aY;
                    // 如果需要移动的距离比它大
                    if (y > moveDis)
                    {
                        y = moveDis;
                    }

                    // 方向上也用和来应付
                    moving = y;

                    m_QSSPos = m_BevUnit.aPostion;
                    m_QSSPos.y += y;
                    SwitchState(MoveState.QucikShortStep);
                    break;
                case QSSForward.Down:
                    y = m_BevUnit.aY - BattleSysConf.BattleBottomBoard;
                    if (y > moveDis)
                    {
                        y = moveDis;
                    }

                    // 方向上也用和来应付
                    moving = y;

                    m_QSSPos = m_BevUnit.aPostion;
                    m_QSSPos.y -= y;
                    SwitchState(MoveState.QucikShortStep);
                    break;
            }
        }
        else
        {
            // 让它元素移动位置
            moving = unit.aUnitMove.NotifyQSS(forwrad, moveDis, false);
            float myMoving = moving;
            switch (forwrad)
            {
                case QSSForward.Up:
                    m_QSSPos = m_BevUnit.aPostion;
                    m_QSSPos.y += Math.Abs(myMoving);
                    SwitchState(MoveState.QucikShortStep);
                    break;
                case QSSForward.Down:
                    m_QSSPos = m_BevUnit.aPostion;
                    m_QSSPos.y -= Math.Abs(myMoving);
                    SwitchState(MoveState.QucikShortStep);
                    break;
            }
        }
        // Callers subtract this absolute distance from the overlap they still need to clear.
        return Math.Abs(moving);
    }

    private void MoveQSS()
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            SwitchState(MoveState.Normal);
            return;
        }
        float preY = m_BevUnit.aPostion.y;
        OnMove(m_QSSPos);
        // A zero-height sidestep ends at once. Otherwise arrival is tested on the side where the
        // target lies, because OnMove can step past it.
        if (m_QSSPos.y == preY)
        {
            SwitchState(MoveState.Normal);
            return;
        }
        if (m_QSSPos.y > preY)
        {
            if (m_BevUnit.aPostion.y >= m_QSSPos.y)
            {
                SwitchState(MoveState.Normal);
                return;
            }

        }
        else
        {
            if (m_BevUnit.aPostion.y <= m_QSSPos.y)
            {
                SwitchState(MoveState.Normal);
                return;
            }
        }
        // Before arriving, the step also ends if an ally now overlaps in the travel direction,
        // using the x-checked search.
        float dts = m_QSSPos.y - m_BevUnit.aPostion.y;
        float moveDis = 0;
        QSSForward forward = QSSForward.Up;
        if (dts < 0) forward = QSSForward.Down;
        BevUnit unit = GetNearlyUnit(forward, m_BevUnit, out moveDis, false);
        if (unit != null)
        {
            SwitchState(MoveState.Normal);
            return;
        }
    }

    private void MoveToTarget()
    {
        // The end of the wave or a dead target returns the unit to idle, and MoveTo must be called
        // again to walk to a new target.
        if (BattleApp.aBattle.aOneWaveEnd || m_TargetUnit.GetEdgeDeadOrDeadState())
        {
            SwitchState(MoveState.Normal);
            return;
        }
        Vector3 moveTo = m_TargetUnit.aPostion;

        bool ok = UnitBrainAssist.CanTriggerNormalAttack(m_BevUnit);
        // 未到达攻击范围时的移动操作
        if (!ok)
        {
            float skip = 0;
            BevUnit unit = GetNearlyUnit(QSSForward.Down, m_BevUnit, out skip, true);
            unit = GetNearlyUnit(QSSForward.Up, m_BevUnit, out skip, true);
            // With an overlapping ally above (x distance ignored), the unit keeps its y and closes
            // in horizontally only.
            if (unit != null)
            {
                moveTo.y = m_BevUnit.aPostion.y;
            }
            OnMove(moveTo);
            if (m_MoveCallback != null)
            {
                m_MoveCallback(m_BevUnit);
            }
        }
        else
        {
            // In attack range the walk ends and the unit tries a sidestep. TestQSS always leaves
            // the state as either Normal or QucikShortStep.
            TestQSS();
        }
    }

    private void OnMove(Vector3 moveTo)
    {
        float spdPerFrame = GetMovSpdPerFrame();
        // Direction is taken in x and y only, and a target equal to the current position gives a
        // zero direction and no movement. Each call moves exactly one frame's distance, so it can
        // step past the target.
        Vector3 dts = moveTo - m_BevUnit.aPostion;
        dts.z = 0;
        dts = m_BevUnit.aPostion + dts.normalized * spdPerFrame;
        dts.z = dts.y;
        m_BevUnit.aPostion = dts;
    }

    private BevUnit GetNearlyUnit(QSSForward forward, BevUnit srcUnit, out float moveDis)
    {
        return GetNearlyUnit(forward, srcUnit, out moveDis, false);
    }

    private BevUnit GetNearlyUnit(QSSForward forward, BevUnit srcUnit, out float moveDis, bool ignoreX)
    {
        float minDis = float.MaxValue;
        BevUnit tarUnit = null;

        // Candidates are live allies with the same aUnitLOR, excluding the unit itself, that lie
        // strictly above or below by aY in the requested direction. The closest by 2D distance
        // wins.
        foreach (BevUnit bevUnit in BattleApp.aBattle.aBevUnitList)
        {
            // 只算友方
            if (bevUnit.aUnitAttribute.aUnitLOR == srcUnit.aUnitAttribute.aUnitLOR)
            {
                // 死亡状态的单位不算
                if (bevUnit.GetEdgeDeadOrDeadState())
                {
                    continue;
                }
                // 自己不算
                if (bevUnit == srcUnit)
                {
                    continue;
                }

                if (!UnitBrainAssist.CheckCanMove(m_BevUnit))
                {
                    continue;
                }
                // 如果要查找的方向是上
                float dis = bevUnit.aY - srcUnit.aY;
                if (forward == QSSForward.Up)
                {
                    if (dis <= 0)
                    {
                        continue;
                    }
                }
                else if (forward == QSSForward.Down)
                {
                    if (dis >= 0)
                    {
                        continue;
                    }
                }
                float thisDis = Vector2.Distance(srcUnit.aPostion, bevUnit.aPostion);
                if (thisDis < minDis)
                {
                    minDis = thisDis;
                    tarUnit = bevUnit;
                }
            }
        }
        moveDis = 0;
        if (tarUnit == null)
        {
            return null;
        }
        // Unit heights are unitSize scaled by aLocalScaleY and 0.7, and the head is y plus that
        // height. For example, with both heights 70 and heads 50 apart, 50 is within the 70
        // half-sum, so the units overlap and moveDis is |50 - 70| = 20.
        Vector2 tarSize = MathUtil.GetVec2(tarUnit.aFigureUnitCnf.unitSize) * tarUnit.aLocalScaleY * 0.7f;
        Vector2 mySize = MathUtil.GetVec2(m_BevUnit.aFigureUnitCnf.unitSize) * m_BevUnit.aLocalScaleY * 0.7f;
        float tarHeadY = tarUnit.aPostion.y + tarSize.y;
        float myHeadY = m_BevUnit.aPostion.y + mySize.y;
        moveDis = Mathf.Abs(tarHeadY - myHeadY) - (tarSize.y + mySize.y) / 2;
        moveDis = Math.Abs(moveDis);
        // 如果差距大于两个头部，说明中部之间还有别的单元
        if (Mathf.Abs(tarHeadY - myHeadY) > (tarSize.y + mySize.y) / 2)
        {
            // Only the nearest unit is tested, so if it does not overlap, no farther ally is
            // returned even if that ally would.
            return null;
        }
        if (!ignoreX)
        {
            // Unless ignoreX is set, units whose x gap exceeds the sum of their widths do not
            // count as blocking.
            if (Mathf.Abs(tarUnit.aPostion.x - m_BevUnit.aPostion.x) > tarSize.x + mySize.x)
            {
                return null;
            }
        }

        return tarUnit;
    }

    // 获取单位时间内移动的速度
    private float GetMovSpdPerFrame()
    {
        // 移动时间 / 每帧时间
        switch (m_MoveState)
        {
            case MoveState.MoveToTarget:
                // Speeds are per second and scaled by frame time: moveSpd 200 at 0.02 s per frame
                // gives 4 units this frame. Normal has no speed and returns 0 after logging.
                return BattleInitConfig.dic[0].moveSpd * Time.deltaTime;
            case MoveState.MoveToNextWave:
                return BattleInitConfig.dic[0].moveOutSpd * Time.deltaTime;
            case MoveState.QucikShortStep:
                return BattleInitConfig.dic[0].moveQSSSpd * Time.deltaTime;
            default:
                {
                    Logger.LogError("the move speed is zero");
                }
                break;
        }

        return 0;
    }

    public void SetUnitOrientation()
    {
        SetUnitOrientation(m_TargetUnit);
    }

    public void SetUnitOrientation(BevUnit target)
    {
        if (target == m_BevUnit)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        float dis = target.aPostion.x - m_BevUnit.aPostion.x;
        // A positive x difference maps to UnitLeftOrRight.Left and a negative one to Right. The
        // epsilon check skips only a difference of practically zero.
        UnitLeftOrRight lor = (dis) > 0 ? UnitLeftOrRight.Left : UnitLeftOrRight.Right;

        if (Mathf.Abs(dis) < Single.Epsilon)
        {
            return;
        }

        if (lor != m_BevUnit.aUnitAttribute.aUnitOrientation)
        {
            m_BevUnit.SetUnitOrientation(lor);
        }
    }

    private void PlayAni(string name)
    {
        if (!UnitBrainAssist.CheckCanMove(m_BevUnit))
        {
            return;
        }
        // Not restarting a clip that is already playing lets UpdateEx call this every frame.
        if (!m_BevUnit.IsPlaying(name))
        {
            m_BevUnit.Play(name);
        }
    }

    public void DeInit()
    {
        m_BevUnit = null;
        m_TargetUnit = null;
    }

    public void RegisterMoveCallback(Action<BevUnit> callback)
    {
        m_MoveCallback = callback;
    }

    public void UnRegisterMoveCallback()
    {
        m_MoveCallback = null;
    }

    public void Move()
    {

        if (!UnitBrainAssist.CheckCanMove(m_BevUnit))
        {
            return;
        }
        if (m_BevUnit.GetEdgeDeadOrDeadState())
        {
            return;
        }
        // 寻找需要移动的目标坐标
        BevUnit target = UnitBrainAssist.GetMoveToTarget(m_BevUnit);
        // A null target from UnitBrainAssist leaves the current state untouched.
        if (target != null)
        {
            Move(target);
            return;
        }
    }

    // 对于目标单元移动处理
    public void Move(BevUnit target)
    {
        if (target == null)
        {
            return;
        }
        MoveTo(target);
    }
}
