/*
 * Owns every battle unit: it builds units from the battle state's hero props and per-wave enemy
 * props, places them, and keeps them in a list plus a UID lookup. It drives them through wave
 * start, update, wave end, moving to the next wave and teardown. Living-unit counts per side rise
 * while a wave is counted and when a summon appears, and fall as death animations finish; when
 * either side reaches zero, a wave end is queued on the battle. Positioning reads the counts that
 * GetUnitCountOfOneWave fills. A list of skill-triggering units lets those units play while the
 * rest stay paused.
 */
using System;
using System.Collections.Generic;
using dalmetor;
using UnityEngine;

class BattleUnitMgr
{
	BattleMgr m_Battle;
	/// <summary>
	/// Every unit currently in the battle, in creation order; updates, pauses and wave steps all
	/// iterate it.
	/// </summary>
	List<BevUnit> m_BevUnitList;
	/// <summary>
	/// UID lookup kept beside m_BevUnitList by AddUnit and RemoveUnit; only the first unit seen for
	/// a UID is stored.
	/// </summary>
	Dictionary<long, BevUnit> m_unitDic;
	/// <summary>
	/// Living left-side units. GetUnitCountOfOneWave raises it on the first wave only, CallUnit
	/// raises it, and SomeOneUnitDeadAniCompleted lowers it.
	/// </summary>
	int m_LeftCount;
	/// <summary>
	/// Living right-side units. GetUnitCountOfOneWave raises it on every wave, CallUnit raises it
	/// for enemy summons, and death lowers it.
	/// </summary>
	public int m_RightCount;
	/// <summary>
	/// Units still walking to the next wave; MoveToNextWave raises it, and
	/// UnitMoveToNextWaveComplete lowers it and starts the new wave when it reaches zero.
	/// </summary>
	int m_MoveToNextWaveUnitCount;
	/// <summary>
	/// Units whose skill asked for a global pause; they keep playing while every other unit is
	/// paused.
	/// </summary>
	List<BevUnit> m_PauseTriggerList;

	public BattleUnitMgr(BattleMgr battle)
	{
		m_Battle = battle;
		m_PauseTriggerList = new List<BevUnit> ();
		m_BevUnitList = new List<BevUnit>();
        m_unitDic = new Dictionary<long, BevUnit>();
	}
	
	BattleState	aBattleState 
	{
		get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
	}

	public int aLeftCount
	{ get { return m_LeftCount; } }

    public int aRightCount
	{
		get { return m_RightCount; }}

	public List<BevUnit> aBevUnitList
	{ get{ return m_BevUnitList; } }

    public void InitEnd()
    {
        foreach(BevUnit unit in m_BevUnitList)
        {
            unit.aUnitAttribute.aUnitProp.CurHP = unit.aUnitAttribute.aUnitProp.CurHP;
            unit.aUnitAttribute.aUnitProp.CurEP = unit.aUnitAttribute.aUnitProp.CurEP;
        }
    }
	
	/// <summary>
	/// Creates or reuses this wave's units, then passes an array copy of the full unit list to the
	/// battle output.
	/// </summary>
	public void InitWaveData(bool isFirstWave)
	{
		InitLeftUnit(isFirstWave);
		InitRightUnit();
		BattleApp.aOutput.AddOriData(m_BevUnitList.ToArray());
	}

	/// <summary>
	/// Destroys units and drops them from both collections. Removal happens after the loop because
	/// removing from m_BevUnitList while indexing forward through it would skip entries.
	/// </summary>
	public void DeInitWaveData(bool isLastWave)
	{
		List<BevUnit> tmp = new List<BevUnit>();
		List<long> tmpUIDs = new List<long>();

		for (int i = 0; i < m_BevUnitList.Count; ++i)
		{
            // 我方单位要保留到波次的最后
            if (m_BevUnitList[i].aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left && !isLastWave)
            {
                continue;
            }

			m_BevUnitList[i].Destroy();

			tmp.Add(m_BevUnitList[i]);
            tmpUIDs.Add(m_BevUnitList[i].UID);
		}
        foreach (long uid in tmpUIDs)
        {
            m_unitDic.Remove(uid);
        }
        foreach (BevUnit unit in tmp)
        {
            m_BevUnitList.Remove(unit);
        }
	}

