/// <summary>
/// Decides whether a unit may change animation or play its hit reaction, and plays that reaction.
/// PlayBeHitAni checks the gate first and lets any WhenHurt skill take the place of the hit.
/// Otherwise it breaks a non-normal status, pauses movement for the one-shot "hit" clip, and
/// resumes movement into "idle" when the clip ends.
/// </summary>
internal class UnitStatusCompnent
{
	private BevUnit m_BevUnit;

	public UnitStatusCompnent(BevUnit unit)
	{
		m_BevUnit = unit;
	}

	/// <summary>
	/// forceSwitch overrides every other check. Otherwise switching is blocked while "win" plays or
	/// the unit is dead, and is allowed only in Normal status or during a replay.
	/// </summary>
	public bool IsValidToSwitchAnimation(string name, bool forceSwitch, BevUnit.Status status)
	{
		if (forceSwitch)
		{
			return true;
		}
		if (m_BevUnit.IsPlaying("win"))
		{
			return false;
		}
		if (m_BevUnit.aUnitAttribute != null && m_BevUnit.aUnitAttribute.aLifeState == UnitLiftState.Dead)
		{
			return false;
		}
		if (status == BevUnit.Status.Normal || BattleApp.aBattle.IsRePlay())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A missing ImpSkill config blocks the reaction. A non-breakable hit reacts only in Normal
	/// status; a breakable hit reacts in any status except Cast_Skill.
	/// </summary>
	private bool CheckCanPlayBeHitAni(int impSkillConfId, BevUnit.Status status)
	{
		if (m_BevUnit.CheckIsCastingActiveSkill())
		{
			return false;
		}
		if (BattleApp.aBuff.CheckBuffState(m_BevUnit, BuffStateType.BossAureole))
		{
			return false;
		}
		if (m_BevUnit.aUnitMove.GetMoveState() != MoveState.Normal)
		{
			return false;
		}
		if (m_BevUnit.GetEdgeDeadOrDeadState())
		{
			return false;
		}
		if (!UnitBrainAssist.CheckBuffCanPlayAni(m_BevUnit, null))
		{
			return false;
		}
		if (!ImpSkillConfig.dic.ContainsKey(impSkillConfId))
		{
			return false;
		}
		if (!ImpSkillConfig.dic[impSkillConfId].canBreak)
		{
			if (status != BevUnit.Status.Normal)
			{
				return false;
			}
		}
		else if (status == BevUnit.Status.Cast_Skill)
		{
			return false;
		}
		return true;
	}

	public void PlayBeHitAni(int impSkillConfId, BevUnit.Status status)
	{
		if (CheckCanPlayBeHitAni(impSkillConfId, status))
		{
			// When a hurt-triggered skill is queued, the hit animation is skipped entirely.
			if (m_BevUnit.TriggerPassivitySkillWhenHurt())
			{
				return;
			}
			if (status != BevUnit.Status.Normal)
			{
				m_BevUnit.SkillBreak();
			}
			m_BevUnit.aUnitMove.Pause();
			m_BevUnit.Play("hit", dalmetor.dalmetorAnimator.WrapMode.Once, delegate
			{
				m_BevUnit.aUnitMove.Resume();
				m_BevUnit.Play("idle");
			});
		}
	}

	/// <summary>
	/// Only a null skill makes the unit resume moving.
	/// </summary>
	public void BeAttackerDead(BevUnit beAttacker, UnitSkill skill)
	{
		if (skill == null)
		{
			m_BevUnit.Move();
		}
	}

	public void Destroy()
	{
		m_BevUnit = null;
	}
}
