/*
 * Keeps the live skill hurt trigger bodies and defers changes to them. AddTriggerBody and Remove
 * only queue. UpdateEx applies removals, then additions, then calls UpdateEx on each active body.
 * Adds are ignored once the current wave has ended.
 */
using System.Collections.Generic;
using UnityEngine;

class SkillTriggerBodyMgr :  IUpdate 
{
    private bool                            m_Pause;
    private List<SkillHurtTriggerBody>      m_TriggerList = new List<SkillHurtTriggerBody>();
    private List<SkillHurtTriggerBody>      m_TriggerAddTmpList = new List<SkillHurtTriggerBody>();
    private List<SkillHurtTriggerBody>      m_TriggerRemoveTmpList = new List<SkillHurtTriggerBody>();


    public SkillTriggerBodyMgr()
    {
    }

    public void AddTriggerBody(SkillHurtTriggerBody triggerBody)
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }

        m_TriggerAddTmpList.Add(triggerBody);
    }

    public void Remove(SkillHurtTriggerBody triggerBody)
    {
        m_TriggerRemoveTmpList.Add(triggerBody);
    }

    /// <summary>
    /// Empties only the active list. Queued adds and removes stay and are applied on the next
    /// UpdateEx.
    /// </summary>
    public void Clear()
    {
        m_TriggerList.Clear();
    }

    public void Pause()
    {
        m_Pause = false;
    }

    public void Resume()
    {
        m_Pause = true;
    }

    public void UpdateEx()
    {
        if (m_TriggerRemoveTmpList.Count != 0)
        {
            foreach (SkillHurtTriggerBody body in m_TriggerRemoveTmpList)
            {
                m_TriggerList.Remove(body);
            }

            m_TriggerRemoveTmpList.Clear();
        }

        if (m_TriggerAddTmpList.Count != 0)
        {
            foreach (SkillHurtTriggerBody body in m_TriggerAddTmpList)
            {
                m_TriggerList.Add(body);
            }

            m_TriggerAddTmpList.Clear();
        }

        // Because this is a foreach, bodies must not change m_TriggerList directly during their
        // update. Removal goes through the queue instead.
        foreach (SkillHurtTriggerBody body in m_TriggerList)
        {
            body.UpdateEx();
        }
    }
}
