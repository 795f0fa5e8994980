/*
 * Shows a newly obtained hero: a spinning card first, then, on a background tap, the hero's
 * figure. ShowHero stores the hero and the fragment count in static fields, sets IsShowingHero and
 * activates the frame. Active then sets the UI camera depth and plays the card animation. Later
 * background taps either close the frame or switch from the card to the figure. DeActive hides
 * both views, clears the flag, frees the card materials and the frame, and releases preloaded
 * resources after a short delay.
 */
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using tutorial;

class HeroShowFrame : BaseFrame
{
	/// <summary>
	/// Exists only while the figure view is shown; hiding the figure calls DeInit and clears it.
	/// </summary>
	UnitFigure m_figure;
	/// <summary>
	/// Set by ShowHero before the frame activates, so Active, the click handlers and the tween
	/// callbacks all read the hero from the latest call.
	/// </summary>
	static HeroProp s_hero;
	public static bool IsShowingHero;

	public HeroShowFrame()
		: base(FrameID.HERO_SHOW_FRAME, "HeroShowFrame")
	{ }

	HeroShowFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<HeroShowFrameNGUI>() : null; } }

	/// <summary>
	/// A value above zero selects the fragment path: the card shrinks and rises with a tip label,
	/// and a background tap closes the frame instead of showing the figure.
	/// </summary>
	static int s_fragmentCount = -1;

	public override void Init()
	{
		if (Script)
		{
			Script.heroShowObj.SetActive(false);
			Script.cardShowObj.SetActive(false);
			// The tap handler acts as a two-step sequence: a tap while the card is up leads to the
			// figure (or closes the frame when fragments were given), and a tap while the figure
			// is up closes the frame and re-triggers the tutorial.
			Script.bgListener.onClick = (go) =>
			{
				if (Script.cardShowObj.activeSelf)
				{
					ShowHeroCard(false);
					if (s_fragmentCount > 0)
					{
						DeActive();
					}
					else
					{
						ShowHeroFigure(true);
					}
				}
				else if (Script.heroShowObj.activeSelf)
				{
					DeActive();
					App.UI.ReTrriggerTutorial();
				}
			};

			// 确定按钮
			Script.btn_confirmListener.onClick = (go) =>
			{
				DeActive();
				App.UI.ReTrriggerTutorial();
			};

			// Registering these listeners under fixed keys lets the tutorial system find the
			// background and confirm buttons.
			TutorialManager.Get().RegistUIButton(Script.bgListener, "heroshow_bg");
			TutorialManager.Get().RegistUIButton(Script.btn_confirmListener, "heroshow_confirm");
		}
		base.Init();
	}

	public override void Active()
	{
		base.Active();
		if (Script)
		{
			App.UI.TK2dUICamera.camera.depth = 18;
			Script.fragmentTipLabel.text = string.Empty;
			ShowHeroCard(true);
		}
	}

	public override void DeActive()
	{
		base.DeActive();
		ShowHeroCard(false);
		ShowHeroFigure(false);
		IsShowingHero = false;
		// If a treasure frame is active, SetPauseCoroutine(false) is called on it as this frame
		// closes.
		var treasureFrame = App.UI.GetActivedFrame(FrameID.TREASURE_FRAME) as TreasureFrame;
		if (treasureFrame != null)
		{
			treasureFrame.SetPauseCoroutine(false);
		}

		if (Script)
		{
			// These materials come from the texture callbacks in ShowHeroCard, so they are
			// destroyed here before the frame is released.
			UFRuntime.Destroy(Script.CardTexTexture.material);
			UFRuntime.Destroy(Script.CardNameTexTexture.material);

			// UI返回自适应
			var skinSysFrame = App.UI.GetActivedFrame(FrameID.SKIN_SYS_FRAME);
			if (skinSysFrame != null)
			{
				(skinSysFrame as SkinSysFrame).Refresh();
			}
		}

		Release();

		// The throwaway object is used only as a 0.2-second timer; its tween's finish callback
		// destroys it and then releases the preloaded resources.
		GameObject tmp = new GameObject("tmp");
		TweenScale.Begin(tmp, 0.2f, Vector3.zero).onFinished = (t) =>
		{
			UnityEngine.Object.Destroy(tmp);
			ResManager.ReleasePreLoadedRes();
		};
	}

	void ShowHeroCard(bool show)
	{
		if (Script == null)
		{
			return;
		}
		Script.cardShowObj.SetActive(show);
		if (show)
		{
			Script.bgSprite.spriteName = s_hero.Conf.propType == 1 ? "chouka_beijing_2" : "chouka_beijing_1";
            // The card is reset to zero scale at a fixed spot each time, so every showing grows it
            // from nothing.
            Script.CardObj.transform.localScale = Vector3.zero;
			Script.CardObj.transform.localPosition = new Vector3(0f, 18.58f, -10f);

			itweenCompleteScript tweenScript = Script.CardObj.GetComponent<itweenCompleteScript>();
			if (tweenScript == null)
			{
				tweenScript = Script.CardObj.AddComponent<itweenCompleteScript>();
			}
			// Runs when the grow tween completes; with fragments the card eases to 0.8 scale and
			// moves up to y 75 while the tip text fills in, otherwise it snaps back to its start
			// position.
			tweenScript.onTweenCompleted = (go) =>
			{
				if (s_fragmentCount > 0)
				{
					iTween.ScaleTo(Script.CardObj, iTween.Hash("time", 1f, "scale", new Vector3(0.8f, 0.8f, 0.8f), "easetype", iTween.EaseType.easeInQuad));
					iTween.MoveTo(Script.CardObj, iTween.Hash("time", 1f, "position", new Vector3(0, 75f, -10f), "islocal", true));
					string content = string.Format(TextConfig.dic[210].value, s_hero.Conf.initStar, s_hero.Conf.returnCount);
                    Script.fragmentTipLabel.text = content.Replace("\\n", "\n");
				}
				else
				{
                    Script.CardObj.transform.localPosition = new Vector3(0f, 18.58f, -10f);
					Script.fragmentTipLabel.text = string.Empty;
				}
			};

			// The scale tween names CardObj as its completion target; the rotation runs in the
			// same second, linear, and 7200 degrees equals 20 full turns.
			iTween.ScaleTo(Script.CardObj, iTween.Hash("time", 1f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "oncomplete", "oncompletetarget", Script.CardObj));
			// 旋转
			iTween.RotateTo(Script.CardObj, iTween.Hash("time", 1f, "rotation", new Vector3(0, 0, 7200), "easetype", iTween.EaseType.linear));

			// 技能图标
			var skillIDs = new System.Collections.Generic.List<int>();
			// The main skill always comes first; other skill ids are kept only when found in
			// SkillConfig and not of the NormalAttack type.
			skillIDs.Add(s_hero.Conf.mainSkillID);
			for (int i = 0; i < s_hero.Conf.otherSkillIDs.Length; i++)
			{
				SkillConfig conf = SkillConfig.dic.ContainsKey(s_hero.Conf.otherSkillIDs[i]) ? SkillConfig.dic[s_hero.Conf.otherSkillIDs[i]] : null;
				if (conf != null && conf.skillType != (int)SkillType.NormalAttack)
				{
					skillIDs.Add(conf.id);
				}
			}

			// 初始星级
			var ori = s_hero.SkinIdx == 0;
			Script.titleSprite.spriteName = ori ? "huodehero" : "hdpf";
			// Fills only min(slots, skills) icons, so with 4 textures and 2 skills the last two
			// slots keep their previous textures.
			for (int i = 0; i < Script.CardSkillTexture.Length && i < skillIDs.Count; i++)
			{
				RefreshSkillIcon(Script.CardSkillTexture[i], skillIDs[i], false);
			}
			for (int i = 0; i < Script.CardStarsCheckbox.Length; i++)
			{
				// Checkbox i is ticked when i < initStar; with initStar 3 and five boxes, boxes
				// 0–2 are ticked.
				Script.CardStarsCheckbox[i].isChecked = i < s_hero.Conf.initStar;
			}
			Script.CardTypeIconSprite.spriteName = s_hero.Conf.propType == 1 ? "tuqian_wu" : "tuqian_mo";
            // Grade 0 or 1 maps to border 0 and grade 3 maps to border 2, so the index never goes
            // negative.
            Script.CardBordSprite.spriteName = HeroInfoFrame.CARD_BORDS[System.Math.Max(0, s_hero.Grade - 1)];

			// The check looks at the first card entry, but the texture loaded is the entry for the
			// current SkinIdx.
			if (!string.IsNullOrEmpty(s_hero.Conf.card[0]))
			{
				UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, s_hero.Conf.card[s_hero.SkinIdx] + ".bundle"), (tex) =>
				{
					Material m = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
					Script.CardTexTexture.material = m;
				});
			}

			if (!string.IsNullOrEmpty(s_hero.Conf.cardName))
			{
				UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, s_hero.Conf.cardName + ".bundle"), (tex) =>
				{
					Material m = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
					Script.CardNameTexTexture.material = m;
					Script.CardNameTexTexture.MakePixelPerfect();
					// 对应 cs_hero_card_name 和 cs_hero_card_name2中 256x64像素部分
					Script.CardNameTexTexture.transform.localScale = new Vector3(256, 64, 0);
					Script.CardNameTexTexture.gameObject.SetActive(true);
				});
			}
			else
			{
				Script.CardNameTexTexture.gameObject.SetActive(false);
				Script.fragmentTipLabel.text = string.Empty;
			}
		}
	}

	void RefreshSkillIcon(UITexture icon, int skillID, bool gray)
	{
		// The dictionary indexer throws if the skill id is missing; the icon is applied
		// asynchronously when its texture arrives.
		SkillConfig conf = SkillConfig.dic[skillID];
		UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"), (tex) =>
		{
			Material m = UFRuntime.GetMaterial(tex, Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
			icon.material = m;
		});
	}

	void ShowHeroFigure(bool show)
	{
		if (Script == null)
		{
			return;
		}
		Script.heroShowObj.SetActive(show);
		if (show)
		{
			// A new figure is built on each showing, placed by converting an NGUI position to tk2d
			// space, and scaled uniformly by the config's uiScale.
			m_figure = new UnitFigure(s_hero.FigureID, s_hero.Name, s_hero.SkinIdx);
			m_figure.Position = MathUtil.ConvertNGUI2PosTk2dPos(new Vector3(0f, -100f, 10f));
			var c = (float)m_figure.Config.uiScale;
			m_figure.Scale = new Vector3(c, c, c);
			Script.heroNameLabel.text = s_hero.Name;
		}
		else
		{
			if (m_figure != null)
			{
				m_figure.DeInit();
				m_figure = null;
			}
		}
	}

	public static void ShowHero(HeroProp prop, int fragmentCount /*-1: 英雄数量>0*/)
	{
		// The state must be stored before Active runs, since activating the frame immediately
		// reads s_hero and s_fragmentCount.
		IsShowingHero = true;
		s_fragmentCount = fragmentCount;
		s_hero = prop;
        App.UI.Active(FrameID.HERO_SHOW_FRAME);
        AudioMgr.PlaySE("chest_hero_get");
	}
}
