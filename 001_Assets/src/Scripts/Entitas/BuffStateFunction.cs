//***************************************************
// 		功能 : buff状态相关功能
//***************************************************
using UnityEngine;
using System;

/// <summary>
/// Applies the state effects of a buff to each target unit in Init and reverts most of them in
/// DeInit. These are animation, tint, scale, movement lock, costume swap and an HP multiplier.
/// </summary>
class BuffStateFunction
{
    /// <summary>
    /// 功能配置
    /// </summary>
    private BuffStateFuncConfig m_BuffFuncConf;
    /// <summary>
    /// 所属Buff
    /// </summary>
    private Buff m_Buff;

    //唯一id  用于保证颜色只改赋值和改还原一次
    string m_Guid;

    /// <summary>
    /// 初始化
    /// </summary>
    public BuffStateFunction(BuffStateFuncConfig buffFuncConf, Buff buff)
    {
        m_BuffFuncConf = buffFuncConf;
        m_Buff = buff;
        m_Guid = System.Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// 获取buff状态功能配置
    /// </summary>
    public BuffStateFuncConfig aBuffStateFuncConf
    {
        get { return m_BuffFuncConf; }
    }
    
    /// <summary>
    /// 加载buff资源
    /// </summary>
    public void Init()
    {
        foreach (var unit in m_Buff.aTargetUnits)
        {
            // Units under BossAureole are skipped here and in DeInit.
            if (BattleApp.aBuff.CheckBuffState(unit, BuffStateType.BossAureole))
            {
                continue;
            }
            if (m_BuffFuncConf.canBreak)
            {
                unit.SkillBreak();
            }
            if (m_BuffFuncConf.stateAniName != string.Empty)
            {
                // "stop" pauses the unit's animation, and any other name is played as an
                // animation.
                if (m_BuffFuncConf.stateAniName == "stop")
                {
                    unit.Pause();
                }
                else
                {
                    unit.Play(m_BuffFuncConf.stateAniName);
                }

            }

            Color color = MathUtil.GetColor(m_BuffFuncConf.color);
            // White means no tint.
            if (color != Color.white)
            {
                unit.SetUnitColor(false, MathUtil.GetColor(m_BuffFuncConf.color), false, m_Guid);
            }

            if (m_BuffFuncConf.scale != 0)
            {
                // The configured scale is multiplied by the unit's BattleUnitScale.x. For example,
                // 1.5 with a base of 2 gives (3,3,3). DeInit restores BattleUnitScale.
                Vector3 scale = new Vector3((float)m_BuffFuncConf.scale, (float)m_BuffFuncConf.scale,
                    (float)m_BuffFuncConf.scale) * unit.BattleUnitScale.x;
                unit.SetUnitScale(m_Buff, scale, false, m_Guid);
            }
            BattleApp.aBuff.ShowJumpText(unit, this);
            if (!m_BuffFuncConf.canMove)
            {
                unit.aUnitMove.Pause();
            }
            if (m_BuffFuncConf.figureNames.Length>0)
            {
                // figureNames is indexed by the unit's skin index, so it needs an entry for each
                // skin in use.
                unit.Cosplay(m_BuffFuncConf.figureNames[unit.GetSkinIdx()], false, m_Guid);
            }
            // Multiplies the current HP whenever capacity is positive. DeInit does not undo this.
            if (m_BuffFuncConf.capacity > Single.Epsilon)
            {
                unit.aUnitAttribute.aUnitProp.CurHP *= m_BuffFuncConf.capacity;
            }
        }
    }

    /// <summary>
    /// 释放buff资源
    /// </summary>
    public void DeInit()
    {
        //由于现在buff的清除是在单位下一次update中，所以每个作用单位都要判空
        for (int i=0;i<m_Buff.aTargetUnits.Count;i++)
        {
            var unit = m_Buff.aTargetUnits[i];
            //如果单位已销毁就跳过
            if (unit == null)
            {
                continue;
            }
            if (BattleApp.aBuff.CheckBuffState(unit, BuffStateType.BossAureole))
            {
                continue;
            }
            // Undoes the tint and scale only when Init applied them, since both use the same
            // config checks.
            Color color = MathUtil.GetColor(m_BuffFuncConf.color);
            if (color != Color.white)
            {
                unit.SetUnitColor(true, Color.white, true, m_Guid);
            }

            if (m_BuffFuncConf.scale != 0)
            {
                unit.SetUnitScale(m_Buff, unit.BattleUnitScale, true, m_Guid);
            }
            if (m_BuffFuncConf.stateAniName != string.Empty)
            {
                /*
                    判定是否需要播放动画(此处在播放单位待机动作,需要检查buff剩余时间和buff叠加计数)
                 */
                bool isPlay = UnitBrainAssist.CheckBuffCanPlayAni(unit, this);
                //如果所有Buff动画都播放完了，没有Buff动画被顶起来，也要考虑单位是否为边死状态
                if (isPlay)
                {
                    isPlay = !unit.GetEdgeDeadOrDeadState();
                }
                //播放动作
                if (m_BuffFuncConf.stateAniName == "stop" && isPlay)
                {
                    unit.Resume();
                }
                if (isPlay)
                {
                    // Plays idle on a loop.
                    unit.Play("idle", dalmetor.dalmetorAnimator.WrapMode.Loop, null, null, true);
                }
            }

            if (!m_BuffFuncConf.canMove)
            {
                unit.aUnitMove.Resume();
            }
            if (m_BuffFuncConf.figureNames.Length > 0)
            {
                unit.Cosplay(m_BuffFuncConf.figureNames[unit.GetSkinIdx()], true, m_Guid);
            }
        }
    }
}
