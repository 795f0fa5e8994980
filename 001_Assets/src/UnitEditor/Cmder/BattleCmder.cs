/*
 * Starts PVE and camp battles and relays battle results. Start checks the pveID against PVEConfig
 * before it enters the battle scene. It builds fresh hero props inside the EnterBattle callback
 * and then hands them to the battle state.
 */
using System.Collections.Generic;

class BattleCmder
{
	public BattleCmder(){}
	internal void Start(int pveID, HeroWrap[] heros, BattleBonusWrap bonus)
	{
		Logger.LogMsg("battle start, pveID=" + pveID + "heroCount=" + heros.Length);
		// An unknown pveID is logged as an error and the battle is not entered.
		var pveConf = PVEConfig.dic.ContainsKey(pveID) ? PVEConfig.dic[pveID] : null;
		if (null == pveConf)
		{
			Logger.LogError("invalid pveID on battle start, pveID=" + pveID);
			return;
		}

		//进入战斗场景
		PreLoaderMgr.EnterBattle(()=>
		{
			var heroList = new List<UnitProp>();
			for (var i = 0; i < heros.Length; i++)
			{
				// Each hero starts at full HP_MAX, and its SkinIdx comes from the copy held in
				// App.Prop, because the wrap alone does not supply it.
				var hero = new HeroProp();
				hero.ParseWrap(heros[i]);
				hero.CurHP = hero.GetProp(UnitProp.PropDef.HP_MAX);

				var heroInApp = App.Prop.GetHeroByID(hero.ID);
				hero.SkinIdx = heroInApp.SkinIdx;

				heroList.Add(hero);
			}

			var state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
			state.StartBattle(pveID, heroList, bonus);
		});
	}

	internal void BattleWin(int pveID, BattleBonusWrap battleBonus)
	{
		var battle = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
		if(null != battle)
		{
			battle.OnBattleEnd(win: true);
		}
	}

	internal void MopupComplete(MopupWrap[] bonusWraps)
	{
		MopUpHintFrame.ActiveFrame(bonusWraps);
	}

	internal void CampBattleStart(HeroWrap[] heros, CampTeamWrap campTeam)
	{
		List<int> ids = new List<int>();
		foreach (var hero in campTeam.heros)
		{
			ids.Add(hero.hero_id);
		}
		// Only the camp team's heroes are preloaded, as Enemy units; the player's heroes are
		// passed straight to StartBattle.
		PreLoaderMgr.LoadUnit(ids.ToArray(), UnitPropType.Enemy);

		PreLoaderMgr.EnterBattle(() =>
		{
			var state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
			state.StartBattle(heros, campTeam);
		});
	}
}
