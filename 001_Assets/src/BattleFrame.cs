/*
 * Drives the in-battle HUD. Init binds the button handlers once. Refresh rebuilds the layout from
 * the battle type and fills hero slot i from GetPlayerHero()[i]. Each LateUpdate updates the
 * timer, works out which heroes can cast, clicks for them in auto mode and toggles their skill
 * effects. UpdateHP and UpdateEP redraw one hero's bars when called. Chest loot is cloned by
 * ShowChest into _chestObjs and flies to the counter when clicked or through FlyChestAuto after a
 * wave clear or win; DeActive destroys the clones and resets leftover label tweens.
 */
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using System;
using System.Collections.Generic;
using tutorial;


class BattleFrame : BaseFrame
{
	private String _sceneIcon;
	/// <summary>
	/// Chest clones made by ShowChest; they stay here, including hidden ones, until DeActive calls
	/// ClearChestObjs.
	/// </summary>
	private List<GameObject> _chestObjs = new List<GameObject>();


	public BattleFrame()
		: base(FrameID.BATTLE_FRAME, "BattleFrame")
	{
	}

	/// <summary>
	/// Looked up on every access and null until the frame object exists, so almost every method
	/// checks it first.
	/// </summary>
	private BattleFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<BattleFrameNGUI>() : null; } }
	public BattleState BattleState { get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; } }

	public override void Init()
	{
		if (Script != null)
		{
			// 替换图标资源
			Script.ChestTmpScript.ItemIcon = App.UI.ReplaceItemIcon(Script.ChestTmpScript.ItemIcon);
			// The template stays hidden; ShowChest activates each clone it makes from it.
			NGUITools.SetActive(Script.ChestTmpScript.gameObject, false);
			for (int i = 0; i < Script.BattleHeroScript.Length; ++i)
				Script.BattleHeroScript[i].IconScript = App.UI.ReplaceHeroIcon(Script.BattleHeroScript[i].IconScript);

			// PauseTime makes canCast false in LateUpdate, so no skill effects or auto casts run
			// while the settings panel is open; Continue clears it again.
			Script.BtnPauseListener.onClick = delegate(GameObject go)
			{
				BattleState.PauseTime = true;
				BattleApp.aBattle.Pause();
				NGUITools.SetActive(Script.SettingObj, true);
			};
			Script.BtnSoundListener.onClick = delegate(GameObject go)
			{
				App.Prop.Account.SoundOpen = !App.Prop.Account.SoundOpen;
				RefreshSoundBtn();
			};
			Script.BtnExitListener.onClick = delegate(GameObject go)
			{
				HallState.LeaveBattleToHall();
			};
			Script.BtnContiniueListener.onClick = delegate(GameObject go)
			{
				BattleState.PauseTime = false;
				BattleApp.aBattle.Resume();
				NGUITools.SetActive(Script.SettingObj, false);
			};
			// Only acts in Record playback mode: the button hides, the wave advances and a
			// PlayBackNextWave event is queued, its Tick being elapsed time times 1000, truncated
			// (12.3456 gives 12345).
			Script.BtnNextListener.onClick = delegate(GameObject go)
			{
				if (App.Playback.GetMode() == PlayBackMgr.Mode.Record)
				{
					NGUITools.SetActive(Script.BtnNextListener.gameObject, false);
					BattleState.MoveNextWave();
					PlayBackNextWave e = new PlayBackNextWave();
					e.Tick = (long)(App.Playback.GetElapseTime() * 1000);
					App.Playback.Enquene(e);
					AudioMgr.PlaySE("battle_next_wave");
				}
			};
			// This overlay is shown only in the forced-auto battle types set in Refresh, where a
			// click just shows message text 603.
			Script.AutoBattleLockListener.onClick = delegate (GameObject go)
			{
				App.UI.ErrorMsg(TextConfig.dic[603].value);
			};
			Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnNextListener, "next_wave");
            Singleton<TutorialManager>.Get().RegistUIButton(Script.BtnExitListener, "exit_battle");
		}
		base.Init();
	}

	public override void Active()
	{
		base.Active();

		App.UI.Active(FrameID.MORALE_FRAME);
		
		RefreshSoundBtn();
	}

	public override void DeActive()
	{
		base.DeActive();

		// Leaves the next activation with no chests and with the item and coin labels back at
		// scale 32.
		ClearChestObjs();
		ClearTweens();
	}

	public override void Refresh()
	{
		base.Refresh();

		if (Script != null)
		{
            Script.RoundLabel.enabled = (BattleState.BattleType != BattleType.PVP
                && BattleState.BattleType != BattleType.CAMP);

			Script.BonusObjObj.SetActive(BattleState.BattleType != BattleType.PVP_REPLAY
                && BattleState.BattleType != BattleType.PVP
                && BattleState.BattleType != BattleType.CAMP);
			Script.TimeObjObj.SetActive(BattleState.BattleType != BattleType.PVP_REPLAY);
			Script.HeadLeftObj.SetActive(BattleState.BattleType == BattleType.PVP_REPLAY);
			Script.HeadRightObj.SetActive(BattleState.BattleType == BattleType.PVP_REPLAY);

			if (BattleState.BattleType == BattleType.PVP_REPLAY)
			{
                BattleReportInfo info = BattleState.ReportInfo;
				RefreshHeadIcon(Script.HeadLeftObj, info.leftTeam);
				RefreshHeadIcon(Script.HeadRightObj, info.rightTeam);
			}

             // 只有剧情和活动副本和试炼副本的场景 显示暂停（按钮首选）
            Script.BtnPauseListener.gameObject.SetActive(BattleState.BattleType != BattleType.PVP
                && BattleState.BattleType != BattleType.CAMP
                && BattleState.BattleType != BattleType.DemoBattle
                && BattleState.BattleType != BattleType.BOSS);

            // PVP, PVP_REPLAY and BOSS force auto battle: the lock overlay shows and the box is
            // checked. The collider is turned off only for the two PVP types, so in BOSS it stays
            // on.
            bool autoMode = BattleState.BattleType == BattleType.PVP || BattleState.BattleType == BattleType.PVP_REPLAY || BattleState.BattleType == BattleType.BOSS;

            Script.AutoBattleLockListener.gameObject.SetActive(autoMode);
            Script.AutoBattleCheckbox.isChecked = autoMode;
            BoxCollider autoBattleCollider = Script.AutoBattleCheckbox.GetComponent<BoxCollider>();
            autoBattleCollider.enabled = !(BattleState.BattleType == BattleType.PVP || BattleState.BattleType == BattleType.PVP_REPLAY);

            // For PVE the checkbox shows in the HERO_TRY and LIGHT_STONE UI states; otherwise only
            // when the stage's Appraisal equals 3.
            switch (BattleState.BattleType)
            {
                case BattleType.PVE:
                    if (UIState.aState == UIState.State.HERO_TRY || UIState.aState == UIState.State.LIGHT_STONE)
                    {
                        Script.AutoBattleCheckbox.gameObject.SetActive(true);
                    }
                    else
                    {
                        var pveProp = App.Prop.GetPVEByID(BattleState.PveID);
                        Script.AutoBattleCheckbox.gameObject.SetActive(pveProp.Appraisal == 3);
                    }
                    break;
                case BattleType.DemoBattle:
                    Script.AutoBattleCheckbox.gameObject.SetActive(false);
                    break;
                case BattleType.BOSS:
                    Script.AutoBattleCheckbox.gameObject.SetActive(true);
                    break;
                default:
                    Script.AutoBattleCheckbox.gameObject.SetActive(true);
                    break;
            }

			NGUITools.SetActive(Script.SettingObj, false);
			// Keeps the mask object active but hides its sprite.
			ShowSkillMask(false);

			Script.ItemLabel.text = BattleState.ItemsGotten.Count.ToString();
			Script.CoinLabel.text = BattleState.CoinGotten.ToString();

			// Slots past the hero count are hidden. Each shown slot clears its skill effects,
			// rebinds its click handler, picks its EP bar sprite from the unit config flag and
			// gets its bars without animation.
			for (int i = 0; i < Script.BattleHeroScript.Length; ++i)
			{
				NGUITools.SetActive(Script.BattleHeroScript[i].gameObject, i < BattleState.GetPlayerHero().Count);
				if (i < BattleState.GetPlayerHero().Count)
				{
					UnitProp.RefreshUI(Script.BattleHeroScript[i].IconScript, BattleState.GetPlayerHero()[i]);
					UnitProp.ShowLv(Script.BattleHeroScript[i].IconScript, false);
					NGUITools.SetActive(Script.BattleHeroScript[i].SkillReadyObj, false);
					NGUITools.SetActive(Script.BattleHeroScript[i].SkillWillObj, false);
					NGUITools.SetActive(Script.BattleHeroScript[i].SkillCastObj, false);
					InitMainSkillListener(Script.BattleHeroScript[i], BattleState.GetPlayerHero()[i]);
					bool EPBarColor = FigureUnitConfig.dic[BattleState.GetPlayerHero()[i].FigureID].EPBarColor;
					if (EPBarColor)
						Script.BattleHeroScript[i].EPBar.spriteName = "xuetiao_2";
					else
						Script.BattleHeroScript[i].EPBar.spriteName = "nengliangtiao";
					UpdateHP(BattleState.GetPlayerHero()[i], false);
					UpdateEP(BattleState.GetPlayerHero()[i], false);
				}
			}

			NGUITools.SetActive(Script.BtnNextListener.gameObject, false);
			if (BattleState.BattleType == BattleType.PVP_REPLAY)
			{
				// Replays show text 10001 in place of the wave count.
				Script.RoundLabel.text = TextConfig.dic[10001].value;
			}
			else
			{
				Script.RoundLabel.text = BattleState.CurWave + "/" + BattleState.MaxWave;
			}
			
			// Clears any pause carried over so casting can become possible again.
			BattleState.PauseTime = false;
			// Asks the grid to lay its children out again, because slots were just shown or
			// hidden.
			Script.HeroGridScript.repositionNow = true;
		}
	}

	/// <summary>
	/// The icon texture loads asynchronously from the icon name plus ".bundle". It gets a
	/// ColoredMask material that reuses the mask texture of the shared hero icon template. The name
	/// label is set at once.
	/// </summary>
	void RefreshHeadIcon(GameObject headObj, ArenaWrap arenaWrap)
	{
		UITexture iconTex = headObj.GetComponentInChildren<UITexture>();
		if( iconTex )
		{
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, arenaWrap.icon + ".bundle"), delegate(Texture tex) {
                Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                iconTex.material = mat;
            });
		}

		UILabel labName = headObj.GetComponentInChildren<UILabel>();
		if( labName )
		{
			labName.text = arenaWrap.name;
		}
	}

	/// <summary>
	/// Only writes the wave count; it does not check for replay mode.
	/// </summary>
	public void RefreshWaveLab()
	{
		if (Script)
			Script.RoundLabel.text = BattleState.CurWave + "/" + BattleState.MaxWave;
	}

	/// <summary>
	/// canCast needs no pause, an uncleared wave, full EP, HP above zero and the battle's
	/// permission. In auto mode a castable hero's icon is clicked through SendMessage, which runs
	/// the handler from InitMainSkillListener. The Next button is also clicked while it is visible.
	/// </summary>
	public override void LateUpdate()
	{
		base.LateUpdate();

		if (Script != null)
		{
			Script.TimeLabel.text = GetRemainTimeStr(BattleState.RemainTime);

			for (int i = 0; i < Script.BattleHeroScript.Length; i++)
			{
				if (i < BattleState.GetPlayerHero().Count)
				{
					UnitProp hero = BattleState.GetPlayerHero()[i];
					// Heroes with ShowBattleUI off are skipped completely, including auto casting.
					if (!hero.ShowBattleUI)
						continue;

					BattleHeroScript script = Script.BattleHeroScript[i];

					bool canCast = !BattleState.PauseTime
						&& !BattleState.WaveCleared
						&& hero.CurEP >= UnitProp.MAX_EP 
						&& hero.CurHP > 0
						&& BattleApp.aBattle.CheckCanTriggerActiveSkill(hero);

					if (Script.AutoBattleCheckbox.isChecked)
					{
						if (canCast)
							script.IconScript.SendMessage("OnClick", script.IconScript.gameObject);

						if (Script.BtnNextListener.gameObject.activeSelf)
							Script.BtnNextListener.SendMessage("OnClick", Script.BtnNextListener.gameObject);

					}

					// Ready hides as soon as casting is not possible. SkillReady runs only when
					// neither the will nor the ready effect is showing, so it plays once per
					// charge.
					if (!canCast && script.SkillReadyObj.activeSelf)
					{
						NGUITools.SetActive(script.SkillReadyObj, false);
					}
					else if (canCast && !script.SkillWillObj.activeSelf && !script.SkillReadyObj.activeSelf)
					{
						SkillReady(script);
					}

					// The will and cast effects hide themselves once their sprite animation stops.
					if (script.SkillWillObj.activeSelf)
					{
						var skillWill = script.SkillWillObj.GetComponentInChildren<UISpriteAnimation>();
						if (!skillWill.isPlaying) NGUITools.SetActive(script.SkillWillObj, false);
					}
					if (script.SkillCastObj.activeSelf)
					{
						var skillCast = script.SkillCastObj.GetComponentInChildren<UISpriteAnimation>();
						if (!skillCast.isPlaying) NGUITools.SetActive(script.SkillCastObj, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Finds a slot by matching references against the hero list at the same index; null if the
	/// frame is not loaded or the hero is not listed.
	/// </summary>
	BattleHeroScript GetHeroScript(UnitProp hero)
	{
		if (!Script)
			return null;

		for (int i = 0; i < Script.BattleHeroScript.Length; ++i)
		{
			if (i < BattleState.GetPlayerHero().Count && BattleState.GetPlayerHero()[i] == hero)
				return Script.BattleHeroScript[i];
		}
		return null;
	}

	/// <summary>
	/// Example: maxHP 1000 and CurHP 250 give a ratio of 0.25, below 0.3, so the sprite is
	/// "xuetiao_2" and the width is 23.5 (0.25 × 94). HPBar jumps at once. HPBarM tweens over 0.3 s
	/// when playBar is set; otherwise it snaps and its tween is removed.
	/// </summary>
	public void UpdateHP(UnitProp hero, bool playBar)
	{
		BattleHeroScript heroScript = GetHeroScript(hero);
		if (heroScript != null)
		{
			// With no battle instance, the bars are left as they were.
			if (BattleApp.aBattle == null)
			{
				return;
			}

			float maxHP = BattleApp.aBattle.GetMaxHp(hero);
			float curHP = Mathf.Min((float)hero.CurHP, maxHP);
			// A maxHP of zero gives a ratio of 0 and no division.
			float hpRatio = maxHP > 0 ? curHP / maxHP : 0;
			heroScript.HPBar.spriteName = hpRatio < 0.3f ? "xuetiao_2" : "xuetiao";
			heroScript.HPBar.transform.localScale = new Vector3(hpRatio * 94, 11, 1);
			heroScript.HPBar.gameObject.SetActive(hero.CurHP > 0);
			if (playBar)
			{
				TweenScale.Begin(heroScript.HPBarM.gameObject, 0.3f, new Vector3(hpRatio * 94, 11, 1));
			}
			else
			{
				heroScript.HPBarM.transform.localScale = new Vector3(hpRatio * 94, 11, 1);
				TweenScale scale = heroScript.HPBarM.GetComponent<TweenScale>();
				if (scale)
					GameObject.DestroyImmediate(scale);
			}

			// A dead hero is greyed and loses the warning; a living one blinks below 30 % HP.
			if (hero.CurHP <= 0)
			{
				DeadHero(heroScript);
			}
			else
			{
				Warning(heroScript, hpRatio < 0.3f);
			}
		}
	}

	public void UpdateEP(UnitProp hero, bool playBar)
	{
		BattleHeroScript heroScript = GetHeroScript(hero);
		if (heroScript != null)
		{
			// Zero when dead and capped at 1. At full EP, if the skill can be triggered, a
			// tutorial event is sent on every call.
			float epRatio = hero.CurHP <= 0 ? 0 : Mathf.Min(1, (float)(hero.CurEP / UnitProp.MAX_EP));
			if (epRatio >= 1 && BattleApp.aBattle != null && BattleApp.aBattle.CheckCanTriggerActiveSkill(hero))
			{
				Singleton<TutorialManager>.Get().SendEvent(new HeroSkillActive(heroScript.IconScript.Listener));
			}
			
			// With playBar the EP bar scales over 0.3 s; otherwise its scale is set directly.
			if (playBar)
			{
				TweenScale.Begin(heroScript.EPBar.gameObject, 0.3f, new Vector3(epRatio * 94, 11, 1));
			}
			else
			{
				heroScript.EPBar.transform.localScale = new Vector3(epRatio * 94, 11, 1);
				heroScript.HPBar.gameObject.SetActive(hero.CurHP > 0);
				TweenScale scale = heroScript.HPBar.GetComponent<TweenScale>();
				if (scale)
					GameObject.DestroyImmediate(scale);
			}
		}
	}

	/// <summary>
	/// Only removes the grey; the HP warning comes back with the next UpdateHP.
	/// </summary>
	public void ReviveHeroIcon(UnitProp prop)
	{
		BattleHeroScript heroScript = GetHeroScript(prop);
		if (heroScript)
		{
			UnitProp.SetIconGray(heroScript.IconScript, false);
		}
	}

	/// <summary>
	/// Rebinds the click handlers only for listed heroes whose ShowBattleUI is on.
	/// </summary>
	public void ResetMainSkillListen()
	{
		Debug.LogError(BattleState.GetPlayerHero().Count);
		for (int i = 0; i < Script.BattleHeroScript.Length; ++i)
		{
			if (i >= BattleState.GetPlayerHero().Count)
			{
				continue;
			}
			if (!BattleState.GetPlayerHero()[i].ShowBattleUI)
			{
				continue;
			}
			InitMainSkillListener(Script.BattleHeroScript[i], BattleState.GetPlayerHero()[i]);
		}
	}

	void DeadHero(BattleHeroScript heroScript)
	{
		Warning(heroScript, false);
		UnitProp.SetIconGray(heroScript.IconScript, true);
	}

	/// <summary>
	/// Adds one PingPong colour tween toward light red and adds no second one if it already exists.
	/// Turning the warning off destroys the tween and sets the icon back to white.
	/// </summary>
	void Warning(BattleHeroScript heroScript, bool isWarning)
	{
		TweenColor color = heroScript.IconScript.Icon.GetComponent<TweenColor>();
		if (isWarning && !color)
		{
			color = heroScript.IconScript.Icon.gameObject.AddComponent<TweenColor>();
			color.to = new Color(1, 0.5f, 0.5f);
			color.style = UITweener.Style.PingPong;
			color.Reset();
		}
		else if (!isWarning && color)
		{
			GameObject.Destroy(color);
			heroScript.IconScript.Icon.color = Color.white;
		}
	}

	/// <summary>
	/// The mask object is always active; only its sprite is switched on or off.
	/// </summary>
	public void ShowSkillMask(bool show)
	{
		if (Script)
		{
			NGUITools.SetActive(Script.SkillMaskObj, true);
			Script.SkillMaskObj.GetComponentInChildren<UISprite>().enabled = show;
		}
	}

	// 战斗结束效果
	public void OnBattleEnd(bool win)
	{
		// The 2 s scale tween on the frame root only serves as a delay. Its callback switches to
		// the win or loss frame only if the battle state is still active by then.
		if (!Script)
			return;

		if (win)
		{
			// On a win, chests not yet opened fly to the counter automatically.
			FlyChestAuto();
		}

		TweenScale.Begin(Script.gameObject, 2, Vector3.one).onFinished = delegate(UITweener t)
		{
			GameObject.Destroy(t);

			if (App.State.ActivedState == App.State.GetState(StateID.BATTLE_STATE))
			{
				App.UI.DeActiveAll();
				if (win)
				{
					App.UI.Active(FrameID.BATTLE_WIN_FRAME);
					ArenaTopup.TryActive();
				}
				else
				{
					App.UI.Active(FrameID.BATTLE_LOSS_FRAME);
				}
			}
		};
	}

	// 波次通关
	public void OnWaveCleared()
	{
		// Shows Next for manual or auto clicking, tells the tutorial, and collects the remaining
		// chests.
		if (!Script)
			return;

		NGUITools.SetActive(Script.BtnNextListener.gameObject, true);
		Singleton<TutorialManager>.Get().SendEvent(new NextWave(Script.BtnNextListener));

		FlyChestAuto();
	}

	public void FlyChestAuto()
	{
		// The 1.5 s tween on ChestTargetObj is a delay. After it, every visible chest still closed
		// flies; opened ones fly through their click handler.
		if (Script)
		{
			TweenScale.Begin(Script.ChestTargetObj, 1.5f, Vector3.one).onFinished = delegate(UITweener t)
			{
				for (int i = 0; i < _chestObjs.Count; i++)
				{
					if (_chestObjs[i].activeSelf)
					{
						BattleChestScript chest = _chestObjs[i].GetComponent<BattleChestScript>();
						if (chest.ChestObj.activeSelf)
							FlyChest(chest);
					}
				}
			};
		}
	}

	public void ShowChest(List<ItemProp> items, Vector3 nguiPos)
	{
		if (Script)
		{
			// Each clone's root gets x scale i+1 while its ChestObj gets 1/(i+1), so the chest
			// looks normal size but child x offsets stretch; FlyChest multiplies by the same
			// factor.
			for (int i = 0; i < items.Count; ++i)
			{
				GameObject go = GameObject.Instantiate(Script.ChestTmpScript.gameObject) as GameObject;
				go.transform.parent = Script.ChestTargetObj.transform;
				go.transform.localScale = new Vector3(i + 1, 1, 1);
				BattleChestScript chest = go.GetComponent<BattleChestScript>();
				// IsBack mirrors the fly direction. With a screen width of 1280 and i=0, a chest
				// past x=520 (640 − 120) counts as back.
				chest.IsBack = nguiPos.x > App.UI.UIScreenWidth / 2 - 120 * (i + 1);
				// Converts the screen point into a position relative to ChestTargetObj, shifted by
				// half the screen width, and sets z to −10.
				Vector3 pos = nguiPos - Script.ChestTargetObj.transform.localPosition;
				pos.x -= App.UI.UIScreenWidth / 2; pos.z = -10;
				go.transform.localPosition = pos;
				go.gameObject.SetActive(true);
				_chestObjs.Add(go);


                ItemProp.RefreshUI(chest.ItemIcon, items[i]);
                ItemProp.ShowCount(chest.ItemIcon, false);
                chest.ItemIcon.gameObject.SetActive(false);
                chest.ChestObj.transform.localScale = new Vector3(1.0f / (i + 1), 1, 1);
                chest.AnimObj.GetComponent<Animation>().enabled = true;

                OnChestClicked(chest, i);
			}
			AudioMgr.PlaySE("battle_loot");
		}
	}

	/// <summary>
	/// Ignored while the open animation plays or after opening. The item icon's x scale of
	/// 0.8/(idx+1) offsets the root's x scale. The chest then hops up 48 units over 0.3 s, and
	/// FlyChest runs after a further 0.4 s tween.
	/// </summary>
	void OnChestClicked(BattleChestScript chestScript, int idx)
	{
		chestScript.Listener.onClick = delegate(GameObject go)
		{
			if (chestScript.AnimObj.GetComponent<Animation>().isPlaying)
				return;
			if (!chestScript.ChestObj.activeSelf)
				return;

			chestScript.AnimObj.GetComponent<Animation>().enabled = false;
			chestScript.ChestObj.SetActive(false);
			chestScript.ItemIcon.transform.localScale = new Vector3(0.8f / (idx + 1), 0.8f, 0.8f);
			chestScript.ItemIcon.gameObject.SetActive(true);

			Vector3 pos = chestScript.transform.localPosition;
			TweenPosition.Begin(chestScript.gameObject, 0.3f, new Vector3(pos.x, pos.y + 48, pos.z)).onFinished = delegate(UITweener t)
			{
				TweenPosition.Begin(chestScript.gameObject, 0.4f, chestScript.transform.localPosition).onFinished = delegate(UITweener tt)
				{
					FlyChest(chestScript);
				};
			};
		};
	}

	/// <summary>
	/// Only when the value changed: the label pops to 40 and shrinks to 32 over 0.2 s, then the
	/// tween component is destroyed.
	/// </summary>
	public void RefreshCoinGotten()
	{
		if (Script)
		{
			int coin = BattleState.CoinGotten;
			if (Script.CoinLabel.text != coin.ToString())
			{
				Script.CoinLabel.text = coin.ToString();
				Script.CoinLabel.transform.localScale = new Vector3(40, 40, 40);
				TweenScale.Begin(Script.CoinLabel.gameObject, 0.2f, new Vector3(32, 32, 32)).onFinished = delegate(UITweener t)
				{
					GameObject.Destroy(t);
				};
			}
		}
	}

	/// <summary>
	/// The target is the negated AnimObj offset, with x scaled by the root's x scale and mirrored
	/// when IsBack. The chest moves and fades to 0.3 alpha over 0.3 s, then hides, and the item
	/// count pops like the coin label.
	/// </summary>
	void FlyChest(BattleChestScript chestScript)
	{
		Vector3 pos = -chestScript.AnimObj.transform.localPosition;
		pos.x *= chestScript.transform.localScale.x;
		if (chestScript.IsBack)
			pos.x = -pos.x;
		TweenPosition.Begin(chestScript.gameObject, 0.3f, pos);
		TweenAlpha.Begin(chestScript.gameObject, 0.3f, 0.3f).onFinished = delegate(UITweener t)
		{
			NGUITools.SetActive(chestScript.gameObject, false);

			if (Script.ItemLabel.text != BattleState.ItemsGotten.Count.ToString())
			{
				Script.ItemLabel.text = BattleState.ItemsGotten.Count.ToString();
				Script.ItemLabel.transform.localScale = new Vector3(40, 40, 40);
				TweenScale.Begin(Script.ItemLabel.gameObject, 0.2f, new Vector3(32, 32, 32)).onFinished = delegate(UITweener tt)
				{
					GameObject.Destroy(tt);
				};
			}
		};
	}

	void ClearChestObjs()
	{
		for (int i = 0; i < _chestObjs.Count; i++)
		{
			BattleChestScript chestScript = _chestObjs[i].GetComponent<BattleChestScript>();
			if (chestScript)
			{
				// Each clone's icon material is destroyed before the clone.
				UFRuntime.Destroy(chestScript.ItemIcon.Icon.material);
			}
			GameObject.Destroy(_chestObjs[i]);
		}
		_chestObjs.Clear();
	}

	/// <summary>
	/// Removing the ChestTargetObj tween also stops a pending FlyChestAuto callback, because a
	/// destroyed tween no longer updates.
	/// </summary>
	void ClearTweens()
	{
		if (Script)
		{
			TweenScale scale = Script.ItemLabel.GetComponent<TweenScale>();
			if (scale)
			{
				GameObject.Destroy(scale);
				Script.ItemLabel.transform.localScale = new Vector3(32, 32, 32);
			}
			scale = Script.CoinLabel.GetComponent<TweenScale>();
			if (scale)
			{
				GameObject.Destroy(scale);
				Script.CoinLabel.transform.localScale = new Vector3(32, 32, 32);
			}
			scale = Script.ChestTargetObj.GetComponent<TweenScale>();
			if (scale)
				GameObject.Destroy(scale);
		}
	}

	void RefreshSoundBtn()
	{
		if (Script)
		{
			// Off shows text 2700 and the "guan" sprites; on shows text 2701 and the "kai"
			// sprites.
			Script.SoundLabel.text = !App.Prop.Account.SoundOpen ? TextConfig.dic[2700].value : TextConfig.dic[2701].value;

			UIImageButton btn = Script.BtnSoundListener.GetComponent<UIImageButton>();
			btn.target.spriteName = btn.normalSprite = btn.disabledSprite = btn.hoverSprite = !App.Prop.Account.SoundOpen ? "shengyin_guan" : "shengyin_kai";
			btn.pressedSprite = !App.Prop.Account.SoundOpen ? "shengyin_guan_1" : "shengyin_kai_1";
		}
	}

	/// <summary>
	/// Plays the full-fury sound and restarts both animations. Will hides itself when its animation
	/// ends; ready stays until casting is no longer possible.
	/// </summary>
	void SkillReady(BattleHeroScript heroScript)
	{
		AudioMgr.PlaySE("battle_fury_full");
		NGUITools.SetActive(heroScript.SkillWillObj, true);
		var skillWill = heroScript.SkillWillObj.GetComponentInChildren<UISpriteAnimation>();
		if (skillWill) skillWill.Reset();

		NGUITools.SetActive(heroScript.SkillReadyObj, true);
		var skillReady = heroScript.SkillReadyObj.GetComponentInChildren<UISpriteAnimation>();
		if (skillReady) skillReady.Reset();
	}

	void InitMainSkillListener(BattleHeroScript heroScript, UnitProp prop)
	{
		// Does nothing in replays. EP is set to zero before the skill triggers, and a click while
		// the will animation still plays is ignored.
		heroScript.IconScript.Listener.onClick = delegate(GameObject go)
		{
			if (!BattleApp.aBattle.IsRePlay())
			{
				if (!BattleApp.aBattle.CheckCanTriggerActiveSkill(prop))
				{
					return;
				}

				if (prop.CurEP >= UnitProp.MAX_EP && prop.CurHP > 0)
				{
					if (heroScript.SkillWillObj.activeSelf)
						return;

					prop.CurEP = 0;
					NGUITools.SetActive(heroScript.SkillReadyObj, false);

					NGUITools.SetActive(heroScript.SkillCastObj, true);
					var obj = heroScript.SkillCastObj.GetComponentInChildren<UISpriteAnimation>();
					if (obj)
						obj.Reset();

					BattleApp.aBattle.TriggerActiveSkill(prop, null);
				}
			}
		};
	}

	/// <summary>
	/// remainTime is treated as milliseconds: 125000 gives 2 min 5 s, so "02:05". More than 99
	/// minutes shows extra digits.
	/// </summary>
	string GetRemainTimeStr(long remainTime)
	{
		int min = (int)(remainTime / 1000 / 60);
		int sec = (int)(remainTime / 1000 % 60);
		return min.ToString("D2") + ":" + sec.ToString("D2");
	}
}
