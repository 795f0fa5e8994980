/*
 * Runs the treasure chest draw screen. It sets up the copper, gold and mysterious chest panels,
 * and keeps their prices, free-draw counts and cooldowns current every frame. It sends single and
 * ten-draw requests and animates the awards that come back. A buy stores its type and method in
 * lastType and lastBuy, and ShowResult reads them when the reply arrives, so each reply must
 * follow a BuyOne or BuyTen. forbidButton blocks the buy and result buttons from ShowResult until
 * ShowResultView ends, and pauseCoroutine holds that coroutine while a hero award is shown. The
 * static s_hero feeds the mysterious card, which has a clickable animated figure.
 */
using UnityEngine;
using UnityFramework;
using System.Collections;
using System.Collections.Generic;
using UnityFramework.Runtime;
using UnityFramework.Resource;

class TreasureFrame : BaseFrame
{
    /// <summary>
    /// One award entry, holding an id and a count. For hero entries the count is 1 or 0, taken from
    /// the existence flags, and ShowResultView reads a positive value as a request to replace the
    /// hero with items.
    /// </summary>
    class ResultData
    {
        public int id;
        public int num;
        public ResultData(int id, int num)
        {
            this.id = id;
            this.num = num;
        }
    }
    /// <summary>
    /// A queue of awards of one kind, read in order through NowData. index points at the next entry
    /// to hand out, and every entry before it has already been shown.
    /// </summary>
    class Results
    {
        List<ResultData> datas;
        int index;
        public Results(int[] ids, int[] nums)
        {
            Init(ids, nums);
        }
        /// <summary>
        /// Each true flag becomes count 1 and each false flag becomes count 0, so isExist must be
        /// at least as long as ids.
        /// </summary>
        public Results(int[] ids, bool[] isExist)
        {
            int[] nums = new int[ids.Length];
            for (int i = 0; i < nums.Length; i++)
                nums[i] = isExist[i] ? 1 : 0;
            Init(ids, nums);
        }
        /// <summary>
        /// Pairs ids[i] with nums[i] for every index of ids, so nums must be at least as long as
        /// ids. index is reset so reading starts at the first entry.
        /// </summary>
        void Init(int[] ids, int[] nums)
        {
            datas = new List<ResultData>();
            for (int i = 0; i < ids.Length; i++)
                datas.Add(new ResultData(ids[i], nums[i]));
            index = 0;
        }
        /// <summary>
        /// True once every entry has been handed out, and true at once for an empty list.
        /// </summary>
        public bool isEnd()
        {
            if (index < datas.Count)
                return false;
            return true;
        }
        /// <summary>
        /// Returns the next entry and advances index, or returns null when the queue is exhausted.
        /// ShowResultView picks only queues where isEnd is false, so it never receives null here.
        /// </summary>
        public ResultData NowData()
        {
            if (isEnd())
                return null;
            return datas[index++];
        }
        /// <summary>
        /// Inserts at the current index, so the new entry is the next one NowData returns, ahead of
        /// any remaining entries. Example: with entries A, B, C and index 1 (A already shown),
        /// Add(X) gives A, X, B, C, and the next NowData returns X.
        /// </summary>
        public void Add(int id, int num)
        {
            ResultData data = new ResultData(id, num);
            datas.Insert(index, data);
        }
    }

    /// <summary>
    /// Seconds an award icon takes to fly and grow into its slot. ShowResultView waits half of this
    /// (0.25 s) between awards, and the share highlight appears after the full value.
    /// </summary>
    private const float RESULT_FLY_TIME = 0.5f;
	
	/// <summary>
	/// Maps each chest type to its panel. InitTreasureFrame builds it and DeActive sets it to null.
	/// FreshTreasure and RefreshCD do nothing while it is null.
	/// </summary>
	private Dictionary<GachaStateProp.GachaType, TreasurePartNGUI> treasureUIs;
    /// <summary>
    /// Set by ShowResult and cleared only when ShowResultView finishes. While it is set, the copper
    /// and gold buy buttons, the mysterious ten-draw button and the result confirm and again
    /// buttons ignore clicks.
    /// </summary>
    bool forbidButton = false;
    /// <summary>
    /// Type of the most recent request. ShowResult uses it to pick sprites and the cost shown, and
    /// the again button replays lastBuy with it.
    /// </summary>
    GachaStateProp.GachaType lastType;
    System.Action<GachaStateProp.GachaType> lastBuy;
    /// <summary>
    /// While true, ShowResultView polls every 0.1 s instead of moving on to the next award. It is
    /// set when a hero award appears and cleared by SetPauseCoroutine(false) or CloseNotice.
    /// </summary>
    bool pauseCoroutine = false;

    /// <summary>
    /// Figure shown on the mysterious card. ShowHeroFigure(true) creates it, and it is null
    /// whenever no figure is shown.
    /// </summary>
    UnitFigure m_figure;

    /// <summary>
    /// Hero shown on the mysterious card. It is static, so it outlives the frame instance. ShowHero
    /// sets it, and RefreshHotHero sets it too, creating it first when it is null.
    /// </summary>
    private static HeroProp s_hero;
    /// <summary>
    /// This class only ever sets it, to true, inside ShowHero.
    /// </summary>
    public static bool IsShowingHero = false;
	
	public TreasureFrame() : base(FrameID.TREASURE_FRAME, "TreasureFrame")
	{
		
	}

    private static int s_fragmentCount = -1;

    /// <summary>
    /// View component on the frame object, or null when FrameObj is not set. Each access calls
    /// GetComponent again.
    /// </summary>
    private TreasureFrameNGUI Script
    {
        get
        {
            return FrameObj ? FrameObj.GetComponent<TreasureFrameNGUI>() : null;
        }
    }

    /// <summary>
    /// Trigger events received during the current skill animation. It is reset before each skill
    /// playback and compared with skillTriggerCount in HeroAniCompleted.
    /// </summary>
    int _triggerCount;

