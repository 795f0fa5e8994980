/*
 * Owns the game's UI frames and the shared NGUI root. Init fills a registry of frames keyed by
 * FrameID. Active, DeActive and DeActiveAll switch frames through that registry, while Update and
 * LateUpdate pass ticks only to active frames. LoadRoot requests the root asynchronously, and
 * OnRootLoaded sets the logical resolution, moves the two tk2d cameras under the root and fires
 * onFinish. AttachUIObj, the icon helpers, tooltips and error messages all read that root, so it
 * must be loaded first. One hint marker follows a target object each LateUpdate, owned by either
 * tutorial or non-tutorial callers.
 */
using tutorial;
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;

internal class UIMgr
{
	public delegate void OnFinishLoaded();

	private NGUIRoot _rootScript;

	private int _uiWidth;

	private int _uiHeight;

	/// <summary>
	/// Object the hint marker follows. While it is null, destroyed or inactive, LateUpdate keeps
	/// the marker hidden.
	/// </summary>
	private GameObject _hintDest;

	/// <summary>
	/// Added after the marker's local z is forced to -10, so a nonzero offset.z shifts that depth
	/// too.
	/// </summary>
	private Vector3 _hintOffset = Vector3.zero;

	/// <summary>
	/// Records whether the current hint belongs to the tutorial. SetHintLayer and HideHint act only
	/// for the caller with the same flag, so neither owner clears the other's hint.
	/// </summary>
	private bool _isTutorial;

	public Transform TK2dUICamera;

	public Transform TK2dUICamera2;

	/// <summary>
	/// Refreshed from UIRoot at the end of every AttachUIObj call, and 1 until then.
	/// </summary>
	public float PixelSizeAdjustment = 1f;

	/// <summary>
	/// Set to Screen.width / 1136 once the root loads. For example, a 2272-pixel-wide screen gives
	/// 2.
	/// </summary>
	public float tk2dCameraScale = 1f;

	public float tk2dCameraScale2 = 1f;

	/// <summary>
	/// Called once from OnRootLoaded after the root, resolution and cameras are set up.
	/// </summary>
	public OnFinishLoaded onFinish;

	/// <summary>
	/// Registry of every frame by FrameID. Frames are created once in Init and reused on each
	/// activation, not rebuilt.
	/// </summary>
	private System.Collections.Generic.Dictionary<FrameID, IFrame> _frameDic = new System.Collections.Generic.Dictionary<FrameID, IFrame>();

	public NGUIRoot Root
	{
		get
		{
			return _rootScript;
		}
	}

	/// <summary>
	/// Uses Unity's object-to-bool conversion. It is false before OnRootLoaded runs and again after
	/// the root GameObject is destroyed.
	/// </summary>
	public bool RootLoaded
	{
		get
		{
			return _rootScript;
		}
	}

	public int UIScreenWidth
	{
		get
		{
			return _uiWidth;
		}
	}

	public int UIScreenHeight
	{
		get
		{
			return _uiHeight;
		}
	}

	public GameObject HintDest
	{
		get
		{
			return _hintDest;
		}
	}

	/// <summary>
	/// Returns null for an id that Init did not register, instead of throwing.
	/// </summary>
	public IFrame GetFrame(FrameID id)
	{
		if (!_frameDic.ContainsKey(id))
		{
			return null;
		}
		return _frameDic[id];
	}

	/// <summary>
	/// Null both for unknown ids and for registered frames that are not currently active.
	/// </summary>
	public IFrame GetActivedFrame(FrameID id)
	{
		IFrame frame = GetFrame(id);
		if (frame == null || !frame.Actived)
		{
			return null;
		}
		return frame;
	}

