/*
 * Builds one unit's skill set once, at construction, and routes battle events to the shared skill
 * queue. The skill ids come from the unit's configuration and its property data. Each id is
 * wrapped as a passive, active or normal skill object, chosen by its configured type. The trigger
 * methods scan that array and pass each matching skill to BattleApp.aSkill.AddSkill. UpdateEx
 * fires the active skill when energy is full and then zeroes the energy. Destroy nulls both the
 * array and the unit, so nothing else may be called on this object afterwards.
 */
using System.Collections.Generic;

internal class UnitSkillCompnent : IUpdate
{
	private BevUnit m_BevUnit;

	private UnitSkill[] m_UnitSkills;

	/// <summary>
	/// Born skills deferred by PvpTriggerBornSkill while the unit's figure is not loaded yet.
	/// TriggerBornSkill plays and empties them, but only during a replay.
	/// </summary>
	private List<UnitSkill> m_BornSkillTriggerList;

	public UnitSkill[] aSkills
	{
		get
		{
			return m_UnitSkills;
		}
	}

	public UnitSkillCompnent(BevUnit unit)
	{
		m_BevUnit = unit;
		m_BornSkillTriggerList = new List<UnitSkill>();
		CreateSkills();
	}

	/// <summary>
	/// Resets each skill's timing through the shared skill-time service, in array order.
	/// </summary>
	public void ReInit()
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			BattleApp.aSkillTime.InitUnitSkillTime(unitSkill);
		}
	}

	/// <summary>
	/// randomValue goes unchanged to AddSkill for every active skill. UpdateEx passes null.
	/// </summary>
	public void TriggerAcitveSkill(float? randomValue)
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
			{
				BattleApp.aSkill.AddSkill(unitSkill, randomValue);
			}
		}
	}

	/// <summary>
	/// Returns false if the wave has ended, if the unit is already casting an active skill, or if
	/// aBullet holds the unit. Otherwise only the first active skill in the array decides; any
	/// later active skills are never examined.
	/// </summary>
	public bool CheckActiveSkillTrigger()
	{
		if (BattleApp.aBattle.aOneWaveEnd)
		{
			return false;
		}
		if (m_BevUnit.GetCastingSkill() != null && m_BevUnit.GetCastingSkill().aSkillConf.skillType == (int)SkillType.ActiveSkill)
		{
			return false;
		}
		if (BattleApp.aBullet.ContainEntity(m_BevUnit))
		{
			return false;
		}
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
			{
				if (!UnitBrainAssist.CheckSkillIsCanTrigger(m_BevUnit, unitSkill))
				{
					return false;
				}
				return unitSkill.CheckAttackDisValid();
			}
		}
		// Reached only when the unit owns no active skill.
		return false;
	}

	/// <summary>
	/// Plays the born animation now if the figure is loaded. Otherwise the skill is queued until
	/// TriggerBornSkill runs in replay mode.
	/// </summary>
	public void PvpTriggerBornSkill(UnitSkill skill)
	{
		if (m_BevUnit.aFigureLoaded)
		{
			skill.TriggerSkillAni();
		}
		else
		{
			m_BornSkillTriggerList.Add(skill);
		}
	}

	public void TriggerBornSkill()
	{
		// Outside a replay, every skill with the Born condition is queued. In a replay nothing is
		// queued; only the deferred animations play, and the list is then cleared so none of them
		// repeats.
		if (!BattleApp.aBattle.IsRePlay())
		{
			foreach (UnitSkill unitSkill in m_UnitSkills)
			{
				if (unitSkill.aSkillConf.triggerCondtion == (int)SkillTriggerCondtion.Born)
				{
					BattleApp.aSkill.AddSkill(unitSkill, null);
				}
			}
			return;
		}
		foreach (UnitSkill unitSkill2 in m_BornSkillTriggerList)
		{
			unitSkill2.TriggerSkillAni();
		}
		m_BornSkillTriggerList.Clear();
	}

	/// <summary>
	/// The roll is uniform in [0,1] and the skill fires when roll &lt;= triggerRate. For example,
	/// rate 0.3 fires on a roll of 0.25 but not on 0.6, and a rate of 1 or more always fires. The
	/// id only has to exist in SkillConfig, but GetSkill returns null when this unit does not own
	/// that skill.
	/// </summary>
	public void TriggerTheSkill(int triggerSkillId, float triggerRate, bool ignorePubCd)
	{
		if (SkillConfig.dic.ContainsKey(triggerSkillId))
		{
			float num = UnityEngine.Random.Range(0f, 1f);
			if (!(num > triggerRate))
			{
				UnitSkill skill = GetSkill(triggerSkillId);
				BattleApp.aSkill.AddSkill(skill, null);
				// After queuing, the unit drops its public cooldown and this skill's timer is
				// paused and its cooldown reset.
				if (ignorePubCd)
				{
					m_BevUnit.IgnorePubCD();
					BattleApp.aSkillTime.PauseTime(skill);
					BattleApp.aSkillTime.ResetCoolingTime(skill);
				}
			}
		}
	}

	/// <summary>
	/// Looks for the first buff on the unit whose passTriggerSkillIDs lists impSkill's config id.
	/// That buff fires each of its impSkillIds at the unit's position against impSkill's targets.
	/// Any later buffs that match are not fired.
	/// </summary>
	public void TriggerPassivitySkill(ImpUnitSkill impSkill)
	{
		foreach (Buff aBuff in m_BevUnit.aBuffList)
		{
			foreach (int num in aBuff.aBuffConf.passTriggerSkillIDs)
			{
				if (num == impSkill.aImpSkillCnf.id)
				{
					foreach (int key in aBuff.aBuffConf.impSkillIds)
					{
						OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, key);
						aBuff.TriggerBuffImpSkill(aBuff.aImpUnitSkill.aUnitSkill, ImpSkillConfig.dic[key], m_BevUnit.aPostion, impSkill.aSkillTargets);
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Queues every WhenHurt skill. Returns true if at least one was queued.
	/// </summary>
	public bool TriggerSkillWhenHurt()
	{
		bool result = false;
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.triggerCondtion == (int)SkillTriggerCondtion.WhenHurt)
			{
				BattleApp.aSkill.AddSkill(unitSkill, null);
				result = true;
			}
		}
		return result;
	}

	public void TriggerSkillWhenKillSomeOne()
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.triggerCondtion == (int)SkillTriggerCondtion.WhenKillSomeOne)
			{
				BattleApp.aSkill.AddSkill(unitSkill, null);
			}
		}
	}

	/// <summary>
	/// The array has the same length and order as the id list. Any type other than passive or
	/// active becomes a NormalUnitSkill.
	/// </summary>
	private void CreateSkills()
	{
		int[] unitSkillIds = GetUnitSkillIds();
		m_UnitSkills = new UnitSkill[unitSkillIds.Length];
		for (int i = 0; i < m_UnitSkills.Length; i++)
		{
			OtherUtil.CheckCollectionContain(SkillConfig.dic, unitSkillIds[i]);
			if (SkillConfig.dic[unitSkillIds[i]].skillType == (int)SkillType.PassivitySkill)
			{
				m_UnitSkills[i] = new PassivityUnitSkill(SkillConfig.dic[unitSkillIds[i]], m_BevUnit);
			}
			else if (SkillConfig.dic[unitSkillIds[i]].skillType == (int)SkillType.ActiveSkill)
			{
				m_UnitSkills[i] = new ActiveUnitSkill(SkillConfig.dic[unitSkillIds[i]], m_BevUnit);
			}
			else
			{
				m_UnitSkills[i] = new NormalUnitSkill(SkillConfig.dic[unitSkillIds[i]], m_BevUnit);
			}
		}
	}

	/// <summary>
	/// The openFire flag returns the raw configured ids. If onlySkillIds is non-empty, the result
	/// is the prop skills that also appear in skillIds, in prop order, followed by all
	/// onlySkillIds. For example, prop {1,2,3}, skillIds {2,3,4} and onlySkillIds {9} give {2,3,9}.
	/// Otherwise the prop skills are used unchanged.
	/// </summary>
	private int[] GetUnitSkillIds()
	{
		if (ExceptionUI.openFire)
		{
			return m_BevUnit.aFigureUnitCnf.skillIds;
		}
		if (m_BevUnit.aFigureUnitCnf.onlySkillIds.Length > 0)
		{
			List<int> list = new List<int>();
			int[] propSkills = GetPropSkills();
			foreach (int num in propSkills)
			{
				foreach (int num2 in m_BevUnit.aFigureUnitCnf.skillIds)
				{
					if (num == num2)
					{
						list.Add(num);
					}
				}
			}
			foreach (int item in m_BevUnit.aFigureUnitCnf.onlySkillIds)
			{
				list.Add(item);
			}
			return list.ToArray();
		}
		return GetPropSkills();
	}

	/// <summary>
	/// Hero and called-unit props yield their SkillDic keys in the dictionary's enumeration order.
	/// Any other prop must be a MonsterProp.
	/// </summary>
	private int[] GetPropSkills()
	{
		if (m_BevUnit.aUnitAttribute.aUnitProp is HeroProp)
		{
			HeroProp heroProp = m_BevUnit.aUnitAttribute.aUnitProp as HeroProp;
			int[] array = new int[heroProp.SkillDic.Keys.Count];
			heroProp.SkillDic.Keys.CopyTo(array, 0);
			return array;
		}
		if (m_BevUnit.aUnitAttribute.aUnitProp is CallUnitProp)
		{
			CallUnitProp callUnitProp = m_BevUnit.aUnitAttribute.aUnitProp as CallUnitProp;
			int[] array2 = new int[callUnitProp.SkillDic.Keys.Count];
			callUnitProp.SkillDic.Keys.CopyTo(array2, 0);
			return array2;
		}
		MonsterProp monsterProp = m_BevUnit.aUnitAttribute.aUnitProp as MonsterProp;
		// The array gets one slot for a non-zero mainSkillID, placed first, then the
		// otherSkillIDs. Main 7 with others {5,6} gives {7,5,6}; main 0 gives {5,6}.
		int num = 0;
		if (monsterProp.Conf.mainSkillID != 0)
		{
			num = 1;
		}
		num += monsterProp.Conf.otherSkillIDs.Length;
		int[] array3 = new int[num];
		int num2 = 0;
		if (monsterProp.Conf.mainSkillID != 0)
		{
			array3[0] = monsterProp.Conf.mainSkillID;
			num2++;
		}
		foreach (int num3 in monsterProp.Conf.otherSkillIDs)
		{
			array3[num2] = num3;
			num2++;
		}
		return array3;
	}

	/// <summary>
	/// Uses the prop's level for this skill. A normal attack with level 0 falls back to the unit's
	/// own Level, so a level-12 unit's unlevelled normal attack reports 12.
	/// </summary>
	public int GetSkillLv(int skillId)
	{
		int num = m_BevUnit.aUnitAttribute.aUnitProp.GetSkillLv(skillId);
		if (num == 0 && SkillConfig.dic[skillId].skillType == (int)SkillType.NormalAttack)
		{
			num = m_BevUnit.aUnitAttribute.aUnitProp.Level;
		}
		return num;
	}

	public bool ExistSkill(int skillId)
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.id == skillId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A linear scan that returns the first skill with this id. It returns null when the unit does
	/// not own the id.
	/// </summary>
	public UnitSkill GetSkill(int skillId)
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.id == skillId)
			{
				return unitSkill;
			}
		}
		string text = string.Empty;
		foreach (UnitSkill unitSkill2 in m_UnitSkills)
		{
			text = text + "##" + unitSkill2.aSkillConf.id + "##";
		}
		return null;
	}

	public int GetCountOfTriggerCondition(SkillTriggerCondtion cond)
	{
		int num = 0;
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			if (unitSkill.aSkillConf.triggerCondtion == (int)cond)
			{
				num++;
			}
		}
		return num;
	}

	public void UpdateEx()
	{
		// Fires only when CurEP has reached MAX_EP, the unit is on the right side, the debug flag
		// allows enemy casting and the battle type is CAMP, DemoBattle or PVE.
		// CheckActiveSkillTrigger is evaluated last, so it runs only after the cheaper checks
		// pass.
		if (!(m_BevUnit.aUnitAttribute.aUnitProp.CurEP < UnitProp.MAX_EP) && m_BevUnit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Right && DebugBattle.EnemyCanCastSkill && (BattleApp.aBattle.aBattleState.BattleType == BattleType.CAMP || BattleApp.aBattle.aBattleState.BattleType == BattleType.DemoBattle || BattleApp.aBattle.aBattleState.BattleType == BattleType.PVE) && CheckActiveSkillTrigger())
		{
			TriggerAcitveSkill(null);
			// Energy is zeroed only after a successful trigger, so a blocked trigger keeps the
			// full bar and the same checks run again on the next update.
			m_BevUnit.aUnitAttribute.aUnitProp.CurEP = 0.0;
		}
	}

	public void OnWaveEnd()
	{
		foreach (UnitSkill unitSkill in m_UnitSkills)
		{
			unitSkill.OnWaveEnd();
		}
	}

	/// <summary>
	/// The null checks mean a second call only clears m_BevUnit again.
	/// </summary>
	public void Destroy()
	{
		if (m_UnitSkills != null)
		{
			foreach (UnitSkill unitSkill in m_UnitSkills)
			{
				if (unitSkill != null)
				{
					unitSkill.Destroy();
				}
			}
			m_UnitSkills = null;
		}
		m_BevUnit = null;
	}
}
