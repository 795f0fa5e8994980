/*
 * Applies batches of server-sent updates to the client data held in App.Prop and then refreshes
 * the UI frames that show that data. Most handlers write into App.Prop before looking up any
 * frame, so a frame that refreshes reads the new values. Frames are mostly found with
 * GetActivedFrame and skipped when it returns null, but a few handlers use GetFrame instead. Some
 * handlers also close hint or connecting frames once the update lands, or open an award hint built
 * from config data.
 */
using System.Collections.Generic;

class AddOrUpdateCmder
{
	internal void HeroAddOrUpdate(HeroWrap[] heroWraps)
	{
		// An empty batch returns at once; the snapshot and the re-read below both index
		// heroWraps[0], so they need at least one element.
		if (heroWraps.Length < 1)
			return;

		// Only the first wrap's hero is snapshotted. oldProp stays null when that hero is not
		// known yet, and the runestone attribute animation below is then skipped.
		HeroProp oldProp = null;
		var hero = App.Prop.GetHeroByID(heroWraps[0].hero_id);
		if (hero != null)
		{
			// The clone is taken before AddOrUpdateHero runs, so it keeps the attributes from
			// before the update for the comparison below.
			oldProp = (HeroProp)hero.Clone();
		}
		for (var i = 0; i < heroWraps.Length; i++)
		{
			App.Prop.AddOrUpdateHero(heroWraps[i]);
		}

		// This is read again after the loop so it holds the updated values that are compared
		// against oldProp.
		var newProp = App.Prop.GetHeroByID(heroWraps[0].hero_id);
		//更新二层系统界面
		var hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
		if (hallFrame != null)
		{
			hallFrame.Refresh();
		}
		//更新英雄背包
		var heroBagFrame = App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME) as HeroBagFrame;
		if (heroBagFrame != null)
		{
			heroBagFrame.Refresh();
		}
		//更新英雄详情界面
		var heroInfoFrame = App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) as HeroInfoFrame;
		if (heroInfoFrame != null)
		{
			heroInfoFrame.Refresh();
		}
		//更新装备强化界面
		var enhanceFrame = App.UI.GetActivedFrame(FrameID.EQUIP_ENHANCE_FRAME) as EquipEnhanceframe;
		if (enhanceFrame != null)
		{
			enhanceFrame.Refresh();
		}
		//更新符石界面
		var runestoneFrame = App.UI.GetActivedFrame(FrameID.RUNESTONE_FRAME) as RunestoneFrame;
		if (runestoneFrame != null && oldProp != null)
		{
			// CompareAttrs gets the before and after props of the same hero, so only the change
			// from this batch is played, and then the panel is redrawn with RefreshProp.
			runestoneFrame.PlayAttrAdd(UnitPropAttr.CompareAttrs(oldProp, newProp));
			runestoneFrame.RefreshProp();
		}
		//更新皮肤界面
		var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
		if (skinSysFrame != null)
		{
			skinSysFrame.Refresh();
		}

		// The connecting frame is fetched whether or not it is active, and it is only deactivated
		// when its Actived flag is set.
		var connectFrame = App.UI.GetFrame(FrameID.CONNECTING_FRAME) as ConnectingFrame;
		if (connectFrame.Actived)
		{
			App.UI.DeActive(FrameID.CONNECTING_FRAME);
		}
	}

	internal void ItemAddOrUpdate(ItemWrap[] itemWraps)
	{
		for (var i = 0; i < itemWraps.Length; i++)
		{
			App.Prop.AddOrUateItem(itemWraps[i]);
		}

		//更新英雄背包
		var heroBagFrame = App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME) as HeroBagFrame;
		if (heroBagFrame != null)
		{
			heroBagFrame.Refresh();
		}
		//更新系统系统界面
		var hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
		if (hallFrame != null)
		{
			hallFrame.Refresh();
		}

		//更新道具背包
		var itemBagFrame = App.UI.GetActivedFrame(FrameID.ITEM_BAG_FRAME) as ItemBagFrame;
		if (itemBagFrame != null)
		{
			itemBagFrame.Refresh();
		}
		//更新英雄详情界面
		var heroInfoFrame = App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) as HeroInfoFrame;
		if (heroInfoFrame != null)
		{
			heroInfoFrame.Refresh();
		}

		//如果装备合成成功界面没关闭
		var equipHintFrame = App.UI.GetActivedFrame(FrameID.EQUIP_HINT_FRAME) as EquipHintFrame;
		if (null != equipHintFrame)
		{
			// PlayMix runs once for each wrap in the batch; for example, a batch of three items
			// plays three mixes on the same hint frame.
			for (var i = 0; i < itemWraps.Length; i++)
				equipHintFrame.PlayMix(itemWraps[i].itemID);
		}

		//如果幻神石合成成功界面没关闭
		var composeHintFrame = App.UI.GetActivedFrame(FrameID.COMPOSE_HINT_FRAME) as ComposeHintFrame;
		if (null != composeHintFrame)
		{
			for (var i = 0; i < itemWraps.Length; i++)
				composeHintFrame.PlayMix(itemWraps[i].itemID);
		}

		//如果副本信息界面还开着
		var stageInfoFrame = App.UI.GetActivedFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
		if (null != stageInfoFrame)
		{
			stageInfoFrame.RefillIconAndRefesh();
		}

		//更新抽蛋页面
		var lottoFrame = App.UI.GetActivedFrame(FrameID.LOTTO_FRAME) as LottoFrame;
		if (lottoFrame != null)
		{
			lottoFrame.Refresh();
		}
		// The sale hint frame is deactivated after every item batch, whatever the batch holds.
		App.UI.DeActive(FrameID.SALE_HINT_FRAME);
	}

	internal void PVEAddOrUpdate(PVEGroupWrap[] pveGroupWraps)
	{
		for (var i = 0; i < pveGroupWraps.Length; i++)
		{
			App.Prop.AddOrUpdatePVE(pveGroupWraps[i]);
		}

		//更新关卡信息界面, 考虑章节精英等。。
		var stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
		if (null != stageInfoFrame)
		{
			stageInfoFrame.RefillIconAndRefesh();
		}

		//关卡战斗胜利界面
		var stageHintFrame = App.UI.GetActivedFrame(FrameID.STAGE_HINT_FRAME) as StageHintFrame;
		if (stageHintFrame != null)
		{
			stageHintFrame.Refresh();
		}
	}

	internal void TeamAddOrUpdate(TeamWrap[] teamWraps)
	{
		// This becomes true if any wrap in the batch has teamID 7, and it decides below how the
		// team frame is left.
		bool returnHallFrame = false;
		for (var i = 0; i < teamWraps.Length; i++)
		{
			App.Prop.AddOrUpdateTeam(teamWraps[i]);
			if (teamWraps[i].teamID == 7)
			{
				returnHallFrame = true;
			}

			// 更新界面显示boss屠魔冷却时间。
			if (teamWraps[i].teamID == 10)
			{
				// For teamID 10 each hero's lastBossTime is copied onto the HeroProp found by uid
				// in App.Prop.
				foreach (var hero in teamWraps[i].heros)
				{
					HeroProp hero1 = App.Prop.GetHeroByUID(hero.uid);
					hero1.LastBossTime = hero.lastBossTime;
				}
			}
		}

		var teamFrame = App.UI.GetActivedFrame(FrameID.TEAM_FRAME) as TeamFrame;
		if (teamFrame != null)
		{
			// When the team frame is active, ClickBack(false) is used if a teamID 7 wrap was seen;
			// otherwise only the top of the UI stack is popped.
			if (returnHallFrame)
				HallFrame.ClickBack(false);
			else
				HallFrame.PopUIStack();
		}
		//更新竞技场防守阵容
		var arenaFrame = App.UI.GetActivedFrame(FrameID.ARENA_FRAME) as ArenaFrame;
		if (arenaFrame != null)
		{
			arenaFrame.RefreshTeam();
		}
	}

	/// <summary>
	/// Single-team overload that takes a team id and hero ids; it only refreshes the arena frame.
	/// </summary>
	internal void TeamAddOrUpdate(int teamId, long[] heroIds)
	{
		App.Prop.AddOrUpdateTeam(teamId, heroIds);
		var frame = App.UI.GetActivedFrame(FrameID.ARENA_FRAME) as ArenaFrame;
		if(null != frame)
		{
			frame.RefreshTeam();
		}
	}

	internal void MailAdd(MailWrap[] mailWraps)
	{
		// The email frame is refreshed after each mail is added, and the hall hint only once after
		// the whole batch.
		foreach (MailWrap wrap in mailWraps)
		{
			App.Prop.AddMail(wrap);
			var frame = App.UI.GetActivedFrame(FrameID.EMAIL_FRAME) as EmailFrame;
			if (frame != null)
			{
				frame.Refresh();
			}
		}

		var hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
		if (hallFrame != null)
		{
			hallFrame.RefreshHint();
		}
	}

	internal void MailRemove(long[] uids)
	{
		foreach (long uid in uids)
		{
			App.Prop.RemoveMail(uid);
			var frame = App.UI.GetActivedFrame(FrameID.EMAIL_FRAME) as EmailFrame;
			if (frame != null)
			{
				frame.Refresh();
			}
		}
	}

	internal void TaskAddOrUpdate(TaskWrap[] wraps)
	{
		foreach (TaskWrap wrap in wraps)
		{
			// AddOrUpdateTask returns true only for a task that was not held before; an updated
			// task never opens the award hint.
			var isNewTask = App.Prop.AddOrUpdateTask(wrap);
			if (isNewTask)
			{
				var taskConf = TaskConfig.dic[wrap.taskID];
				// A new task opens an award hint only when its config lists bonus or item ids, and
				// each such task opens its own hint. heroIDs is set to null because the config
				// supplies no heroes.
				if (taskConf.bonusIDs.Length > 0 || taskConf.itemIDs.Length > 0)
				{
					BonusWrap bonusWrap = new BonusWrap();
					bonusWrap.bonusTypes = taskConf.bonusIDs;
					bonusWrap.bonusCounts = taskConf.bonusCounts;
					bonusWrap.itemIDs = taskConf.itemIDs;
					bonusWrap.itemCounts = taskConf.itemCounts;
					bonusWrap.heroIDs = null;
					AwardHintFrame.ActiveFrame(bonusWrap, TextConfig.dic[2400].value);
				}
			}

		}

		// 成就界面是否开启
		var frame = App.UI.GetActivedFrame(FrameID.TASK_FRAME) as TaskFrame;
		if (null != frame)
			frame.Refresh();

		// 大厅是否开启
		var hallFrame = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
		if (null != hallFrame)
			hallFrame.Refresh();
	}

	internal void RemoveTask(int[] taskIds)
	{
		foreach (var taskId in taskIds)
		{
			App.Prop.RemoveTask(taskId);
		}

		var frame = App.UI.GetActivedFrame(FrameID.TASK_FRAME) as TaskFrame;
		if (null != frame)
			frame.Refresh();
	}

	internal void TreasureResult(GachaResultWrap wrap)
	{
		// 更新抽蛋界面
		var frame = App.UI.GetActivedFrame(FrameID.TREASURE_FRAME) as TreasureFrame;
		if (frame != null)
		{
			frame.ShowResult(wrap);
		}
	}

	internal void TreasureStateUpdate(GachaWrap wraps)
	{
		// The state is stored first, and RefreshGachaState then runs on the stored data before the
		// frame redraws.
		App.Prop.TreasureStateUpdate(wraps);
		App.Prop.RefreshGachaState();

		// 更新抽蛋界面
		var frame = App.UI.GetActivedFrame(FrameID.TREASURE_FRAME) as TreasureFrame;
		if (frame != null)
		{
			frame.Refresh();
		}
	}

	internal void TreasureHotHeros(int[] heroIds)
	{
		var frame = App.UI.GetActivedFrame(FrameID.TREASURE_FRAME) as TreasureFrame;
		if (frame != null)
		{
			frame.RefreshHotHero(heroIds);
		}
	}

	internal void CampTeamAddOrUpdate(CampTeamWrap campTeamWrap)
	{
		App.Prop.AddOrUpdateCampTeam(campTeamWrap);
		var frame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
		if (null != frame)
		{
			frame.RefillIconAndRefesh();
		}
	}

	internal void CampTeamAddOrUpdate(CampTeamWrap[] campTeamWraps)
	{
		// Every hero's camp EP rate is reset to 0 and HP rate to 1 before the wraps are applied,
		// so heroes that no incoming camp team touches keep these reset values.
		foreach (var item in App.Prop.Heros)
		{
			item.SetCampEPRate(0);
			item.SetCampHPRate(1);
		}

		foreach(var wrap in campTeamWraps)
		{
			App.Prop.AddOrUpdateCampTeam(wrap);
			UnityEngine.Debug.Log(wrap.campID);
		}

		var frame = App.UI.GetActivedFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
		if (null != frame)
		{
			frame.RefillIconAndRefesh();
		}
	}

	/// <summary>
	/// Marks the camp team's bonus as taken, refills the stage icons, shows the first bonus hero if
	/// one is held, then opens the award hint.
	/// </summary>
	internal void GetBounds(int campId, BonusWrap bonus)
	{
		var cmt = App.Prop.GetCampTeamByID(campId);
		cmt.BonusGotten = true;
		var frame = App.UI.GetActivedFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
		if (null != frame)
		{
			frame.RefillIconAndRefesh();
		}

		if (bonus.heroIDs.Length > 0)
		{
			// Only heroIDs[0] is shown, even when the bonus holds several heroes.
			var hero = App.Prop.GetHeroByID(bonus.heroIDs[0]);
			if (hero != null)
			{
				HeroShowFrame.ShowHero(hero, hero.Conf.returnCount);
			}
		}
		AwardHintFrame.ActiveFrame(bonus, TextConfig.dic[2400].value);
	}

	internal void GetBounds(long actUid, int gradeId, ActivityGradeWrap bonus)
	{
		// UpdateOperatingActs returns null when it yields no activity prop; the frame update below
		// is then skipped, but the award hint still opens.
		var wrap = App.Prop.UpdateOperatingActs(actUid, gradeId, bonus);
		if (wrap != null && wrap.ActivityType == 6)
		{
			//清除任务的完成次数
			foreach (var awardWrap in App.Prop.OperatingActDic[actUid].AwardsList)
			{
				awardWrap.Progress = 0;
			}
		}
		if (wrap != null)
		{
			var frame = App.UI.GetActivedFrame(FrameID.OPERATINGACTING_FRAME) as OperatingActFrame;
			if (null != frame)
			{
				frame.AddOrUpdateActList(new OperatingActProp[] { wrap });
				frame.RefreshActContent(wrap);
			}
		}
		if (bonus.heroIDs.Length > 0)
		{
			var hero = App.Prop.GetHeroByID(bonus.heroIDs[0]);
			if(hero != null)
			{
				HeroShowFrame.ShowHero(hero, hero.Conf.returnCount);
			}
		}
		// Each array is cloned into a new BonusWrap, so the hint frame never shares array
		// instances with the incoming bonus.
		AwardHintFrame.ActiveFrame(new BonusWrap() 
		{
			bonusTypes = (int[])bonus.bonusTypes.Clone(),
			bonusCounts = (int[])bonus.bonusCounts.Clone(),
			itemIDs = (int[])bonus.itemIDs.Clone(),
			itemCounts = (int[])bonus.itemCounts.Clone(),
			heroIDs = (int[])bonus.heroIDs.Clone(),
		}, TextConfig.dic[2400].value);
	}

	internal void GetBounds(BonusWrap[] wraps)
	{
		// Merges several bonuses into one hint by appending each array in wrap order; for example,
		// bonusTypes [1] and [2,3] give [1,2,3]. Types stay lined up with their counts only if
		// each wrap's own arrays are lined up.
		List<int> bonusTypes = new List<int>();
		List<int> bonusCounts = new List<int>();
		List<int> itemIDs = new List<int>();
		List<int> itemCounts = new List<int>();
		List<int> heroIDs = new List<int>();
		foreach (BonusWrap bw in wraps)
		{
			foreach (int type in bw.bonusTypes)
				bonusTypes.Add(type);
			foreach (int count in bw.bonusCounts)
				bonusCounts.Add(count);
			foreach (int id in bw.itemIDs)
				itemIDs.Add(id);
			foreach (int count in bw.itemCounts)
				itemCounts.Add(count);
			foreach (int id in bw.heroIDs)
				heroIDs.Add(id);
		}
		AwardHintFrame.ActiveFrame(new BonusWrap()
		{
			bonusTypes = bonusTypes.ToArray(),
			bonusCounts = bonusCounts.ToArray(),
			itemIDs = itemIDs.ToArray(),
			itemCounts = itemCounts.ToArray(),
			heroIDs = heroIDs.ToArray(),
		}, TextConfig.dic[2400].value);

	}

	internal void ShopUpdate(ShopWrap[] wraps)
	{
		var hallFrame = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
		// The opened state of the goblin and black shops is read before the updates, so a change
		// from closed to open can be detected afterwards.
		bool goblinPreOpend = App.Prop.IsShopOpened(ShopProp.ShopType.goblin);
		bool blackPreOpend = App.Prop.IsShopOpened(ShopProp.ShopType.black);

		foreach (var wrap in wraps)
		{
			App.Prop.ShopStateUpdate(wrap);
		}
		var shopActFrame = App.UI.GetActivedFrame(FrameID.SHOP_FRAME) as ShopFrame;
		if (shopActFrame != null)
		{
			shopActFrame.Refresh();
		}
		if (null != hallFrame)
		{
			bool unlock = false;
			// Only one unlock name is set per update; if both shops open at once, the goblin shop
			// wins. The hall is only refreshed when it is active and a shop was unlocked.
			if (!goblinPreOpend && App.Prop.IsShopOpened(ShopProp.ShopType.goblin))
			{
				hallFrame.SetUnlockName(ShopConfig.dic[(int)ShopProp.ShopType.goblin].name);
				unlock = true;
			}
			else if (!blackPreOpend && App.Prop.IsShopOpened(ShopProp.ShopType.black))
			{
				hallFrame.SetUnlockName(ShopConfig.dic[(int)ShopProp.ShopType.black].name);
				unlock = true;
			}
			if (hallFrame.Actived && unlock)
				hallFrame.Refresh();
		}

		// The buy hint frame is deactivated after every shop update.
		App.UI.DeActive(FrameID.BUY_HINT_FRAME);
	}

	internal void AddChatMsg(MessageWrap[] wraps)
	{
		App.Prop.AddMessageWraps(wraps);

		var frame = App.UI.GetActivedFrame(FrameID.CHATROOM_FRAME) as ChatRoomFrame;
		if(frame != null)
		{
			frame.AddMessageWraps(wraps);
		}
	}

	internal void AddNewsTickerMsg(NewsTickerMsgWrap[] wraps)
	{
		// Nothing happens unless the hall frame is active; in that case the messages are neither
		// stored nor shown.
		var frame = App.UI.GetActivedFrame(FrameID.HALL_FRAME);
		if (frame != null)
		{
			NewsTickerManager.Instance.AddMsg(wraps);
			var msgWraps = new MessageWrap[wraps.Length];
			for(var i= 0;i <wraps.Length;i++)
			{
				var wrap = wraps[i];
				// Each ticker message is also stored as a chat message on channel 1, using the
				// fixed sender name "系统" and the current local clock converted to UTC
				// milliseconds.
				msgWraps[i] =  new MessageWrap();
				msgWraps[i].channelId = 1;
				msgWraps[i].content = wrap.content;
				msgWraps[i].name = "系统";
				msgWraps[i].time = DateTimeUtils.GetUtcMsByDateTime(App.Clock.LocalTime);
			}
			App.Prop.AddMessageWraps(msgWraps);
			var chatFrame = App.UI.GetActivedFrame(FrameID.CHATROOM_FRAME) as ChatRoomFrame;
			if (chatFrame != null)
			{
				chatFrame.AddMessageWraps(msgWraps);
			}
		}
	}

	internal void AddOrUpdateOperatingActs(ActivityWrap[] wraps)
	{
		// The list of inactive activities is computed from the incoming wraps before those wraps
		// are applied, and the frame then adds the full list and removes the inactive ones.
		var inActList = App.Prop.GetDeleteOperatingActList(wraps);
		var allActList = App.Prop.AddOrUpdateOperatingActs(wraps);
		var frame = App.UI.GetActivedFrame(FrameID.OPERATINGACTING_FRAME) as OperatingActFrame;
		if (null != frame)
		{
			frame.AddOrUpdateActList(allActList);
			frame.RmoveInactive(inActList);
		}
	}

	internal void AddOrUpdateFunds(FundWrap[] wraps)
	{
		App.Prop.AddOrUpdateFund(wraps);
		var frame = App.UI.GetActivedFrame(FrameID.FUND_FRAME) as FundFrame;
		if(null != frame)
		{
			frame.RefreshMyFund();
		}
	}

	internal void UpdateActTasks(ActTaskGMWrap[] wraps)
	{
		UnityEngine.Debug.Log(wraps.Length);
		App.Prop.UpdateActTasks(wraps);
		// The vitality handlers use GetFrame, so they refresh the frame whenever GetFrame returns
		// it, whether or not it is active.
		var frame = App.UI.GetFrame(FrameID.VITALITY_FRAME) as VitalityFrame;
		if(null != frame)
		{
			frame.RefreshTasks();
		}
	}

	internal void UpdateActTaskAwards(ActBonusGMWrap[] wraps)
	{
		UnityEngine.Debug.Log(wraps.Length);
		App.Prop.UpdateActTaskAwards(wraps);
		var frame = App.UI.GetFrame(FrameID.VITALITY_FRAME) as VitalityFrame;
		if (null != frame)
		{
			frame.RefillhStars();
		}
	}

	internal void UpdateActPointAndProgress(int point, int progress)
	{
		UnityEngine.Debug.Log(point);
		App.Prop.UpdateActPointAndProgress(point, progress);
		var frame = App.UI.GetFrame(FrameID.VITALITY_FRAME) as VitalityFrame;
		if (null != frame)
		{
			frame.RefreshAward();
			frame.RefreshStars();
		}
	}

	internal void UpdateActTaskState(ActTaskWrap[] wraps, long[] deleteUids)
	{
		UnityEngine.Debug.Log(wraps.Length);
		App.Prop.UpdateActTaskState(wraps, deleteUids);
		var frame = App.UI.GetFrame(FrameID.VITALITY_FRAME) as VitalityFrame;
		if (null != frame)
		{
			frame.ResetProgressBar();
			frame.RefreshTasks();
		}
	}

    internal void ActiveSystemList(ActSystemWrap[] wraps)
    {
        foreach (var wrap in wraps)
        {
            Logger.LogMsg("wrap.actId:" + wrap.actId + " wrap.dropRate:" + wrap.dropRate + " wrap.startTime:" + wrap.startTime + " wrap.endTime:" + wrap.endTime);
        }
        // The whole array is replaced, not merged, so any earlier entry missing from this batch is
        // dropped.
        App.Prop.ActSysWraps = wraps;
    }
}
