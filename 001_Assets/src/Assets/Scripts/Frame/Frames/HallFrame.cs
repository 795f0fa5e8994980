/*
 * Main lobby screen: it shows player stats, lock labels on level-gated features, a notice of newly
 * opened features, hint dots and a news ticker. It also routes sub-screens through a navigation
 * stack held on HallState. ActiveFrame pushes and opens an entry. ClickBack lets the top frame
 * decline through OnBack, then pops it and reopens the entry below. PopUIStack pops without
 * closing anything. Each of the three ends in RefreshStack, which swaps the lobby's main buttons
 * for a back button while the stack is non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大厅界面。经大厅打开的二级界面记录在HallState.UIStack上：
/// ActiveFrame打开并入栈，ClickBack关闭栈顶并回到上一层，PopUIStack只出栈(界面随状态切换关闭)
/// </summary>
class HallFrame : BaseFrame
{
    public HallFrame() : base(FrameID.HALL_FRAME, "HallFrame") { }

    // 跑马灯每条消息显示的秒数
    const float NEWS_SECONDS = 8f;

    /// <summary>
    /// Mail and treasure dot flags, filled from HintManager in RefreshHint or set directly by the
    /// two SetHint methods.
    /// </summary>
    private bool _mailBoxHint = false;
    private bool _treasureBoxHint = false;
    /// <summary>
    /// Player level just reached; 0 means no level notice is pending. It is set by SetUnlockLevel
    /// and cleared when the notice is clicked or the frame closes.
    /// </summary>
    private int _unlockLevel = 0;
    private string _unlockName = string.Empty;
    /// <summary>
    /// Countdowns in seconds driven by Update; both start at zero, so both fire on the first
    /// Update.
    /// </summary>
    private float _newsTime = 0f;
    private float _vigorTime = 0f;

    private HallFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HallFrameNGUI>() : null; }
    }

    /// <summary>
    /// The stack belongs to HallState rather than to this frame, so it persists while the hall
    /// frame is closed and reopened.
    /// </summary>
    private static Stack<UIData> UIStack
    {
        get
        {
            HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
            return hallState.UIStack;
        }
    }

    public static void ActiveFrame(UIData data)
    {
        ActiveFrame(data, true);
    }

    /// <summary>
    /// 打开二级界面并入栈
    /// </summary>
    /// <param name="data">界面数据</param>
    /// <param name="hidePre">是否隐藏当前栈顶界面(弹框类传false，留在原界面之上)</param>
    public static void ActiveFrame(UIData data, bool hidePre)
    {
        Stack<UIData> stack = UIStack;
        // When the requested frame is already on top, its old entry is popped and replaced without
        // closing it, so repeated clicks do not stack duplicates.
        if (stack.Count > 0)
        {
            UIData top = stack.Peek();
            if (top.ID == data.ID)
            {
                stack.Pop();
            }
            else if (hidePre && App.UI.GetActivedFrame(top.ID) != null)
            {
                App.UI.DeActive(top.ID);
            }
        }
        // The stack keeps a Clone of the data, and ClickBack later reopens from another Clone of
        // that stored entry.
        stack.Push(data.Clone());
        App.UI.Active(data);
        RefreshStack();
    }

    public static void ClickBack()
    {
        ClickBack(true);
    }

    /// <summary>
    /// 关闭栈顶界面(界面的OnBack返回false时只在界面内部后退一层)
    /// </summary>
    /// <param name="activePre">是否重新打开(刷新)上一层界面</param>
    public static void ClickBack(bool activePre)
    {
        Stack<UIData> stack = UIStack;
        if (stack.Count == 0)
        {
            return;
        }
        // A loaded top frame decides through OnBack; false means it handled an inner step, so
        // nothing is popped and the stack stays as it is.
        BaseFrame frame = App.UI.GetActivedFrame(stack.Peek().ID) as BaseFrame;
        if (frame != null && frame.Loaded)
        {
            if (!frame.OnBack())
            {
                return;
            }
        }
        else if (frame != null)
        {
            App.UI.DeActive(frame.ID);
        }
        stack.Pop();
        // Passing false pops without reopening the previous entry.
        if (activePre && stack.Count > 0)
        {
            App.UI.Active(stack.Peek().Clone());
        }
        RefreshStack();
    }

    /// <summary>
    /// 栈顶出栈，不关闭界面
    /// </summary>
    public static void PopUIStack()
    {
        Stack<UIData> stack = UIStack;
        if (stack.Count > 0)
        {
            stack.Pop();
        }
        // RefreshStack runs even when the stack was already empty.
        RefreshStack();
    }

    /// <summary>
    /// 功能开放等级检查，lvText为开放等级，等级不足时提示
    /// </summary>
    public static bool CheckFuncLv(string lvText)
    {
        // int.Parse throws on non-numeric text. Example: at level 12, lvText "15" shows text 2013
        // formatted with 15 and returns false.
        int lv = int.Parse(lvText);
        if (App.Prop.Player.Level < lv)
        {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[2013].value, lv));
            return false;
        }
        return true;
    }

    // 栈里有二级界面时显示返回按钮、收起大厅按钮
    private static void RefreshStack()
    {
        // This only acts when the hall frame is active and loaded; otherwise Refresh calls it
        // again at its end.
        HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hallFrame != null && hallFrame.Script)
        {
            bool inSub = UIStack.Count > 0;
            hallFrame.Script.BtnBackListener.gameObject.SetActive(inSub);
            hallFrame.Script.MainObj.SetActive(!inSub);
        }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnBackListener.onClick = delegate(GameObject go) { ClickBack(); };
            Script.BtnHeadListener.onClick = delegate(GameObject go) { App.UI.Active(FrameID.PLAYER_INFO_FRAME); };
            Script.BtnVIPListener.onClick = delegate(GameObject go) { ActiveFrame(new RechargeData(true)); };
            // Clicking the notice dismisses it and clears both pending values, so later Refreshes
            // do not bring it back.
            Script.UnlockListener.onClick = delegate(GameObject go)
            {
                _unlockLevel = 0;
                _unlockName = string.Empty;
                Script.UnlockObj.SetActive(false);
            };

            Script.BtnHeroListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.HERO_BAG_FRAME)); };
            Script.BtnBagListener.onClick = delegate(GameObject go) { ActiveFrame(new ItemBagData(false)); };
            Script.BtnFragmentListener.onClick = delegate(GameObject go) { ActiveFrame(new ItemBagData(true)); };
            Script.BtnGarbageSaleListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.GARBAGE_SALE_FRAME)); };
            Script.BtnStageListener.onClick = delegate(GameObject go) { ActiveFrame(new StageInfoData(StageInfoFrame.Type.Common, StageInfoFrame.State.StageGroup)); };
            Script.BtnCavernsListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.StageInfoFrame_CavernsOfTime); };
            Script.BtnTrialsListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.StageInfoFrame_Trials); };
            Script.BtnExpeditionListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.StageInfoFrame_Expedition); };
            Script.BtnArenaListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.ArenaFrame); };
            Script.BtnRuneListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.Rune); };
            Script.BtnEnhanceListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.EquipEnhanceFrame); };
            Script.BtnMakeCoinListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.MakeCoinFrame); };
            // Unlike the other buttons, this one pushes nothing onto the stack: it sends BossInfo
            // and shows the connecting frame.
            Script.BtnBossListener.onClick = delegate(GameObject go)
            {
                if (UIDataProducer.CheckLv(UIDataProducer.ID.Boss))
                {
                    App.RPC.Remote.BossInfo();
                    App.UI.Active(FrameID.CONNECTING_FRAME);
                }
            };
            Script.BtnEquipListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.EQUIP_EXIBITION_FRAME)); };
            Script.BtnSkinListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.SkinSys); };
            Script.BtnShopListener.onClick = delegate(GameObject go) { ActiveFrame(new ShopData(ShopProp.ShopType.normal)); };
            Script.BtnGoblinShopListener.onClick = delegate(GameObject go) { ActiveFrame(new ShopData(ShopProp.ShopType.goblin)); };
            Script.BtnBlackShopListener.onClick = delegate(GameObject go) { ActiveFrame(new ShopData(ShopProp.ShopType.black)); };
            Script.BtnTreasureListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.TreasureFrame); };
            Script.BtnLottoListener.onClick = delegate(GameObject go) { LottoFrame.OpenLottoFrame(); };
            Script.BtnRechargeListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.Recharge); };
            Script.BtnSignListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.SIGN_FRAME)); };
            Script.BtnTaskListener.onClick = delegate(GameObject go) { ActiveFrame(new TaskFrameData(TaskFrame.Type.Common)); };
            Script.BtnDailyTaskListener.onClick = delegate(GameObject go) { OpenFunc(UIDataProducer.ID.DailyTask); };
            Script.BtnVitalityListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.VITALITY_FRAME)); };
            Script.BtnActivityListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.OPERATINGACTING_FRAME)); };
            Script.BtnFundListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.FUND_FRAME)); };
            Script.BtnMailListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.EMAIL_FRAME)); };
            Script.BtnChatListener.onClick = delegate(GameObject go) { ActiveFrame(new UIData(FrameID.CHATROOM_FRAME)); };

            // The three buttons are registered under tutorial keys so tutorial steps can target
            // them.
            tutorial.TutorialManager.Get().RegistUIButton(Script.BtnHeroListener, "hall_hero");
            tutorial.TutorialManager.Get().RegistUIButton(Script.BtnStageListener, "hall_stage");
            tutorial.TutorialManager.Get().RegistUIButton(Script.BtnTaskListener, "hall_task");

            // The ticker and the unlock notice start hidden until Update or RefreshUnlock shows
            // them.
            Script.NewsObj.SetActive(false);
            Script.UnlockObj.SetActive(false);
        }
        base.Init();
    }

    // 按功能开放等级打开(等级不足时提示)
    private static void OpenFunc(UIDataProducer.ID id)
    {
        if (UIDataProducer.CheckLv(id))
        {
            // UIDataProducer.Create builds the frame data for the id, and the result goes through
            // the stack like any other sub-screen.
            ActiveFrame(UIDataProducer.Create(id));
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script == null)
        {
            return;
        }

        PlayerProp player = App.Prop.Player;
        Script.NameLabel.text = player.Name;
        Script.HeadSprite.spriteName = player.Icon;
        Script.LevelLabel.text = player.Level.ToString();
        Script.VIPLabel.text = player.VIP.ToString();
        Script.GoldLabel.text = player.Gold.ToString();
        Script.CoinLabel.text = player.Coin.ToString();
        RefreshVigor();

        // These text ids hold opening levels as numbers, and RefreshUnlock uses the same id for
        // each button; both lists must stay paired.
        RefreshLock(Script.CavernsLockLabel, 3107);
        RefreshLock(Script.TrialsLockLabel, 3109);
        RefreshLock(Script.ExpeditionLockLabel, 3111);
        RefreshLock(Script.ArenaLockLabel, 3105);
        RefreshLock(Script.BossLockLabel, 3113);
        RefreshLock(Script.RuneLockLabel, 3189);
        RefreshLock(Script.EnhanceLockLabel, 3108);
        RefreshLock(Script.MakeCoinLockLabel, 3106);

        // Goblin and black-market shop buttons are shown only while the matching shop is open.
        Script.BtnGoblinShopListener.gameObject.SetActive(App.Prop.IsShopOpened(ShopProp.ShopType.goblin));
        Script.BtnBlackShopListener.gameObject.SetActive(App.Prop.IsShopOpened(ShopProp.ShopType.black));

        RefreshUnlock();
        RefreshHint();
        RefreshStack();
    }

    private void RefreshVigor()
    {
        PlayerProp player = App.Prop.Player;
        Script.VigorLabel.text = player.Vigor + "/" + player.MaxVigor;
    }

    // 未到开放等级的功能显示开放等级
    private void RefreshLock(UILabel lockLabel, int lvTextID)
    {
        // Example: at player level 8, a lock text of "10" shows the label formatted with 10; from
        // level 10 on, the label is hidden.
        int lv = int.Parse(TextConfig.dic[lvTextID].value);
        bool locked = App.Prop.Player.Level < lv;
        lockLabel.gameObject.SetActive(locked);
        if (locked)
        {
            lockLabel.text = string.Format(TextConfig.dic[2013].value, lv);
        }
    }

    // 升级新开放的功能、新开启的商店
    private void RefreshUnlock()
    {
        List<string> names = new List<string>();
        // Only features whose open level equals _unlockLevel exactly are named; after
        // SetUnlockLevel(10), only buttons whose text id holds "10" are listed.
        if (_unlockLevel > 0)
        {
            AddUnlockName(names, Script.BtnCavernsListener, 3107);
            AddUnlockName(names, Script.BtnTrialsListener, 3109);
            AddUnlockName(names, Script.BtnExpeditionListener, 3111);
            AddUnlockName(names, Script.BtnArenaListener, 3105);
            AddUnlockName(names, Script.BtnBossListener, 3113);
            AddUnlockName(names, Script.BtnRuneListener, 3189);
            AddUnlockName(names, Script.BtnEnhanceListener, 3108);
            AddUnlockName(names, Script.BtnMakeCoinListener, 3106);
        }
        // A recorded shop name is appended after the feature names.
        if (!string.IsNullOrEmpty(_unlockName))
        {
            names.Add(_unlockName);
        }
        // An empty list hides the notice; otherwise the names are joined, e.g. "Arena, Trials".
        Script.UnlockObj.SetActive(names.Count > 0);
        Script.UnlockLabel.text = string.Join(", ", names.ToArray());
    }

    private void AddUnlockName(List<string> names, UIEventListener button, int lvTextID)
    {
        if (int.Parse(TextConfig.dic[lvTextID].value) == _unlockLevel)
        {
            // 大厅被其他界面盖住时按钮不在显示中, 名字照样取
            UILabel[] labels = button.GetComponentsInChildren<UILabel>(true);
            // The first UILabel under the button, inactive ones included, supplies the name; a
            // button without a label falls back to its object name.
            names.Add(labels.Length > 0 ? labels[0].text : button.name);
        }
    }

    public void RefreshHint()
    {
        if (Script == null)
        {
            return;
        }
        GameHintManager hints = App.HintManager;
        // The mail and treasure flags are overwritten here from HintManager, replacing any value
        // set through the SetHint methods.
        _mailBoxHint = hints.ContainsThisTypeHint(HintType.UnReadMail);
        _treasureBoxHint = hints.ContainsThisTypeHint(HintType.FreeGacha);
        // The hero dot shows when any of the three hero hint types is present.
        Script.HeroHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.CanEquip)
            || hints.ContainsThisTypeHint(HintType.CanUpgradeUp) || hints.ContainsThisTypeHint(HintType.CanStarUp));
        Script.ArenaHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.ArenaBeAttacked));
        Script.TaskHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.FinishMission));
        Script.DailyTaskHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.Activity));
        Script.SignHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.DailySign));
        Script.ActivityHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.OperatingAct));
        Script.FundHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.Fund));
        Script.LottoHintSprite.gameObject.SetActive(hints.ContainsThisTypeHint(HintType.FreeLotto));
        Script.MailHintSprite.gameObject.SetActive(_mailBoxHint);
        Script.TreasureHintSprite.gameObject.SetActive(_treasureBoxHint);
    }

    /// <summary>
    /// Flips the mail dot without a full RefreshHint; the next RefreshHint overwrites the flag from
    /// HintManager.
    /// </summary>
    public void SetHintMailBoxEnable(bool enable)
    {
        _mailBoxHint = enable;
        if (Script)
        {
            Script.MailHintSprite.gameObject.SetActive(enable);
        }
    }

    public void SetHintTreasureBoxEnable(bool enable)
    {
        _treasureBoxHint = enable;
        if (Script)
        {
            Script.TreasureHintSprite.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// 升级后记录新的等级，用于提示新开放的功能
    /// </summary>
    public void SetUnlockLevel(int level)
    {
        _unlockLevel = level;
    }

    /// <summary>
    /// 记录新开启的商店名，用于提示
    /// </summary>
    public void SetUnlockName(string name)
    {
        _unlockName = name;
    }

    // 离开大厅(进入战斗、切换账号)时新功能提示作废
    public override void DeActive()
    {
        // Pending unlock info is dropped before the base close runs, so reopening the hall shows
        // no old notice.
        _unlockLevel = 0;
        _unlockName = string.Empty;
        base.DeActive();
    }

    public override void Update()
    {
        base.Update();
        if (Script == null)
        {
            return;
        }

        // 体力随时间恢复
        _vigorTime -= Time.deltaTime;
        // The vigor label is rewritten about once per second, not every frame.
        if (_vigorTime <= 0f)
        {
            _vigorTime = 1f;
            RefreshVigor();
        }

        // 跑马灯：逐条取出显示
        _newsTime -= Time.deltaTime;
        // When the queue is empty, the ticker hides and the timer stays at or below zero, so the
        // queue is polled every frame until a message arrives; each message then stays up for
        // NEWS_SECONDS.
        if (_newsTime <= 0f)
        {
            string msg = NewsTickerManager.Instance.PopMsg();
            Script.NewsObj.SetActive(msg != null);
            if (msg != null)
            {
                Script.NewsLabel.text = msg;
                _newsTime = NEWS_SECONDS;
            }
        }
    }
}
