/*
 * Pauses the battle around an active skill. When its animation triggers during a replay or for a
 * left-side owner, the owner is drawn 1.5 times larger on the main-skill layer and the battle is
 * paused. The next ExecuteImpSkill or End restores the scale and layer and resumes the battle.
 */
using System;
using UnityEngine;

class ActiveUnitSkill : UnitSkill {
    private bool m_Pause;

    private string m_Guid;

    public ActiveUnitSkill(SkillConfig skillCnf, BevUnit skillOwner)
        : base(skillCnf, skillOwner) {
            // Per-instance key given to both SetUnitScale calls, pairing the enlarge with its
            // restore.
            m_Guid=Guid.NewGuid().ToString("N");
    }

    protected override void OnTriggerSkillAni() {
        base.OnTriggerSkillAni();
        if (CanPauseGame()) {
            m_Pause = true;
            m_SkillOwner.SetUnitScale(m_SkillOwner, m_SkillOwner.BattleUnitScale*1.5f, false, m_Guid);
            m_SkillOwner.SetMainSkillLayer(m_SkillOwner.aObj, LayerMgr.TK_MAIN_SKILL);
            BattleApp.aBattle.Pause(m_SkillOwner);
        }
    }

    public override void ExecuteImpSkill(Vector2 pos, int triggerCount) {
        SkillResume();
        base.ExecuteImpSkill(pos, triggerCount);
    }

    private void SkillResume() {
        // m_Pause makes the restore happen once, even though both ExecuteImpSkill and End call
        // this.
        if (!m_Pause) {
            return;
        }
        if (CanPauseGame()) {
            m_Pause = false;
            m_SkillOwner.SetUnitScale(m_SkillOwner, m_SkillOwner.BattleUnitScale, true, m_Guid);
            m_SkillOwner.SetMainSkillLayer(m_SkillOwner.aObj, LayerMgr.TK_UNIT);
            BattleApp.aBattle.Resume(m_SkillOwner);
        }
    }

    public override void End() {
        base.End();
        SkillResume();
    }

    public bool CanPauseGame() {
        if (BattleApp.aBattle.IsRePlay()) {
            return true;
        }
        if (m_SkillOwner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left) {
            return true;
        }
        return false;
    }
}