	/// <summary>
	/// Must run once before any lookup or activation. A second call throws, because Dictionary.Add
	/// rejects duplicate keys.
	/// </summary>
	public void Init()
	{
		_frameDic.Add(FrameID.LOADING_FRAME, new LoadingFrame());
		_frameDic.Add(FrameID.LOGIN_FRAME, new LoginFrame());
		_frameDic.Add(FrameID.CONNECTING_FRAME, new ConnectingFrame());
		_frameDic.Add(FrameID.HALL_FRAME, new HallFrame());
		_frameDic.Add(FrameID.MSG_FRAME, new MsgFrame());
		_frameDic.Add(FrameID.BATTLE_FRAME, new BattleFrame());
		_frameDic.Add(FrameID.BATTLE_WIN_FRAME, new BattleWinFrame());
		_frameDic.Add(FrameID.BATTLE_LOSS_FRAME, new BattleLossFrame());
		_frameDic.Add(FrameID.HERO_BAG_FRAME, new HeroBagFrame());
		_frameDic.Add(FrameID.HERO_HINT_FRAME, new HeroHintFrame());
		_frameDic.Add(FrameID.HERO_INFO_FRAME, new HeroInfoFrame());
		_frameDic.Add(FrameID.EQUIP_HINT_FRAME, new EquipHintFrame());
		_frameDic.Add(FrameID.ITEM_BAG_FRAME, new ItemBagFrame());
		// The equip tooltip is registered through its shared Instance rather than a new object
		// like the other frames.
		_frameDic.Add(FrameID.EQUIP_TOOLTIP, EquipToolTip.Instance);
		_frameDic.Add(FrameID.ITEM_INFO_FRAME, new ItemInfoFrame());
		_frameDic.Add(FrameID.SALE_HINT_FRAME, new SaleHintFrame());
		_frameDic.Add(FrameID.COMPOSE_HINT_FRAME, new ComposeHintFrame());
		_frameDic.Add(FrameID.ITEM_USE_FRAME, new ItemUseFrame());
		_frameDic.Add(FrameID.STAGE_INFO_FRAME, new StageInfoFrame());
		_frameDic.Add(FrameID.TEAM_FRAME, new TeamFrame());
		_frameDic.Add(FrameID.ARENA_FRAME, new ArenaFrame());
		_frameDic.Add(FrameID.ARENA_EXPLAIN_FRAME, new ArenaExplainFrame());
		_frameDic.Add(FrameID.ARENA_RANK_FRAME, new ArenaRank());
		_frameDic.Add(FrameID.ARENA_REPORT_FRAME, new ArenaReport());
		_frameDic.Add(FrameID.ARENA_PLAYERINFO_FRAME, new ArenaPlayerInfoFrame());
		_frameDic.Add(FrameID.EMAIL_FRAME, new EmailFrame());
		_frameDic.Add(FrameID.EQUIP_ENHANCE_FRAME, new EquipEnhanceframe());
		_frameDic.Add(FrameID.EQUIP_EXIBITION_FRAME, new EquipExibitionFrame());
		_frameDic.Add(FrameID.EXPEDITON_EXPLAIN_FRAME, new ExpeditionExplainFrame());
		_frameDic.Add(FrameID.TASK_FRAME, new TaskFrame());
		_frameDic.Add(FrameID.TREASURE_FRAME, new TreasureFrame());
		_frameDic.Add(FrameID.STAGE_HINT_FRAME, new StageHintFrame());
		_frameDic.Add(FrameID.CAMP_HINT_FRAME, new CampHintFrame());
		_frameDic.Add(FrameID.SHOP_FRAME, new ShopFrame());
		_frameDic.Add(FrameID.PLAYER_INFO_FRAME, new PlayerInfoFrame());
		_frameDic.Add(FrameID.PLAYER_NAME_FRAME, new PlayerNameFrame());
		_frameDic.Add(FrameID.SELECT_HERO_FRAME, new SelectHeroFrame());
		_frameDic.Add(FrameID.TUTORIAL_FRAME, new TutorialFrame());
		_frameDic.Add(FrameID.HERO_SHOW_FRAME, new HeroShowFrame());
		_frameDic.Add(FrameID.AWARD_HINT_FRAME, new AwardHintFrame());
		_frameDic.Add(FrameID.MAKE_COIN_FRAME, new MakeCoinFrame());
		_frameDic.Add(FrameID.SIGN_FRAME, new SignFrame());
		_frameDic.Add(FrameID.RECHARGE_FRAME, new RechargeFrame());
		_frameDic.Add(FrameID.LEVEL_UP_FRAME, new LevelUpFrame());
		_frameDic.Add(FrameID.BUY_HINT_FRAME, new BuyHintFrame());
		_frameDic.Add(FrameID.MOPUP_HINT_FRAME, new MopUpHintFrame());
		_frameDic.Add(FrameID.ARENA_TOPUP, new ArenaTopup());
		_frameDic.Add(FrameID.SLOADING_FRAME, new SLoadingFrame());
		_frameDic.Add(FrameID.GARBAGE_SALE_FRAME, new GarbageSaleFrame());
		_frameDic.Add(FrameID.BATTLE_DATA_FRAME, new BattleDataFrame());
		_frameDic.Add(FrameID.BOSS_FRAME, new BossFrame());
		_frameDic.Add(FrameID.CHATROOM_FRAME, new ChatRoomFrame());
		_frameDic.Add(FrameID.BOSS_EXPLAIN_FRAME, new BossExplainFrame());
		_frameDic.Add(FrameID.BOSS_HURT_RANK_FRAME, new BossHurtRankFrame());
		_frameDic.Add(FrameID.RUNESTONE_FRAME, new RunestoneFrame());
		_frameDic.Add(FrameID.RUNE_EXPLAIN_FRAME, new RuneExplainFrame());
		_frameDic.Add(FrameID.SYS_SETTING_FRAME, new SysSettingFrame());
		_frameDic.Add(FrameID.ANNOUNCE_FRAME, new AnnounceFrame());
		_frameDic.Add(FrameID.BOSS_BONUS_FRAME, new BossBonusFrame());
		_frameDic.Add(FrameID.MORALE_FRAME, new MoraleFrame());
		_frameDic.Add(FrameID.OPERATINGACTING_FRAME, new OperatingActFrame());
		_frameDic.Add(FrameID.SKIN_SYS_FRAME, new SkinSysFrame());
		_frameDic.Add(FrameID.FUND_FRAME, new FundFrame());
		_frameDic.Add(FrameID.LOTTO_FRAME, new LottoFrame());
		_frameDic.Add(FrameID.VITALITY_FRAME, new VitalityFrame());
		_frameDic.Add(FrameID.DRAGON_FLY_FRAME, new DragonFlyFrame());
	}

