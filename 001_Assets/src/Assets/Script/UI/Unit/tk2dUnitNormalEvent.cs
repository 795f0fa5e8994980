/*
 * Animation callback for a battle unit that reacts to death. When the "dead" clip completes, the
 * battle is told. A "dead" event starts the unit's death-triggered skills, with one form for live
 * play and one for replay.
 */
using UnityEngine;

class tk2dUnitNormalEvent : ITk2dAniCallback
{
    private BevUnit m_FigureUnit;
   
    public tk2dUnitNormalEvent(BevUnit unit)
    {
        m_FigureUnit = unit;
    }

    public void AnimationCompleted(string clipName)
    {
        if (clipName=="dead")
        {
            BattleApp.aBattle.SomeOneUnitDeadAniCompleted(m_FigureUnit);
        }
      
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        // During replay this handler does nothing; ReplayAnimationEventTriggered handles the death
        // event instead.
        if (BattleApp.aBattle.IsRePlay())
        {
            return;
        }    
        switch (MathUtil.StartWith(info))
        {
            case "dead":
                //触发死亡技能
                foreach (UnitSkill skill in m_FigureUnit.aSkills)
                {
                    if (skill.aSkillConf.triggerCondtion==(int)SkillTriggerCondtion.Dead)
                    {
                        BattleApp.aSkill.AddSkill(skill, null);
                    }        
                    // This runs for every skill of the unit, not only the death-triggered ones.
                    BattleApp.aSkillTime.ResumeTime(skill);   
                }
                break;
        }
    }

    public void ReplayAnimationEventTriggered(string clipName, string info)
    {
        switch (MathUtil.StartWith(info))
        {
            case "dead":
                //触发死亡技能
                foreach (UnitSkill skill in m_FigureUnit.aSkills)
                {
                    if (skill.aSkillConf.triggerCondtion==(int)SkillTriggerCondtion.Dead)
                    {
                        // Replay only plays the skill's animation and does not queue the skill.
                        skill.TriggerSkillAni();
                    }
                }
                break;
        }
    }

    public void DeInit()
    {
        m_FigureUnit = null;
    }
}
