/*
 * Animation callback for a NoPathBullet that turns tk2d clip events into hits. A completed clip,
 * or an "end" event, bombs and destroys the bullet. Any other event first builds a target list.
 * The key that MathUtil.StartWith derives from the event text then decides whether those targets
 * are hurt, only shown as hit, or whether speed data goes to a link-line bullet.
 */
using UnityEngine;
using System.Collections.Generic;

class tk2dNoPathBulletNormalEvent : ITk2dAniCallback
{
    private NoPathBullet  m_AniBullet;
    public tk2dNoPathBulletNormalEvent(NoPathBullet aniBullet)
    {
       m_AniBullet = aniBullet;
    }

    public void AnimationCompleted(string clipName)
    {  
      m_AniBullet.OnBomb();
      m_AniBullet.Destroy();
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        Logger.LogMsg(info);
        // The list starts with the bullet's own target, if it has one; an empty list means the
        // damage and hit steps below act on nobody.
        List<BevUnit> targetList = new List<BevUnit>();
        if (m_AniBullet.aUnitTarget!=null)
         {
             targetList.Add(m_AniBullet.aUnitTarget);
         }

        // Advanced bullets replace the list with targets picked by their selector config around
        // the bullet's position. The single target is kept only when the selector returns null.
        if (m_AniBullet.aBulletConf.isAdvanceBullet)
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_AniBullet.aBulletConf.targetSelectorId);
            var tempList = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_AniBullet.aBulletConf.targetSelectorId], m_AniBullet.aImpUnitSkill.aUnitSkill.aSkillOwner, m_AniBullet.aEntity.aPostion);
            if (tempList != null)
            {
                targetList = tempList;
            }  
        }

        switch (MathUtil.StartWith(info))
        {
            case "attack":
            case "cast":
            case "addHp":
                m_AniBullet.aImpUnitSkill.OnHurt(targetList);
                foreach (var unit in targetList)
                {
                    m_AniBullet.CreateBeHit(unit, Vector2.zero);
                }
                m_AniBullet.TriggerBulletSkill(targetList);
                break;
            case "beHit":
                foreach (var unit in targetList)
                {
                    m_AniBullet.CreateBeHit(unit, Vector2.zero);
                }
                break;
            case "end":
                m_AniBullet.OnBomb();
                m_AniBullet.Destroy();
                break;
        }
        // This is checked apart from the switch. Only LinkLineBullet instances receive speed
        // events; other bullets ignore them.
        if (info.StartsWith("speed"))
        {
            LinkLineBullet linkBullet = m_AniBullet as LinkLineBullet;
            if (linkBullet == null)
            {
                return;
            }
            linkBullet.FxAniEvent(info);
        }
    }

    public void DeInit()
    {
    }
}
