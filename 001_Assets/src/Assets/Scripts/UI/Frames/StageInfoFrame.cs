/*
 * Drives the PVE stage screen, which shows either a paged map of stage groups (State.StageGroup)
 * or the detail panel of one stage (State.Stage), for the group type carried in StageInfoData.
 * Refresh is the hub: it first calls ChangeType, which rebuilds _pveGroupConfigList from
 * PVEGroupConfig.arr (or one group built in code for Expedition) and the page dots, then draws the
 * detail panel through RefreshStage or the map through RefreshStageGroup. The map rebuilds its
 * pages through ReFillStageIcon and FillGroupItem only while mNeedRefill is set. Stage and camp
 * icons are created inside asynchronous texture callbacks, so their objects, click handlers and
 * the shared ArrowSprite's parent are set up after the calling method has returned. SelectedIndex,
 * the page dots, mIsReCentered and the UICenterOnChild callback together keep paging to one move
 * at a time, while button handlers route play, mop-up, resets and purchases to App.RPC.Remote or
 * to confirmation dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using tutorial;

class StageInfoFrame : BaseFrame
{
    /// <summary>
    /// Values start at 1 because they are compared with PVEGroupConfig.type and, in
    /// SetBackGroundByType, used as type - 1 to index each SpriteNameScript.spriteNameArray;
    /// renumbering them would shift every background lookup.
    /// </summary>
    public enum Type
    {
        Common = 1,
        Elite = 2,
        CavernsOfTime = 3,
        Trials = 4,
        Expedition = 5
    }

    /// <summary>
    /// Stage is the single-stage detail panel and StageGroup the paged map; because Stage is the
    /// first member, it is also the default value of mState before Init runs.
    /// </summary>
    public enum State
    {
        Stage,
        StageGroup
    }

    public StageInfoFrame()
        : base(FrameID.STAGE_INFO_FRAME, "StageInfoFrame")
    { }

    /// <summary>
    /// Looks the component up again on every access; the bool cast uses Unity's object test, so a
    /// missing or destroyed FrameObj yields null instead of an exception.
    /// </summary>
    private StageInfoFrameNGUI Script
    {
        get { return (bool)FrameObj ? FrameObj.GetComponent<StageInfoFrameNGUI>() : null; }
    }

    /// <summary>
    /// Group configs of the current mType in PVEGroupConfig.arr order; a position in this list is
    /// the page index, the value of SelectedIndex, the index of the matching dot in pointList and
    /// the name given to the page object in ReFillStageIcon.
    /// </summary>
    private List<PVEGroupConfig> _pveGroupConfigList = new List<PVEGroupConfig>();

    /// <summary>
    /// Pool of enemy icon wrappers reused by RefreshStage; entry k shows wave3[k + 1], surplus
    /// entries are hidden, and DeActive and DeInit destroy the whole pool.
    /// </summary>
    private List<GameObject> enemyObjList = new List<GameObject>();
    /// <summary>
    /// Pool of drop item icons reused by RefreshStage the same way, one entry per valid hintItemIDs
    /// value, up to five.
    /// </summary>
    private List<GameObject> equipObjList = new List<GameObject>();

    /// <summary>
    /// One object per group in the page grid, rebuilt on each ReFillStageIcon; only pages next to
    /// the selection carry content, the rest are empty placeholders that keep the spacing.
    /// </summary>
    private List<GameObject> _StrageGroupItemList = new List<GameObject>();
    /// <summary>
    /// One dot sprite per group, built by ResetPoints for Common and Elite only.
    /// </summary>
    private List<UISprite> pointList = new List<UISprite>();
    
    int _stageId;
    public int StageId { get { return _stageId; } }

    int _selectIndex;
    public int SelectedIndex
    {
        get { return _selectIndex; }
        // Writing through the property keeps the dots in step; code that sets _selectIndex
        // directly has to call RefreshPoints itself.
        set
        {
            _selectIndex = value;
            RefreshPoints();
        }
    }
    /// <summary>
    /// Stage id whose icon gets the hint pointer once its texture loads; -1 means none, and several
    /// visibility and paging checks compare against -1 exactly.
    /// </summary>
    int pointToStageId = -1;
    public int PointStageId
    {
        get { return pointToStageId; }

        // Only this setter hides the hint on a negative value; DisplayStageGroupByStageId writes
        // the field directly, so it never triggers the hiding.
        set
        {
            pointToStageId = value;
            if (value < 0)
            {
                App.UI.HideHint(false);
            }
        }
    }

    Type mType = Type.Common;

    State mState;
    /// <summary>
    /// Paging gate: NextPage and FrontPage do nothing while this is false; they clear it before
    /// starting a spring move, and it is set back when the centering callback settles on a
    /// different open page or when ResetPoints rebuilds the dots.
    /// </summary>
    bool mIsReCentered = true;

    /// <summary>
    /// When set, the next RefreshStageGroup destroys and rebuilds every page and icon and then
    /// clears it; without it a refresh only updates labels and toggles.
    /// </summary>
    bool mNeedRefill;

    bool mFirstOpenFrame;
    bool mMoveToLastPage = false;
    /// <summary>
    /// Read by Active, which jumps to the page of the last opened stage and clears it, but only
    /// when no pointer stage is pending.
    /// </summary>
    public bool MoveToLastPage
    {
        get { return mMoveToLastPage; }
        set { mMoveToLastPage = value; }
    }

    List<IFrame> _backFrames = new List<IFrame>();

    /// <summary>
    /// Handlers are wired only when the frame object exists, mostly by assigning to listener
    /// fields, so they replace earlier ones; the state switch at the end runs either way.
    /// </summary>
    public override void Init()
    {
        if (Script)
        {
            Script.BtnPlayListener.onClick = delegate (GameObject go)
            {
                // Play flow: vigor is checked first, then the elite daily limit, and only when
                // both pass is this frame closed and the team frame opened for _stageId.
                PVEProp prop = App.Prop.GetPVEByID(_stageId);
                if (prop == null)
                    return;

                if (App.Prop.Player.Vigor < prop.Conf.vigorCost)
                {
                    // The price tier is the PurchaseConfig entry for today's vigor purchase count,
                    // clamped to the last entry; with 10 entries and DailyVigor 15 it uses entry
                    // 9, so the price stops rising after the last tier.
                    PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyVigor, PurchaseConfig.arr.Count - 1)];
                    // Purchases remain while the VIP allowance exceeds today's count; with
                    // vigorCount 6 and DailyVigor 2 the dialog shows 4/6.
                    if (App.Prop.Player.VIPConf.vigorCount > App.Prop.Player.DailyVigor)
                    {
                        string hint1 = TextConfig.dic[2000].value;
                        // Config texts store line breaks as a backslash followed by n, so the
                        // Replace turns them into real newlines before display.
                        MsgFrame.ActiveYesNo(string.Format(hint1, purchaseConfig.energyPrice, (App.Prop.Player.VIPConf.vigorCount - App.Prop.Player.DailyVigor) + "/" + App.Prop.Player.VIPConf.vigorCount).Replace("\\n", "\n"), delegate
                        {
                            // Only the purchase request is sent; the player has to press play
                            // again after it goes through.
                            App.RPC.Remote.buyEnergy();
                        }, null);
                    }
                    else
                    {
                        // No purchases left today: the dialog offers the recharge page instead,
                        // with its button text taken from text entry 2004.
                        MsgFrame.ActiveFrame(string.Format(TextConfig.dic[2001].value, App.Prop.Player.DailyVigor).Replace("\\n", "\n"), MsgFrame.MsgType.MSG_YESNO, delegate
                        {
                                HallFrame.ActiveFrame(new RechargeData(true));
                        }, null, TextConfig.dic[2004].value);
                    }
                    return;
                }

                if (mType == Type.Elite)
                {
                    // Elite stages have a daily limit; with dailyLimit 3 and DailyCount 3 the
                    // remaining count is 0 and a reset is offered before any battle.
                    if (prop.Conf.dailyLimit - prop.DailyCount <= 0)
                    {
                        int resetCount = prop.ResetCount;
                        Debug.LogError("##### " + resetCount);
                        // Resets are limited per VIP level; prop.ResetCount is how many this stage
                        // has had today.
                        if (resetCount < App.Prop.Player.VIPConf.pveReset1Count)
                        {
                            // The reset price comes from the PurchaseConfig entry at min(10,
                            // resetCount), and the remaining resets are appended as left/total,
                            // e.g. 1 used of 3 gives 2/3.
                            string hint2 = string.Format(TextConfig.dic[609].value, PurchaseConfig.dic[Mathf.Min(10, resetCount)].resetAdvancedPve).Replace("\\n", "\n");
                            hint2 += string.Format(TextConfig.dic[2003].value, (App.Prop.Player.VIPConf.pveReset1Count - resetCount) + "/" + App.Prop.Player.VIPConf.pveReset1Count).Replace("\\n", "\n");
                            MsgFrame.ActiveYesNo(hint2, delegate
                            {
                                App.RPC.Remote.buyPVECount(_stageId);
                            }, null);
                        }
                        else
                        {
                            MsgFrame.ActiveFrame(string.Format(TextConfig.dic[2002].value, resetCount).Replace("\\n", "\n"), MsgFrame.MsgType.MSG_YESNO, delegate
                            {
                                    HallFrame.ActiveFrame(new RechargeData(true));
                            }, null, TextConfig.dic[2004].value);
                        }
                        return;
                    }
                }

                // The frame is deactivated before the team frame opens, so the two are not active
                // together.
                App.UI.DeActive(FrameID.STAGE_INFO_FRAME);
                TeamFrame.ActiveFrameByPVE(_stageId);
            };

            // The back button stays hidden; going back is handled by OnBack.
            NGUITools.SetActive(Script.BtnBackListener.gameObject, false);

            Script.BtnAwardListener.onClick = delegate (GameObject go)
            {
                HallFrame.ActiveFrame(new ShopData(ShopProp.ShopType.expedition));
            };
            // The checkbox only changes the requested type; Refresh then calls ChangeType, which
            // rebuilds the group list and pages when the type actually differs.
            Script.CBComListener.onClick = delegate (GameObject go)
            {
                StageInfoData data = _uiData as StageInfoData;
                if (data != null)
                {
                    data.Type = Type.Common;
                    Debug.Log(data.Type);
                }
                Refresh();
            };
            Script.CBEliteListener.onClick = delegate (GameObject go)
            {
                // Elite is locked below player level 11; unchecking the box undoes the toggle the
                // click already made, and the type is left as it was.
                if (App.Prop.Player.Level < 11)
                {
                    App.UI.ErrorMsg(TextConfig.dic[2005].value);
                    Script.CBEliteCheckbox.isChecked = false;
                    return;
                }
                StageInfoData data = _uiData as StageInfoData;
                if (data != null)
                {
                    data.Type = Type.Elite;
                }
                Refresh();

            };
            Script.BtnExplainListener.onClick = delegate (GameObject go)
            {
                App.UI.Active(FrameID.EXPEDITON_EXPLAIN_FRAME);
            };
            // Remaining expedition resets are MaxDailyPVE2 - DailyPVE2; with 2 and 1 the dialog
            // offers 1 more campReset, and with none left it offers the recharge page.
            Script.BtnRestartListener.onClick = delegate (GameObject go)
            {
                if (App.Prop.Player.MaxDailyPVE2 - App.Prop.Player.DailyPVE2 > 0)
                {
                    MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[2517].value, App.Prop.Player.MaxDailyPVE2 - App.Prop.Player.DailyPVE2), delegate
                    {
                        App.RPC.Remote.campReset();
                    }, null);
                }
                else
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[2518].value, MsgFrame.MsgType.MSG_YESNO, delegate
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null, TextConfig.dic[2004].value);
                }
            };

            //设置全屏都响应拖动翻页
            ScrollPageListener scrollListener = Script.DragColliderPanObj.AddComponent<ScrollPageListener>();
            // Swipes anywhere on the drag collider turn pages; ChangeType enables this listener
            // only for Common and Elite and uses free panel dragging for the other types.
            scrollListener.onFront = delegate ()
            {
                FrontPage();
            };
            scrollListener.onNext = delegate ()
            {
                NextPage();
            };

            UICenterOnChild dragCenter = Script.GroupsGridGrid.gameObject.GetComponent<UICenterOnChild>();
            if (dragCenter != null)
            {
                // Runs when a drag or spring move settles; the centered child's name is its group
                // index, set in ReFillStageIcon, so int.Parse recovers the page now in view.
                dragCenter.onFinished = delegate ()
                 {
                     int index = int.Parse(dragCenter.centeredObject.name);
                     // A locked page leaves the selection as it was; IsPveGroupOpen has already
                     // shown the reason as an error message.
                     if (!IsPveGroupOpen(index))
                         return;

                     if (SelectedIndex != index)
                     {
                         SelectedIndex = index;

                         // Only the pages next to the selection carry icons, so moving the
                         // selection needs a rebuild around the new index, which this requests.
                         RefillIconAndRefesh();

                         // Reopens paging for the next NextPage or FrontPage call.
                         mIsReCentered = true;
                     }
                 };
            }

            // The arrow buttons go through the same guarded paging as swipes.
            Script.FrontListener.onClick = delegate(GameObject go)
            {
                FrontPage();
            };
            Script.NextListener.onClick = delegate(GameObject go)
            {
                NextPage();
            };

            //征途地图设置遮罩宽度
            Vector3 scaleOld = Script.ExpeditionMaskSprite.transform.localScale;
            // A width of 200 is below the 500 threshold used in RefreshStageGroup and
            // CalculateCampFog, so the fog mask starts hidden until CalculateCampFog widens it.
            Script.ExpeditionMaskSprite.transform.localScale = new Vector3(200, scaleOld.y, scaleOld.z);

            // Registers the buttons under fixed string keys so tutorial steps can find them.
            tutorial.TutorialManager.Get().RegistUIButton(Script.BtnPlayListener, "stage_info_paly");
            tutorial.TutorialManager.Get().RegistUIButton(Script.BtnRestartListener, "expedition_restart");
        }

        mFirstOpenFrame = true;
        // mState still holds its default Stage here, so ChangeState does not skip this call and
        // the map root is shown instead of the detail root.
        ChangeState(State.StageGroup);
        base.Init();
    }

    /// <summary>
    /// Destroys every pooled and generated object and empties all four lists, so the next Init and
    /// Refresh start with empty pools.
    /// </summary>
    public override void DeInit()
    {
        foreach (GameObject pveObj in enemyObjList)
        {
            NGUITools.Destroy(pveObj);
        }
        enemyObjList.Clear();

        foreach (GameObject equipObj in equipObjList)
        {
            NGUITools.Destroy(equipObj);
        }
        equipObjList.Clear();

        foreach (GameObject item in _StrageGroupItemList)
        {
            NGUITools.Destroy(item);
        }
        _StrageGroupItemList.Clear();

        foreach (UISprite item in pointList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        pointList.Clear();

        base.DeInit();
    }

    /// <summary>
    /// Expects _uiData to be a StageInfoData; its Type picks the global UI state before the frame
    /// switches back to the map.
    /// </summary>
    public override void Active()
    {
        if (Script != null)
        {
            StageInfoData data = _uiData as StageInfoData;
            switch (data.Type)
            {
                case Type.CavernsOfTime:
                    UIState.SetState(UIState.State.LIGHT_STONE);
                    break;
                case Type.Trials:
                    UIState.SetState(UIState.State.HERO_TRY);
                    break;
                default:
                    UIState.SetState(UIState.State.UNKNOWN);
                    break;
            }

            // Every activation lands on the map, even if the frame was last left on a stage's
            // detail panel.
            ChangeState(State.StageGroup);

            // The jump to the last opened page happens only when no stage pointer is pending, so
            // it does not override the page chosen by DisplayStageGroupByStageId; the flag is
            // consumed once.
            if (pointToStageId == -1 && MoveToLastPage)
            {
                MoveToTheLastPage();
                MoveToLastPage = false;
            }
        }
        base.Active();
    }

    /// <summary>
    /// Releases the enemy and drop icons, which RefreshStage recreates on demand, but keeps the
    /// pages and dots so the map survives until the next refill.
    /// </summary>
    public override void DeActive()
    {
        // release memory，to improve memory usage.
        foreach (GameObject pveObj in enemyObjList)
        {
            GameObject.Destroy(pveObj);
        }
        enemyObjList.Clear();

        foreach (GameObject equipObj in equipObjList)
        {
            GameObject.Destroy(equipObj);
        }
        equipObjList.Clear();

        if (Script)
            NGUITools.SetActive(Script.ArrowSprite.gameObject, false);

        base.DeActive();
    }

    /// <summary>
    /// From the detail panel it returns to the map and reports false, keeping the frame open; from
    /// the map it arms MoveToLastPage, closes the frame and reports true.
    /// </summary>
    public override bool OnBack()
    {
        if (mState == StageInfoFrame.State.Stage)
        {
            ChangeState(StageInfoFrame.State.StageGroup);
            Refresh();
            return false;
        }
        else
        {
            MoveToLastPage = true;
            App.UI.DeActive(FrameID.STAGE_INFO_FRAME);
            return true;
        }
    }

    /// <summary>
    /// Order matters: ChangeType runs first because it may rebuild _pveGroupConfigList and force
    /// the map state, then the selection is clamped to the new list before either panel is drawn.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        if (Script == null)
            return;

        StageInfoData data = _uiData as StageInfoData;
        if (data != null)
        {
            ChangeType(data.Type);
        }

        // With no groups of this type nothing more is drawn, including the background.
        if (_pveGroupConfigList.Count < 1)
            return;

        // Keeps the selection inside the list after a type change, e.g. 5 groups and index 7 gives
        // 4; the setter also refreshes the dots.
        if (SelectedIndex >= _pveGroupConfigList.Count)
            SelectedIndex = _pveGroupConfigList.Count - 1;

        if (mState == State.Stage)
        {
            RefreshStage();
        }
        else if (mState == State.StageGroup)
        {
            RefreshStageGroup();
        }

        bool isShowElite = (mType == Type.Elite);
        NGUITools.SetActive(Script.PanEliteObj, isShowElite && mState == State.Stage);

        // Since && binds tighter than ||, this reads (not Stage, Common or Elite, no hint and the
        // arrow sits under a stage icon) or (Expedition with camp teams); ReFillStageIcon parks
        // the arrow under ScrollViewObj, which the name test detects.
        NGUITools.SetActive(Script.ArrowSprite.gameObject,
            (mState != State.Stage) 
            && ((mType == Type.Elite || mType == Type.Common) && !App.UI.IsHintShow() && !Script.ArrowSprite.gameObject.transform.parent.name.Equals(Script.ScrollViewObj.name)) 
                || (mType == Type.Expedition && App.Prop.CampTeams.Count > 0));
        NGUITools.SetActive(Script.TitlePicSprite.gameObject, mState == State.StageGroup && (mType == Type.Expedition || mType == Type.Common || isShowElite));

        Vector3 posOld = Script.TitlePicSprite.transform.localPosition;
        // Expedition centers the title at x 0; every other type moves it to x -156, keeping y and
        // z.
        Script.TitlePicSprite.transform.localPosition = new Vector3(mType == Type.Expedition ? 0 : -156, posOld.y, posOld.z);

        // The hint layer is raised only on the map while a pointer stage is pending.
        App.UI.SetHintLayer(false, (mState == State.StageGroup) && (PointStageId >= 0), 0);
        //设置背景
        SetBackGroundByType((int)mType);
    }

    /// <summary>
    /// Opens the map at the group holding stageId and marks that stage for the hint pointer;
    /// unknown stage or group ids leave everything unchanged.
    /// </summary>
    public void DisplayStageGroupByStageId(int stageId)
    {
        if (!PVEConfig.dic.ContainsKey(stageId))
            return;

        PVEConfig stageConfig = PVEConfig.dic[stageId];
        if (!PVEGroupConfig.dic.ContainsKey(stageConfig.pveGroupID))
            return;

        PVEGroupConfig stageGroupConfig = PVEGroupConfig.dic[stageConfig.pveGroupID];

        // Writing the field instead of the property avoids the setter's hint hiding, and the
        // refill flag rebuilds the pages so AddStageIcon can show the hint on the matching icon.
        pointToStageId = stageId;
        mNeedRefill = true;
        // E.g. a stage in the third Common group of PVEGroupConfig.arr selects index 2; the frame
        // is then opened through HallFrame with that group's type.
        SelectedIndex = GetGroupIndexByStageId(stageId);

        StageInfoData data = new StageInfoData((Type)stageGroupConfig.type, State.StageGroup);
        HallFrame.ActiveFrame(data);
    }

    /// <summary>
    /// Shows the detail panel for stageId without checking it; RefreshStage returns early when the
    /// id is not in PVEConfig.
    /// </summary>
    public void DisplayStageByStageId(int stageId)
    {
        _stageId = stageId;
        ChangeState(State.Stage);
        Refresh();
    }

    /// <summary>
    /// Appends in argument order and keeps duplicates.
    /// </summary>
    public void AddBackFrames(params IFrame[] frames)
    {
        for (int i = 0; i < frames.Length; i++)
        {
            _backFrames.Add(frames[i]);
        }
    }

    /// <summary>
    /// When the frame is not active the flags wait for the next Refresh; MoveToLastPage is also
    /// armed for the next activation.
    /// </summary>
    public void RefillIconAndRefesh()
    {
        MoveToLastPage = true;
        mNeedRefill = true;
        if (Actived)
            Refresh();
    }

    /// <summary>
    /// Fills the detail panel: title, description, vigor cost, boss and enemy icons from wave3,
    /// drop icons from hintItemIDs, stars, mop-up buttons and, for elite groups, the remaining
    /// daily count.
    /// </summary>
    public void RefreshStage()
    {
        if (!PVEConfig.dic.ContainsKey(_stageId))
            return;

        // 填充PVE数据
        PVEConfig config = PVEConfig.dic[_stageId];
        if (!PVEGroupConfig.dic.ContainsKey(config.pveGroupID))
            return;

        PVEGroupConfig pVEGroupConfig = PVEGroupConfig.dic[config.pveGroupID];

        // The title joins group and stage names, e.g. group A and stage B give A·B.
        Script.TitleLabel.text = pVEGroupConfig.name + "·" + config.name;
        // flush description.
        string strDesc = config.desc;
        Script.StageDescLabel.text = strDesc.Replace("\\n", "\n");

        // 体力消耗。
        Script.PowerCostLabel.text = config.vigorCost.ToString();

        // wave3[0] goes in the boss slot and the enemy row starts at wave3[1]; with an empty wave3
        // this slot is neither filled nor shown here.
        bool isContainBoss = config.wave3.Length > 0;
		if(isContainBoss)
		{
			UnitProp.RefreshUI(Script.BossIconScript,  new MonsterProp(config.wave3[0]));
            UnitProp.ShowLv(Script.BossIconScript, false);
            NGUITools.SetActive(Script.BossIconScript.gameObject, true);
            UIEventListener evtListener = Script.BossIconScript.gameObject.GetComponent<UIEventListener>();
            // Assigned with =, so each refresh replaces the previous stage's handler; the tooltip
            // receives the monster id while pressed and 0 on release.
            evtListener.onPress = delegate(GameObject go, bool state)
            {
                EquipToolTip.Instance.Show(state?config.wave3[0]:0, true);
            };
		}

        // 敌人头像(不需战斗的必然也不存在敌人,wave3无效)
        int i = 1;
        // Pool index i - 1 shows wave3[i], and only i from 1 to 4 is displayed, so at most four
        // enemies; e.g. a wave3 of length 7 fills slots 0 to 3 and hides slots 4 and 5 if they
        // exist.
        for (; i < config.wave3.Length; i++)
        {
            int monsterId = config.wave3[i];
            if (i < 5)
            {
                // The pool grows only when a slot is missing, so icons are created once and reused
                // on later refreshes.
                if (enemyObjList.Count <= i - 1)
                {
                    // A bare parent goes into the grid so the icon can sit offset inside its cell
                    // at y -9.19 while the grid positions the parent.
                    GameObject enemyParentObj = new GameObject();
                    enemyParentObj.transform.parent = Script.EnemyGridGrid.transform;      // 设置父类对象为图标列表预设
                    enemyParentObj.transform.localScale = Vector3.one;
                    enemyParentObj.transform.localPosition = Vector3.zero;

                    GameObject enemyIconObj = App.UI.InsHeroIconTmp(enemyParentObj.transform, Script.EnemyGridGrid.gameObject.layer);
                    enemyIconObj.transform.localPosition = new Vector3(0, -9.19f, 0);
                    enemyObjList.Add(enemyParentObj);
                }
                enemyObjList[i - 1].SetActive(true);

                HeroIconScript enemyIconScript = enemyObjList[i - 1].GetComponentInChildren<HeroIconScript>();
                if (enemyIconScript != null)
                {
                    UnitProp.RefreshUI(enemyIconScript, new MonsterProp(monsterId));
                    UnitProp.ShowLv(enemyIconScript, false);

                    enemyIconScript.name = "0";

                    UIEventListener eventListener = enemyIconScript.gameObject.GetComponent<UIEventListener>();

                    // monsterId is declared inside the loop body, so each closure keeps its own id
                    // rather than the last one.
                    eventListener.onPress = delegate (GameObject go, bool state)
                    {
                        EquipToolTip.Instance.Show(state ? monsterId : 0);
                    };
                }
            }
            else
            {
                if (enemyObjList.Count > i - 1)
                {
                    // Slots past four are hidden, not destroyed, so the pool keeps them for later
                    // stages.
                    enemyObjList[i - 1].gameObject.SetActive(false);        // 不进行销毁操作
                }
            }
        }
        // 多余的敌人图标进行隐藏
        for (int j = i - 1; j < enemyObjList.Count; j++)
        {
            // After the loop i equals wave3.Length, or 1 when wave3 is empty, so hiding starts at
            // slot i - 1; a three-entry wave3 keeps slots 0 and 1 and hides the rest, and an empty
            // one hides all.
            enemyObjList[j].gameObject.SetActive(false);
        }
        // Asks the grid to lay out its children again on its next update, after the slots were
        // shown or hidden.
        Script.EnemyGridGrid.repositionNow = true;

        // 掉落装备
        i = 0;
        foreach (int itemID in config.hintItemIDs)
        {
            // Unknown item ids are logged and skipped without advancing i, so the shown drops stay
            // contiguous.
            if (!ItemConfig.dic.ContainsKey(itemID))
            {
                Debug.LogError("Invalid itemID:" + itemID + " in PveConfig.hintItemIDs,  PveConfig id:" + config.id);
                continue;
            }

            ItemConfig itemConfig = ItemConfig.dic[itemID];
            // At most five drops are shown, in pool slots 0 to 4.
            if (i < 5)
            {
                if (equipObjList.Count <= i)
                {
                    GameObject item = App.UI.InsItemIconTmp(Script.EquipGridGrid.transform, Script.EquipGridGrid.gameObject.layer);
                    equipObjList.Add(item);
                }
                equipObjList[i].SetActive(true);

                ItemIconScript itemScript = equipObjList[i].GetComponent<ItemIconScript>();

                if (itemScript != null)
                {
                    UIEventListener eventListener = itemScript.gameObject.GetComponent<UIEventListener>();

                    // itemConfig is declared per iteration, so each icon's tooltip shows its own
                    // item; null is passed on release.
                    eventListener.onPress = delegate (GameObject go, bool state)
                    {
                        EquipToolTip.Instance.Show(state ? itemConfig : null);
                    };

                    ItemProp.RefreshUI(itemScript, itemConfig);
                }
            }
            else
            {
                if (equipObjList.Count > i)
                {
                    equipObjList[i].gameObject.SetActive(false);
                }
            }
            ++i;
        }
        // 多余的装备图标进行隐藏
        for (int j = i; j < equipObjList.Count; j++)
        {
            // Hides slots from the number of valid drops onward; e.g. two valid ids leave slots 2
            // and up hidden.
            equipObjList[j].gameObject.SetActive(false);
        }
        // 必须调用该接口。故意吧。
        Script.EquipGridGrid.repositionNow = true;

        // Elite-ness comes from the stage's group config, not from mType, and decides both the
        // multi-raid count and the daily count label.
        bool isElite = (pVEGroupConfig.type == (int)Type.Elite ? true : false);
        PVEProp prop = App.Prop.GetPVEByID(_stageId);
        // The star row appears only for stages that can be rated; Appraisal 2 lights the first two
        // of the three stars.
        NGUITools.SetActive(Script.Star0Sprite.transform.parent.gameObject, prop.Conf.isAppraisal);// 可评价

        NGUITools.SetActive(Script.Star0Sprite.gameObject, prop.Appraisal > 0);
        NGUITools.SetActive(Script.Star1Sprite.gameObject, prop.Appraisal > 1);
        NGUITools.SetActive(Script.Star2Sprite.gameObject, prop.Appraisal > 2);

        GameObject  freeCountObj = Script.BtnMopUpListener.gameObject.transform.parent.gameObject;
        // Mop-up needs a Common or Elite stage with three stars and either a VIP level above 0 or
        // at least one of item 6301 held.
        NGUITools.SetActive(freeCountObj, ((mType == Type.Common || mType == Type.Elite) && prop.Appraisal >= 3 && (App.Prop.Player.VIP > 0 || App.Prop.GetItemByID(6301).Count > 0)));
        Script.FreeCountLabel.text = App.Prop.GetItemByID(6301).Count.ToString();

        //精英还可以扫荡3次
        bool CanOneClickRaidTen = VIPConfig.dic[App.Prop.Player.VIP].oneClickRaidTen;
        NGUITools.SetActive(Script.BtnMopUpTenListener.gameObject, CanOneClickRaidTen);
        Script.MopUpCountLabel.text = string.Format(TextConfig.dic[2006].value, (isElite ? 3 : 10));

        // The raid handlers are reassigned on each refresh so they capture the current stage's
        // prop and isElite; the multi-raid asks for 3 runs on elite stages and 10 otherwise.
        Script.BtnMopUpListener.onClick = delegate (GameObject go)
        {
            Mopup(prop, 1);
        };

        Script.BtnMopUpTenListener.onClick = delegate (GameObject go)
        {
            Mopup(prop, isElite ? 3 : 10);
        };

        if (isElite)
            RefreshElite();
    }

    /// <summary>
    /// Syncs the map chrome with the selected group's type, then rebuilds the pages only when
    /// mNeedRefill is set.
    /// </summary>
    public void RefreshStageGroup()
    {
        if (!Script)
            return;

        if (SelectedIndex < 0 || SelectedIndex >= _pveGroupConfigList.Count)
            return;

        // The checkbox for the current type is checked and its collider disabled, so only the
        // other type can be clicked; for Expedition, CavernsOfTime and Trials both boxes are
        // unchecked and clickable.
        Script.CBComCheckbox.isChecked = (_pveGroupConfigList[SelectedIndex].type == (int)Type.Common);
        Script.CBEliteCheckbox.isChecked = (_pveGroupConfigList[SelectedIndex].type == (int)Type.Elite);
        Script.CBComCheckbox.collider.enabled = !(_pveGroupConfigList[SelectedIndex].type == (int)Type.Common);
        Script.CBEliteCheckbox.collider.enabled = !(_pveGroupConfigList[SelectedIndex].type == (int)Type.Elite);

        // Each group type has its own panel: the Expedition map and fog mask, a shared panel for
        // CavernsOfTime and Trials, and the main group panel for Common and Elite.
        NGUITools.SetActive(Script.ExpeditionObj, _pveGroupConfigList[SelectedIndex].type == (int)Type.Expedition);
        NGUITools.SetActive(Script.ExpeditionMaskSprite.gameObject, _pveGroupConfigList[SelectedIndex].type == (int)Type.Expedition);
        
        NGUITools.SetActive(
            Script.TrailsObj,
            (_pveGroupConfigList[SelectedIndex].type == (int)Type.CavernsOfTime || _pveGroupConfigList[SelectedIndex].type == (int)Type.Trials));
        NGUITools.SetActive(
            Script.StageGroupMainObj,
            (_pveGroupConfigList[SelectedIndex].type == (int)Type.Common || _pveGroupConfigList[SelectedIndex].type == (int)Type.Elite));
       
        Script.TitlePicSprite.spriteName = _pveGroupConfigList[SelectedIndex].titleRes;
        Script.TitlePicSprite.MakePixelPerfect();

        UICenterOnChild dragCenter = Script.GroupsGridGrid.GetComponent<UICenterOnChild>();
        // The expedition map is a single page, so snapping to a child is turned off and the panel
        // scrolls freely.
        dragCenter.enabled = !(_pveGroupConfigList[SelectedIndex].type == (int)Type.Expedition);

        Script.ExpeditionCountLabel.text = (App.Prop.Player.MaxDailyPVE2 - App.Prop.Player.DailyPVE2).ToString();

        // The arrows hide at the ends; with a single group both are hidden.
        NGUITools.SetActive(Script.FrontListener.gameObject, !(SelectedIndex == 0));
        NGUITools.SetActive(Script.NextListener.gameObject, !(SelectedIndex == _pveGroupConfigList.Count - 1));

        // 征途
        UILabel label = Script.BtnRestartListener.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            // The restart button text depends on whether any camp teams exist.
            label.text = App.Prop.CampTeams.Count > 0 ? TextConfig.dic[40101].value : TextConfig.dic[40100].value;
        }

        if (mNeedRefill)
        {
            ReFillStageIcon();
            if (mType == Type.Expedition)
            {
                // The fog needs the rebuilt page, so it is computed right after the refill and
                // only for Expedition.
                CalculateCampFog();
            }
            mNeedRefill = false;
        }
        // Final mask visibility: it shows only for Expedition and only once CalculateCampFog has
        // made it wider than 500.
        NGUITools.SetActive(Script.ExpeditionMaskSprite.gameObject, Script.ExpeditionMaskSprite.transform.localScale.x > 500 && mType == Type.Expedition);
    }

    /// <summary>
    /// Rebuilds every page of the group grid around SelectedIndex and scrolls the panel to the
    /// selected one.
    /// </summary>
    private void ReFillStageIcon()
    {
        // The arrow may be parented under an icon inside a page about to be destroyed; moving it
        // under ScrollViewObj first keeps it alive, and that parent then marks it as attached to
        // no stage.
        Script.ArrowSprite.transform.parent = Script.ScrollViewObj.transform;
        NGUITools.SetActive(Script.ArrowSprite.gameObject, false);

        foreach (GameObject item in _StrageGroupItemList)
        {
            NGUITools.Destroy(item);
        }
        _StrageGroupItemList.Clear();

        // The last opened stage drives the current marker and arrow; a Common player with none yet
        // uses the first stage of the first group, Elite keeps the negative value, and other types
        // pass 0.
        int stageId = 0;
        if (mType == Type.Common || mType == Type.Elite)
        {
            stageId = App.Prop.GetLastOpenedPveId((int)mType);
            if (stageId < 0 && mType == Type.Common)
            {
                stageId = _pveGroupConfigList[0].pveIDs[0];
            }    
        }

        for (int i = 0; i < _pveGroupConfigList.Count; i++)
        {
            // Only the selected page and its two neighbors get real content; e.g. with 6 groups
            // and index 2, pages 1 to 3 are built and pages 0, 4 and 5 are empty 923 by 640
            // placeholders, which keeps the grid spacing right.
            if (i > SelectedIndex + 1 || i < SelectedIndex - 1)
            {
                GameObject obj = new GameObject();
                obj.transform.parent = Script.GroupsGridGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.AddComponent<UISprite>();
                obj.transform.localScale = new Vector3(923, 640, 1);  
                obj.name = i.ToString();
                _StrageGroupItemList.Add(obj);
            }
            else
            {
                PVEGroupConfig config = _pveGroupConfigList[i];
                GameObject obj = UFRuntime.Instantiate(Script.StrageGroupItemObj) as GameObject;
                if (obj != null)
                {
                    StrageGroupItemNGUI item = obj.GetComponent<StrageGroupItemNGUI>();
                    if (item != null)
                    {
                        FillGroupItem(item, config, stageId);
                        _StrageGroupItemList.Add(item.gameObject);
                        obj.transform.parent = Script.GroupsGridGrid.transform;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = Vector3.zero;
                        // The page name is its group index, which the centering callback parses
                        // back into SelectedIndex.
                        obj.name = (i).ToString();
                        NGUITools.SetActive(obj, true);
                    }
                }
            }
        }

        Script.GroupsGridGrid.Reposition();

        UIDraggablePanel draggablePanel = Script.ScrollViewObj.GetComponent<UIDraggablePanel>();
        
        if(mType != Type.Expedition)
        {
            draggablePanel.ResetPosition();
            // Pages are 923 wide, so index 2 moves the panel 1846 to the left after resetting it;
            // Expedition keeps the reset done in ChangeType instead.
            draggablePanel.MoveRelative(new Vector3(-SelectedIndex * 923.0f, 0, 0));
        }
    }

    /// <summary>
    /// Shows remaining and total elite runs, e.g. limit 3 with 1 used gives 2 / 3.
    /// </summary>
    private void RefreshElite()
    {
        PVEProp prop = App.Prop.GetPVEByID(_stageId);
        if (prop == null)
            return;

        Script.ElitePlayCountLabel.text = (prop.Conf.dailyLimit - prop.DailyCount).ToString() + " / " + prop.Conf.dailyLimit;
    }

    //根据对应组ID设置周围背景
    private void SetBackGroundByType(int stageGroupType)
    {
        // Swaps sprites per group type across the background root, star row, embellishments, mask
        // and trials title; each object's spriteNameArray is indexed by type - 1, the literal
        // string "null" hides the object, and arrays too short leave it untouched. For Elite, 2,
        // element 1 is used; types below 1 change nothing.
        if (stageGroupType < 1)
            return;

        foreach (Transform item in Script.ReplaceRootObj.transform)
        {
            SpriteNameScript replaceNameScript = item.gameObject.GetComponent<SpriteNameScript>();
            if (replaceNameScript == null
                || replaceNameScript.spriteNameArray == null
                || replaceNameScript.spriteNameArray.Length < stageGroupType)
                continue;

            if (!replaceNameScript.spriteNameArray[stageGroupType - 1].Equals("null"))
            {
                UISprite replaceSprite = item.GetComponent<UISprite>();
                if (replaceSprite != null)
                {
                    replaceSprite.spriteName = replaceNameScript.spriteNameArray[stageGroupType - 1];
                    NGUITools.SetActive(item.gameObject, true);
                }
            }
            else
            {
                NGUITools.SetActive(item.gameObject, false);
            }
        }

        //替换评价星星
        foreach (Transform item in Script.Star0Sprite.transform.parent)
        {
            // The same swap runs over the star row children, so the star sprites follow the group
            // type too.
            SpriteNameScript replaceNameScript = item.gameObject.GetComponent<SpriteNameScript>();
            if (replaceNameScript == null
                || replaceNameScript.spriteNameArray == null
                || replaceNameScript.spriteNameArray.Length < stageGroupType)
                continue;

            if (!replaceNameScript.spriteNameArray[stageGroupType - 1].Equals("null"))
            {
                UISprite replaceSprite = item.GetComponent<UISprite>();
                if (replaceSprite != null)
                {
                    replaceSprite.spriteName = replaceNameScript.spriteNameArray[stageGroupType - 1];
                    NGUITools.SetActive(item.gameObject, true);
                }
            }
            else
            {
                NGUITools.SetActive(item.gameObject, false);
            }
        }

        foreach (Transform child in Script.EmbellishObj.transform)
        {
            // Children without a UISprite are skipped before their name list is read.
            UISprite replaceSprite = child.gameObject.GetComponent<UISprite>();
            if (replaceSprite == null)
            {
                continue;
            }

            SpriteNameScript replaceNameScript = replaceSprite.gameObject.GetComponent<SpriteNameScript>();
            if (replaceNameScript == null
                || replaceNameScript.spriteNameArray == null 
                || replaceNameScript.spriteNameArray.Length < stageGroupType)
                continue;
            
            if (!replaceNameScript.spriteNameArray[stageGroupType - 1].Equals("null"))
            {
                replaceSprite.spriteName = replaceNameScript.spriteNameArray[stageGroupType - 1];
                NGUITools.SetActive(replaceSprite.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(replaceSprite.gameObject, false);
            }
        }
       
        //背景遮罩
        SpriteNameScript maskSpriteScript = Script.MaskSprite.gameObject.GetComponent<SpriteNameScript>();
        if (maskSpriteScript != null && maskSpriteScript.spriteNameArray != null && maskSpriteScript.spriteNameArray.Length >= stageGroupType)
        {
            if (maskSpriteScript.spriteNameArray[stageGroupType - 1].Equals("null"))
            {
                NGUITools.SetActive(Script.MaskSprite.gameObject, false);
            }
            else
            {
                Script.MaskSprite.spriteName = maskSpriteScript.spriteNameArray[stageGroupType - 1];
                NGUITools.SetActive(Script.MaskSprite.gameObject, true);
            }
        }

        //时空和试炼洞底部标题背景
        SpriteNameScript sprite = Script.TrailsTtileBgSprite.gameObject.GetComponent<SpriteNameScript>();
        if (sprite != null && sprite.spriteNameArray != null && sprite.spriteNameArray.Length >= stageGroupType)
        {
            if (!sprite.spriteNameArray[stageGroupType - 1].Equals("null"))
            {
                Script.TrailsTtileBgSprite.spriteName = sprite.spriteNameArray[stageGroupType - 1];
                Script.TrailsTtileBgSprite.MakePixelPerfect();
                // TrailsObj is shown only on the map; Refresh calls this after RefreshStageGroup,
                // so this setting is the one that stays.
                NGUITools.SetActive(Script.TrailsObj.gameObject, mState != State.Stage);
            }
            else
            {
                NGUITools.SetActive(Script.TrailsObj.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Does nothing when the state is unchanged, so callers may call it freely; otherwise it
    /// switches between the detail root and the map root.
    /// </summary>
    private void ChangeState(State state)
    {
        if (mState == state)
            return;

        mState = state;

        NGUITools.SetActive(Script.StageMainObj, mState == State.Stage);
        NGUITools.SetActive(Script.StageGroupMainObj, mState == State.StageGroup);

        // 准备界面下不显示任何东西
        NGUITools.SetActive(Script.EliteStageObjObj, mState == State.Stage);
    }

    /// <summary>
    /// Rebuilds the group list only when the type changes or the list is empty, so repeated Refresh
    /// calls leave pages and dots alone.
    /// </summary>
    public void ChangeType(Type type)
    {
        if (mType != type 
            || _pveGroupConfigList.Count < 1)
        {
            mType = type;
            _pveGroupConfigList.Clear();
            mNeedRefill = true;

            if (mType == Type.Expedition)
            {
                // Expedition has no group configs; one group is built in code with fixed title and
                // background names, and the scroll panel is reset if pages already exist.
                PVEGroupConfig t = new PVEGroupConfig();
                t.type = (int)Type.Expedition;
                // NOTE: string constant.
                t.titleRes = "xukongyuanzheng";
                t.background = "crusade_map_bg_1";
                _pveGroupConfigList.Add(t);
                if (Script.GroupsGridGrid.transform.childCount != 0)
                {
                    UIDraggablePanel draggablePanel = Script.ScrollViewObj.GetComponent<UIDraggablePanel>();
                    draggablePanel.ResetPosition();
                }
            }
            else
            {
                // Keeps PVEGroupConfig.arr order, which GetGroupIndexByStageId relies on to map a
                // stage to a page index.
                foreach (PVEGroupConfig item in PVEGroupConfig.arr)
                {
                    if (item.type == (int)type)
                    {
                        _pveGroupConfigList.Add(item);
                    }
                }
            }
            ResetPoints();

            ScrollPageListener scrollPageListener = Script.DragColliderPanObj.GetComponent<ScrollPageListener>();
            UIDragPanelContents dragPanelContents = Script.DragColliderPanObj.GetComponent<UIDragPanelContents>();
            // Common and Elite page by swipes; the other types drag the panel freely, and exactly
            // one of the two components is enabled.
            scrollPageListener.enabled = (mType == Type.Elite || mType == Type.Common);
            dragPanelContents.enabled = !scrollPageListener.enabled;

            // A type change always returns to the map.
            ChangeState(State.StageGroup);

            // Jumps to the last opened page only when no pointer stage was requested.
            if (scrollPageListener.enabled && PointStageId == -1)
            {
                MoveToTheLastPage();
            }
        }
    }

    /// <summary>
    /// Computes the stage's display flags now, then requests its icon texture and builds the icon
    /// inside the load callback; listener is assigned in that callback, so the value returned is
    /// whatever it holds when ReqTexture returns.
    /// </summary>
    private UIEventListener AddStageIcon(GameObject containerObj, Vector3 pos, int stageId, int lastopenedStageId, int index)
    {
        UIEventListener listener = null;

        if (Script)
        {
            PVEProp prop = null;

            bool colorful;
            bool repeatable;//多次
            bool isappraisal;
            bool isBossStage;
            bool isElite;
            bool isCurrent;
            bool canClick;
            bool inOpenTime;

            int groupId = 0;

            // For an unknown stage every flag is false except isElite, which picks the elite
            // circle icon and so keeps the code from reading PVEConfig.dic[stageId] for the icon
            // name.
            if (!PVEConfig.dic.ContainsKey(stageId))
            {
                colorful = repeatable = false;
                isappraisal = isBossStage = isCurrent = canClick = inOpenTime = false;
                isElite = true;
            }
            else
            {
                bool passed = App.Prop.HasPassedPveID(stageId);
                prop = App.Prop.GetPVEByID(stageId);
                repeatable = prop.Conf.repeatable;

                // Stars show only on passed stages that can be rated; isElite marks passed
                // one-time stages and isCurrent the last opened one-time stage.
                isappraisal = prop.Conf.isAppraisal && passed;
                isBossStage = (lastopenedStageId == stageId);
                isElite = (passed && !repeatable);
                isCurrent = (!repeatable && lastopenedStageId == stageId);

                // 时空裂缝开放
                inOpenTime = false;
                groupId = PVEConfig.dic[stageId].pveGroupID;
                PVEGroupConfig pVEGroupConfig = PVEGroupConfig.dic[groupId];
                if (pVEGroupConfig.week.Length == 0)
                {
                    inOpenTime = true;
                }
                else
                {
                    // Days roll over at 05:00: the clock is shifted back five hours and Sunday
                    // becomes 7, giving 1 for Monday to 7 for Sunday; e.g. Monday 03:00 counts as
                    // Sunday, 7.
                    DateTime srvLocalTime = App.Clock.LocalTime;
                    DateTime newDateTime = srvLocalTime.AddHours(-5);
                    DayOfWeek week = newDateTime.DayOfWeek;
                    int newWeekInt = (week == DayOfWeek.Sunday) ? 7 : (int)week;
                    foreach (int weekItem in pVEGroupConfig.week)
                    {
                        if (weekItem == newWeekInt)
                        {
                            inOpenTime = true;
                            break;
                        }
                    }
                }

                // An active storm activity opens CavernsOfTime stages on every day.
                if (CanOpenStorm())
                {
                    inOpenTime = true;
                }

                // Before the open-time gate, a stage is colored when its repeatable flag equals
                // its passed flag, when it is the last opened, or for CavernsOfTime and Trials;
                // e.g. a passed repeatable stage and an unpassed one-time stage are colored, a
                // passed one-time stage is gray.
                colorful = (repeatable == passed || (lastopenedStageId == stageId) || mType == Type.CavernsOfTime || mType == Type.Trials) && inOpenTime;//多次出现，最后开启出现 ,可进入永久出现
                // Clickable stages are passed repeatable ones, the last opened one, or any
                // CavernsOfTime or Trials stage; open time does not affect this, only the color
                // and the tutorial enable event.
                canClick = (repeatable && passed) || ((lastopenedStageId == stageId) || mType == Type.CavernsOfTime) || mType == Type.Trials;
            }

            // Icon choice goes elite circle first, then the current-stage circle, otherwise the
            // stage's own icon from PVEConfig.
            string resStr = string.Empty;
            // 图标
            if (isElite)
            {
                resStr = "stagecircle_elite";
            }
            else if (isCurrent)
            {
                resStr = "stagecircle_current";
            }
            else
            {
                resStr = PVEConfig.dic[stageId].icon;
            }

            if(!string.IsNullOrEmpty(resStr))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, resStr + ".bundle"), delegate (UnityEngine.Texture tex)
                {
                    GameObject stageIconObj = new GameObject("StageIcon");      // 不能有空格，否则NGUI就不响应鼠标穿透
                    NGUITools.SetLayer(stageIconObj, containerObj.layer);
                    stageIconObj.transform.parent = containerObj.transform;
                    // Textures under 50 pixels high are scaled by 1.3.
                    stageIconObj.transform.localScale = tex.height < 50 ? new Vector3(1.3f, 1.3f, 1f) : Vector3.one;
                    stageIconObj.transform.localPosition = pos;

                    // Icons forward input to the paging listener for Common and Elite and to the
                    // draggable panel for other types, so dragging on an icon still moves the map.
                    if (mType == Type.Elite || mType == Type.Common)
                    {
                        ScrollPageListener scrollPageListener = stageIconObj.AddComponent<ScrollPageListener>();
                        scrollPageListener.onFront = delegate ()
                        {
                            FrontPage();
                        };
                        scrollPageListener.onNext = delegate ()
                        {
                            NextPage();
                        };
                    }
                    else
                    {
                        UIDragPanelContents dragPanelContents = stageIconObj.AddComponent<UIDragPanelContents>();
                        dragPanelContents.draggablePanel = Script.ScrollViewObj.GetComponent<UIDraggablePanel>();
                    }

                     // ps: It is NGUI texture material.
                    Material material = colorful ? UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored")) : UFRuntime.GetMaterial(tex, Shader.Find("Custom/GrayedMask"));
                    GameObject childStageIconObj = new GameObject("Icon");
                    NGUITools.SetLayer(childStageIconObj, containerObj.layer);

                    UITexture uiTexture = childStageIconObj.AddComponent<UITexture>();
                    uiTexture.pivot = UIWidget.Pivot.Bottom;
                    uiTexture.transform.parent = stageIconObj.transform;
                    // The widget's size is set through its local scale, texture width by height.
                    uiTexture.transform.localScale = new Vector3(tex.width, tex.height, 1);
                    uiTexture.transform.localPosition = Vector3.zero;
                    // Gray stages use a material with the gray mask shader, colored ones the plain
                    // transparent shader.
                    uiTexture.material = material;

                    // Colored repeatable stages get a yellow-masked copy behind them, 5 percent
                    // larger and at z 0.1, with a component that animates its alpha.
                    if (colorful && repeatable)
                    {
                        GameObject boardIconObj = new GameObject("IconBg");
                        NGUITools.SetLayer(boardIconObj, containerObj.layer);
                        UITexture boardTexture = boardIconObj.AddComponent<UITexture>();
                        boardTexture.pivot = UIWidget.Pivot.Bottom;
                        boardTexture.transform.parent = stageIconObj.transform;
                        boardTexture.transform.localScale = uiTexture.transform.localScale * 1.05f;// 稍大些
                        boardTexture.transform.localPosition = new Vector3(0, 0, 0.1f);
                        boardTexture.material = UFRuntime.GetMaterial(tex, Shader.Find("Custom/YellowMask"));
                        boardTexture.gameObject.AddComponent<ChangeYellowMaskAlpha>();
                    }

                    //显示评价星星
                    if (isappraisal)
                    {
                        GameObject starObj = UFRuntime.Instantiate(Script.StarObj) as GameObject;
                        NGUITools.SetLayer(starObj, stageIconObj.layer);
                        starObj.transform.parent = stageIconObj.transform;
                        starObj.transform.localScale = Vector3.one;
                        starObj.transform.localPosition = new Vector3(0, 0, -0.001f);
                        NGUITools.SetActive(starObj, true);

                        StarNGUI starNGUI = starObj.GetComponent<StarNGUI>();
                        // Each of the three stars takes the lit sprite when Appraisal exceeds its
                        // position, e.g. Appraisal 1 lights only the first.
                        starNGUI.Star1Sprite.spriteName = (prop.Appraisal > 0) ? "pingjia_xing_2" : "pingjia_xing_1";
                        starNGUI.Star2Sprite.spriteName = (prop.Appraisal > 1) ? "pingjia_xing_2" : "pingjia_xing_1";
                        starNGUI.Star3Sprite.spriteName = (prop.Appraisal > 2) ? "pingjia_xing_2" : "pingjia_xing_1";
                    }

                    if (isBossStage)
                    {
                        // The shared ArrowSprite moves under an offset object 25 above the icon's
                        // top and at z -200; its visibility repeats Refresh's test, but here the
                        // Expedition clause is also bound by the state, hint and parent checks.
                        GameObject arrowParentObj = new GameObject("Arrowoffset");
                        NGUITools.SetLayer(arrowParentObj, containerObj.layer);
                        arrowParentObj.transform.parent = stageIconObj.transform;
                        arrowParentObj.transform.localScale = Vector3.one;
                        arrowParentObj.transform.localPosition = new Vector3(0, tex.height + 25, -200);
                        NGUITools.SetActive(arrowParentObj, true);

                        Script.ArrowSprite.gameObject.transform.parent = arrowParentObj.transform;
                        Script.ArrowSprite.MakePixelPerfect();
                        NGUITools.SetActive(Script.ArrowSprite.gameObject, (mState != State.Stage) && (mType == Type.Elite || mType == Type.Common || (mType == Type.Expedition && App.Prop.CampTeams.Count > 0)) && !App.UI.IsHintShow() && !Script.ArrowSprite.gameObject.transform.parent.name.Equals(Script.ScrollViewObj.name));
                    }

                    // Every icon gets a listener, but click handling, tutorial registration and
                    // button scaling are added only when canClick.
                    listener = stageIconObj.AddComponent<UIEventListener>();
                    if (canClick)
                    {
                        tutorial.TutorialManager.Get().RegistUIButton(listener, "stage_info_stage" + stageId.ToString());
                        if (inOpenTime)
                        {
                            // The tutorial enable event is sent only for stages inside their open
                            // time.
                            tutorial.TutorialManager.Get().SendEvent(new tutorial.FBEnable(listener));
                        }

                        tutorial.TutorialManager.Get().SendEvent(new tutorial.EventDefault((int)ID));
                        UIButtonScale buttonScale = stageIconObj.AddComponent<UIButtonScale>();
                        buttonScale.hover = new Vector3(1, 1, 1);
                        buttonScale.pressed = new Vector3(0.95f, 0.95f, 0.95f);
                        buttonScale.duration = 0.1f;

                        // CavernsOfTime and Trials icons open the hint frame for their group;
                        // other icons switch the frame to that stage's detail panel.
                        if (mType == StageInfoFrame.Type.CavernsOfTime || mType == StageInfoFrame.Type.Trials)
                        {
                            listener.onClick = delegate (GameObject go)
                            {
                                OnClickSpecialGroup(groupId);
                            };
                        }
                        else
                        {
                            listener.onClick = delegate (GameObject go)
                            {
                                AudioMgr.PlaySE("map_stage_detail");
                                _stageId = stageId;
                                ChangeState(State.Stage);
                                Refresh();
                            };
                        }
                    }

                    // NOTE: for icon draging.
                    AdjustAnchor(stageIconObj, new Vector3(0, tex.height / 2, 0));

                    // 必须在之后加入碰撞判定，否则点线位置判断错误
                    BoxCollider collider = NGUITools.AddWidgetCollider(stageIconObj);
                    // Collider z is -1.42 for textures under 100 pixels wide and -1.41 otherwise;
                    // the size matches the texture.
                    collider.center = new Vector3(0, 0.5f, tex.width < 100 ? -1.42f : -1.41f);
                    collider.size = new Vector3(tex.width, tex.height, 1);

                    // The hint pointer appears on the icon of pointToStageId once that icon's
                    // texture has loaded.
                    if (stageId == pointToStageId)
                    {
                        App.UI.ShowHint(stageIconObj, Vector3.zero, false);
                    }
                });
            }
        }
        return listener;
    }

    /// <summary>
    /// True only for CavernsOfTime while the full storm activity is active.
    /// </summary>
    private bool CanOpenStorm()
    {
        if (App.Prop.CheckAct(PlayerProp.ActiveType.STORM_COPY_OPEN_FULL) && mType == Type.CavernsOfTime)//时空
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds one expedition camp as two independently loaded icons, the stage and its reward box;
    /// index is 1-based while lastCampIndex is 0-based, so a camp is unlocked when index - 1 &lt;=
    /// lastCampIndex, e.g. lastCampIndex 2 unlocks camps 1 to 3 with camp 3 current.
    /// </summary>
    private void AddStageIcon(GameObject containerObj, CampTeamProp campTeamProp, int lastCampIndex, int index)
    {
        if (Script && campTeamProp != null && containerObj != null)
        {
            string resStr = campTeamProp.Conf.stageIcon;
	        // stagePos needs at least an x and a y.
	        if( !string.IsNullOrEmpty(resStr) && campTeamProp.Conf.stagePos.Length > 1)
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, resStr + ".bundle"), delegate (UnityEngine.Texture tex)
                {
                    Material material = UFRuntime.GetMaterial(tex, Shader.Find((index - 1) <= lastCampIndex ? "Unlit/Transparent Colored" : "Custom/GrayedMask"));
                    GameObject stageIconObj = new GameObject("campStageIcon");      // 不能有空格，否则NGUI就不响应鼠标穿透
                    NGUITools.SetLayer(stageIconObj, containerObj.layer);
                    stageIconObj.transform.parent = containerObj.transform;
                    stageIconObj.transform.localScale = Vector3.one;
                    stageIconObj.transform.localPosition = new Vector3(campTeamProp.Conf.stagePos[0], campTeamProp.Conf.stagePos[1], 0);

                    GameObject childStageIconObj = new GameObject("campStage");
                    NGUITools.SetLayer(childStageIconObj, containerObj.layer);

                    UITexture uiTexture = childStageIconObj.AddComponent<UITexture>();
                    uiTexture.pivot = UIWidget.Pivot.Bottom;
                    uiTexture.transform.parent = stageIconObj.transform;
                    uiTexture.transform.localScale = new Vector3(tex.width, tex.height, 1);
                    uiTexture.transform.localPosition = Vector3.zero;

                    uiTexture.material = material;

                    UIEventListener listener = stageIconObj.AddComponent<UIEventListener>();
                    if ((index - 1) <= lastCampIndex)
                    {
                        UIButtonScale buttonScale = stageIconObj.AddComponent<UIButtonScale>();
                        buttonScale.hover = new Vector3(1, 1, 1);
                        buttonScale.pressed = new Vector3(0.95f, 0.95f, 0.95f);
                        buttonScale.duration = 0.1f;

                        listener.onClick = delegate (GameObject go)
                        {
                            CampHintFrame.ActiveFrame(campTeamProp);
                        };
                        // The current camp carries the arrow on its stage while it is not cleared;
                        // once cleared, the box branch below takes the arrow instead.
                        if ((index - 1) == lastCampIndex && !campTeamProp.Cleared)
                        {
                            GameObject arrowParentObj = new GameObject("Arrowoffset");
                            NGUITools.SetLayer(arrowParentObj, containerObj.layer);
                            arrowParentObj.transform.parent = stageIconObj.transform;
                            arrowParentObj.transform.localScale = Vector3.one;
                            arrowParentObj.transform.localPosition = new Vector3(0, tex.height + 10, -200);
                            NGUITools.SetActive(arrowParentObj, true);

                            Script.ArrowSprite.gameObject.transform.parent = arrowParentObj.transform;
                            NGUITools.SetActive(Script.ArrowSprite.gameObject, (mState != State.Stage) && (mType == Type.Elite || mType == Type.Common || (mType == Type.Expedition && App.Prop.CampTeams.Count > 0)) && !App.UI.IsHintShow() && !Script.ArrowSprite.gameObject.transform.parent.name.Equals(Script.ScrollViewObj.name));
                            Script.ArrowSprite.MakePixelPerfect();
                        }
                    }

                    // Every camp is registered for the tutorial and made draggable, locked or not.
                    TutorialManager.Get().RegistUIButton(listener, "expedition_camp" + index);
                    TutorialManager.Get().SendEvent(new EventDefault((int)ID));
                    UIDragPanelContents dragPanelContents = stageIconObj.AddComponent<UIDragPanelContents>();
                    dragPanelContents.draggablePanel = Script.ScrollViewObj.GetComponent<UIDraggablePanel>();

                    // NOTE: for icon draging.
                    AdjustAnchor(stageIconObj, new Vector3(0, tex.height / 2, 0));

                    BoxCollider collider = NGUITools.AddWidgetCollider(stageIconObj);
                    // Camp stage colliders use z -1.41 and the texture's size.
                    collider.center = new Vector3(0, 0, -1.41f);
                    collider.size = new Vector3(tex.width, tex.height, 1);
                });
            }

            // The box sprite name gets "_opened" once the bonus is taken and "_open" when cleared
            // but unclaimed, and the bundle name follows from it.
            resStr = campTeamProp.Conf.boxIcon;
            if (campTeamProp.BonusGotten)
            {
                resStr += "_opened";
            }
            else if (campTeamProp.Cleared)
            {
                resStr += "_open";
            }
            if (!string.IsNullOrEmpty(resStr) && campTeamProp.Conf.boxPos.Length > 1)
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, resStr + ".bundle"), delegate (UnityEngine.Texture tex)
                {
                    Material material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    GameObject boxIconObj = new GameObject("campBoxIcon");      // 不能有空格，否则NGUI就不响应鼠标穿透
                    NGUITools.SetLayer(boxIconObj, containerObj.layer);
                    boxIconObj.transform.parent = containerObj.transform;
                    boxIconObj.transform.localScale = Vector3.one;
                    boxIconObj.transform.localPosition = new Vector3(campTeamProp.Conf.boxPos[0], campTeamProp.Conf.boxPos[1], 0);

                    GameObject childBoxIconObj = new GameObject("campBox");
                    NGUITools.SetLayer(childBoxIconObj, containerObj.layer);
                    UITexture uiTexture = childBoxIconObj.AddComponent<UITexture>();
                    uiTexture.transform.parent = boxIconObj.transform;
                    uiTexture.transform.localScale = new Vector3(tex.width, tex.height, 1);
                    uiTexture.transform.localPosition = Vector3.zero;

                    uiTexture.material = material;

                    if ((index - 1) == lastCampIndex && campTeamProp.Cleared)
                    {
                        GameObject arrowParentObj = new GameObject("Arrowoffset");
                        NGUITools.SetLayer(arrowParentObj, containerObj.layer);
                        arrowParentObj.transform.parent = boxIconObj.transform;
                        arrowParentObj.transform.localScale = Vector3.one;
                        arrowParentObj.transform.localPosition = new Vector3(0, tex.height + 10, -40);
                        NGUITools.SetActive(arrowParentObj, true);

                        Script.ArrowSprite.gameObject.transform.parent = arrowParentObj.transform;
                        Debug.Log(Script.ArrowSprite.gameObject.transform.parent.name);
                        // This arrow shows whenever no hint is displayed, without the state and
                        // type checks used for stage icons.
                        NGUITools.SetActive(Script.ArrowSprite.gameObject, !App.UI.IsHintShow());
                        Script.ArrowSprite.MakePixelPerfect();
                    }

                    // must BoxCollider, as UIEventListener is required by NGUI.
                    BoxCollider collider = NGUITools.AddWidgetCollider(childBoxIconObj);
                    collider.center = new Vector3(collider.center.x, collider.center.y, -1.41f);
                    collider.size = Vector3.one;

                    // Unlocked boxes react only until the bonus is taken: a cleared camp's box
                    // wobbles with the arrow's rotation tween settings over 0.5 seconds and claims
                    // the bonus on click, and an uncleared camp's box opens the camp hint.
                    if ((index - 1) <= lastCampIndex)
                    {
                        UIButtonScale buttonScale = childBoxIconObj.AddComponent<UIButtonScale>();
                        buttonScale.hover = new Vector3(1, 1, 1);
                        buttonScale.pressed = new Vector3(0.95f, 0.95f, 0.95f);
                        buttonScale.duration = 0.1f;

                        UIEventListener listener = childBoxIconObj.AddComponent<UIEventListener>();
                        if (campTeamProp.Cleared && !campTeamProp.BonusGotten)
                        {
                            TweenRotation tweenRotation = Script.ArrowSprite.GetComponent<TweenRotation>();
                            if (tweenRotation != null)
                            {
                                TweenRotation to = childBoxIconObj.AddComponent<TweenRotation>();
                                to.style = tweenRotation.style;
                                to.duration = 0.5f;
                                to.animationCurve = tweenRotation.animationCurve;
                                to.from = tweenRotation.from;
                                to.to = tweenRotation.to;
                            }
                            listener.onClick = delegate (GameObject go)
                            {
                                App.RPC.Remote.campGetBonus(campTeamProp.ID);
                            };
                        }
                        else if (!campTeamProp.BonusGotten)
                        {
                            listener.onClick = delegate (GameObject go)
                            {
                                CampHintFrame.ActiveFrame(index, campTeamProp);
                            };
                        }
                    }

                    UIDragPanelContents dragPanelContents = childBoxIconObj.AddComponent<UIDragPanelContents>();
                    dragPanelContents.draggablePanel = Script.ScrollViewObj.GetComponent<UIDraggablePanel>();
                });
            }
        }
    }

    /// <summary>
    /// Fills one page with icons in one of three layouts by group type, then loads its background
    /// textures.
    /// </summary>
    private void FillGroupItem(StrageGroupItemNGUI item, PVEGroupConfig config, int lastopenedStageId)
    {
        // 添加关卡
        if (config.type == (int)Type.CavernsOfTime || config.type == (int)Type.Trials)     // 特殊组
        {
            // For CavernsOfTime and Trials, pveIDs holds group ids; each sub-group becomes one
            // icon for its first stage at the next pvePos pair, with -1 as last opened.
            for (int i = 0; i < config.pveIDs.Length; i++)
            {
                PVEGroupConfig group = PVEGroupConfig.dic[config.pveIDs[i]];
                
                if (config.pvePos.Length > i * 2)
                {
                    Vector3 pos = new Vector3(config.pvePos[i * 2], config.pvePos[i * 2 + 1], 0);
                    AddStageIcon(item.StageIconContainerObj, pos, group.pveIDs[0], -1, i);///特殊处理, 一个组 对应一个图标
                }
            }
        }
        else if (config.type == (int)Type.Expedition)
        {
            // Expedition draws every camp team in list order, passing 1-based indices.
            int lastCampIndex = GetLastCamp();
            for (int i = 0; i < App.Prop.CampTeams.Count; ++i )
            {
                CampTeamProp campTeamProp = App.Prop.CampTeams[i];
                AddStageIcon(item.StageIconContainerObj, campTeamProp, lastCampIndex, i + 1);
            }
        }
        else    
        {
            // parse icon posiition
            float[] posArray = config.pvePos;
            // pvePos holds x, y pairs; pair k places pveIDs[k], and a trailing odd value or pairs
            // without a stage are skipped, e.g. 7 values give three positions. The index argument
            // passed is the pair's first position i, not k.
            for (int i = 0; i < posArray.Length - 1; i += 2)
            {
                Vector3 pos = new Vector3(posArray[i], posArray[i + 1], 0);
                int index = i / 2;
                if (index < config.pveIDs.Length)
                    AddStageIcon(item.StageIconContainerObj, pos, config.pveIDs[index], lastopenedStageId, i);
            }
        }

        if (!string.IsNullOrEmpty(config.background))
        {
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, config.background + ".bundle"), delegate (UnityEngine.Texture tex)
            {
                Material material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                item.PicBg0Texture.material = material;
            });

            // Expedition pages also load two fixed map background pieces for the two extra layers.
            if (mType == StageInfoFrame.Type.Expedition)
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, "crusade_map_bg_2.bundle"), delegate(UnityEngine.Texture tex) 
                {
                    Material material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    item.PicBg1Texture.material = material;
                });
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, "crusade_map_bg_1.bundle"), delegate(UnityEngine.Texture tex) 
                {
                    Material material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    item.PicBg2Texture.material = material;
                });
            }
        }

        // Those two layers are visible only on the expedition map.
        NGUITools.SetActive(item.PicBg1Texture.gameObject, mType == StageInfoFrame.Type.Expedition);
        NGUITools.SetActive(item.PicBg2Texture.gameObject, mType == StageInfoFrame.Type.Expedition);
    }

    /// <summary>
    /// Opens the hint frame for a special group after checking the player's level against the
    /// group's requirement.
    /// </summary>
    private void OnClickSpecialGroup(int id)
    {
        if (!PVEGroupConfig.dic.ContainsKey(id))
            return;

        if (PVEGroupConfig.dic[id].lvRequred > App.Prop.Player.Level)
        {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[2013].value, PVEGroupConfig.dic[id].lvRequred));       // 等级不足
            return;
        }
        StageHintFrame.ActiveFrame(id);
    }

    /// <summary>
    /// Returns the position of the stage's group among groups of the same type in
    /// PVEGroupConfig.arr order, which matches _pveGroupConfigList for Common and Elite; e.g. types
    /// [1,2,1,1] with the stage in arr[3] gives 2. Unknown or unmatched stages give 0.
    /// </summary>
    private int GetGroupIndexByStageId(int stageId)
    {
        if (!PVEConfig.dic.ContainsKey(stageId))
            return 0;

        int type = PVEGroupConfig.dic[PVEConfig.dic[stageId].pveGroupID].type;

        int groupIndex = 0;
        for (int i = 0; i < PVEGroupConfig.arr.Count; i++)
        {
            if (PVEGroupConfig.arr[i].type == type)
            {
                foreach (int id in PVEGroupConfig.arr[i].pveIDs)
                {
                    if (stageId == id)
                    {
                        return groupIndex;
                    }
                }
                groupIndex++;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns one past the last camp whose bonus was taken, or 0 when none was; e.g. [taken,
    /// taken, cleared] gives 2, making the third camp current.
    /// </summary>
    private int GetLastCamp()
    {
        int lastCampIndex = -1;
        for (int i = 0; i < App.Prop.CampTeams.Count; ++i)
        {
            CampTeamProp campTeamProp = App.Prop.CampTeams[i];
            if (campTeamProp.Cleared && campTeamProp.BonusGotten)
                lastCampIndex = i;
        }

        ++lastCampIndex;
        return lastCampIndex;
    }

    /// <summary>
    /// Rebuilds the page dots for Common and Elite; other types only hide the dots root and keep
    /// the old list.
    /// </summary>
    private void ResetPoints()
    {
        if (mType == Type.Common || mType == Type.Elite)        // 只有普通与精英有翻页标记
        {
            NGUITools.SetActive(Script.ArrowsObj, true);
        }
        else
        {
            NGUITools.SetActive(Script.ArrowsObj, false);
            return;
        }


        foreach (UISprite item in pointList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        pointList.Clear();

        for (int i = 0; i < _pveGroupConfigList.Count; i++)
        {
            GameObject obj = UFRuntime.Instantiate(Script.Point.gameObject) as GameObject;
            obj.transform.parent = Script.PointsGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.name = i.ToString();
            UISprite sprite = obj.GetComponent<UISprite>();
            pointList.Add(sprite);
            sprite.MakePixelPerfect();
            
            NGUITools.SetActive(obj, true);
        }
        Script.PointsGrid.Reposition();
        Vector3 posOld = Script.PointsGrid.transform.localPosition;
        // Shifts the dots left by half the count, rounded down by integer division, times 25; 5
        // groups give -50, and 4 groups also give -50.
        Script.PointsGrid.transform.localPosition = new Vector3(-_pveGroupConfigList.Count / 2 * 25, posOld.y, posOld.z);
        // A fresh set of dots means the pages are at rest, so paging is reopened.
        mIsReCentered = true;

        RefreshPoints();
    }

    /// <summary>
    /// The selected dot takes the lit sprite and the rest the plain one; MakePixelPerfect resizes
    /// each to its sprite.
    /// </summary>
    private void RefreshPoints()
    {
        for(int i=0; i<pointList.Count; i++)
        {
            pointList[i].spriteName = (i == _selectIndex) ? "dian_2" : "dian_1";
            pointList[i].MakePixelPerfect();
        }
    }

    /// <summary>
    /// Allows one move at a time and only onto an open page; the panel springs 900 to the left and
    /// UICenterOnChild.Recenter then snaps to the nearest page, which fires the centering callback
    /// that updates SelectedIndex and the pages.
    /// </summary>
    private void NextPage()
    {
        if (SelectedIndex >= _pveGroupConfigList.Count - 1)
            return;

        if (!mIsReCentered)
            return;

        if (!IsPveGroupOpen(SelectedIndex + 1))
            return;

        UICenterOnChild dragCenter = Script.GroupsGridGrid.gameObject.GetComponent<UICenterOnChild>();
        
        if (dragCenter != null)
        {
            mIsReCentered = false;
            AudioMgr.PlaySE("map_change_chapter");
            SpringPanel.Begin(Script.ScrollViewObj, Script.ScrollViewObj.transform.localPosition - new Vector3(900, 0, 0), 13f).onFinished = delegate ()
            {
                dragCenter.Recenter();
            };
        }
    }

    /// <summary>
    /// Mirror of NextPage, springing 900 to the right.
    /// </summary>
    private void FrontPage()
    {
        if (SelectedIndex == 0)
            return;

        if (!mIsReCentered)
            return;

        if (!IsPveGroupOpen(SelectedIndex - 1))
            return;

        UICenterOnChild dragCenter = Script.GroupsGridGrid.gameObject.GetComponent<UICenterOnChild>();
        if (dragCenter != null)
        {
            mIsReCentered = false;
            AudioMgr.PlaySE("map_change_chapter");
            SpringPanel.Begin(Script.ScrollViewObj, Script.ScrollViewObj.transform.localPosition + new Vector3(900, 0, 0), 13f).onFinished = delegate ()
            {
                dragCenter.Recenter();
            };
        }
    }

    /// <summary>
    /// Sizes the fog mask over the part of the expedition map past the first uncleared camp: its x
    /// becomes three times PicBg2's width minus 462 and its width that x minus (camp x + 200); e.g.
    /// width 1024 gives x 2610, and a camp at 800 gives width 1610, shown since it exceeds 500.
    /// With every camp cleared the mask is hidden.
    /// </summary>
    private void CalculateCampFog()
    {
        Transform lastChild = _StrageGroupItemList[_StrageGroupItemList.Count - 1].transform.Find("PicBg2");
        if (lastChild == null)
            return;

        UITexture texture = lastChild.gameObject.GetComponent<UITexture>();
        if (texture == null)
            return;

        Vector3 posOld = Script.ExpeditionMaskSprite.transform.localPosition;
        Script.ExpeditionMaskSprite.transform.localPosition = new Vector3(texture.transform.localScale.x * 3 - 462, posOld.y, posOld.z);
        posOld = Script.ExpeditionMaskSprite.transform.localPosition;
        for (int i = 0; i < App.Prop.CampTeams.Count; i++)
        {
            CampTeamProp item = App.Prop.CampTeams[i];
            if (!item.Cleared)
            {
                float offset = item.Conf.stagePos[0] + 200;
                Vector3 scaleOld = Script.ExpeditionMaskSprite.transform.localScale;
                Script.ExpeditionMaskSprite.transform.localScale = new Vector3(posOld.x - offset, scaleOld.y, scaleOld.z);
                NGUITools.SetActive(Script.ExpeditionMaskSprite.gameObject, posOld.x - offset > 500);
                return;
            }
        }

        NGUITools.SetActive(Script.ExpeditionMaskSprite.gameObject, false);
    }

    /// <summary>
    /// Moves the object by offset and its direct children back by the same amount, so the visuals
    /// stay put while the object's origin shifts; for bottom-pivoted icons this puts the origin at
    /// the image's middle.
    /// </summary>
    private void AdjustAnchor(GameObject go, Vector3 offset)
    {
        go.transform.localPosition += offset;
        foreach (Transform child in go.transform)
        {
            child.localPosition -= offset;
        }
    }

    /// <summary>
    /// Selects the page of the last opened stage of mType and requests a refill only when the page
    /// changed.
    /// </summary>
    private void MoveToTheLastPage()
    {
        int oldIndex = SelectedIndex;

        int stageId = App.Prop.GetLastOpenedPveId((int)mType);
        SelectedIndex = GetGroupIndexByStageId(stageId);

        if (SelectedIndex != oldIndex)
        {
            mNeedRefill = true;
        }
    }

    /// <summary>
    /// Decides whether a page may be entered and shows the reason as an error message when not, so
    /// calling it has a visible side effect; pages past the group of the last PVE stage of mType
    /// are locked, as are groups above the player's level.
    /// </summary>
    bool IsPveGroupOpen(int index)
    {
        if (index < 0 || index > _pveGroupConfigList.Count)
            return false;

        int stageId = App.Prop.GetLastPveId((int)mType);
        if (index > GetGroupIndexByStageId(stageId))
        {
            App.UI.ErrorMsg(TextConfig.dic[2008].value);
            return false;
        }

        if (_pveGroupConfigList[index].lvRequred > App.Prop.Player.Level)
        {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[2201].value, _pveGroupConfigList[index].lvRequred));       // 等级不足
            return false;
        }

        return true;
    }

    /// <summary>
    /// Raids count times when the elite daily limit (ignored for other types), the held count of
    /// item 6301 and vigor all suffice, e.g. cost 6 for 10 runs needs 60 vigor; otherwise it
    /// handles the first shortage in the order daily limit, vigor, item.
    /// </summary>
    void Mopup(PVEProp prop, int count)
    {
        bool isDailyLimitOk = (prop.Conf.dailyLimit >= prop.DailyCount + count || mType != Type.Elite);
        bool isItemCountOk = (App.Prop.GetItemByID(6301).Count - count >= 0) ? true : false;
        bool isVigorOk = App.Prop.Player.Vigor >= prop.Conf.vigorCost * count;

        if (isDailyLimitOk && isItemCountOk && isVigorOk)
        {
            App.RPC.Remote.pveRaids(_stageId, count);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        else
        {
            int dailyRaidReset = App.Prop.Player.DailyRaidReset;
            int resetCount = prop.ResetCount;
            // 重置每日限制
            if (!isDailyLimitOk)
            {
                // Each shortage first checks gold against its price and offers the recharge page
                // when gold is short.
                int price = PurchaseConfig.dic[Mathf.Min(PurchaseConfig.arr.Count - 1, resetCount)].resetAdvancedPve;
                if (App.Prop.Player.Gold < price)
                {
                    MsgFrame.ActiveYesNo(TextConfig.dic[501].value, delegate ()
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null);
                    return;
                }

                string what = isDailyLimitOk ? string.Empty : string.Format(TextConfig.dic[609].value, price) + "\n";
                what += isDailyLimitOk ? string.Empty : string.Format(TextConfig.dic[2003].value, (App.Prop.Player.VIPConf.pveReset1Count - resetCount) + "/" + App.Prop.Player.VIPConf.pveReset1Count).Replace("\\n", "\n");
                MsgFrame.ActiveYesNo(what, delegate ()
                {
                    App.RPC.Remote.buyPVECount(_stageId);
                }, null);
                return;
            }

            // 补充体力
            if (!isVigorOk)
            {
                PurchaseConfig powerPurchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyVigor, PurchaseConfig.arr.Count - 1)];
                int price = powerPurchaseConfig.energyPrice;
                if (App.Prop.Player.Gold < price)
                {
                    MsgFrame.ActiveYesNo(TextConfig.dic[501].value, delegate ()
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null);
                    return;
                }

                string what = isVigorOk ? string.Empty : string.Format(TextConfig.dic[2000].value, powerPurchaseConfig.energyPrice, (App.Prop.Player.VIPConf.vigorCount - App.Prop.Player.DailyVigor) + "/" + App.Prop.Player.VIPConf.vigorCount).Replace("\\n", "\n");
                MsgFrame.ActiveYesNo(what, delegate ()
                {
                    App.RPC.Remote.buyEnergy();
                }, null);
                return;
            }

            // 补充扫荡券
            if (!isItemCountOk)
            {
                int needPrice = 0;
                // Missing items are priced entry by entry from today's purchase count; e.g.
                // DailyRaidReset 2 with 3 missing sums entries 2, 3 and 4, each clamped to the
                // last entry.
                int buyCount = count - App.Prop.GetItemByID(6301).Count;
                for (int i = 0; i < buyCount; i++)
                {
                    needPrice += PurchaseConfig.dic[Mathf.Min(PurchaseConfig.arr.Count - 1, dailyRaidReset + i)].raidCountPrice;
                }
                if (App.Prop.Player.Gold < needPrice)
                {
                    MsgFrame.ActiveYesNo(TextConfig.dic[501].value, delegate ()
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null);
                    return;
                }

                string what = isItemCountOk ? string.Empty : string.Format(TextConfig.dic[608].value, needPrice) + "\n";
                what += isItemCountOk ? string.Empty : string.Format(TextConfig.dic[2010].value, dailyRaidReset).Replace("\\n", "\n");
                MsgFrame.ActiveYesNo(what, delegate ()
                {
                    // Confirming opens the buy panel rather than buying directly.
                    ShowBuy(true);
                }, null);
                return;
            }

            App.RPC.Remote.pveRaids(_stageId, 1);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
    }

    /// <summary>
    /// Shows or hides the raid item buy panel; count is a local captured by the button closures, so
    /// each opening starts at 1 and the handlers are replaced.
    /// </summary>
    void ShowBuy(bool flag)
    {
        if (!Script)
            return;
        
        Script.BuyRootObj.SetActive(flag);
        if (flag)
        {
            int count = 1;
            int maxCount = 999;
            int price = 0;         // buy count gem price
            int dailyRaidReset = App.Prop.Player.DailyRaidReset;

            for (int i = 0; i < count; i++)
            {
                price += PurchaseConfig.dic[Mathf.Min(PurchaseConfig.arr.Count - 1, dailyRaidReset + i)].raidCountPrice;
            }

            Script.BuyRootObj.SetActive(flag);
            RefreshBuyInfo(count, maxCount);

            // A missing item falls back to a new ItemProp with count 0 so the panel can still show
            // it.
            ItemProp itemProp = App.Prop.GetItemByID(6301);
            if (itemProp == null)
                itemProp = new ItemProp(6301, 0);

            string itemName = "[eef8ff]" + itemProp.Conf.name;
            if (itemName.Length < 9)
                Script.ItemNameLabel.transform.localScale = new Vector3(24, 24, 24);
            else
                Script.ItemNameLabel.transform.localScale = new Vector3(20, 20, 20);

            Script.ItemNameLabel.text = itemName;
            // The held count is wrapped in a color tag chosen by whether any are held.
            Script.CountLabel.text = "[96afd2]" + string.Format(TextConfig.dic[2900].value, ((itemProp.Count > 0 ? "[19f5ff]" : "[ff0000]") + itemProp.Count));
            ItemProp.RefreshUI(Script.ItemIconTmpScript, itemProp);
            ItemProp.ShowCount(Script.ItemIconTmpScript, false);

            Script.BtnMaxListener.onClick = delegate (GameObject go)
            {
                count = maxCount;
                RefreshBuyInfo(count, maxCount);
            };

            Script.BtnAddListener.onClick = delegate (GameObject go)
            {
                if (count < maxCount)
                {
                    count += 1;
                }
                RefreshBuyInfo(count, maxCount);
            };
            Script.BtnSubListener.onClick = delegate (GameObject go)
            {
                if (count > 1)
                {
                    count -= 1;
                }
                RefreshBuyInfo(count, maxCount);
            };
            Script.BtnCloseListener.onClick = delegate (GameObject go)
            {
                ShowBuy(false);
            };
            Script.BtnConfirmListener.onClick = delegate (GameObject go)
            {

                if (App.Prop.Player.Gold < price)
                {
                    MsgFrame.ActiveYesNo(TextConfig.dic[501].value, delegate ()
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null);
                    return;
                }

                App.RPC.Remote.buyRaid(count);
                ShowBuy(false);
            };
        }
    }

    /// <summary>
    /// The total sums count consecutive PurchaseConfig entries starting at today's purchase count,
    /// each clamped to the last entry, and the unit label shows the entry after them; e.g.
    /// DailyRaidReset 0 and count 2 total entries 0 and 1 and show entry 2.
    /// </summary>
    void RefreshBuyInfo(int count, int maxCount)
    {
        int dailyRaidReset = App.Prop.Player.DailyRaidReset;
        int totalPrice = 0;
        for (int i = 0; i < count; i++)
        {
            totalPrice += PurchaseConfig.dic[Mathf.Min(PurchaseConfig.arr.Count - 1, dailyRaidReset + i)].raidCountPrice;
        }

        Script.LabPriceLabel.text = PurchaseConfig.dic[Mathf.Min(PurchaseConfig.arr.Count - 1, dailyRaidReset + count)].raidCountPrice.ToString();
        Script.LabTotalPriceLabel.text = totalPrice.ToString();

        Script.SaleCountLabel.text = count + "/" + maxCount;

        UIImageButton addBtn = Script.BtnAddListener.gameObject.GetComponent<UIImageButton>();
        UIImageButton subBtn = Script.BtnSubListener.gameObject.GetComponent<UIImageButton>();

        // The minus and plus buttons disable at the bounds 1 and maxCount.
        subBtn.isEnabled = count > 1;
        addBtn.isEnabled = count < maxCount;
    }
}