	/// <summary>
	/// Releases each frame, empties the registry and destroys the root object, so Init and LoadRoot
	/// are needed again afterwards.
	/// </summary>
	public void DeInit()
	{
		foreach (System.Collections.Generic.KeyValuePair<FrameID, IFrame> pair in _frameDic)
		{
			if (pair.Value != null)
			{
				pair.Value.Release();
			}
		}
		_frameDic.Clear();
		if ((bool)_rootScript)
		{
			UFRuntime.Destroy(_rootScript.gameObject);
		}
	}

	/// <summary>
	/// Inactive frames get no Update, so each frame's per-tick work runs only while it is shown.
	/// </summary>
	public void Update()
	{
		foreach (System.Collections.Generic.KeyValuePair<FrameID, IFrame> pair in _frameDic)
		{
			if (pair.Value != null && pair.Value.Actived)
			{
				pair.Value.Update();
			}
		}
	}

	public void LateUpdate()
	{
		foreach (System.Collections.Generic.KeyValuePair<FrameID, IFrame> pair in _frameDic)
		{
			if (pair.Value != null && pair.Value.Actived)
			{
				pair.Value.LateUpdate();
			}
		}
		// The hint marker lives under the root, so nothing below can run until the root has
		// loaded.
		if (!Root)
		{
			return;
		}
		if ((bool)_hintDest && _hintDest.activeInHierarchy)
		{
			// A zero world scale on x or y means the target is collapsed, for example while
			// tweened shut, so the marker hides instead of pointing at it.
			if (_hintDest.transform.lossyScale.x == 0f || _hintDest.transform.lossyScale.y == 0f)
			{
				Root.HintObj.SetActive(false);
				return;
			}
			Root.HintObj.transform.position = _hintDest.transform.position;
			// World position is copied first, then local z is pinned to -10 so the marker renders
			// in front at a fixed depth, and the offset is added last.
			Vector3 localPosition = Root.HintObj.transform.localPosition;
			localPosition.z = -10f;
			Root.HintObj.transform.localPosition = localPosition + _hintOffset;
			if (!Root.HintObj.activeInHierarchy)
			{
				Root.HintObj.SetActive(true);
			}
		}
		else if (Root.HintObj.activeInHierarchy)
		{
			// A missing or inactive target hides the marker. It reappears on its own once the
			// target becomes active again.
			Root.HintObj.SetActive(false);
		}
	}

