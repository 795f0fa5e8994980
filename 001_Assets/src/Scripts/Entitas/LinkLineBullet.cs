/*
 * Draws a link line from the skill owner's cast anchor to the target. Each frame it pins the
 * bullet to the anchor and grows the line by m_Spd * deltaTime, capped at the distance to the
 * target's anchor. It then stretches the art through BulletResRefresh and rotates it to face the
 * target. Animation events set m_Spd through FxAniEvent. When the length falls below zero, the
 * bullet sends "end".
 */
using System;
using UnityEngine;
/// <summary>
/// 连线类子弹，用子弹之前发送消息和动作帧控制速度，施法位置到目标的长度
/// 子弹在3x文件夹下，只考虑动画帧长度，缩放大小，坐标。
/// </summary>
class LinkLineBullet : NoPathBullet
{
    Vector3 m_TargetPos;

    float m_Spd;//速度

    float m_CurScale;//当前长度

    Vector2 m_TriggerAnchorPos;//施法时锚点的相对位置

    public LinkLineBullet(BevUnit target, BulletConfig bulletConf,
                      ImpUnitSkill skill, UnityEngine.Vector2 beginPos)
        : base(target, bulletConf, skill)
    {
        // The anchor is stored in the owner's local space and turned into a world position every
        // frame, scaled by the owner's aLocalScaleY.
        m_TriggerAnchorPos = skill.aTriggerAnchorPos;
    }
    public override void UpdateEx()
    {
        //如果前置资源没加载完毕，直接退出。          
        if (!m_AttachResLoaded)
        {
            // Waits until NoPathBullet has loaded all attached animations and built m_ResRefresh.
            return;
        }

        //当前位置减少一个spd
        //当前长度拉伸一个spd，不得超过与目标位置的长度
        m_TargetPos = m_UnitTarget.aPostion;
        Vector2 offset = OtherUtil.GetUnitAnchorOffset(m_UnitTarget, m_BulletConf.anchorType);

         //更新施法锚点的相对位置
        Vector2 anchorPos = ((Vector2)MathUtil.LocalToWorld(m_ImpUnitSkill.aUnitSkill.aSkillOwner.aAniTrans,
                                                    m_TriggerAnchorPos * m_ImpUnitSkill.aUnitSkill.aSkillOwner.aLocalScaleY));
         //刷新子弹位置
        m_BulletEntity.aPostion = new Vector3(anchorPos.x, anchorPos.y, m_BulletEntity.aPostion.z);
        Vector2 anchorToTarget = (Vector2)m_TargetPos + offset  - anchorPos;
        float length = (float)Math.Sqrt(anchorToTarget.sqrMagnitude);

        // With spd 10 and deltaTime 0.02 the line grows 0.2 per frame, and it stops at the current
        // distance to the target.
        m_CurScale += m_Spd * Time.deltaTime;
        if (m_CurScale > length)
        {
            m_CurScale = length;
        }
        // Only a negative speed can drive the length below zero, and that sends the "end" event.
        if (m_CurScale < 0) //小于0时动画抛事件AnimationEventTriggered；SmoothMoves动画播完抛事件AnimationCompleted
        {
            m_Tk2dAniBulletEvent.AnimationEventTriggered(string.Empty,"end");
            m_CurScale = 0;
             return;
        }

        m_ResRefresh.RefeshLinkLine(m_CurScale, m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation);

        anchorToTarget.Normalize();
        // The z rotation faces the target. For example, a direction of (0,1) gives 90 degrees.
        float angle = Mathf.Atan2(anchorToTarget.y, anchorToTarget.x) * Mathf.Rad2Deg;
        
        m_BulletEntity.aEluerAngle = new Vector3(m_BulletEntity.aEluerAngle.x, m_BulletEntity.aEluerAngle.y, angle);
    }

    public void FxAniEvent(string msg)
    {
        if (msg.StartsWith("speed"))
        {
            // Reads a vector from a message that starts with "speed" and keeps only x as the
            // speed.
            Vector2 spd = (Vector2)MathUtil.ParseVector3FromString(msg);
            m_Spd = spd.x;
        }
    }
}