	/// <summary>
	/// Only living units tick; dying or dead units stay listed but are not updated.
	/// </summary>
	public void Update()
	{
		foreach (BevUnit unit in m_BevUnitList) 
		{
			if (unit.aUnitAttribute.aLifeState == UnitLiftState.Living)
			{
				unit.UpdateEx();
			}
		}
	}

	public void OneWaveStart()
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			unit.aUnitBrain.EnterBattle();
		}
	}

	public void OneWaveEnd()
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			unit.OnWaveEnd();
		}
	}

	/// <summary>
	/// Heroes are built only on the first wave. Later waves find the existing unit whose prop is
	/// the same reference, reinitialise it and move it back to its start position. A missing figure
	/// config logs and returns, so the heroes after it are not set up. Props at zero HP are marked
	/// dead and skipped.
	/// </summary>
	public void InitLeftUnit(bool isFirstWave)
	{
        bool isFirstHero = false;
		for (int waveIdx = 0; waveIdx < m_Battle.aBattleState.Heros.Count; ++waveIdx)
		{
			UnitProp prop = m_Battle.aBattleState.Heros[waveIdx];

			if (!FigureUnitConfig.dic.ContainsKey(prop.FigureID))
			{
				Logger.LogError("FigureID:" + prop.FigureID);
				Logger.LogError("HeroProp conf id:" + (prop as HeroProp).Conf.id);
				return;
			}

			if (prop.CurHP <= 0)
			{
				prop.Dead = true;
				continue;
			}

			BevUnit unit = null;
			if (isFirstWave)
			{
                // With ExceptionUI.openFire set, every skill listed for the figure is added to the
                // hero with value 1 unless the hero already has it.
                if (ExceptionUI.openFire)
                {
                    int[] skillids = FigureUnitConfig.dic[prop.FigureID].skillIds;
                    foreach (int skillid in skillids)
                    {
                        HeroProp hero = prop as HeroProp;
                        if (!hero.SkillDic.ContainsKey(skillid))
                        {
                            hero.SkillDic.Add(skillid, 1);
                        }
                    }
                }

				unit = CreateUnit(prop, prop.FigureID, UnitLeftOrRight.Left, true);
				unit.aPostion = GetUnitInitPos(waveIdx, UnitLeftOrRight.Left, FigureUnitConfig.dic[prop.FigureID], m_LeftCount);
				AddUnit(unit);
				unit.Init();
			}
			else
			{
				foreach(var item in m_Battle.aBevUnitList)
				{
					if(item.aUnitAttribute.aUnitProp==prop)
					{
						unit=item;

						unit.ReInit();
						unit.aPostion=GetUnitInitPos(waveIdx, UnitLeftOrRight.Left, FigureUnitConfig.dic[prop.FigureID], m_LeftCount);
						break;
					}
				}
			}


            // On big maps, only the first hero handled here gets the enter-battle move callback.
            if (!isFirstHero && BattleApp.aScene.CheckIsBigMap()) 
            {
                unit.aUnitMove.RegisterMoveCallback(m_Battle.MonitorUnitEnterBattle);
                isFirstHero = true;
            }
		}
	}

	/// <summary>
	/// Builds fresh enemies from the current wave's list, where CurWave is 1-based, using the same
	/// config and HP checks as heroes. On big maps each enemy is stopped right after Init.
	/// </summary>
	public void InitRightUnit()
	{
		for (int waveIdx = 0; waveIdx < m_Battle.aBattleState.Enemies[m_Battle.aBattleState.CurWave - 1].Count; ++waveIdx)
		{
			UnitProp prop = m_Battle.aBattleState.Enemies[m_Battle.aBattleState.CurWave - 1][waveIdx];

			if (!FigureUnitConfig.dic.ContainsKey(prop.FigureID))
			{
				Logger.LogError("FigureID:" + prop.FigureID + "  pveId:" + m_Battle.aBattleState.PveID);
				Logger.LogError("MonsterProp conf id:" + (prop as MonsterProp).Conf.id);
				return;
			}

			if (prop.CurHP <= 0)
			{
				prop.Dead = true;
				continue;
			}

			BevUnit unit = CreateUnit(prop, prop.FigureID, UnitLeftOrRight.Right, true);
			unit.aPostion = GetUnitInitPos(waveIdx, UnitLeftOrRight.Right, FigureUnitConfig.dic[prop.FigureID], m_RightCount);
			AddUnit(unit);
			unit.Init();
            if (BattleApp.aScene.CheckIsBigMap())
            {
				unit.aUnitMove.Stop();
			}
		}
	}

	public BevUnit CreateUnit(UnitProp unitProp, int figureId, UnitLeftOrRight lor, bool canMoveToNextWave)
	{
		// resType 0 selects the TK2D library; any other value selects SmoothMove2D.
		LibraryType libraryType = FigureUnitConfig.dic[figureId].resType == 0 ? LibraryType.TK2D : LibraryType.SmoothMove2D;
		BevUnit bevUnit = dalmetorFactory.Get().CreateAnimator<BevUnit>(unitProp.Name , LayerMgr.TK_UNIT, libraryType);
		bevUnit.PreInit(FigureUnitConfig.dic[figureId], unitProp, lor);
		// Unit type follows the prop's runtime class: HeroProp gives Hero, MonsterProp gives
		// Monster, and any other class gives Call.
		if (unitProp is HeroProp)
			bevUnit.aUnitAttribute.aUnitType = UnitType.Hero;
		else if (unitProp is MonsterProp)
			bevUnit.aUnitAttribute.aUnitType = UnitType.Monster;
		else
			bevUnit.aUnitAttribute.aUnitType = UnitType.Call;

		bevUnit.aUnitAttribute.aLifeState = UnitLiftState.Living;
		bevUnit.aUnitAttribute.SetShowBattleUI(true);
		bevUnit.SetCanMoveToNextWave(canMoveToNextWave);
		return bevUnit;
	}
	
	/// <summary>
	/// A figure's own unitInitPos wins outright, with its y copied into z. Otherwise x is an offset
	/// from the side's screen origin, and y and z come from the battle config.
	/// </summary>
	Vector3 GetUnitInitPos(int idx, UnitLeftOrRight lor, FigureUnitConfig figureConf, int totalCount)
	{
		if (figureConf.unitInitPos.Length > 0)
		{
            Vector3 pos = MathUtil.GetVec2 (figureConf.unitInitPos);
			pos.z = pos.y;
			return pos;
		}

        // reflectLor swaps sides only for the computed position, never for a fixed unitInitPos.
        if (ExceptionUI.reflectLor)
        {
            lor = (lor == UnitLeftOrRight.Left ? UnitLeftOrRight.Right : UnitLeftOrRight.Left);
        }

		int dir = 0;
		int offsetTest = 0;
		if (!BattleApp.aScene.CheckIsBigMap()) 
		{
			dir = 1136;
			offsetTest = 180;
		} 
		else 
		{
			dir = 1400;
		}
		// Example on a non-big map with offsetX[idx] = 100: the left side gives (100 + 180) * -1 +
		// 0 = -280, and the right side gives 280 + 1136 = 1416.
		float screenOrigin = (lor == UnitLeftOrRight.Left ? 0 : dir);
		float screenDir =  (lor == UnitLeftOrRight.Left ? -1 : 1);
		float originPointOffsetX = (BattleInitConfig.dic[0].offsetX[idx] + offsetTest) * screenDir;
		float posX = originPointOffsetX + screenOrigin;

		// posY is used only when the side has a single unit; the returned vector puts posZ into
		// both y and z.
		float posY = (BattleSysConf.BattleBottomBoard + BattleSysConf.BattleTopBoard) / 2f;
		float posZ = BattleInitConfig.dic[0].offsetY[idx] + 320 + BattleApp.aScene.aSceneConf.battleCenterOffset;
		
		if (totalCount == 1)
			posZ = posY;//整体竖直居中
		return new Vector3(posX, posZ, posZ);
	}

	/// <summary>
	/// Spawns a summon whose prop is appended to the owner's side list and whose side count is
	/// raised, so the wave does not end while the summon lives.
	/// </summary>
	public void CallUnit(BevUnit owner, int figureId, Vector3 pos, ImpUnitSkill callerSkill)
	{
		CallUnitProp prop = new CallUnitProp(callerSkill.aUnitSkill.aCalledUnitUid, figureId, owner.aUnitAttribute.aUnitProp);

		// The pending UID is consumed here, so the next summon from this skill does not reuse it.
		callerSkill.aUnitSkill.aCalledUnitUid = 0;

		if (owner.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
		{
			m_Battle.aBattleState.Heros.Add(prop);
			++m_LeftCount;
		}
		else
		{
			m_Battle.aBattleState.Enemies[m_Battle.aBattleState.CurWave - 1].Add(prop);
			++m_RightCount;
		}

		// canMoveToNextWave is false, so MoveToNextWave kills the summon instead of carrying it
		// into the next wave.
		BevUnit unit = CreateUnit(prop, figureId, owner.aUnitAttribute.aUnitLOR, false);
		unit.name = FigureUnitConfig.dic[figureId].name;
		m_Battle.atk2dBattleFrame.CreateLifeBar(unit);
		// z is set one below y, unlike regular units, where z equals y.
		unit.aPostion = new Vector3(pos.x, pos.y, pos.y - 1);
		AddUnit(unit);
		unit.Init();
		unit.SetIsCallUnit(true);
		unit.SetOwner(owner);
		unit.SetCanReplaceOwner(callerSkill.aImpSkillCnf.canReplaceCaller);
		unit.SetCallerImpSkill(callerSkill);
		unit.aUnitAttribute.SetShowBattleUI(false);
		// Full HP, and the caller's EP when the skill config asks for it, are written to the prop
		// after the unit is set up.
		prop.CurHP = unit.aUnitAttribute.aMaxHp;
        if (callerSkill.aImpSkillCnf.callUnitEpEqualCaller)
        {
            prop.CurEP = owner.aUnitAttribute.aUnitProp.CurEP;
        }
		prop.Dead = false;
	}


	
	/// <summary>
	/// Adds the current wave's living enemies to the right count, and on the first wave adds living
	/// heroes to the left count, because left units persist across waves. Returns how many of those
	/// units have a non-empty first unitCollectionName; BattleWaveMgr adds this return to its
	/// resource-load countdown.
	/// </summary>
	public int GetUnitCountOfOneWave(bool isFirstWave)
	{
		int totalCount = 0;
		for (int waveIdx = 0; waveIdx < m_Battle.aBattleState.Enemies[m_Battle.aBattleState.CurWave - 1].Count; ++waveIdx)
		{
			UnitProp prop = m_Battle.aBattleState.Enemies[m_Battle.aBattleState.CurWave - 1][waveIdx];

			if (prop.CurHP <= 0)
				continue;

            ++m_RightCount;
			if (FigureUnitConfig.dic[prop.FigureID].unitCollectionName[0] == string.Empty)
				continue;
			++totalCount;
		}
		if (isFirstWave)
		{
			for (int waveIdx = 0; waveIdx < m_Battle.aBattleState.Heros.Count; ++waveIdx)
			{
				UnitProp prop = m_Battle.aBattleState.Heros[waveIdx];

				if (prop.CurHP <= 0)
					continue;

                ++m_LeftCount;
				if (FigureUnitConfig.dic[prop.FigureID].unitCollectionName[0] == string.Empty)
					continue;
				++totalCount;
			}
		}
		return totalCount;
	}

    /// <summary>
    /// Snapshots one side's non-summon units as HP and EP ratios. In CAMP battles, units not in the
    /// edge-dead or dead state get HpAndEpRes applied first.
    /// </summary>
    public List<BattleState.BattleUnitProp> SaveBattleUnitProp(bool isLeft)
	{
		List<BattleState.BattleUnitProp> res = new List<BattleState.BattleUnitProp>();
		foreach (BevUnit unit in m_BevUnitList)
		{
			if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right && isLeft)
				continue;

			if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left && !isLeft)
				continue;

			if (unit.aUnitAttribute.aUnitType == UnitType.Call)
				continue;

			if (aBattleState.BattleType == BattleType.CAMP && !unit.GetEdgeDeadOrDeadState())
				unit.HpAndEpRes();

            BattleState.BattleUnitProp prop = new BattleState.BattleUnitProp();
			prop.UID = unit.aUnitAttribute.aUnitProp.UID;
			prop.IsEnemy = (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right);
			// EP is measured against the global maxEP from config, HP against the unit's own max
			// HP.
			prop.EPRate = unit.aUnitAttribute.aUnitProp.CurEP / BattleInitConfig.arr[0].maxEP;
			prop.HPRate = unit.aUnitAttribute.aUnitProp.CurHP / unit.aUnitAttribute.aMaxHp;
			res.Add(prop);
		}
		return res;
	}


	/// <summary>
	/// Dictionary lookup; returns null for unknown UIDs.
	/// </summary>
	public BevUnit GetBevUnitByUID(long uid)
	{
        if (m_unitDic == null)
            return null;
        if (m_unitDic.ContainsKey(uid))
        {
            return m_unitDic[uid];
        }
		return null;
	}

	/// <summary>
	/// Linear scan that ignores monsters and summons even when their prop ID matches.
	/// </summary>
	public BevUnit GetBevUnitByHeroID(int heroID)
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			if (unit.aUnitAttribute.aUnitType == UnitType.Hero && unit.aUnitAttribute.aUnitProp.ID == heroID)
			{
				return unit;
			}
		}
		return null;
	}

	public BevUnit GetOneHero()
	{
		if (m_BevUnitList == null)
			return null;
		foreach (BevUnit unit in m_BevUnitList)
		{
			if (unit.aUnitAttribute.aUnitType == UnitType.Hero)
			{
				return unit;
			}
		}
		return null;
	}
    /// <summary>
    /// The list always receives the unit, but the dictionary only does when the UID is new, so a
    /// repeated UID resolves to the first unit added.
    /// </summary>
    public void AddUnit(BevUnit unit)
    {
        m_BevUnitList.Add(unit);
        if (!m_unitDic.ContainsKey(unit.UID))
        {
            m_unitDic.Add(unit.UID, unit);
        }
    }
    public void RemoveUnit(BevUnit unit)
    {
        m_BevUnitList.Remove(unit);
        if (m_unitDic.ContainsKey(unit.UID))
        {
            m_unitDic.Remove(unit.UID);
        }
    }

	/// <summary>
	/// Called once for each unit that arrives. The last arrival clears the right-side output data
	/// and moves the state on to the new wave.
	/// </summary>
	public void UnitMoveToNextWaveComplete()
	{
		--m_MoveToNextWaveUnitCount;
		if (m_MoveToNextWaveUnitCount == 0)
		{
			BattleApp.aOutput.ClearRightData();
			aBattleState.OnNewWave();
		}
	}

	public void Win()
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			unit.aUnitBrain.Win();
		}
	}

	/// <summary>
	/// Living heroes and summons either walk on, counted in m_MoveToNextWaveUnitCount, or kill
	/// themselves if they are barred from moving; monsters are skipped. If nothing walks, time is
	/// unpaused here because no completion call will come.
	/// </summary>
	public void MoveToNextWave()
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			if (unit.aUnitAttribute.aUnitType != UnitType.Hero && unit.aUnitAttribute.aUnitType != UnitType.Call)
				continue;

			if (unit.aUnitAttribute.aLifeState != UnitLiftState.Living)
				continue;

			if (unit.GetCanMoveToNextWave() == false)
			{
				unit.aUnitBrain.KillSelf();
				continue;
			}
			unit.aUnitBrain.MoveToNextWave();
			++m_MoveToNextWaveUnitCount;

			// On big maps, the move callback watches for the fade-out position.
			if (BattleApp.aScene.CheckIsBigMap()) 
			{
				unit.aUnitMove.RegisterMoveCallback(m_Battle.MonitorUnitMoveToNextWave);
			}

		}
        if (0 == m_MoveToNextWaveUnitCount)
        {
            aBattleState.PauseTime = false;
        }
	}

	/// <summary>
	/// Runs when a death animation ends: marks the unit and its prop dead and lowers its side's
	/// count. Once the battle reports the wave ended, it stops there. Otherwise, when either side
	/// reaches zero, living units loop idle and OneWaveEnd is queued through AddAction rather than
	/// called directly.
	/// </summary>
	public void SomeOneUnitDeadAniCompleted(BevUnit unit)
	{
		unit.aUnitAttribute.aLifeState = UnitLiftState.Dead;
		if (unit.aUnitAttribute.aCanCallUnit)
		{
			unit.aUnitAttribute.aCanCallUnit = false;
		}

        unit.aUnitAttribute.aUnitProp.Dead = true;

		if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
			--m_LeftCount;
		else
			--m_RightCount;

		Logger.LogMsg("aLeftCount:" + m_LeftCount + "  aRightCount:" + m_RightCount);

		if (m_Battle.aOneWaveEnd)
			return;

		if (m_LeftCount == 0 || m_RightCount == 0)
		{
            foreach (BevUnit item in m_BevUnitList)
            {
                if (item.aUnitAttribute.aLifeState == UnitLiftState.Living)
                    item.Play("idle", dalmetorAnimator.WrapMode.Loop, null, null, true);
            }

			m_Battle.AddAction(new Action(m_Battle.OneWaveEnd));
		}
	}

	/// <summary>
	/// Pauses every unit and leaves the trigger list untouched.
	/// </summary>
	public void  Pause()
	{
		foreach (BevUnit unit in m_BevUnitList)
		{
			unit.Pause();
		}
	}
	
	/// <summary>
	/// While triggers are pending, only the trigger units resume, if their buffs allow animation,
	/// and false is returned. Otherwise every unit whose buffs allow it resumes.
	/// </summary>
	public bool  Resume()
	{
        if (m_PauseTriggerList.Count != 0)
        {
            foreach (var item in m_PauseTriggerList)
            {
                if (UnitBrainAssist.CheckBuffCanPlayAni(item, null))
                {
                    item.Resume();
                }
            }

            return false;//还没有完全恢复
        }

		foreach (BevUnit unit in m_BevUnitList)
		{
            if (UnitBrainAssist.CheckBuffCanPlayAni(unit, null))
            {
                unit.Resume();
            }
		}

		return true;
	}

	/// <summary>
	/// The trigger unit is resumed while all others pause. The first trigger also shows the skill
	/// mask and pauses BattleApp; later triggers only join the list. Each call needs a matching
	/// Resume(unitFigure).
	/// </summary>
	public void Pause(BevUnit unitFigure)
	{
        unitFigure.Resume();

        if (m_PauseTriggerList.Count == 0)
        {
            BattleFrame frame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            frame.ShowSkillMask(true);

            BattleApp.Pause(unitFigure);
        }

        m_PauseTriggerList.Add(unitFigure);

		foreach (BevUnit unit in m_BevUnitList)
		{
            if (m_PauseTriggerList.Contains(unit))
            {
                continue;
            }

			unit.Pause();
		}
	}
	
	/// <summary>
	/// Only the last trigger to leave resumes all units, hides the mask and resumes BattleApp.
	/// </summary>
	public void Resume(BevUnit unitFigure)
	{
        m_PauseTriggerList.Remove(unitFigure);

        //还有的话就不恢复，有些情况会恢复，导致背景计时器提前到负数
        if (m_PauseTriggerList.Count != 0)
        {
            // A finished trigger freezes along with the others while another trigger is still
            // playing.
            if (UnitBrainAssist.CheckBuffCanPlayAni(unitFigure, null))
            {
                unitFigure.Pause();
            }

            return;
        }

		foreach (BevUnit unit in m_BevUnitList)
		{
            if (UnitBrainAssist.CheckBuffCanPlayAni(unit, null))
            {
                unit.Resume();
            }
		}

        BattleFrame frame = App.UI.GetFrame(FrameID.BATTLE_FRAME) as BattleFrame;
        frame.ShowSkillMask(false);
        BattleApp.Resume();
	}

    /// <summary>
    /// Returns 0 when no unit uses this prop.
    /// </summary>
    public float GetMaxHp(UnitProp prop)
    {
        foreach (BevUnit item in m_BevUnitList)
        {
            if (item.aUnitAttribute.aUnitProp == prop)
            {
                return item.aUnitAttribute.aMaxHp;
            }
        }

        return 0;
    }
}
