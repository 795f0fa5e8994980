/*
 * Keeps the battle's active buffs and applies changes to them in a deferred way. AddBuff and
 * RemoveBuff only queue into two pending lists. UpdateEx first de-initializes and drops queued
 * removals, then moves queued additions into the active list, then updates every active buff. The
 * wave-end and unit-death handlers pick buffs by config flags across all three lists. The query
 * methods never touch these lists: they scan the buff list kept on the unit passed in. Init must
 * run before any other call, because it creates the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

class BuffMgr : IUpdate
{
    /// <summary>
    /// Active buffs, updated each frame by UpdateEx.
    /// </summary>
    private List<Buff>  m_BuffList; 
    /// <summary>
    /// Buffs queued for removal; UpdateEx calls DeInit on each one and then drops it from the
    /// active list.
    /// </summary>
    private List<Buff>  m_BuffListRemoveTmp;
    /// <summary>
    /// Buffs queued for addition; they move into the active list on the next UpdateEx, after
    /// removals have run.
    /// </summary>
    private List<Buff>  m_BuffListAddTmp;

    public BuffMgr()
    {
    }
	
	/// <summary>
	/// Until this runs all three lists are null, so any other call would throw a
	/// NullReferenceException.
	/// </summary>
	public void Init()
    {
        m_BuffList = new List<Buff>();
        m_BuffListRemoveTmp = new List<Buff>();
        m_BuffListAddTmp = new List<Buff>();
    }

    public void AddBuff(Buff buff)
    {        
		Logger.LogMsg("add buff:" + buff.aBuffConf.desc);
        // A buff that is already active or already waiting to be added is rejected with an error
        // log. Note that aBuffConf is read for the log before this check, so it must be non-null.
        if (m_BuffList.Contains(buff) || m_BuffListAddTmp.Contains(buff))
        {
            Debug.LogError("the m_SkillBuffBufferList aready contain the skill " + buff);
            return;
        }

        m_BuffListAddTmp.Add(buff);
    }

    public void RemoveBuff(Buff buff)
    {
        // A buff is accepted only if it is active or already queued for removal. A buff still
        // waiting in the add queue is refused with a warning.
        if (!m_BuffList.Contains(buff) && !m_BuffListRemoveTmp.Contains(buff))
        {
            Debug.LogWarning("the m_SkillBuffBufferList not contain the skill " + buff);
            return;
        }

		m_BuffListRemoveTmp.Add(buff);
    }

    /// <summary>
    /// Updates each active buff once without applying the pending queues, unlike UpdateEx.
    /// </summary>
    public void Trigger()
    {
        foreach (Buff buff in m_BuffList)
        {
            buff.UpdateEx();
        }
    }

    public void Pause()
    {
        foreach ( var buff in m_BuffList )
        {
            buff.Pause();
        }
    }

    public void Resume()
    {
        foreach ( var buff in m_BuffList)
        {
            buff.Resume();
        }
    }

    public void UpdateEx()
    {
        // Removals run before additions, and both run before the update pass, so a buff removed
        // this frame gets no further update.
        if (m_BuffListRemoveTmp.Count != 0)
        {
            foreach (Buff buff in m_BuffListRemoveTmp)
            {
                // DeInit runs even when the buff is no longer in the active list; the Contains
                // check guards only the list removal.
                buff.DeInit(true, true);
                if (m_BuffList.Contains(buff))
                {
                    m_BuffList.Remove(buff);
                }
            }

            m_BuffListRemoveTmp.Clear();
        }

        if ( m_BuffListAddTmp.Count != 0 )
        {
            foreach (Buff buff in m_BuffListAddTmp)
            {
                m_BuffList.Add(buff);
            }

            m_BuffListAddTmp.Clear();
        }

        if ( m_BuffList.Count != 0 )
        {
            // The indexed loop rereads Count on each pass, so a list change made from inside a
            // buff's UpdateEx does not throw as a foreach would.
            for (int i = 0; i < m_BuffList.Count; i++)
            {
                m_BuffList[i].UpdateEx();
            }
        }
    }

    /// <summary>
    /// Does nothing unless this is the last wave. Otherwise every buff in all three lists is
    /// de-initialized at once, bypassing the queues, and the lists are emptied.
    /// </summary>
    public void Clear( bool isLastWave)
    {
        if (!isLastWave)
        {
            return;
        }

        foreach (Buff buff in m_BuffList)
        {
            buff.DeInit(true, true);
        }

        foreach (Buff buff in m_BuffListRemoveTmp)
        {
            buff.DeInit(true, true);
        }

        foreach (Buff buff in m_BuffListAddTmp)
        {
            buff.DeInit(true, true);
        }

        m_BuffList.Clear();
        m_BuffListRemoveTmp.Clear();
        m_BuffListAddTmp.Clear();
    }

    /// <summary>
    /// Removal here is immediate, not deferred. Every buff whose config has destroyBuff, in
    /// whichever list it sits, is taken out of all three lists and de-initialized now. Buffs
    /// without the flag carry over into the next wave.
    /// </summary>
    public void ClearAtOneWaveEnd()
    {
        // Candidates are gathered first because the lists cannot change while foreach walks them.
        List<Buff>  removeList = new List<Buff>();
        foreach (Buff buff in m_BuffList)
        {
            if (buff.aBuffConf.destroyBuff)
            {
                removeList.Add(buff);
            }
        }

        foreach (Buff buff in m_BuffListRemoveTmp)
        {
            if (buff.aBuffConf.destroyBuff)
            {
                removeList.Add(buff);
            }
        }

        foreach (Buff buff in m_BuffListAddTmp)
        {
            if (buff.aBuffConf.destroyBuff)
            {
                removeList.Add(buff);
            }
        }

        foreach (Buff buff in removeList)
        {
            if (m_BuffList.Contains(buff))
            {
                m_BuffList.Remove(buff);
            }

            if (m_BuffListAddTmp.Contains(buff))
            {
                m_BuffListAddTmp.Remove(buff);
            }

            if (m_BuffListRemoveTmp.Contains(buff))
            {
                m_BuffListRemoveTmp.Remove(buff);
            }

            buff.DeInit(true, true);
        }

        removeList.Clear();
    }

    /// <summary>
    /// Picks buffs to drop when the given unit dies, using two rules. First, the buff came from a
    /// skill owned by that unit and its config has desBuffInUnitDead. Second, its config has
    /// destroyBuff and the unit is its only target. For example, a destroyBuff buff with targets
    /// [U] is dropped when U dies, but one with targets [U, V] stays.
    /// </summary>
    public void SomeOneUnitDead(BevUnit unit)
    {
        List<Buff> removeList = new List<Buff>();
        foreach (Buff buff in m_BuffList)
        {
            // Buffs already queued for removal are skipped.
            if (m_BuffListRemoveTmp.Contains(buff))
            {
                continue;
            }

            DesBuffInUnitDead(buff, removeList, unit);
            if ( !buff.aBuffConf.destroyBuff)
            {
                continue;
            }

            if ( buff.aTargetUnits.Count == 1 && buff.aTargetUnits[0] == unit)
            {
                removeList.Add(buff);
            }
        }
        foreach (Buff buff in m_BuffListAddTmp)
        {
            if (m_BuffListRemoveTmp.Contains(buff))
            {
                continue;
            }

            DesBuffInUnitDead(buff, removeList, unit);
            if (!buff.aBuffConf.destroyBuff)
            {
                continue;
            }

            if (buff.aTargetUnits.Count == 1 && buff.aTargetUnits[0] == unit)
            {
                removeList.Add(buff);
            }
        }

        // Active buffs are queued for the next UpdateEx. Buffs not yet added move from the add
        // queue to the remove queue, so UpdateEx de-initializes them without ever adding them.
        foreach ( var buff in removeList)
        {
            if (m_BuffList.Contains(buff))
            {
                m_BuffListRemoveTmp.Add(buff);
            }
            else if (m_BuffListAddTmp.Contains(buff))
            {
                m_BuffListAddTmp.Remove(buff);
                m_BuffListRemoveTmp.Add(buff);
            }
        }

    }

    /// <summary>
    /// A buff with no creating skill or no unit skill is left alone.
    /// </summary>
    private void DesBuffInUnitDead(Buff buff, List<Buff> removeList, BevUnit unit)
    {
        if (buff.aImpUnitSkill == null)
        {
            return;
        }

        if (buff.aImpUnitSkill.aUnitSkill == null)
        {
            return;
        }

        if (buff.aImpUnitSkill.aUnitSkill.aSkillOwner == unit
            && buff.aBuffConf.desBuffInUnitDead)
        {
            removeList.Add(buff);
        }
    }

    /// <summary>
    /// Sums GetBuffValue over the unit's buffs whose attribute config targets propType. Buffs
    /// without an attribute config are skipped, and the result is 0 when none match. For example,
    /// buffs giving 10 and -3 to the same property yield 7.
    /// </summary>
    public float GetBuffAttriValue(BevUnit unit, UnitProp.PropDef propType)
    {
        float value = 0;
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffAttriFuncConf == null)
            {
                continue;
            }
			if (buff.aBuffAttriFuncConf.propType == (int)propType)
            {
                value += buff.GetBuffValue();
            }
        }

        return value;
    }

    /// <summary>
    /// Only Capacity adds anything: the capacity of each state function on each of the unit's buffs
    /// is summed. A total not above float.Epsilon falls back to 1; this covers zero, a negative sum
    /// and any other type. For example, capacities 2 and 3 give 5.
    /// </summary>
    public float GetBuffStateValue(BevUnit unit, BuffStateType type)
    {
        float value = 0;
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
            {
                continue;
            }

            foreach (BuffStateFunction buffState in buff.aBuffFuncs)
            {
                if (type == BuffStateType.Capacity)
                {
			        value += (float)buffState.aBuffStateFuncConf.capacity; 
			    } 
			} 
		}
		
		return value > float.Epsilon ? value : 1;
    }


    /// <summary>
    /// Scans the unit's buffs in order and returns on the first state function that decides the
    /// answer. A null unit gives false. MagAvoid and PhyAvoid are true when a function refuses that
    /// hurt type, and they also show the matching jump text. BossAureole and ForbidHp are true when
    /// their flag is set.
    /// </summary>
    public bool CheckBuffState(BevUnit unit, BuffStateType type)
    {
        if (unit == null)
        {
            return false;
        }

        foreach (Buff buff in unit.aBuffList)
        {
            if (buff == null)
            {
                continue;
            }
            if (buff.aBuffFuncs == null)
            {
                continue;
            }

            foreach (BuffStateFunction buffState in buff.aBuffFuncs)
            {
                switch (type)
                {
                    case BuffStateType.MagAvoid:
                        if (!buffState.aBuffStateFuncConf.receiveMagicHurt)
                        {
                            ShowJumpText(unit, buffState);
                            return true;
                        }
                        break;
                    case BuffStateType.PhyAvoid:
                        if (!buffState.aBuffStateFuncConf.receivePhysicHurt)
                        {
                            ShowJumpText(unit, buffState);
                            return true;
                        }
                        break;
                    case BuffStateType.BossAureole:
                        if (buffState.aBuffStateFuncConf.bossAureole)
                        {
                            return true;
                        }
                        break;
                    // FocusAble works the other way round: any one non-focusable function makes
                    // the answer false. Only when no such function is found does the default below
                    // return true.
                    case BuffStateType.FocusAble:
						if (!buffState.aBuffStateFuncConf.focusable)
                        {
                            return false;
                        }
                        break;
                    case BuffStateType.ForbidHp:
						if (buffState.aBuffStateFuncConf.forbidHp)
                        {
                            return true;
                        }
                        break;
                }				
			}
        }

        if (type == BuffStateType.FocusAble)
        {
            //FocuseAble default value
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when any state function on the target's buffs lists, among its immune state
    /// ids, one of the state function ids the incoming config would attach. For example, immune ids
    /// {4, 9} against attached ids {9} give true. A config that attaches no state function ids is
    /// never blocked.
    /// </summary>
    public bool CheckImmuneState(BevUnit target, BuffConfig attachBuffConf)
    {
        if (attachBuffConf.buffStateFuncIds.Length <= 0)
        {
            return false;
        }

        foreach(Buff buff in target.aBuffList)
        {
            if (buff.aBuffFuncs == null)
            {
                continue;
            }

            foreach(BuffStateFunction buffStateFunction in buff.aBuffFuncs)
            {
            	foreach(int immunestateId in buffStateFunction.aBuffStateFuncConf.immuneStateIds)
            	{
            		foreach( int attachBuffState in attachBuffConf.buffStateFuncIds)
            		{
                		if ( attachBuffState == immunestateId )
                		{
                    		return true;
                		}
            		}
            	}
            }
        }

        return false;
    }

    /// <summary>
    /// The text is chosen by the function's own state type, not by the type being checked. Each of
    /// the four types uses its own fixed BattleJumpTextConfig entry at half scale; other types show
    /// nothing.
    /// </summary>
    public void ShowJumpText(BevUnit unit, BuffStateFunction buffState)
    {
        switch((BuffStateType)buffState.aBuffStateFuncConf.buffStateType)
        {
        case BuffStateType.MagAvoid:
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[7].desc, BattleJumpTextConfig.dic[7].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            }
        case BuffStateType.PhyAvoid:
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[6].desc, BattleJumpTextConfig.dic[6].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            }
        case BuffStateType.Invincible:
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[8].desc, BattleJumpTextConfig.dic[8].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            }
        case BuffStateType.SlowDown:
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(unit, BattleJumpTextConfig.dic[5].desc, BattleJumpTextConfig.dic[5].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            }
        }

    }
	
	/// <summary>
	/// Counts the unit's state functions whose own type equals the given type. Only MagAvoid,
	/// PhyAvoid, BossAureole and Cosplay are counted; any other type always yields 0.
	/// </summary>
	public int GetBuffStateCount(BevUnit unit, BuffStateType type)
	{
		int count = 0;
        foreach (Buff buff in unit.aBuffList)
        {
            if (buff.aBuffFuncs == null)
            {
                continue;
            }

            foreach (BuffStateFunction buffState in buff.aBuffFuncs)
            {
                if ((BuffStateType)buffState.aBuffStateFuncConf.buffStateType != type) continue;
                switch (type)
                {
                    case BuffStateType.MagAvoid:
					    count++;
                        break;
                    case BuffStateType.PhyAvoid:
					    count++;
                        break;
			        case BuffStateType.BossAureole:
					    count++;
			            break;
			        case BuffStateType.Cosplay:
					    count++;
			            break; 
                }				
			}
		}
		
		return count;
	}
}
