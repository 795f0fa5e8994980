/// <summary>
/// Handles arena messages from the server. It stores the player's arena rank fields on
/// App.Prop.Player and adds PVP battle reports to App.Prop, removing one when a positive uid is
/// given. It passes challenge and ranking lists to the arena frames and plays battles by preloading
/// both teams before it switches to the battle state.
/// </summary>
class ArenaCmder
{
	public ArenaCmder(){}

	internal void ArenaChallengeTeams(ArenaWrap[] wraps)
	{
		Logger.LogMsg("ArenaChallengeTeams, count=" + wraps.Length);
		var frame = App.UI.GetActivedFrame(FrameID.ARENA_FRAME) as ArenaFrame;
		if(null != frame)
		{
			frame.RefeshChallengeTeams(wraps);
		}
	}

	internal void PlayBattle(BattleReport wrap, long removeUID, bool isReplay)
	{
		App.Prop.AddPVPReport(wrap.info);
		// A removeUID of zero or less means no report is removed.
		if(removeUID > 0)
		{
			App.Prop.RemovePVPReport(removeUID);
		}

		// Left team ids are preloaded as Hero units and right team ids as Enemy units; the battle
		// state is only entered in the EnterBattle callback, after this preloading has been
		// requested.
		int[] idArr = new int[wrap.info.leftTeam.heros.Length];
		for(int i = 0; i<wrap.info.leftTeam.heros.Length; ++i)
		{
			HeroWrap heroInfo = wrap.info.leftTeam.heros[i];
			idArr[i] = heroInfo.hero_id;
		}
		PreLoaderMgr.LoadUnit(idArr, UnitPropType.Hero);

		idArr = new int[wrap.info.rightTeam.heros.Length];
		for (int i = 0; i < wrap.info.rightTeam.heros.Length; ++i)
		{
			HeroWrap heroInfo = wrap.info.rightTeam.heros[i];
			idArr[i] = heroInfo.hero_id;
		}
		PreLoaderMgr.LoadUnit(idArr, UnitPropType.Enemy);

		PreLoaderMgr.EnterBattle(()=>
		{
			var state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
			state.StartBattle(wrap, isReplay);
		});
	}

	internal void AddReport(BattleReportInfo wrap, long removeUID)
	{
		// This adds to the PVPReports list directly instead of calling AddPVPReport as PlayBattle
		// does.
		App.Prop.PVPReports.Add(wrap);
		if (removeUID > 0)
		{
			App.Prop.RemovePVPReport(removeUID);
		}
	}

	internal void ArenaTops(ArenaWrap[] wraps)
	{
		var frame = App.UI.GetActivedFrame(FrameID.ARENA_RANK_FRAME) as ArenaRank;
		if (null != frame)
		{
			frame.RefreshRank(wraps);
		}
	}

	internal void ArenaCreateTeam(ArenaWrap arenaWrap)
	{
		//准备玩家信息
		App.Prop.Player.ArenaRank = arenaWrap.rank;
		App.Prop.Player.ArenaRankTop = arenaWrap.maxRank;
		App.Prop.Player.ArenaUID = arenaWrap.uid;

		//如果当前竞技场界面已打开, 刷新界面，获取查看战队列表
		var frame = App.UI.GetActivedFrame(FrameID.ARENA_FRAME) as ArenaFrame;
		if(null != frame)
		{
			frame.Refresh();
			// Challenge teams are only requested from the server when the arena frame is open.
			App.RPC.Remote.pvpChallengeTeams();
		}
	}
	internal void ArenaRankTopup(int oldRank, int newRank, int bonus)
	{
		Logger.LogMsg("ArenaRankTopup, old=" + oldRank + ", new=" + newRank + ", bonus=" + bonus);
		ArenaTopup.RefreshData(oldRank, newRank, bonus);
	}

	internal void ArenaRankUpdate(int rank)
	{
		App.Prop.Player.ArenaRank = rank;
	}
}