    /// <summary>
    /// All UI wiring runs only when the view component exists: building the panel map, filling
    /// labels, registering the tutorial buttons and hooking the back, card and figure handlers. The
    /// hot-hero request is sent even without a view.
    /// </summary>
    public override void Init()
    {
        if (Script)
        {
            InitTreasureFrame();
            // Runs after InitTreasureFrame because it needs treasureUIs, which InitTreasureFrame
            // creates.
            FreshTreasure();

            // These keys are removed again in DeActive, so the strings must match in both places.
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.copper.buttonShowDown, "treasure_copper_view");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.copper.buttonBuyOne, "treasure_copper_buyone");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.result.buttonConfirm, "treasure_result_confirm");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.golden.buttonShowDown, "treasure_golden_view");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.golden.buttonBuyOne, "treasure_golden_buyone");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.back.eventButtonBack, "treasure_return");
            Script.back.eventButtonBack.onClick += delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };

            // Shows the card panel and slides it to its on-screen position in 0.2 s. The figure is
            // created only after the slide ends and only if a hero is set, and the finished tween
            // component is destroyed.
            Script.mysterious.buttonShowDown.onClick += delegate(GameObject go)
            {
                NGUITools.SetActive(Script.CardSkin, true);
                TweenPosition tweener = TweenPosition.Begin(Script.CardSkin, 0.2f, new Vector3(0f, 0f, -20.68f));
                tweener.onFinished = delegate(UITweener t)
                {
                    UnityEngine.Object.Destroy(t);
                    if (s_hero != null)
                    {
                        ShowHeroFigure(true);
                    }
                };
            };
            // Reverse path: the figure is removed first, then the card slides off to x 1490 and is
            // hidden when the slide ends.
            Script.mysterious.buttonShowUp.onClick += delegate(GameObject go)
            {
                ShowHeroFigure(false);
                TweenPosition tweener = TweenPosition.Begin(Script.CardSkin, 0.2f, new Vector3(1490f, 0f, -20.68f));
                tweener.onFinished = delegate(UITweener t) 
                {
                    UnityEngine.Object.Destroy(t);
                    NGUITools.SetActive(Script.CardSkin, false);
                };
            };
            // Clicking the figure plays a random clip: idle or move on loop, or one of the hero's
            // skills whose config has an animation name. Skill ids sit in the same string list and
            // are parsed back. Example: a hero with skills 101 and 102, where only 101 has an
            // animation, gives [idle, move, 101], each chosen with chance 1/3.
            Script.AniListener.onClick = delegate(GameObject go)
            {
                if (m_figure != null)
                {
                    List<string> anis = new List<string>();
                    anis.Add("idle");
                    anis.Add("move");
                    foreach (int j in s_hero.SkillDic.Keys)
                    {
                        if (!string.IsNullOrEmpty(SkillConfig.dic[j].skillAniName))
                        {
                            anis.Add(j.ToString());
                        }
                    }
                    // The integer Random.Range excludes its upper bound, so the index always falls
                    // inside the list.
                    string name = anis[UnityEngine.Random.Range(0, anis.Count)];
                    if (name == "idle" || name == "move")
                    {
                        m_figure.PlayAnimation(name, dalmetor.dalmetorAnimator.WrapMode.Loop); 
                    }
                    else
                    {
                        int id = int.Parse(name);
                        SkillConfig skillConf = SkillConfig.dic[id];
                        name = skillConf.skillAniName;
                        // Spawns the skill effect on the figure's transform and its parent, scaled
                        // by the figure's UI scale.
                        Effect skillEfx = new Effect((float)m_figure.Config.uiScale, skillConf, m_figure.Trans.parent, m_figure.Trans, m_figure.Config);
                        // Reset before the one-shot clip so HeroAniTriggerEvent counts only this
                        // clip's triggers. HeroAniCompleted then uses the count to decide whether
                        // to chain the loop clip.
                        _triggerCount = 0;
                        m_figure.PlayAnimation(name, dalmetor.dalmetorAnimator.WrapMode.Once,
                            delegate(string clip)
                            {
                                HeroAniCompleted(clip, skillConf);
                            },
                            delegate (string ani, string tag)
                            {
                                HeroAniTriggerEvent(ani, tag, skillConf);
                            });
                        AudioMgr.PlaySE(skillConf.skillSeName);
                    }
                }
            };
        }

        // Hot hero data is requested from the server on every Init and every Refresh.
        App.RPC.Remote.gachaGetHot();

        base.Init();
    }

    public override void Update()
    {
        base.Update();
        // Cooldown labels are recomputed every frame so the countdown visibly ticks.
        RefreshCD();
    }

    /// <summary>
    /// Re-requests hot heroes, refreshes prices and chooses the layout. When the VIP level reaches
    /// the first requirement of chest config 3, the mysterious panel is shown and the copper and
    /// gold panels shift left to make room. Otherwise the mysterious panel is hidden and the two
    /// panels spread apart.
    /// </summary>
    public override void Refresh()
    {
		base.Refresh();

        App.RPC.Remote.gachaGetHot();

        if (Script != null)
        {
            FreshTreasure();
        }

        if (App.Prop.Player.VIP >= GachaConfig.dic[3].vipLvRequired[0])
        {
            NGUITools.SetActive(Script.mysterious.gameObject, true);
            Script.copper.gameObject.transform.localPosition = new Vector3(-293.9119f, -39.38568f, 0f);
            Script.golden.gameObject.transform.localPosition = new Vector3(29.56419f, -39.38568f, 0f);
        }
        else
        {
            NGUITools.SetActive(Script.mysterious.gameObject, false);
            Script.copper.gameObject.transform.localPosition = new Vector3(-193.2f, -39.38568f, 0f);
            Script.golden.gameObject.transform.localPosition = new Vector3(237.8f, -39.38568f, 0f);
        }
        // The tip on the mysterious panel shows only below VIP 11.
        NGUITools.SetActive(Script.mysterious.labelTip.gameObject, App.Prop.Player.VIP < 11);
	}

	public override void Active()
	{
		base.Active();
        // Raises the second UI camera's depth to 14, so it renders after cameras with lower depth
        // while this frame is active.
        App.UI.TK2dUICamera2.camera.depth = 14.0f;
	}

	/// <summary>
	/// Tears down in this order: removes the hero figure, drops the panel map so the per-frame
	/// refresh stops, unregisters the tutorial keys, stops the view's coroutines (including a
	/// running ShowResultView), then releases the frame.
	/// </summary>
	public override void DeActive()
	{
        base.DeActive();

        ShowHeroFigure(false);

        if (treasureUIs != null)
            treasureUIs.Clear();
        treasureUIs = null;

        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_copper_view");
        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_copper_buyone");
        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_result_confirm");
        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_golden_view");
        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_golden_buyone");
        tutorial.Singleton<tutorial.TutorialManager>.Get().UnRegistUIButton("treasure_return");

        Script.StopAllCoroutines();
        Release();
    }

	/// <summary>
	/// Sets each panel's paid or unpaid hint sprite from the server chest state, then writes the
	/// discounted costs. Each cost is the config cost times the activity rate, printed rounded with
	/// no decimals: 280 at rate 0.8 shows 224. The mysterious panel gets only its one-draw and
	/// ten-draw costs; the other panels also get the single cost and button texts.
	/// </summary>
	private void FreshTreasure()
	{
        Logger.LogMsg("TreasureFrame::FreshTreasure()");
		if (treasureUIs == null) return;
        foreach (KeyValuePair<GachaStateProp.GachaType, GachaStateProp> item in App.Prop.GachaState)
        {
            GachaStateProp prop = item.Value;
            GachaStateProp.GachaType type = item.Key;
            // Every type in GachaState needs a panel in treasureUIs, or this indexer throws
            // KeyNotFoundException.
            TreasurePartNGUI ui = treasureUIs[type];
            ui.spriteImgTip.spriteName = prop.IsPayed ? ui.strPayedHintSprName : ui.strNoPayedHintSprName;
        }

		foreach (KeyValuePair<GachaStateProp.GachaType, TreasurePartNGUI> item in treasureUIs)
        {
            int type = (int)item.Key;
            // Only copper and gold have discount activities, so the mysterious chest keeps rate 1.
            float rate = 1.0f;
            if (item.Key == GachaStateProp.GachaType.copper)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.COIN_CHESTS_DOWN_PRICE);
            }
            else if (item.Key == GachaStateProp.GachaType.gold)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.STONE_CHESTS_DOWN_PRICE);
            }
            item.Value.labelGoldNum.text = (GachaConfig.dic[type].costOneCount * rate).ToString("f0");
			item.Value.labelBuyTenPayNum.text = (GachaConfig.dic[type].costTenCount * rate).ToString("f0");

			if (type == (int)GachaStateProp.GachaType.mysterious) continue;
			
            item.Value.labelSinglePayNum.text = (GachaConfig.dic[type].costOneCount * rate).ToString("f0");
			item.Value.labelBuySingleText.text = TextConfig.dic[206].value;
            item.Value.labelBuyTenText.text = TextConfig.dic[207].value;
            item.Value.labelShowDown.text = TextConfig.dic[201].value;
		}
	}

    /// <summary>
    /// For each config entry except mysterious, updates the free-draw hint, the single cost and the
    /// countdown. Remaining free draws are the config free count minus the used count. A config
    /// free count of 0 means no count limit, only the cooldown. When the limit is used up, both
    /// labels show the no-more-free text and the single cost shows the full price.
    /// </summary>
    private void RefreshCD()
    {
		if (treasureUIs == null) return;
		foreach(GachaConfig conf in GachaConfig.arr)
		{
			GachaStateProp.GachaType type = (GachaStateProp.GachaType)conf.id;
            GachaStateProp prop = App.Prop.GachaState.ContainsKey(type) ? App.Prop.GachaState[type] : null;
			// The panel lookup happens before the mysterious skip, so every chest type in the
			// config needs a panel.
			TreasurePartNGUI ui = treasureUIs[type];

			if (type == GachaStateProp.GachaType.mysterious) continue;

            float rate = 1.0f;
            if (type == GachaStateProp.GachaType.copper)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.COIN_CHESTS_DOWN_PRICE);
            }
            else if (type == GachaStateProp.GachaType.gold)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.STONE_CHESTS_DOWN_PRICE);
            }
			int freeCount = conf.freeCount;
			if (prop != null)
			{
				freeCount = conf.freeCount - prop.UsedFreeCount;
			}
			if (freeCount > 0 || conf.freeCount == 0)
			{
                if (freeCount > 0)
				{
					string hintString = TextConfig.dic[202].value + freeCount + "/" + GachaConfig.dic[(int)type].freeCount;
					ui.labelTip.text = hintString;
				}
				
				// Milliseconds since the last free draw. With no server state it equals the whole
				// local clock value.
				long nowMillis = App.Clock.LocalUTCMillis - (prop == null ? 0 : prop.LastFreeTime);
				if (IsFree(type))
				{
                    ui.labelSinglePayNum.text = TextConfig.dic[208].value;
					ui.labelTip.text = TextConfig.dic[208].value;
					ui.labelBuyOneLeftTime.text = string.Empty;
				}
				else
				{
                    // Remaining cooldown in milliseconds, split into hours, minutes and seconds.
                    // Example: freeCoolDown 600 s with 125,000 ms elapsed leaves 475,000 ms, shown
                    // as 0 h, 7 min, 55 s.
                    long coolDown = conf.freeCoolDown * 1000 - nowMillis;
                    ui.labelSinglePayNum.text = (GachaConfig.dic[(int)type].costOneCount * rate).ToString("f0");
					int totalHour = (int)(coolDown / (3600 * 1000));
					int totalMinute = (int)(coolDown % (3600 * 1000)) / (60 * 1000);
					int totalSecond = (int)(coolDown % (60 * 1000)) / 1000;
					ui.labelBuyOneLeftTime.text = string.Format(TextConfig.dic[203].value, totalHour, totalMinute, totalSecond);
					// With no count limit, the tip shows the countdown instead of a
					// remaining-count text.
					if (conf.freeCount == 0)
					{
						ui.labelTip.text = ui.labelBuyOneLeftTime.text;
					}
				}
			}
			else
			{
				ui.labelBuyOneLeftTime.text = TextConfig.dic[209].value;
				ui.labelTip.text = TextConfig.dic[209].value;
                ui.labelSinglePayNum.text = (GachaConfig.dic[(int)type].costOneCount * rate).ToString("f0");
			}
		}
    }
	
	/// <summary>
	/// A single draw is free when the type has no server state. Otherwise it is free when the count
	/// limit is not used up and more than freeCoolDown seconds have passed since LastFreeTime.
	/// Example: freeCount 5 with 5 used returns false; freeCount 0 with a 300 s cooldown and 301 s
	/// elapsed returns true.
	/// </summary>
	private bool IsFree(GachaStateProp.GachaType type)
	{
        GachaStateProp gmProp = App.Prop.GachaState.ContainsKey(type) ? App.Prop.GachaState[type] : null;
        if (gmProp == null)
        {            
            return true;
        }
        GachaConfig conf = GachaConfig.dic[(int)type];
		int freeCount = conf.freeCount;
		if (gmProp != null)
		{
			freeCount = conf.freeCount - gmProp.UsedFreeCount;
		}
		if (freeCount == 0 && conf.freeCount > 0)
		{
			return false;
		}
		
		long nowMillis = App.Clock.LocalUTCMillis - (gmProp == null ? 0 : gmProp.LastFreeTime);
		if (nowMillis > conf.freeCoolDown * 1000)
		{
			return true;
		}
		
		return false;
	}


	#region 抽卡开始
	/// <summary>
	/// Shows the copper and gold panels and hides the result and notice panels. Handlers are
	/// assigned with =, so repeated calls replace them instead of stacking. The mysterious ten-draw
	/// first checks its config's second VIP requirement and, when the player is below it, shows a
	/// message with that level instead of buying.
	/// </summary>
	private void InitTreasureFrame()
	{
        NGUITools.SetActive(Script.copper.gameObject, true);
        NGUITools.SetActive(Script.golden.gameObject, true);
        NGUITools.SetActive(Script.result.gameObject, false);
        NGUITools.SetActive(Script.notice.gameObject, false);
        Script.copper.buttonBuyOne.onClick = delegate(GameObject go) { if (!forbidButton) BuyOne(GachaStateProp.GachaType.copper); };
        Script.copper.buttonBuyTen.onClick = delegate(GameObject go) { if (!forbidButton) BuyTen(GachaStateProp.GachaType.copper); };
        Script.golden.buttonBuyOne.onClick = delegate(GameObject go) { if (!forbidButton) BuyOne(GachaStateProp.GachaType.gold); };
        Script.golden.buttonBuyTen.onClick = delegate(GameObject go) { if (!forbidButton) BuyTen(GachaStateProp.GachaType.gold); };

        Script.mysterious.buttonBuyTen.onClick = delegate(GameObject go) { if (App.Prop.Player.VIP < GachaConfig.dic[(int)GachaStateProp.GachaType.mysterious].vipLvRequired[1]) { MsgFrame.ActiveOK("Vip" + GachaConfig.dic[(int)GachaStateProp.GachaType.mysterious].vipLvRequired[1] + TextConfig.dic[10058].value); return; } if (!forbidButton) BuyTen(GachaStateProp.GachaType.mysterious); };

        Script.result.buttonConfirm.onClick = delegate(GameObject go) { if (!forbidButton) CloseResultUI(); };
        // Closes the result view and repeats the last request with the same type and method. This
        // button is reachable only from a result view, which follows a BuyOne or BuyTen that set
        // lastBuy.
        Script.result.buttonOnceAgain.onClick = delegate(GameObject go) { if (!forbidButton) { CloseResultUI(); lastBuy(lastType); } };
        Script.notice.buttonConfirm.onClick = delegate(GameObject go) { CloseNotice(); };
  
		FreshTreasure();

		treasureUIs = new Dictionary<GachaStateProp.GachaType, TreasurePartNGUI>();
		treasureUIs.Add(GachaStateProp.GachaType.copper, Script.copper);
		treasureUIs.Add(GachaStateProp.GachaType.gold, Script.golden);
        treasureUIs.Add(GachaStateProp.GachaType.mysterious, Script.mysterious);

        Script.copper.labelBuyTenTip.text = TextConfig.dic[204].value;
        Script.golden.labelBuyTenTip.text = TextConfig.dic[205].value;

        Script.copper.Reset(); Script.golden.Reset();

        // Pushes the whole view 50 units back along z.
        Script.gameObject.transform.localPosition = Vector3.back * 50f;
	}

	public void CloseResultUI()
	{
		DestroyResultItems();
		NGUITools.SetActive(Script.result.gameObject, false);
	}

    /// <summary>
    /// Passing false lets a paused ShowResultView continue within 0.1 s.
    /// </summary>
    public void SetPauseCoroutine(bool flag)
    {
        pauseCoroutine = flag;
    }

	/// <summary>
	/// Entry point for a draw reply. It hides the connecting frame, blocks the buttons, clears old
	/// items and opens the result panel. PlayResult animates the chest, and its callback sets the
	/// open chest sprite, the cost icon and the paid cost, then starts ShowResultView to reveal the
	/// awards.
	/// </summary>
	public void ShowResult(GachaResultWrap wrap)
	{
        AudioMgr.PlaySE("chest_item_get");
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
		forbidButton = true;

		DestroyResultItems();
		NGUITools.SetActive(Script.result.gameObject, true);
		PlayResult(lastType, 
		delegate(GameObject go)
		{
			switch (lastType)
			{
                case GachaStateProp.GachaType.copper:
					Script.result.sprBox.spriteName = Script.result.strCopperOpenBoxSprName;
                    Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strCopperShareSprName);
                    Script.result.spriteCostImg.spriteName = Script.result.strGold;
					break;
                case GachaStateProp.GachaType.gold:
					Script.result.sprBox.spriteName = Script.result.strGoldOpenBoxSprName;
                    Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strGoldShareSprName);
                    Script.result.spriteCostImg.spriteName = Script.result.strCoin;
					break;
                case GachaStateProp.GachaType.mysterious:
                    Script.result.sprBox.spriteName = Script.result.strMysteriousOpenBoxSprName;
                    Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strGoldShareSprName);
                    Script.result.spriteCostImg.spriteName = Script.result.strCoin;
                    break;
				default:
					Debug.LogError("NOT SUPPORT YET.");
					break;
			}

            float rate = 1.0f;
            if (lastType == GachaStateProp.GachaType.copper)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.COIN_CHESTS_DOWN_PRICE);
            }
            else if (lastType == GachaStateProp.GachaType.gold)
            {
                rate = App.Prop.GetActRate(PlayerProp.ActiveType.STONE_CHESTS_DOWN_PRICE);
            }
			// Delegates compare equal when target and method match, so this is true exactly when
			// BuyOne was the last method stored. The cost shown then includes the activity rate.
			Script.result.labelCostNum.text = (lastBuy == BuyOne) ? (GachaConfig.dic[(int)lastType].costOneCount * rate).ToString("f0") : (GachaConfig.dic[(int)lastType].costTenCount * rate).ToString("f0");
            
			Script.StartCoroutine(ShowResultView(wrap));
		});
	}

	/// <summary>
	/// Chest opening sequence. It hides the cost and buttons and the star sprites, shows the closed
	/// chest, and grows its parent from zero to full size in 0.1 s, then shakes it for 0.8 s. When
	/// the shake ends, the chest switches to its open sprite and the stars fly to their slots in
	/// 0.2 s. After a 0.4 s delay the chest shrinks to half size and rises to y 170 over 0.3 s; at
	/// the end the cost and buttons reappear and callBack runs.
	/// </summary>
	private void PlayResult(GachaStateProp.GachaType gachaType, UIEventListener.VoidDelegate callBack)
	{
        Script.result.spriteCostImg.transform.parent.gameObject.SetActive(false);
        Script.result.buttonConfirm.gameObject.SetActive(false);
        Script.result.buttonOnceAgain.gameObject.SetActive(false);
        
		for (int i = 0; i < Script.result.stars.Length; i++)
		{
			UISprite sprite = Script.result.stars[i].gameObject.GetComponentInChildren<UISprite>();
			if (sprite)
			{
				sprite.enabled = false;
			}
		}

        switch (lastType)
        {
            case GachaStateProp.GachaType.copper:
				Script.result.sprBox.spriteName = "baoxiang_green_close";
                Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strCopperShareSprName);
                break;
            case GachaStateProp.GachaType.gold:
				Script.result.sprBox.spriteName = "baoxiang_red_close";
                Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strGoldShareSprName);
                break;
            case GachaStateProp.GachaType.mysterious:
                Script.result.sprBox.spriteName = "baoxiang_red_close";
                Script.result.SetShareSpr(Script.result.transBoxShare, Script.result.strGoldShareSprName);
                break;
        }
		Script.result.sprBox.MakePixelPerfect();
		// MakePixelPerfect resets the sprite to its native size, so the 1.2 scale is reapplied
		// after every sprite change.
		Script.result.sprBox.transform.localScale *= 1.2f;
        GameObject boxParent = Script.result.sprBox.transform.parent.gameObject;
		boxParent.transform.localPosition = Vector3.zero;
        boxParent.transform.localScale = Vector3.zero;
        TweenScale tweener = TweenScale.Begin(boxParent, 0.1f, Vector3.one);
        tweener.onFinished = delegate(UITweener tt)
        {
            // The shake below sends its oncomplete message to this chest object, where this
            // component runs the opening steps.
            Script.result.sprBox.gameObject.AddComponent<itweenCompleteScript>().onTweenCompleted = delegate(GameObject go)
			{
				switch (lastType)
				{
					case GachaStateProp.GachaType.copper:
						Script.result.sprBox.spriteName = Script.result.strCopperOpenBoxSprName;
                        Script.result.SetStarSpr("green_xx");
						break;
					case GachaStateProp.GachaType.gold:
						Script.result.sprBox.spriteName = Script.result.strGoldOpenBoxSprName;
                        Script.result.SetStarSpr("red_xx");
						break;
                    case GachaStateProp.GachaType.mysterious:
                        Script.result.sprBox.spriteName = Script.result.strMysteriousOpenBoxSprName;
                        Script.result.SetStarSpr("red_xx");
                        break;
				}
				Script.result.sprBox.MakePixelPerfect();
				Script.result.sprBox.transform.localScale *= 1.2f;
                for (int i = 0; i < Script.result.stars.Length; i++)
				{
					UISprite sprite = Script.result.stars[i].gameObject.GetComponentInChildren<UISprite>();
					if (sprite)
					{
						// Each star starts at the chest's world position and eases out to its own
						// local origin.
						sprite.transform.position = boxParent.transform.position;
						sprite.enabled = true;
						TweenPosition tweener_0 = TweenPosition.Begin(sprite.gameObject, 0.2f, Vector3.zero);
						tweener_0.method = UITweener.Method.EaseOut;
					}
				}

                TweenScale scaleTo = TweenScale.Begin(boxParent, 0.3f, new Vector3(0.5f, 0.5f, 1f));
				scaleTo.onFinished = delegate(UITweener t)
				{
					UnityEngine.Object.Destroy(t);
				};
				scaleTo.delay = 0.4f;

                TweenPosition tweenerpos = TweenPosition.Begin(boxParent, 0.3f, new Vector3(0f, 170f, 0f));
				tweenerpos.delay = 0.4f;
				tweenerpos.onFinished = delegate(UITweener t)
				{
					UnityEngine.Object.Destroy(t);
                    Script.result.spriteCostImg.transform.parent.gameObject.SetActive(true);
                    Script.result.buttonConfirm.gameObject.SetActive(true);
                    Script.result.buttonOnceAgain.gameObject.SetActive(true);
					callBack(boxParent);
				};
			};

            // Shakes the chest by up to 10 degrees about z for 0.8 s. The oncomplete name must
            // match the handler on itweenCompleteScript added above.
            Hashtable tbl = iTween.Hash("amount", new Vector3(0f, 0f, 10f), "time", 0.8f, "oncomplete", "oncomplete");
            iTween.ShakeRotation(Script.result.sprBox.gameObject, tbl);
        };
	}
		
    /// <summary>
    /// Showing builds a figure for s_hero at a fixed spot, converted from NGUI space, scales it by
    /// the config UI scale, puts it on layer 16 and fills the card. s_hero must be set when show is
    /// true. Hiding deinitialises the figure and clears the field.
    /// </summary>
    private void ShowHeroFigure(bool show)
    {
        if (Script == null) return;
        if (show)
        {
            m_figure = new UnitFigure(s_hero.FigureID, s_hero.Name, s_hero.SkinIdx);
            m_figure.Position = MathUtil.ConvertNGUI2PosTk2dPos2(new Vector3(-5f, -200f, 10f));
            float uiScale = (float)m_figure.Config.uiScale;
            m_figure.Scale = new Vector3(uiScale, uiScale, uiScale);
            m_figure.SetLayer(16);
            RefreshCard();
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

    /// <summary>
    /// Stores the hero for the card, opens the hero show frame and plays the hero sound.
    /// </summary>
    public static void ShowHero(HeroProp prop)
    {
        IsShowingHero = true;
        s_hero = prop;
        App.UI.Active(FrameID.HERO_SHOW_FRAME);
        AudioMgr.PlaySE("chest_hero_get");
    }

    /// <summary>
    /// After a skill clip ends, if the trigger count is still at most skillTriggerCount and a loop
    /// clip is set, plays the loop clip from fromFramePlay with the same callbacks, so each
    /// completion re-runs this check. Otherwise it returns to idle. Example: with skillTriggerCount
    /// 2, it keeps looping until the count passes 2.
    /// </summary>
    void HeroAniCompleted(string aniName, SkillConfig skillConf)
    {
        if (_triggerCount <= skillConf.skillTriggerCount && skillConf.skillLoopAniName != string.Empty)
        {
            m_figure.PlayFromFrame(skillConf.skillLoopAniName, skillConf.fromFramePlay, dalmetor.dalmetorAnimator.WrapMode.Loop,
            delegate(string clip)
            {
                HeroAniCompleted(clip, skillConf);
            },
            delegate(string ani, string tag)
            {
                HeroAniTriggerEvent(ani, tag, skillConf);
            });
        }
        else
        {
            m_figure.PlayAnimation("idle", dalmetor.dalmetorAnimator.WrapMode.Loop);
        }
    }

    /// <summary>
    /// Every trigger event counts toward _triggerCount, and tags containing "cast" also play the
    /// trigger sound.
    /// </summary>
    void HeroAniTriggerEvent(string aniName, string tag, SkillConfig skillConf)
    {
        _triggerCount++;
        if (tag.IndexOf("cast") >= 0)
        {
            AudioMgr.PlaySE(skillConf.skillTriggerSeName);
        }
    }

	/// <summary>
	/// Reveals awards one at a time in random category order from three queues: 0 for award types,
	/// 1 for items, 2 for heroes. Each step picks a random non-empty queue unless a forced pick is
	/// pending. nowIndex picks the slot in result.items, and category 0 entries are logged and
	/// skipped. The coroutine waits half the fly time after each award and releases forbidButton
	/// when all awards are done.
	/// </summary>
	IEnumerator ShowResultView(GachaResultWrap wrap)
	{
        Dictionary<int, Results> subID = new Dictionary<int,Results>();
        subID.Add(0, new Results(wrap.awardTypes, wrap.awardCounts));
        subID.Add(1, new Results(wrap.awardItems, wrap.awardItemCounts));
        subID.Add(2, new Results(wrap.awardHeros, wrap.awardHeroExist));
        
        // Total entries across the three queues. Each pass consumes one entry, and a hero swap
        // adds one entry without advancing nowIndex, so a non-empty queue exists whenever the loop
        // runs.
        int fullCount = wrap.awardTypes.Length + wrap.awardItems.Length + wrap.awardHeros.Length;
        bool isForce = false;
        int lastAward = 0;
        bool isSingle = fullCount == 1;

        for (int nowIndex = 0; nowIndex < fullCount; )
        {
            int randomAward;
            if (isForce)
            {
                isForce = false;
                randomAward = lastAward;
            }
            else
            {
                // Retries until it draws a queue that still has entries.
                do
                {
                    randomAward = UnityEngine.Random.Range(0, subID.Count);
                } while (subID[randomAward].isEnd());
            }
            ResultData nowData = subID[randomAward].NowData();
            Logger.LogMsg("ShowResult() awardType = " + randomAward + ", id = " + nowData.id + ", num = " + nowData.num);
            GameObject newObject = null;
            int shareGrade = 0;
            bool changeHeroToItem = false;
            bool isHero = false;
            HeroProp hero = null;
            string notice = string.Empty;
            int returnCount = 0;
            int returnItemID = 0;
            switch (randomAward)
            {
                case 0:
                    Debug.LogError("Not Support Award Yet.");
                    ++nowIndex;
                    continue;
                case 1:
                    // The item icon is named with its item id, so the press handler can parse the
                    // id back and show the tooltip while pressed and clear it on release.
                    newObject = UFRuntime.Instantiate(App.UI.Root.ItemIconTmp.gameObject, true);
                    SysUtil.ClearUIEventListenerDelegate(newObject);
                    ItemIconScript itemScript = newObject.GetComponent<ItemIconScript>();
                    ItemProp itemProp = new ItemProp(nowData.id, nowData.num);
                    newObject.name = itemProp.ID.ToString();
                    ItemProp.RefreshUI(itemScript, itemProp);
                    shareGrade = ItemProp.GetBGShareGrade(itemProp.Conf);
                    itemScript.Listener.onPress = delegate(GameObject go, bool state)
                    {
                        int id = int.Parse(go.name);
                        if (ItemConfig.dic.ContainsKey(id))
                        {
                            ItemConfig conf = ItemConfig.dic[id];
                            EquipToolTip.Instance.Show(state ? conf : null);
                        }
                    };
                    break;
                case 2:
                    newObject = UFRuntime.Instantiate(App.UI.Root.HeroIconTmp.gameObject, true);
                    SysUtil.ClearUIEventListenerDelegate(newObject);
                    HeroIconScript heroScript = newObject.GetComponent<HeroIconScript>();
                    hero = new HeroProp(nowData.id);
                    HeroProp.RefreshUI(heroScript, hero);
                    // Grade 4 selects the purple highlight below. changeHeroToItem is true when
                    // the hero's existence flag was set.
                    shareGrade = 4;
                    changeHeroToItem = nowData.num > 0;
                    isHero = true;
                    returnItemID = hero.Conf.unlockItemID;
                    returnCount = hero.Conf.returnCount;
                    notice = string.Format(TextConfig.dic[210].value, hero.Grade, hero.Conf.returnCount);
                    break;
            }
    		
            newObject.transform.parent = Script.result.transResultParent;
            newObject.layer = Script.result.gameObject.layer;
            // The icon starts at one tenth of its size at the start point and grows while it
            // flies.
            newObject.transform.localScale = Vector3.one / 10.0f;

            Vector3 rawPos = Script.result.transResultStartPoint.localPosition;
            newObject.transform.localPosition = rawPos;
            NGUITools.SetActive(newObject, true);

            // Raises the depth of every descendant widget by 150 so the icon draws above
            // lower-depth result widgets.
            AddLayer(newObject.transform, 150);
            if (isSingle)
            {
                iTween.MoveTo(newObject, Script.result.transSingleResultPos.position, RESULT_FLY_TIME);
            }
            else
            {
                // With several awards each one flies to slot nowIndex, so result.items needs at
                // least fullCount slots.
                iTween.MoveTo(newObject, Script.result.items[nowIndex].transform.position, RESULT_FLY_TIME);
            }

            // Hero awards open the hero show once their scale finishes, and the coroutine waits in
            // 0.1 s steps until pauseCoroutine is cleared.
            if (isHero)
            {
                ScaleHeroItem(newObject, hero, nowData.num);
                pauseCoroutine = true;
                do 
                {
                    yield return new WaitForSeconds(0.1f);
                }while(pauseCoroutine);
            }
            else
            {
                iTween.ScaleTo(newObject, Vector3.one, RESULT_FLY_TIME);
            }

            // The highlight is blue by default and purple for grade 4. It appears once the icon
            // has arrived.
            if (shareGrade > 0)
            {
                string sprName = Script.result.strBlueShareSprName;
                if (shareGrade == 4)
                {
                    sprName = Script.result.strPurpleShareSprName;
                }
                if (isSingle)
                {
                    Script.result.SetShareSpr(Script.result.transSingleResultShare, sprName);
                    Script.StartCoroutine(ShowSingleShare(RESULT_FLY_TIME));
                }
                else
                {
                    Script.result.SetShareSpr(Script.result.items[nowIndex], sprName);
                    Script.StartCoroutine(ShowShare(nowIndex, RESULT_FLY_TIME));
                }
            }

            // A flagged hero is swapped for its return items. The icon and its slot highlight are
            // removed, the item entry is inserted at the front of queue 1 and forced as the next
            // pick, and nowIndex is decremented so the ++ below keeps the same slot. Example: a
            // hero at slot 3 returning 30 of item 501 is followed by item 501 ×30 at slot 3.
            if (changeHeroToItem)
            {
                UFRuntime.Destroy(newObject);
                if (isSingle)
                {
                    NGUITools.SetActive(Script.result.transSingleResultShare.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(Script.result.items[nowIndex].gameObject, false);
                }
                isForce = true;
                lastAward = 1; // force item
                subID[1].Add(returnItemID, returnCount);
                nowIndex--;
            }
            yield return new WaitForSeconds(RESULT_FLY_TIME / 2.0f);

            ++nowIndex;
        }

        forbidButton = false;
	}

    /// <summary>
    /// Reuses or adds the completion component. When the 0.5 s scale finishes, it opens the hero
    /// show frame with the hero and its flag, and removes the hero id through RemoveAddNewHero.
    /// </summary>
    private void ScaleHeroItem(GameObject item, HeroProp hero, int fragment)
    {
        itweenCompleteScript its = item.GetComponent<itweenCompleteScript>();
        if (its == null) its = item.AddComponent<itweenCompleteScript>();
        its.onTweenCompleted = delegate(GameObject go)
        {
            HeroShowFrame.ShowHero(hero, fragment);
            App.Prop.RemoveAddNewHero(hero.ID);
        };
        iTween.ScaleTo(item, iTween.Hash("time", RESULT_FLY_TIME, "scale", Vector3.one, "oncomplete", "oncomplete", "oncompletetarget", item));
    }

	/// <summary>
	/// Reveals the slot highlight only after the icon has flown in.
	/// </summary>
	IEnumerator ShowShare(int nowIndex, float time)
	{
		yield return new WaitForSeconds(time);
        NGUITools.SetActive(Script.result.items[nowIndex].gameObject, true);
	}

    IEnumerator ShowSingleShare(float time)
    {
        yield return new WaitForSeconds(time);
        NGUITools.SetActive(Script.result.transSingleResultShare.gameObject, true);
    }

    /// <summary>
    /// Recurses through all descendants of t (not t itself), adding addValue to each UIWidget
    /// depth: a depth of 3 becomes 153.
    /// </summary>
    private void AddLayer(Transform t, int addValue)
    {
        foreach (Transform tt in t)
        {
            UIWidget uiw = tt.GetComponent<UIWidget>();
            if (uiw != null)
            {
                uiw.depth = uiw.depth + addValue;
            }
            AddLayer(tt, addValue);
        }
    }
		
    /// <summary>
    /// Skips the cost check when the draw is free. Copper is paid in coin, and every other type in
    /// gold. It records the type and method for ShowResult, sends the request and shows the
    /// connecting frame, which ShowResult hides.
    /// </summary>
    private void BuyOne(GachaStateProp.GachaType type)
    {
        if (!IsFree(type))
        {
            GachaConfig conf = GachaConfig.dic[(int)type];
            PlayerProp.AwardType awardType = (type == GachaStateProp.GachaType.copper) ? PlayerProp.AwardType.COIN : PlayerProp.AwardType.GOLD;
            if (!CheckCost(awardType, conf.costOneCount))
            {
                return;
            }
        }

        lastType = type;
        lastBuy = BuyOne;
        App.RPC.Remote.gachaSingleLoto((int)type);
        App.UI.Active(FrameID.CONNECTING_FRAME);
        Logger.LogMsg("TreasureFrame::BuyOne(" + type + ")");
    }

    /// <summary>
    /// Ten draws always go through the cost check; there is no free path.
    /// </summary>
    private void BuyTen(GachaStateProp.GachaType type)
    {
        GachaConfig conf = GachaConfig.dic[(int)type];
        PlayerProp.AwardType awardType = (type == GachaStateProp.GachaType.copper) ? PlayerProp.AwardType.COIN : PlayerProp.AwardType.GOLD;
        if (!CheckCost(awardType, conf.costTenCount))
        {
            return;
        }

        lastType = type;
        lastBuy = BuyTen;
        App.RPC.Remote.gachaTenLoto((int)type);
        App.UI.Active(FrameID.CONNECTING_FRAME);
        Logger.LogMsg("TreasureFrame::BuyTen(" + type + ")");
    }

    /// <summary>
    /// A coin shortage calls OnCoinLack. A gold shortage opens a yes/no dialog whose yes opens
    /// recharge through HallFrame. Any other award type passes.
    /// </summary>
    private bool CheckCost(PlayerProp.AwardType awardType, int cost)
    {
        switch (awardType)
        {
            case PlayerProp.AwardType.COIN:
                if (App.Prop.Player.Coin < cost)
                {
                    PlayerProp.OnCoinLack();
                    return false;
                }
                break;
            case PlayerProp.AwardType.GOLD:
                if (App.Prop.Player.Gold < cost)
                {
                    MsgFrame.ActiveYesNo(TextConfig.dic[501].value,
                        delegate()
                        {
                            HallFrame.ActiveFrame(new RechargeData(false), false);
                        }, null);
                    return false;
                }
                break;
        }
        return true;
    }

    static MsgFrame.MsgEvent acu;

    /// <summary>
    /// Children are collected first, then destroyed, so none is removed while the transform is
    /// enumerated. The start-point marker is kept, and every slot highlight plus the single
    /// highlight is hidden.
    /// </summary>
    private void DestroyResultItems()
    {
        List<Transform> trans = new List<Transform>();
        foreach (Transform t in Script.result.transResultParent)
        {
            if (t != Script.result.transResultStartPoint)
                trans.Add(t);
        }

        for (int i = trans.Count - 1; i >= 0; --i)
        {
            UFRuntime.Destroy(trans[i].gameObject);
        }
        
        foreach (Transform t in Script.result.items)
        {
            NGUITools.SetActive(t.gameObject, false);
        }

        NGUITools.SetActive(Script.result.transSingleResultShare.gameObject, false);
    }

    private void ShowNotice(string notice)
    {
        // Turns literal backslash-n sequences in the text into real line breaks.
        Script.notice.lableNotice.text = notice.Replace("\\n", "\n");
        NGUITools.SetActive(Script.notice.gameObject, true);
    }

    /// <summary>
    /// Closing the notice also releases a paused ShowResultView.
    /// </summary>
    private void CloseNotice()
    {
        NGUITools.SetActive(Script.notice.gameObject, false);
        pauseCoroutine = false;
    }
    #endregion


    #region 数据刷新
    /// <summary>
    /// The first id is the monthly hot hero and the following ids fill the daily slots. The list
    /// needs at least one more id than there are daily slots; for example, 3 slots need 4 ids, and
    /// shorter lists are ignored. The monthly id also becomes the hero on the mysterious card.
    /// </summary>
    public void RefreshHotHero(int[] heroIds)
    {
        if (heroIds.Length < 1 || heroIds.Length - 1 < Script.DailyHot.Length)
        {
            return;
        }
        HeroProp.RefreshUI(Script.MonthHot, heroIds[0]);
        for (int i = 0; i < Script.DailyHot.Length; i++)
        {
            HeroProp.RefreshUI(Script.DailyHot[i], heroIds[i + 1]);
        }
        if (s_hero == null)
            s_hero = new HeroProp();
        s_hero.SetHeroId(heroIds[0]);
    }

    /// <summary>
    /// Builds the description with a break after every 25th index: a 60-character text breaks after
    /// its 26th and 51st characters. It hides the stars and lists the main skill plus any other
    /// configured skills that are not normal attacks, filling as many icons as both lists allow.
    /// The type icon is wu for PropType 1, otherwise mo, at 0.6 of native size. Card and name
    /// textures load asynchronously; the name texture is sized 256×64, or hidden when there is no
    /// name.
    /// </summary>
    private void RefreshCard()
    {
        if (s_hero == null) return;

        string desc = string.Empty;
        for (int i = 0; i < s_hero.Desc.Length; i++)
        {
            desc = desc + s_hero.Desc[i];
            if (i != 0 && i % 25 == 0) desc = desc + '\n';
        }
        Script.DescLabel.text = desc;
        NGUITools.SetActive(Script.StarsObj, false);
        List<int> skills = new List<int>();
        skills.Add(s_hero.Conf.mainSkillID);
        for (int i = 0; i < s_hero.Conf.otherSkillIDs.Length; i++)
        {
            SkillConfig skillConf = SkillConfig.dic.ContainsKey(s_hero.Conf.otherSkillIDs[i]) ? SkillConfig.dic[s_hero.Conf.otherSkillIDs[i]] : null;
            if (skillConf != null && skillConf.skillType != (int)SkillType.NormalAttack)
            {
                skills.Add(skillConf.id);
            }
        }
        for (int i = 0; i < Script.SkillIcons.Length && i < skills.Count; i++)
        {
            RefreshSkillIcon(Script.SkillIcons[i], skills[i], false);
        }
        
        Script.TypeIcon.spriteName = s_hero.PropType == 1 ? "wu" : "mo";
        Script.TypeIcon.MakePixelPerfect();
        Vector3 localScale = Script.TypeIcon.transform.localScale;
        Script.TypeIcon.transform.localScale = localScale * 0.6f;

        string cardTexName = s_hero.Conf.card[0];
        if (!string.IsNullOrEmpty(cardTexName))
        {
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, cardTexName + ".bundle"),
               delegate(Texture tex)
               {
                   Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                   Script.Texture.material = mat;
               }
            );
        }

        if (!string.IsNullOrEmpty(s_hero.Conf.cardName))
        {
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, s_hero.Conf.cardName + ".bundle"),
                delegate(Texture tex)
                {
                    Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    Script.CardNameTex.material = mat;
                    Script.CardNameTex.MakePixelPerfect();
                    Script.CardNameTex.transform.localScale = new Vector3(256, 64, 0);
                    Script.CardNameTex.gameObject.SetActive(true);
                }
             );
        }
        else
        {
            Script.CardNameTex.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The skill id must exist in SkillConfig.dic. The icon texture loads asynchronously, and gray
    /// swaps in the greyed shader.
    /// </summary>
    private void RefreshSkillIcon(UITexture icon, int skillID, bool gray)
    {
        SkillConfig conf = SkillConfig.dic[skillID];
        UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"),
           delegate(Texture tex)
           {
               Material mat = UFRuntime.GetMaterial(tex, Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
               icon.material = mat;
           }
        );
    }
    #endregion
}
