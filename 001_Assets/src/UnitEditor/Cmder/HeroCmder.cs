/// <summary>
/// Reacts to hero upgrade results from the server (equip, grade up, star up, skill and skin) by
/// playing effects and sounds on the active hero frames. For equip, grade and star changes it
/// parses the old and new hero wraps into separate HeroProp objects, so the frames can show what
/// changed. It does not write these props into App.Prop. Grade and star successes also remove the
/// matching upgrade hint for that hero id.
/// </summary>
class HeroCmder
{
	public HeroCmder(){}

	internal void EquipSuc(HeroWrap oldHero, HeroWrap newHero)
	{
		Logger.LogMsg("EquipSuc");
		// Both props are parsed fresh from the wraps, so CompareAttrs gets the server's before and
		// after values, not App.Prop's current hero.
		var oldProp = new HeroProp();
		oldProp.ParseWrap(oldHero);
		var newProp = new HeroProp();
		newProp.ParseWrap(newHero);

		//刷新主界面
		var pageFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
		if (null != pageFrame)
			pageFrame.Refresh();

		//刷新英雄背包
		var bagFrame = App.UI.GetActivedFrame(FrameID.HERO_BAG_FRAME) as HeroBagFrame;
		if(bagFrame != null)
		{
			bagFrame.Refresh();
		}

		//刷新英雄详细界面
		var infoFrame = App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) as HeroInfoFrame;
		if (infoFrame != null)
		{	
			//播放属性加成
			infoFrame.PlayAttrAdd(UnitPropAttr.CompareAttrs(oldProp, newProp));
			//胜利动画
			infoFrame.PlayWinAnim();
		}

		// If the equip hint frame is still open, the UI steps back once.
		var hintFrame = App.UI.GetActivedFrame(FrameID.EQUIP_HINT_FRAME) as EquipHintFrame;
		if (hintFrame != null)
		{
			HallFrame.ClickBack();
		}

		AudioMgr.PlaySE("common_equip_success");
	}

	internal void GradeUpSuc(HeroWrap oldHero, HeroWrap newHero, BonusWrap bonus)
	{
		Logger.LogMsg("GradeUpSuc");
		var oldProp = new HeroProp();
		oldProp.ParseWrap(oldHero);
		var newProp = new HeroProp();
		newProp.ParseWrap(newHero);

		var heroInfoFrame = App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) as HeroInfoFrame;
		if (null != heroInfoFrame)
		{
			heroInfoFrame.ShowGradeUp(oldProp, newProp, bonus);
			heroInfoFrame.PlayAttrAdd(UnitPropAttr.CompareAttrs(oldProp, newProp));
			heroInfoFrame.PlayWinAnim();
		}

		AudioMgr.PlaySE("common_craft_success");

		// The grade-up hint is removed for the old hero id after the effects are played.
		App.HintManager.RemoveCanGradeUpHint(oldHero.hero_id);
	}

	internal void StarUpSuc(HeroWrap oldHero, HeroWrap newHero)
	{
		Logger.LogMsg("StarUpSuc");
		var oldProp = new HeroProp();
		oldProp.ParseWrap(oldHero);
		var newProp = new HeroProp();
		newProp.ParseWrap(newHero);

		var heroInfoFrame = App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) as HeroInfoFrame;
		if (null != heroInfoFrame)
		{
			// Star up shows the old and new props, but unlike grade up it does not play an
			// attribute gain.
			heroInfoFrame.ShowStarUp(oldProp, newProp);
			heroInfoFrame.PlayWinAnim();
		}

		AudioMgr.PlaySE("common_hero_upgrade");

		App.HintManager.RemoveCanStarUpHint(oldHero.hero_id);
	}

	internal void HeroSkillUpSuc(long heroUID, int skillID)
	{
		// Only the upgrade sound plays here; no frame is refreshed.
		AudioMgr.PlaySE("skill_upgrade_success");
	}

	internal void HeroSkinUnlockSucc(int skinIdx)
	{
		Logger.LogMsg("HeroSkinUnlockSucc skinIdx:"+skinIdx);
		var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
		if (null != skinSysFrame)
		{
			skinSysFrame.HeroSkinUnlockSucc(skinIdx);
		}
	}

	internal void HeroSkinStrenResult(int level)
	{
		Logger.LogMsg("HeroSkinStrenResult level:"+level);
		var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
		if (null != skinSysFrame)
		{
			skinSysFrame.HeroSkinStrenResult(level);
		}
	}

	internal void HeroSkinStrenResultAuto(int[] levels)
	{
		Logger.LogMsg("HeroSkinStrenResultAuto levels.Length:" + levels.Length);
		var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
		if (null != skinSysFrame)
		{
			skinSysFrame.HeroSkinStrenResultAuto(levels);
		}
	}

	internal void HeroSkinTransSucc()
	{
		Logger.LogMsg("HeroSkinTransSucc");
		var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
		if (null != skinSysFrame)
		{
			skinSysFrame.HeroSkinTransSucc();
		}
	}
}
