/*
 * Runs one battle as a sequence of waves, mostly forwarding calls to a wave manager, a unit
 * manager and a BattleWulitouCultureMgr. Init loads the battle frame and sets up the first wave.
 * Each wave's setup runs wave data, then unit data, then OneWaveStart, which puts the battle into
 * Fighting. OneWaveEnd moves the state to wave win, full win or loss from the unit counts, and
 * OnNextWave tears the finished wave down and builds the next. UpdateEx ticks the unit and wave
 * managers, runs actions queued by AddAction, then updates the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using dalmetor;
using UnityEngine;

internal class BattleMgr : IUpdate
{
    /// <summary>
    /// Deferred actions pushed by AddAction and popped in UpdateEx, so the most recently added one
    /// runs first.
    /// </summary>
    Stack<Action> m_ActionList;
    /// <summary>
    /// Current phase. OneWaveEnd reads it to ignore calls made outside Fighting.
    /// </summary>
    StateBattle m_StateBattle;

    BattleWaveMgr m_BattleWave;
    
    BattleUnitMgr m_BattleUnit;
    
    BattleWulitouCultureMgr m_BattleWulitou;

    public BattleMgr()
    {
        m_ActionList = new Stack<Action>();
        atk2dBattleFrame = new tk2dBattleFrame();

        m_BattleWave = new BattleWaveMgr(this);
        m_BattleUnit = new BattleUnitMgr(this);
        m_BattleWulitou = new BattleWulitouCultureMgr(this);
    }

    public BattleState aBattleState
    {
        get
        {
            // Fetched anew on each access. The as cast gives null if the registered state is not a
            // BattleState.
            return App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        }
    }

    public bool aInitWaveEnd
    {
        get
        {
            return m_BattleWave.aInitWaveEnd;
        }
    }

    public bool aOneWaveEnd
    {
        get
        {
            return m_BattleWave.aOneWaveEnd;
        }
    }

    public tk2dBattleFrame atk2dBattleFrame
    {
        get;
        set;
    }

    public List<BevUnit> aBevUnitList
    {
        get
        {
            return m_BattleUnit.aBevUnitList;
        }
    }

    public void Init()
    {
        // Switches dalmetor object pooling on before any wave content is created.
        dalmetorSystem.UseObjPool = true;
        atk2dBattleFrame.Load();
        m_BattleWave.Init();
        InitWaveData(true);
    }

    public void InitEnd()
    {
        m_BattleUnit.InitEnd();
    }

    public void DeInit()
    {
        DeInitWaveData(true);
        atk2dBattleFrame.Destroy();
    }

    private void InitWaveData(bool isFirstWave)
    {
        m_BattleWave.InitWaveData(isFirstWave);
        m_BattleUnit.InitWaveData(isFirstWave);
        // Order matters: wave and unit data must exist before OneWaveStart runs, and the life bar
        // is built after that.
        OneWaveStart();
        atk2dBattleFrame.InitLifeBar();
    }

    private void DeInitWaveData(bool isLastWave)
    {
        m_BattleWave.DeInitWaveData(isLastWave);
        m_BattleUnit.DeInitWaveData(isLastWave);
    }

    public void OneWaveStart()
    {
        m_BattleWave.OneWaveStart();
        m_BattleUnit.OneWaveStart();
        SwitchStateBattle(StateBattle.Fighting);
    }

    public void OneWaveEnd()
    {
        Logger.LogMsg("---------------OneWaveEnd");
        // Guards against a second end for the same wave, since the state leaves Fighting right
        // below.
        if (m_StateBattle != StateBattle.Fighting)
        {
            return;
        }

        SwitchStateBattle(StateBattle.OneWaveWin);
        m_BattleWave.OneWaveEnd();
        m_BattleUnit.OneWaveEnd();

        atk2dBattleFrame.SetActiveLifeBar(false);

        // A full win needs the last wave reached and no right-side units left, such as CurWave 3
        // of 3 with aRightCount 0. The state then goes from OneWaveWin to Win.
        if (aBattleState.CurWave >= m_BattleWave.aWaveCount && m_BattleUnit.aRightCount == 0)
        {
            Win();
            SwitchStateBattle(StateBattle.Win);
        }
        // Loss happens when right units remain and the left side is empty. When neither check
        // holds, the state stays OneWaveWin for the next-wave flow.
        if (m_BattleUnit.aRightCount > 0 && m_BattleUnit.aLeftCount == 0)
        {
            SwitchStateBattle(StateBattle.Loss);
        }
    }

    public void MoveToNextWave()
    {
        SwitchStateBattle(StateBattle.MoveToNextWave);
        m_BattleUnit.MoveToNextWave();
    }

    public void OnNextWave()
    {
        // Passes false both ways, marking a mid-battle switch rather than the first or last wave.
        DeInitWaveData(false);
        InitWaveData(false);
    }
    
    public List<BattleState.BattleUnitProp> SaveBattleUnitProp(bool isLeft)
    {
        return m_BattleUnit.SaveBattleUnitProp(isLeft);
    }

    public void CallUnit(BevUnit owner, int figureId, Vector3 pos, ImpUnitSkill callerSkill)
    {
        m_BattleUnit.CallUnit(owner, figureId, pos, callerSkill);
    }

	public void SwitchStateBattle(StateBattle state)
	{
		switch (state)
		{
		case StateBattle.Fighting:
			break;
		case StateBattle.Win:
			break;
        case StateBattle.OneWaveWin:
			break;
		case StateBattle.MoveToNextWave:
			break;
        case StateBattle.Loss:
            break;
		}
		m_StateBattle = state;
	}
	
    public void UpdateEx()
    {
        m_BattleUnit.Update();
        m_BattleWave.Update();

        for (int i = 0; i < m_ActionList.Count; i++)
        {
            // Popped actions include BattleApp.Pause queued by Win.
            Action action = m_ActionList.Pop();
            action.Invoke();
        }
        atk2dBattleFrame.UpdateEx();
    }
    
    public void SomeOneUnitDead(BevUnit unit)
    {
        BattleApp.aBuff.SomeOneUnitDead(unit);
        BattleApp.aBullet.SomeOneUnitDead(unit);
    }

    public void SomeOneUnitDeadAniCompleted(BevUnit unit)
    {
        m_BattleWulitou.ShowBattleUIOfBecaller(unit);
        m_BattleUnit.SomeOneUnitDeadAniCompleted(unit);
    }
    
    public void UnitMoveToNextWaveComplete()
    {
        m_BattleUnit.UnitMoveToNextWaveComplete();
    }
    
    public void Win()
    {
        Logger.LogMsg("---------------Win");
        // Pause is queued rather than called, so it runs from UpdateEx after that frame's unit and
        // wave updates.
        AddAction(BattleApp.Pause);
        m_BattleUnit.Win();
    }

    public void WaveResLoaded()
    {
        // Starts the wave only when the wave manager reports its resources ready. Otherwise
        // nothing happens until a later call.
        if (m_BattleWave.WaveResLoaded() == false)
        {
            return;
        }

        OneWaveStart();
    }

	public void TriggerActiveSkill(UnitProp prop, float? randomValue)
	{
	    m_BattleWulitou.TriggerActiveSkill(prop);
    }

    public bool CheckCanTriggerActiveSkill(UnitProp prop)
    {
        return m_BattleWulitou.CheckCanTriggerActiveSkill(prop);
    }
    
    public void Pause()
    {
        BattleApp.Pause();
        m_BattleUnit.Pause();
    }
     
    public void Resume()
    {
        // BattleApp resumes only when the unit manager returns true. A false result leaves the
        // whole battle paused.
        if (m_BattleUnit.Resume() == false)
        {
            return;
        }

        BattleApp.Resume();
    }

    public void Pause(BevUnit unitFigure)
    {
        m_BattleUnit.Pause(unitFigure);
    }

    public void Resume(BevUnit unitFigure)
    {
        m_BattleUnit.Resume(unitFigure);
    }

    public void AddAction(Action action)
    {
        m_ActionList.Push(action);
    }

    public BevUnit GetOneHero()
    {
        return m_BattleUnit.GetOneHero();
    }
   
    public BevUnit GetBevUnitByUID(long uid)
    {
        return m_BattleUnit.GetBevUnitByUID(uid);
    }

    public BevUnit GetBevUnitByHeroID(int heroID)
    {
        return m_BattleUnit.GetBevUnitByHeroID(heroID);
    }

    public float GetMaxHp(UnitProp prop)
    {
        return m_BattleUnit.GetMaxHp(prop);
    }

    public bool IsRePlay()
    {
        return m_BattleWulitou.IsRePlay();
    }

    public bool IsLastWave()
    {
        return m_BattleWulitou.IsLastWave();
    }

    public int GetUnitCountOfOneWave(bool isFirstWave)
    {
        return m_BattleUnit.GetUnitCountOfOneWave(isFirstWave);
    }
    
    public void MonitorUnitEnterBattle(BevUnit unit)
    {
        m_BattleWulitou.MonitorUnitEnterBattle(unit); 
    }

    public void MonitorUnitMoveToNextWave(BevUnit unit)
    {
        m_BattleWulitou.MonitorUnitMoveToNextWave(unit);
    }
}
