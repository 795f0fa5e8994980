/*
 * Shows morale buff badges during battle. Refresh hides both badges and collapses their hint
 * popups. It then shows the boss badge in boss battles with a boss level above 0. It shows the PvE
 * badge when the player holds a boss-rank buff, outside PvP, replays, boss battles and the boss
 * window. Pressing a badge tweens its hint in, and releasing tweens it out. Update refreshes a
 * countdown label at most once a minute, counting toward the next daily boss start, which is built
 * from BossDataConfig entry 0's hour and minute.
 */
using UnityEngine;
using System;

internal class MoraleFrame : BaseFrame
{
	/// <summary>
	/// Today's boss start time in UTC milliseconds, set in Refresh.
	/// </summary>
	private long m_BossBeginTimeMs;
	private long m_LastUpdateTimeMs;
	
	public MoraleFrame() : base(FrameID.MORALE_FRAME, "MoraleFrame") { }
	
	private MoraleFrameNGUI Script
	{
		get { return FrameObj ? FrameObj.GetComponent<MoraleFrameNGUI>() : null; }
	}
	
	public override void Init()
	{
		base.Init();
		
		if(Script)
		{
			Script.BtnPveItemListener.onPress = OnPressPveMorale;
			Script.BtnBossItemListener.onPress = OnPressBossMorale;
		}
	}
	
	public override void Refresh()
	{
		base.Refresh();

		if(Script)
		{
			Script.bossMoraleObj.SetActive(false);
			Script.pveMoraleObj.SetActive(false);
			
			ZeroObjScale(Script.pveHintObj);
			ZeroObjScale(Script.bosshintObj);

			BossMorale();
			PveMorale();
			DateTime bossBeginTime = new DateTime(App.Clock.LocalTime.Year, App.Clock.LocalTime.Month,
			                                      App.Clock.LocalTime.Day, BossDataConfig.dic[0].startTime[0],
			                                      BossDataConfig.dic[0].startTime[1], 0);
			m_BossBeginTimeMs = DateTimeUtils.GetUtcMsByDateTime(bossBeginTime);
			// Resetting this to 0 makes the first Update after a refresh pass the one-minute check
			// at once.
			m_LastUpdateTimeMs = 0;
		}
	}
	
	public override void Active()
	{
		base.Active();
		
		if(Script)
		{

		}
	}

	public override void Update()
	{
		if(this.Script == null)
		{
			return;
		}
		
		// Updates are spaced by more than 60000 ms.
		if (App.Clock.LocalUTCMillis - m_LastUpdateTimeMs > 60000) {
			m_LastUpdateTimeMs = App.Clock.LocalUTCMillis;
		}
		else {
			return;
		}

		if (HasBossBuff()) {
			long diff = App.Clock.LocalUTCMillis - m_BossBeginTimeMs;
			// Before today's start, the wait is start minus now. After it, the wait is the rest of
			// a day. For example, with a 20:00 start and a 21:30 clock, elapsed is 5400000 ms, so
			// diff is 81000000 ms, shown as 22h30m.
			if (diff < 0) {
				diff *= -1;
			}
			else {
				diff = 86400000L - diff;
			}
			
			long seconds = diff/1000;
			int minutes = ((int)seconds / 60) % 60;
			int hours = (int)seconds / 60 / 60;
			
			Script.remainTimeLabLabel.text = "[ff0000]" + hours.ToString() + "h" + minutes.ToString() + "m";
		}
	}

	/// <summary>
	/// True only when the clock is past today's boss start by more than 0 and at most 1800000 ms,
	/// the first 30 minutes.
	/// </summary>
	private bool IsInBossTime() {
		DateTime bossBeginTime = new DateTime(App.Clock.LocalTime.Year, App.Clock.LocalTime.Month,
		                                      App.Clock.LocalTime.Day, BossDataConfig.dic[0].startTime[0],
		                                      BossDataConfig.dic[0].startTime[1], 0);
		long bossBeginMs = DateTimeUtils.GetUtcMsByDateTime( bossBeginTime ) ;
		long diff = App.Clock.LocalUTCMillis - bossBeginMs ;
		if( 1800000 < diff || 0 >= diff )
		{
			return false ;
		}
		return true ;
	}

	private string GetText(int id) {
		return TextConfig.dic[id].value.Replace("\\n", "\n");
	}

	private void ZeroObjScale(GameObject obj)
	{
		obj.transform.localScale = Vector3.zero;
	}

	public static bool HasBossBuff()
	{
		// The buff holds for any kill rank that is non-zero and at most 5.
		if(0 != App.Prop.Player.KillBossRank && 5 >= App.Prop.Player.KillBossRank)
			return true;
		return false;
	}

	private bool IsBattleState(BattleType stateType)
	{
		BattleState battleState = App.State.ActivedState as BattleState;
		if(null == battleState) return false;
		if(battleState.BattleType == stateType) return true;
		return false;
	}

	private void BossMorale()
	{
		if( !IsBattleState(BattleType.BOSS) ) return;
		BossFrame bossFrame = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
		if(bossFrame.GetBosstLv() <= 0 ) return;
		Script.bossMoraleObj.SetActive(true);
		// The boss bonus shown is the boss level times 10, so level 3 shows 30.
		Script.desc0Label.text = string.Format(GetText(8003), bossFrame.GetBosstLv()*10);
	}

	private void PveMorale()
	{
		if( IsBattleState(BattleType.PVP) || IsBattleState(BattleType.PVP_REPLAY) || IsBattleState(BattleType.BOSS) )
			return;
		if( !HasBossBuff() ) return;
		if( IsInBossTime() ) return;
		Script.pveMoraleObj.SetActive(true);
		Script.desc1Label.text = string.Format( GetText(8004), 
		                                        BossDataConfig.dic[0].phyAttack,
		                                        BossDataConfig.dic[0].magicAttack, 
		                                        BossDataConfig.dic[0].hpRevive,
		                                        BossDataConfig.dic[0].epRevive );
	}

	private void OnPressPveMorale(GameObject obj, bool state)
	{
		if( state )
		{
			TweenScale.Begin(Script.pveHintObj, 0.15f, Vector3.one);
			TweenAlpha.Begin(Script.pveHintObj, 0.15f, 1f);
		}
		else
		{
			TweenScale.Begin(Script.pveHintObj, 0.15f, Vector3.zero);
			TweenAlpha.Begin(Script.pveHintObj, 0.15f, 0f);
		}
	}

	private void OnPressBossMorale(GameObject obj, bool state)
	{
		if(state)
		{
			TweenScale.Begin(Script.bosshintObj, 0.15f, Vector3.one);
			TweenAlpha.Begin(Script.bosshintObj, 0.15f, 1f);
		}
		else
		{
			TweenScale.Begin(Script.bosshintObj, 0.15f, Vector3.zero);
			TweenAlpha.Begin(Script.bosshintObj, 0.15f, 0f);
		}
	}
}