	/// <summary>
	/// Activates with a fresh UIData holding only the id. Activating any frame other than the
	/// tutorial frame may hide the current tutorial item, if TutorialManager says this frame
	/// interrupts it.
	/// </summary>
	public BaseFrame Active(FrameID frameID)
	{
		BaseFrame baseFrame = GetFrame(frameID) as BaseFrame;
		if (baseFrame == null)
		{
			Logger.LogError("invalid frame, id=" + frameID);
			return null;
		}
		baseFrame.Active(new UIData(frameID));
		if (frameID != FrameID.TUTORIAL_FRAME && TutorialManager.Get().IsInTutorial() && TutorialManager.Get().ShouldInterruptTutorial((int)frameID))
		{
			TutorialManager.Get().HideCurTutorialItem();
		}
		return baseFrame;
	}

	/// <summary>
	/// Passes the caller's data through unchanged. Unlike the FrameID overload, this path does not
	/// consult TutorialManager.
	/// </summary>
	public BaseFrame Active(UIData data)
	{
		BaseFrame baseFrame = GetFrame(data.ID) as BaseFrame;
		if (baseFrame == null)
		{
			Logger.LogError("invalid frame, id=" + data.ID);
			return null;
		}
		baseFrame.Active(data);
		return baseFrame;
	}

	public IFrame DeActive(FrameID id)
	{
		IFrame frame = GetFrame(id);
		if (frame == null)
		{
			Logger.LogError("invalid frame, id=" + id);
			return null;
		}
		frame.DeActive();
		// Runs after every single deactivation, so closing a frame can let the tutorial resume on
		// whatever frames are still open.
		ReTrriggerTutorial();
		return frame;
	}

	/// <summary>
	/// Sends one EventDefault, carrying the frame id as an int, for each active frame. IsInTutorial
	/// is checked again before each send, so the loop stops sending once the tutorial is running.
	/// </summary>
	public void ReTrriggerTutorial()
	{
		foreach (System.Collections.Generic.KeyValuePair<FrameID, IFrame> pair in _frameDic)
		{
			if (pair.Value != null && pair.Value.Actived && !TutorialManager.Get().IsInTutorial())
			{
				EventDefault evt = new EventDefault((int)pair.Key);
				TutorialManager.Get().SendEvent(evt);
			}
		}
	}

	/// <summary>
	/// Called with no arguments, it deactivates every active frame. Ids listed in excludeFrameIDs
	/// are left as they are.
	/// </summary>
	public void DeActiveAll(params FrameID[] excludeFrameIDs)
	{
		foreach (System.Collections.Generic.KeyValuePair<FrameID, IFrame> pair in _frameDic)
		{
			bool flag = true;
			for (int i = 0; i < excludeFrameIDs.Length; i++)
			{
				if (pair.Key == excludeFrameIDs[i])
				{
					flag = false;
					break;
				}
			}
			// Unlike DeActive, this path does not retrigger the tutorial.
			if (flag && pair.Value.Actived)
			{
				pair.Value.DeActive();
			}
		}
	}

