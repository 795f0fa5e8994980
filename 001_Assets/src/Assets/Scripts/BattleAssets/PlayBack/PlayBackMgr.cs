/*
 * Records a battle as a queue of timed entries, or replays such a queue. In Record mode the game
 * hands entries to Enquene. In Replay mode InitData supplies the queue and Play(Mode) starts it.
 * UpdateEx then dequeues, each frame, every entry whose time has come and passes it to the private
 * Play, which starts battles, advances waves, casts skills, applies hits and moves units. Unit
 * entries wait for their wave and the battle's elapsed time, while other entries wait on this
 * manager's own clock. Played or recorded entries are also kept in a second queue, returned by
 * GetLastReplayData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class PlayBackMgr : IUpdate
{
    public enum Mode
    {
        None,
        Record,
        Replay
    }

    private Mode m_mode = Mode.None;
    private bool m_bStart = false;
    /// <summary>
    /// Seconds counted by UpdateEx only while its early gates pass. It is compared against non-unit
    /// entry Ticks divided by 1000.
    /// </summary>
    private float m_elapseTime;

    /// <summary>
    /// Set once a battle has been created from a replay entry; after that, a missing battle stops
    /// UpdateEx.
    /// </summary>
    bool m_created = false;

    private Queue<PlayBackEntityBase> m_entityQuene = new Queue<PlayBackEntityBase>();

    //最后一次回放之前的数据
    private Queue<PlayBackEntityBase> m_lastReplayQuene = new Queue<PlayBackEntityBase>();

    public void InitData(Queue<PlayBackEntityBase> datas)
    {
        m_entityQuene = datas;
        m_lastReplayQuene = new Queue<PlayBackEntityBase>();
        m_created = false;
    }
    
    /// <summary>
    /// Record mode replaces both queues with empty ones, which drops anything given to InitData.
    /// Replay keeps the InitData queue. The clock restarts from 0 in either mode.
    /// </summary>
    public void Play(Mode mode)
    {
        m_bStart = true;
        m_mode = mode;
        m_elapseTime = 0;

        if (mode == Mode.Record)
        {
            m_entityQuene = new Queue<PlayBackEntityBase>();
            m_lastReplayQuene = new Queue<PlayBackEntityBase>();
        }
    }

    public Mode GetMode()
    {
        return m_mode;
    }

    /// <summary>
    /// Outside Record mode entries are dropped. The same object goes into both queues.
    /// </summary>
    public void Enquene(PlayBackEntityBase entity)
    {
        if(m_mode == Mode.Record)
        {
            m_lastReplayQuene.Enqueue(entity);
            m_entityQuene.Enqueue(entity);
        }
    }

    /// <summary>
    /// Dispatches one entry by its runtime type; types not listed here do nothing.
    /// </summary>
    private void Play(PlayBackEntityBase entity)
    {
        if (entity is PlayBackCreateBattle)
        {
            var data = entity as PlayBackCreateBattle;
            // The battle receives clones of the recorded props rather than the recorded objects
            // themselves.
            List<UnitProp> heroes = new List<UnitProp>();
            foreach (var h in data.Heros)
            {
                heroes.Add(h.Clone());
            }
            BattleState battleState = null;
            // Activates the battle state first if another state is currently active.
            if (!(App.State.ActivedState is BattleState))
            {
                battleState = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;   
            }
            else
            {
                battleState = App.State.ActivedState as BattleState;  
            }

            if (data.IsPVP)
            {
                List<UnitProp> enemies = new List<UnitProp>();
                foreach (var h in data.enemies)
                {
                    enemies.Add(h.Clone());
                }
                battleState.StartBattle(heroes, enemies, "bbg_darkforest_bridge", data.BattleType);
                m_created = true;
            }
            else
            {
                battleState.StartBattle(data.PVEID, heroes);
                m_created = true;
            }
        }
        else if (entity is PlayBackNextWave)
        {
            BattleState battleState = App.State.ActivedState as BattleState;
            if (battleState != null)
            {
                battleState.MoveNextWave();
            }
        }
        else if (entity is PlayBackPVESkill)
        {
            var data = entity as PlayBackPVESkill;
            var unit = BattleApp.aBattle.GetBevUnitByUID(data.UID);
            // The cast happens only when the unit exists and SkillID is in SkillConfig. The
            // recorded random value is set on the skill before its animation is triggered.
            var skill = (SkillConfig.dic.ContainsKey(data.SkillID)) ? SkillConfig.dic[data.SkillID] : null;
            if (unit != null && skill != null)
            {
                UnitSkill unitSkill = unit.GetSkill(data.SkillID);
                unitSkill.InitRandomValue(data.RandomValue);
                unitSkill.TriggerSkillAni();
            }
        }
        else if (entity is PlayBackPVPSkill)
        {
            var data = entity as PlayBackPVPSkill;
            var unit = BattleApp.aBattle.GetBevUnitByUID(data.UID);
            if (unit == null)
            {
                Logger.LogError("not the unit uid:" + data.UID);
            }

            var skill = (SkillConfig.dic.ContainsKey(data.SkillID)) ? SkillConfig.dic[data.SkillID] : null;
            if (unit != null && skill != null)
            {
                UnitSkill unitSkill = unit.GetSkill(data.SkillID);
                //暂时没有召唤师多人同时战斗也不需要指定召唤单位
                if( data.CallUnitUID != 0 )
                {
                    Logger.LogError( data.CallUnitUID.ToString() );
                }
                unitSkill.TriggerSkillAni(data.TargetList, data.ImplIDs, data.CallUnitUID);
            }
        }
        else if (entity is PlayBackSkillEffect)
        {
            var data = entity as PlayBackSkillEffect;
            var unit = BattleApp.aBattle.GetBevUnitByUID(data.UID);
            if (unit)
            {
                unit.aUnitBrain.ReplayBeHurted(data);
            } 
        }
        else if (entity is PlayBackMove)
        {
            var data = entity as PlayBackMove;
            var unit = BattleApp.aBattle.GetBevUnitByUID(data.UID);
            // targetUnit is null when TargetUID is not found, and it is passed to Move as is.
            var targetUnit = BattleApp.aBattle.GetBevUnitByUID(data.TargetUID);
            if (unit != null)
            {
                unit.Move(targetUnit);
            }
        }
    }

    public Queue<PlayBackEntityBase> GetLastReplayData()
    {
        return m_lastReplayQuene;
    }
    
    /// <summary>
    /// Logs at error level; Move and PVESkill entries also log their ids.
    /// </summary>
    public void DebugEntity(PlayBackEntityBase entity)
    {
        if (entity is PlayBackCreateBattle)
        {
            Debug.LogError("Tick:" + entity.Tick + entity.ToString());
        }
        if (entity is PlayBackNextWave)
        {
            Debug.LogError("Tick:" + entity.Tick + entity.ToString());
        }
        if (entity is PlayBackMove)
        {
            var data = entity as PlayBackMove;
            Debug.LogError("Tick:" + entity.Tick + "  TargetUID:" + data.TargetUID + entity.ToString());
        }
        else if (entity is PlayBackPVESkill)
        {
            var data = entity as PlayBackPVESkill;
            Debug.LogError("Tick:" + entity.Tick + " UID:" + data.UID + " Wave:" + data.Wave + " skillID:" + data.SkillID);
        }
    }

    public void UpdateEx()
    {        
        // The gates run in order. A replay-created battle that is now gone stops everything, a
        // battle still in its initial wave waits, and a stopped manager waits. The clock advances
        // only past these gates, so waiting time is not counted.
        if (BattleApp.aBattle == null && m_created)
        {
            return;
        }

        if (BattleApp.aBattle != null && !BattleApp.aBattle.aInitWaveEnd)
        {
            return;
        }
        
        if (!m_bStart)
        {
            return;
        }

        m_elapseTime += Time.deltaTime;
        // Without an active BattleState nothing plays, although this frame's time has already been
        // counted.
        var b = App.State.ActivedState as BattleState;
        if (b == null)
        {
            return;
        }
        float battleElapseTime = b.ElapseTime;

        // Recording only collects entries through Enquene, so nothing is played back here.
        if (m_mode == Mode.Record)
        {
            return;
        }
        
        if (m_entityQuene.Count == 0)
        {
            return;
        }

        // Entries play strictly in queue order, so an entry that is not yet due blocks every entry
        // behind it. Entries therefore need to be queued in play order.
        while (m_entityQuene.Count > 0)
        {
            PlayBackEntityBase entity = m_entityQuene.Peek(); 
            bool bBreak = true;

            if (entity is PlayBackUnitBase)
            {
                // A unit entry plays when the battle is not paused, its ElapseTime has passed
                // Tick, and its current wave equals the entry's Wave. An entry from a later wave
                // waits.
                if (!b.PauseTime && battleElapseTime > entity.Tick && b.CurWave == (entity as PlayBackUnitBase).Wave)
                {
                    bBreak = false;
                }

                // An entry whose wave is already over moves to the last-replay queue unplayed.
                // Because bBreak stays true, the loop then stops, so at most one such entry is
                // dropped per frame.
                if( b.CurWave > (entity as PlayBackUnitBase).Wave )
                {
                    m_entityQuene.Dequeue();
                    m_lastReplayQuene.Enqueue(entity);
                }
            }
            else
            {
                // Other entries keep Tick in milliseconds: a Tick of 2500 plays once more than 2.5
                // seconds have passed on this clock.
                if (m_elapseTime > entity.Tick / 1000f)
                {
                    bBreak = false;
                }
            }
            if (bBreak)
            {
                break;
            }
            Play(entity);
            m_entityQuene.Dequeue();
            m_lastReplayQuene.Enqueue(entity);
        }

       
    }

    /// <summary>
    /// Resumes updating without resetting the clock or the queues.
    /// </summary>
    public void Reset()
    {
        m_bStart = true;
    }

    public void Stop()
    {
        m_bStart = false;
    }

    public float GetElapseTime()
    {
        return m_elapseTime;
    }

    /// <summary>
    /// Clears the pending entries but keeps the last-replay queue, so GetLastReplayData still
    /// returns it afterwards.
    /// </summary>
    public void DeInit()
    {
        m_bStart = false;
        m_mode = Mode.None;
        m_entityQuene.Clear();
    }

}
