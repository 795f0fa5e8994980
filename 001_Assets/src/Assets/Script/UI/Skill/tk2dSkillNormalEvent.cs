/*
 * Animation callback that drives a unit skill from its clip events. The text of each event yields
 * an offset and a key. Cast-type keys execute the skill and count triggers, and a flash key plays
 * a colored flash on a child animator. When a clip completes, the trigger count decides whether
 * the loop clip plays again or the skill ends and its owner returns to idle and moves on.
 */
using UnityEngine;
using dalmetor;

class tk2dSkillNormalEvent : ITk2dAniCallback
{
    private dalmetorAnimator m_FlashAnimator;
    private UnitSkill m_UnitSkill;
    /// <summary>
    /// The number of cast events executed so far. It is passed to ExecuteImpSkill before it is
    /// incremented, so the first cast gets 0.
    /// </summary>
    private int m_TriggeredCount;

    public tk2dSkillNormalEvent(UnitSkill skill)
    {
        m_TriggeredCount = 0;
        m_UnitSkill = skill;
        InitFlash(skill);
           
    }

    private void InitFlash(UnitSkill skill)
    {
        // Only active skills get a flash animator; it loads asynchronously and starts hidden,
        // attached to the skill owner.
        if (skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
        {
            m_FlashAnimator = dalmetorFactory.Get().CreateAnimator<dalmetorAnimator>("flashAnimation", LayerMgr.TK_MAIN_SKILL, LibraryType.TK2D);
            m_FlashAnimator.Load("flashAnimation", ()=> {
                m_FlashAnimator.aIsActive = false;
                m_FlashAnimator.aParent = m_UnitSkill.aSkillOwner.aTrans;
                m_FlashAnimator.aLocalScale = Vector3.one;
                m_FlashAnimator.aLocalPostion = Vector3.zero;
            });
        }
    }

    public void ResetTriggerCount()
    {
        m_TriggeredCount = 0;
    }

    public void AnimationCompleted(string clipName)
    {  
        // The skill ends once more triggers than skillTriggerCount have fired (with a count of 2,
        // after the third cast), or at once when no loop clip is configured; otherwise the loop
        // clip resumes.
        if (m_TriggeredCount>m_UnitSkill.aSkillConf.skillTriggerCount ||m_UnitSkill.aSkillConf.skillLoopAniName==string.Empty)
        {
            m_TriggeredCount = 0;
            m_UnitSkill.End();   

            if (m_UnitSkill.aSkillOwner.aUnitAttribute.aLifeState == UnitLiftState.Living)
            {
                m_UnitSkill.aSkillOwner.Play("idle");
            }
            //英雄放无冷却技能,需要续上攻击动画
            m_UnitSkill.aSkillOwner.Move();
        }
        else
        {
            //resume loop ani
            if (!m_UnitSkill.aSkillOwner.IsPlaying(m_UnitSkill.aSkillConf.skillLoopAniName))
            {
                // The loop restarts from fromFramePlay with this object's handlers, so its
                // completion comes back here to check the count again.
                m_UnitSkill.aSkillOwner.PlayFromFrame(m_UnitSkill.aSkillConf.skillLoopAniName, m_UnitSkill.aSkillConf.fromFramePlay, dalmetorAnimator.WrapMode.Loop, AnimationCompleted, AnimationEventTriggered);
            } 
        }
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        Logger.LogMsg("AnimationEventTriggered:"+ clipName + " info:" + info+ " figureId:" + m_UnitSkill.aSkillOwner.aFigureUnitCnf.id);
        Vector2 skillPos = Vector2.zero;
        if (MathUtil.StartWith(info) != "skill_flash")
        {
            try
            {
                // A string that fails to parse is logged and leaves skillPos at zero, so the event
                // still runs.
                skillPos = MathUtil.ParseVector3FromString(info);
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError("ParseVector2FromString exception,    unit:" + m_UnitSkill.aSkillOwner.name + "  clipName:" + clipName + "  tag:" + info);
            }
        }

        switch (MathUtil.StartWith(info))
        {
            case "skill_flash":
                string flashColor;
                // Flash events carry both a position and a color; the color picks the clip named
                // "flash_" plus that color, which plays at depth -1.
                MathUtil.ParseVectorAndColorFromString(info, out skillPos, out flashColor);
                Vector3 flashPos = new Vector3(skillPos.x, skillPos.y, -1);
                m_FlashAnimator.aLocalPostion = flashPos;
                m_FlashAnimator.aIsActive = true;
                m_FlashAnimator.aLayer = LayerMgr.TK_MAIN_SKILL;
                m_FlashAnimator.Play("flash_"+flashColor, dalmetorAnimator.WrapMode.Once, FlashAnimationCompleted);
                break;
            case "attack":
            case "cast":
                m_UnitSkill.aSkillOwner.OnCastSkill();
                m_UnitSkill.ExecuteImpSkill(skillPos, m_TriggeredCount);
                m_TriggeredCount++;
                break;
            case "revive":
                Logger.LogMsg(info);
                m_UnitSkill.aSkillOwner.OnCastSkill();
                BattleFrame battleFrame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
                battleFrame.ReviveHeroIcon(m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitProp);
                // The owner is marked Living and its hero icon is restored before the skill
                // executes, and the revive counts as a trigger just like a cast.
                m_UnitSkill.aSkillOwner.aUnitAttribute.aLifeState = UnitLiftState.Living;
                m_UnitSkill.ExecuteImpSkill(skillPos, m_TriggeredCount);
                m_TriggeredCount++;
                break;
            case "lock":
                m_UnitSkill.aSkillOwner.OnCastSkill();
                 m_UnitSkill.ExecuteImpSkill(skillPos, m_TriggeredCount);
                m_TriggeredCount++;
                break;
        }
    }

    public void FlashAnimationCompleted(string clipName)
    {
        m_FlashAnimator.aIsActive = false; 
    }

    public void DeInit()
    {
        if (m_UnitSkill !=null)
        {
            m_UnitSkill = null;
        }

        if (m_FlashAnimator)
        {
            m_FlashAnimator.Destroy();
            m_FlashAnimator = null;
        }
    }
}