	public void LoadRoot()
	{
		if (RootLoaded)
		{
			Logger.LogWarning("ngui root already loaded");
		}
		else
		{
			// The load is asynchronous. The root exists only when OnRootLoaded runs, so RootLoaded
			// stays false until then.
			UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.NGUIPath, "NGUIRoot.bundle"), OnRootLoaded);
		}
	}

	/// <summary>
	/// Places a loaded UI prefab under the root and rebinds what the prefab can't reference by
	/// itself: anchor and viewport cameras, the shared font and the shared atlases.
	/// </summary>
	public void AttachUIObj(GameObject go)
	{
		if (!RootLoaded)
		{
			Logger.LogError("root unloaded on AttachUIObj");
			return;
		}
		go.transform.parent = App.UI.Root.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		// Passing true also collects inactive children, so panels that start hidden get bound as
		// well.
		UIAnchor[] componentsInChildren = go.GetComponentsInChildren<UIAnchor>(true);
		foreach (UIAnchor uIAnchor in componentsInChildren)
		{
			uIAnchor.uiCamera = _rootScript.Camera2D;
		}
		UIViewport[] componentsInChildren2 = go.GetComponentsInChildren<UIViewport>(true);
		foreach (UIViewport uIViewport in componentsInChildren2)
		{
			uIViewport.sourceCamera = Root.Camera2D;
			uIViewport.enabled = true;
		}
		// Only labels marked with NGUIRefFont get the shared font. Other labels keep whatever font
		// they already had.
		UILabel[] componentsInChildren3 = go.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel uILabel in componentsInChildren3)
		{
			NGUIRefFont component = uILabel.GetComponent<NGUIRefFont>();
			if (component != null)
			{
				uILabel.font = Root.CommonFont;
			}
		}
		// The marker's AtlasName picks the shared atlas. An unmatched name leaves the sprite with
		// a null atlas.
		UISprite[] componentsInChildren4 = go.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite uISprite in componentsInChildren4)
		{
			NGUIRefAtlas component2 = uISprite.GetComponent<NGUIRefAtlas>();
			if (component2 != null)
			{
				uISprite.atlas = GetAtlas(component2.AtlasName);
			}
		}
		UIPopupList[] componentsInChildren5 = go.GetComponentsInChildren<UIPopupList>(true);
		foreach (UIPopupList uIPopupList in componentsInChildren5)
		{
			NGUIRefFont component3 = uIPopupList.GetComponent<NGUIRefFont>();
			if (component3 != null)
			{
				uIPopupList.font = Root.CommonFont;
			}
			NGUIRefAtlas component4 = uIPopupList.GetComponent<NGUIRefAtlas>();
			if (component4 != null)
			{
				uIPopupList.atlas = GetAtlas(component4.AtlasName);
			}
		}
		// Read after attaching, so the value reflects the root's scaling as it is now.
		PixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(Root.gameObject);
	}

	/// <summary>
	/// Linear search of Root.CommonAtlas by object name. An empty name means "CommonAtlas", and an
	/// unmatched name returns null.
	/// </summary>
	private UIAtlas GetAtlas(string atlasName)
	{
		if (atlasName == string.Empty)
		{
			atlasName = "CommonAtlas";
		}
		for (int i = 0; i < Root.CommonAtlas.Length; i++)
		{
			if (Root.CommonAtlas[i].name == atlasName)
			{
				return Root.CommonAtlas[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Callback for LoadRoot. It instantiates the bundle's prefab and keeps it across scene loads.
	/// </summary>
	private void OnRootLoaded(GameObject go)
	{
		GameObject gameObject = UFRuntime.Instantiate(go) as GameObject;
		// Copies the prefab name so the instance doesn't carry Unity's "(Clone)" suffix.
		gameObject.name = go.name;
		Object.DontDestroyOnLoad(gameObject);
		_rootScript = gameObject.GetComponent<NGUIRoot>();
		UIRoot component = gameObject.GetComponent<UIRoot>();
		// Any screen height other than 640 switches to a fixed logical width of 1136, with the
		// height scaled by aspect ratio. Exactly 640 tall keeps the real screen size.
		if (Screen.height != 640)
		{
			component.scalingStyle = UIRoot.Scaling.FixedSize;
			// Integer arithmetic. For example, 1920x1080 gives 1080*1136/1920 = 639, and 2048x1536
			// gives 852. Note that _uiHeight below is still reported as 640.
			component.maximumHeight = (component.minimumHeight = (component.manualHeight = Screen.height * 1136 / Screen.width));
			_uiWidth = 1136;
			_uiHeight = 640;
		}
		else
		{
			_uiWidth = Screen.width;
			_uiHeight = Screen.height;
		}
		// Camera setup comes before onFinish, so listeners see the cameras already parented and
		// scaled.
		AttachTk2dUICamera(gameObject);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// This overload does not use the object pool, unlike InsItemIconTmp's short overload.
	/// </summary>
	public GameObject InsHeroIconTmp(Transform parent, int layer)
	{
		return InsHeroIconTmp(parent, layer, false);
	}

	public GameObject InsHeroIconTmp(Transform parent, int layer, bool useObjectPool)
	{
		// Clones the root's template icon. The copy is then given the parent's layer, parented,
		// reset to unit scale at the origin, activated and stripped of event-listener delegates.
		GameObject gameObject = UFRuntime.Instantiate(Root.HeroIconTmp.gameObject, useObjectPool);
		NGUITools.SetLayer(gameObject, layer);
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		SysUtil.ClearUIEventListenerDelegate(gameObject);
		return gameObject;
	}

	/// <summary>
	/// Destroys the given icon and builds a fresh one from the template in the same parent, keeping
	/// its name, local position, scale and layer.
	/// </summary>
	public HeroIconScript ReplaceHeroIcon(HeroIconScript heroIconScript)
	{
		Transform parent = heroIconScript.transform.parent;
		Vector3 localPosition = heroIconScript.transform.localPosition;
		Vector3 localScale = heroIconScript.transform.localScale;
		int layer = heroIconScript.gameObject.layer;
		string name = heroIconScript.name;
		// Immediate destruction removes the old object at once, before its replacement is created
		// under the same parent.
		Object.DestroyImmediate(heroIconScript.gameObject);
		GameObject gameObject = InsHeroIconTmp(parent, layer);
		gameObject.name = name;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localScale = localScale;
		return gameObject.GetComponent<HeroIconScript>();
	}

	/// <summary>
	/// Item icons default to the object pool, the opposite of hero icons.
	/// </summary>
	public GameObject InsItemIconTmp(Transform parent, int layer)
	{
		return InsItemIconTmp(parent, layer, true);
	}

	public GameObject InsItemIconTmp(Transform parent, int layer, bool useObjectPool)
	{
		GameObject gameObject = UFRuntime.Instantiate(Root.ItemIconTmp.gameObject, useObjectPool);
		NGUITools.SetLayer(gameObject, layer);
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		SysUtil.ClearUIEventListenerDelegate(gameObject);
		return gameObject;
	}

	public ItemIconScript ReplaceItemIcon(ItemIconScript itemIconScript)
	{
		Transform parent = itemIconScript.transform.parent;
		Vector3 localPosition = itemIconScript.transform.localPosition;
		Vector3 localScale = itemIconScript.transform.localScale;
		int layer = itemIconScript.gameObject.layer;
		string name = itemIconScript.name;
		Object.DestroyImmediate(itemIconScript.gameObject);
		// The replacement bypasses the pool, even though the short item overload would use it.
		GameObject gameObject = InsItemIconTmp(parent, layer, false);
		gameObject.name = name;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localScale = localScale;
		return gameObject.GetComponent<ItemIconScript>();
	}

	/// <summary>
	/// Does nothing before the root loads. Otherwise it shows msg in the root's error panel and
	/// restarts its alpha tween.
	/// </summary>
	public void ErrorMsg(string msg)
	{
		if ((bool)_rootScript)
		{
			UIPanel component = _rootScript.ErrorMsg.GetComponent<UIPanel>();
			UILabel componentInChildren = _rootScript.ErrorMsg.GetComponentInChildren<UILabel>();
			UISprite componentInChildren2 = _rootScript.ErrorMsg.GetComponentInChildren<UISprite>();
			componentInChildren.text = msg;
			Vector2 relativeSize = componentInChildren.relativeSize;
			float num = relativeSize.x * componentInChildren.transform.localScale.x;
			// Background width is the label's rendered width plus 40 padding, at a fixed height of
			// 46. For example, a relative width of 10 at scale 20 gives 200, so the sprite is 240
			// wide.
			componentInChildren2.transform.localScale = new Vector3(num + 40f, 46f, 1f);
			component.alpha = 1f;
			TweenAlpha component2 = _rootScript.ErrorMsg.GetComponent<TweenAlpha>();
			component2.enabled = true;
			// Reset restarts the tween from its beginning, so each new message replays the full
			// fade.
			component2.Reset();
		}
	}

	/// <summary>
	/// offset becomes the tooltip's local position under the root. The background is padded by 40
	/// on both axes around the label's rendered size.
	/// </summary>
	public void ShowTooltip(string msg, Vector3 offset)
	{
		if ((bool)_rootScript)
		{
			_rootScript.Tooltip.transform.localPosition = offset;
			UIPanel component = _rootScript.Tooltip.GetComponent<UIPanel>();
			UILabel componentInChildren = _rootScript.Tooltip.GetComponentInChildren<UILabel>();
			UISprite componentInChildren2 = _rootScript.Tooltip.GetComponentInChildren<UISprite>();
			componentInChildren.text = msg;
			Vector2 relativeSize = componentInChildren.relativeSize;
			float num = relativeSize.x * componentInChildren.transform.localScale.x;
			float num2 = relativeSize.y * componentInChildren.transform.localScale.y;
			componentInChildren2.transform.localScale = new Vector3(num + 40f, num2 + 40f, 1f);
			component.alpha = 1f;
		}
	}

	/// <summary>
	/// Reads _rootScript without a loaded check, so it needs the root loaded. Alpha is written only
	/// when the tooltip is visible.
	/// </summary>
	public void HideTooltip()
	{
		UIPanel component = _rootScript.Tooltip.GetComponent<UIPanel>();
		if (component.alpha > 0f)
		{
			component.alpha = 0f;
		}
	}

	/// <summary>
	/// Finds the two tk2d cameras by scene object name and parents them under the root so they
	/// survive scene loads with it. Each is zoomed by screen width over 1136.
	/// </summary>
	private void AttachTk2dUICamera(GameObject go)
	{
		GameObject gameObject = GameObject.Find("tk2dUICamera");
		Object.DontDestroyOnLoad(gameObject);
		if ((bool)gameObject)
		{
			gameObject.transform.parent = go.transform;
			TK2dUICamera = gameObject.transform;
			float num = (float)Screen.width / 1136f;
			gameObject.GetComponent<tk2dCamera>().zoomScale = num;
			tk2dCameraScale = num;
		}
		else
		{
			Logger.LogError("Can not find tk2dUICamera in the scene!!!");
		}
		GameObject gameObject2 = GameObject.Find("tk2dUICamera2");
		Object.DontDestroyOnLoad(gameObject2);
		if ((bool)gameObject2)
		{
			gameObject2.transform.parent = go.transform;
			TK2dUICamera2 = gameObject2.transform;
			float num2 = (float)Screen.width / 1136f;
			gameObject2.GetComponent<tk2dCamera>().zoomScale = num2;
			tk2dCameraScale2 = num2;
		}
		else
		{
			Logger.LogError("Can not find tk2dUICamera in the scene!!!");
		}
	}

	/// <summary>
	/// Takes over the single hint marker for a new target, records which owner set it, and puts the
	/// marker on a layer right away.
	/// </summary>
	public void ShowHint(GameObject dest, Vector3 offset, bool isTutorial)
	{
		_isTutorial = isTutorial;
		_hintDest = dest;
		_hintOffset = offset;
		SetHintLayer(isTutorial, true, dest.layer);
	}

	/// <summary>
	/// Only the hint's current owner, tutorial or not, can change the layer.
	/// </summary>
	public void SetHintLayer(bool isTutorial, bool show, int layer)
	{
		if (_isTutorial == isTutorial)
		{
			// A tutorial hint takes the layer passed in, which ShowHint sets to the target's own
			// layer.
			if (_isTutorial)
			{
				NGUITools.SetLayer(App.UI.Root.HintObj, layer);
			}
			else
			{
				// A non-tutorial hint uses layer 28 when shown and layer 0 otherwise, and ignores
				// the layer argument.
				NGUITools.SetLayer(App.UI.Root.HintObj, show ? 28 : 0);
			}
		}
	}

	/// <summary>
	/// Clearing the target is enough to hide the marker, because LateUpdate hides it once no target
	/// remains.
	/// </summary>
	public void HideHint(bool isTutorial)
	{
		if (_isTutorial == isTutorial)
		{
			_hintDest = null;
		}
	}

	/// <summary>
	/// True only when the current hint target is named exactly "StageIcon".
	/// </summary>
	public bool IsHintShow()
	{
		return _hintDest != null && _hintDest.name.Equals("StageIcon");
	}
}
