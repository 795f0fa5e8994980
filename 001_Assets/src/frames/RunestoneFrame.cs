/*
 * Drives the rune screen, which has a bag of rune slots, a casting panel that creates runes, and a
 * per-hero panel that equips, upgrades and decomposes them. Init wires every button and checkbox
 * once to closures that check local state and then send requests through App.RPC.Remote. Redraws
 * happen through the public Refresh, RefreshBag and ReFillBag methods. Selection lives in three
 * fields (bag rune, hero, hero slot index) that Active resets, and the hero panel helpers read
 * them together, so a hero must be chosen before they run. Bag slot positions are counted only
 * over App.Prop.RuneProps entries that have a RuneConfig entry, with the same filter in every
 * helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 符文操作
/// </summary>
class RunestoneFrame : BaseFrame
{

    public RunestoneFrame()
        : base(FrameID.RUNESTONE_FRAME, "RunestoneFrame")
    {

    }

    /// <summary>
    /// Looks the component up on every access and yields null while FrameObj is missing; the many
    /// if (Script) checks rely on Unity's boolean test for absent objects.
    /// </summary>
    RunestoneFrameNGUI Script
    {
        get
        {
            return FrameObj ? FrameObj.GetComponent<RunestoneFrameNGUI>() : null;
        }
    }

    /// <summary>
    /// Bag slot widgets in slot order: filled slots first, following configured runes in
    /// App.Prop.RuneProps, then empty padding slots.
    /// </summary>
    List<RunestoneItemNGUI> mRuneProps = new List<RunestoneItemNGUI>();
    /// <summary>
    /// Particle instances created by InitParticle once their asset arrives.
    /// </summary>
    List<GameObject> fxObjs = new List<GameObject>();

    /// <summary>
    /// Labels for the next casting position, indexed by the current cast count (0 to 5).
    /// </summary>
    String[] posStrs = { "I", "II", "III", "IV", "V", "VI" };

    int aniState = 0;

    /// <summary>
    /// Open tab: 0 none, 1 casting panel, 2 hero rune panel; Refresh and Active place the panels
    /// from it.
    /// </summary>
    int _tabIdx = 1;

    /// <summary>
    /// Set by SetReFillBag so the next Active rebuilds the bag slots.
    /// </summary>
    bool needRefillBag = false;

    HeroProp mSelectedHero;
    RuneProp mBagSelected;
    /// <summary>
    /// Level of the rune being upgraded, stored before the upgrade request so RefreshProp can tell
    /// that the level rose and play the effect once; 0 means no upgrade is pending.
    /// </summary>
    int mCurrentLv;
    /// <summary>
    /// Selected slot on the hero panel; -1 means none, and the value indexes mSelectedHero.Runes
    /// and the hero config arrays.
    /// </summary>
    int mPropSelectIdx = -1;

    /// <summary>
    /// Wires all UI handlers when the frame object exists, then builds the bag. The handlers are
    /// closures over this frame's fields, so they read the selection at click time, not at wiring
    /// time.
    /// </summary>
    public override void Init()
    {
        if (Script)
        {
            //施法面板特效
            InitParticle("UI_000", Script.ComposeItemListener[0].gameObject, new Vector3(323.7052f, -154.9067f, 10f));
            InitParticle("UI_001", Script.ComposeItemListener[1].gameObject, new Vector3(163.6121f, -154.7558f, 10f));
            InitParticle("UI_111", Script.ComposeItemListener[2].gameObject, new Vector3(108.0034f, -17.45073f, 10f));
            InitParticle("UI_222", Script.ComposeItemListener[3].gameObject, new Vector3(242.1381f, 72.04276f, 10f));
            InitParticle("UI_333", Script.ComposeItemListener[4].gameObject, new Vector3(383.5809f, -19.13836f, 10f));
            InitParticle("UI_444", Script.ComposeItemListener[5].gameObject, new Vector3(181.1312f, -43.01263f, 10f));

            //升级面板特效
            InitParticle("ui_fuwenshengji", Script.UpgrageParticleObj, Vector3.zero);

            // Compose checkbox: when checked, it unchecks the property tab if that was open,
            // slides the casting panel and the bag into place, and tells the tutorial the button
            // was clicked. _tabIdx is set after the other box is unchecked, so it ends at 1
            // whatever that box's handler did.
            Script.CBComposeCheckbox.onStateChange = (state) =>
            {
                if (state)
                {
                    if (_tabIdx == 2)
                        Script.CBPropCheckbox.isChecked = false;
                    var label = Script.CBComposeCheckbox.GetComponentInChildren<UILabel>();
                    label.color = state ? new Color(1, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1f);

                    _tabIdx = 1;
                    Script.PanCastingObj.SetActive(true);
                    TweenPosition.Begin(Script.PanCastingObj, 0.2f, new Vector3(0, 5, 0)).onFinished =
                    (UITweener tween) =>
                    {
                        // Each finished tween removes its own component from the panel.
                        UnityEngine.Object.Destroy(tween);
                    };
                    TweenPosition.Begin(Script.PanBagObj, 0.2f, new Vector3(0, 0, -20)).onFinished =
                    (UITweener tween) =>
                    {
                        UnityEngine.Object.Destroy(tween);
                    };
                    tutorial.Singleton<tutorial.TutorialManager>.Get().SendAction(new tutorial.ActionClickButton(Script.CBComposeListener));
                }
                else
                {
                    // On uncheck, the casting panel slides off to x -770 and is deactivated only
                    // when its tween finishes, so it stays visible during the slide.
                    TweenPosition.Begin(Script.PanCastingObj, 0.2f, new Vector3(-770, 0, 0)).onFinished =
                    (UITweener tween) =>
                    {
                        UnityEngine.Object.Destroy(tween);
                        Script.PanCastingObj.SetActive(false);
                    };
                    // The bag moves to its side position and _tabIdx drops to 0 only while the
                    // property checkbox is also unchecked, that is, when no tab is open.
                    if (!Script.CBPropCheckbox.isChecked)
                    {
                        _tabIdx = 0;

                        TweenPosition.Begin(Script.PanBagObj, 0.2f, new Vector3(-213.9243f, 0, -20)).onFinished =
                        (UITweener tween) =>
                        {
                            UnityEngine.Object.Destroy(tween);
                        };
                    }
                }
            };

            // Mirrors the compose checkbox for the hero rune panel, using _tabIdx 2.
            Script.CBPropCheckbox.onStateChange = (state) =>
            {
                if (state)
                {
                    if (_tabIdx == 1)
                        Script.CBComposeCheckbox.isChecked = false;
                    var label = Script.CBPropCheckbox.GetComponentInChildren<UILabel>();
                    label.color = state ? new Color(1, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1f);

                    _tabIdx = 2;

                    Script.PanPropObj.SetActive(true);

                    TweenPosition.Begin(Script.PanPropObj, 0.2f, new Vector3(0, 5, 0)).onFinished =
                     (UITweener tween) =>
                     {
                         UnityEngine.Object.Destroy(tween);
                     };
                    TweenPosition.Begin(Script.PanBagObj, 0.2f, new Vector3(0, 0, -20)).onFinished =
                    (UITweener tween) =>
                    {
                        UnityEngine.Object.Destroy(tween);
                    };
                    tutorial.Singleton<tutorial.TutorialManager>.Get().SendAction(new tutorial.ActionClickButton(Script.CBPropListener));
                }
                else
                {
                    TweenPosition.Begin(Script.PanPropObj, 0.2f, new Vector3(-770, 0, 0)).onFinished =
                    (UITweener tween) =>
                    {
                        UnityEngine.Object.Destroy(tween);
                        Script.PanPropObj.SetActive(false);
                    };

                    if (!Script.CBComposeCheckbox.isChecked)
                    {
                        _tabIdx = 0;

                        TweenPosition.Begin(Script.PanBagObj, 0.2f, new Vector3(-213.9243f, 0, -20)).onFinished =
                        (UITweener tween) =>
                        {
                            UnityEngine.Object.Destroy(tween);
                        };
                    }
                }
            };

            Script.btn_selectHeroListener.onClick = (go) =>
            {
                // Opens the hero picker; the callback ignores any unit that is not a HeroProp and
                // otherwise selects it through OnHeroInBagClick.
                SelectHeroFrame.ActiveFrame(new SelectHeroFrame.SelectUnitCallBack((UnitProp unit) =>
                    {
                        HeroProp hero = unit as HeroProp;
                        if (hero != null)
                            OnHeroInBagClick(hero);
                    }));
            };

            Script.BtnCastingListener.onClick = (go) =>
            {
                // A count above 5 means all six casting positions are filled, so no request is
                // sent.
                if (App.Prop.CastRuneList.Count > 5)
                {
                    App.UI.ErrorMsg(TextConfig.dic[10038].value); //已经装备6个符文了
                    return;
                }
                App.RPC.Remote.RuneCast();
            };

            Script.BtnMultiCastingListener.onClick = (go) =>
            {
                if (App.Prop.Player.VIP < 5)
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[10039].value, MsgFrame.MsgType.MSG_YESNO, () =>
                    {
                        HallFrame.ActiveFrame(new RechargeData(false));
                    }, null, TextConfig.dic[2004].value);
                    return;
                }
                // Sums diamondRequired over the positions not yet cast. With 2 runes cast and six
                // config rows, rows 2 to 5 are added. A total of 0 means nothing is left to cast.
                int coinCount = 0;
                for (int i = App.Prop.CastRuneList.Count; i < RuneCreateConfig.arr.Count; i++)
                {
                    coinCount += RuneCreateConfig.arr[i].diamondRequired;
                }
                if (coinCount == 0)
                {
                    App.UI.ErrorMsg(TextConfig.dic[10038].value); //已经装备6个符文了
                    return;
                }
                // The Gold check runs inside the confirmation callback, so it uses the balance at
                // the moment of confirming; the coin total was captured when the button was
                // pressed.
                MsgFrame.ActiveYesNo(TextConfig.dic[10040].value + coinCount + TextConfig.dic[10041].value, () =>
                {
                    if (coinCount > App.Prop.Player.Gold)
                    {
                        MsgFrame.ActiveYesNo(TextConfig.dic[501].value, () =>
                        {
                            HallFrame.ActiveFrame(new RechargeData(false));
                        }, null);
                        return;
                    }
                    App.RPC.Remote.RuneMultiCast();
                }, null);
            };

            Script.BtnRestartListener.onClick = (go) =>
            {
                App.RPC.Remote.RuneCastReset();
            };

            Script.BtnChangeListener.onClick = (go) =>
            {
                if (mBagSelected == null)
                {
                    MsgFrame.ActiveOK(TextConfig.dic[10042].value, null);
                    return;
                }
                // Grade 4 runes ask for confirmation first. The slot index is copied into a local,
                // so the callback decomposes the rune selected at click time even if the selection
                // changes before confirming.
                if (mBagSelected.Conf.grade == 4)
                {
                    int index = mBagSelected.Idx;
                    MsgFrame.ActiveYesNo(TextConfig.dic[10043].value + mBagSelected.ColorFulName + TextConfig.dic[10044].value, () =>
                    {
                        App.RPC.Remote.RuneDecompose(index);
                    }, null);
                }
                else
                {
                    App.RPC.Remote.RuneDecompose(mBagSelected.Idx);
                }
            };

            Script.MutlBtnChangeListener.onClick = (go) =>
            {
                MsgFrame.ActiveYesNo(TextConfig.dic[10045].value, () =>
                {
                    App.RPC.Remote.RuneMultiDecompose();
                }, null);
            };

            for (int i = 0; i < Script.PropItemListener.Length; i++)
            {
                UIEventListener temp = Script.PropItemListener[i];
                // Each hero slot listener parses its GameObject name as the slot index, so those
                // objects need names that parse as integers. Clicks are ignored without a hero,
                // and slots whose runeLvRequired exceeds the hero's SkinAddedLevel show an error
                // instead of being selected.
                temp.onClick = (go) =>
                {
                    int index = int.Parse(go.name);
                    if (mSelectedHero == null)
                        return;
                    if (mSelectedHero.SkinAddedLevel < mSelectedHero.Conf.runeLvRequired[index])
                    {
                        //文字提示
                        App.UI.ErrorMsg(TextConfig.dic[10046].value + mSelectedHero.Conf.runeLvRequired[index] + TextConfig.dic[10047].value);
                        return;
                    }
                    mPropSelectIdx = index;
                    SelectePropRune();
                };
            }

            Script.BtnReplaceListener.onClick = (go) =>
            {
                if (mSelectedHero == null)
                {
                    MsgFrame.ActiveOK(TextConfig.dic[10048].value, null);
                    return;
                }
                if (mPropSelectIdx < 0 || mPropSelectIdx > 6)
                {
                    MsgFrame.ActiveOK(TextConfig.dic[10049].value, null);
                    return;
                }

                if (mBagSelected != null)
                {
                    // A bag rune may go into the slot only when its Conf.type equals the hero's
                    // runeType for that slot; with no bag rune selected, the check is skipped.
                    if (mBagSelected.Conf.type != mSelectedHero.Conf.runeType[mPropSelectIdx])
                    {
                        MsgFrame.ActiveOK(TextConfig.dic[10050].value, null);
                        return;
                    }
                }
                Debug.Log(FindFirstEmpty());
                // With a bag rune selected, its Idx is sent. Otherwise FindFirstEmpty supplies the
                // Idx of the first entry with RuneId 0, or the bag count when there is none.
                App.RPC.Remote.RuneEquip(mBagSelected == null ? FindFirstEmpty() : mBagSelected.Idx, mSelectedHero.UID, mPropSelectIdx);
            };


            Script.BtnUpgradeListener.onClick = (go) =>
            {
                // Reads the slot rune before any selection check, so it expects a hero and a valid
                // slot. A rune whose Lv is not below the energyRequired length is at max level and
                // returns silently.
                RuneProp prop = mSelectedHero.Runes[mPropSelectIdx];

                if (prop.Conf.energyRequired.Length <= prop.Lv)
                    return;

                // The cost is energyRequired[Lv] minus the Exp already put in. For energyRequired
                // {10, 20, 30}, Lv 1 and Exp 5, the cost is 15, so RunePower below 15 shows an
                // error.
                if (App.Prop.Player.RunePower < prop.Conf.energyRequired[prop.Lv] - prop.Exp)
                {
                    App.UI.ErrorMsg(TextConfig.dic[10051].value);
                    return;
                }

                if (mPropSelectIdx >= 0 && mPropSelectIdx <= 6 && mSelectedHero != null)
                {
                    if (mSelectedHero.Runes[mPropSelectIdx].RuneId != 0)
                    {
                        // Remembers the level before the request so RefreshProp can detect the
                        // increase.
                        mCurrentLv = mSelectedHero.Runes[mPropSelectIdx].Lv;
                        App.RPC.Remote.RuneUpgrade(mSelectedHero.UID, mPropSelectIdx);
                    }
                }
            };

            Script.BtnExplainListener.onClick = (go) =>
            {
                App.UI.Active(FrameID.RUNE_EXPLAIN_FRAME);
            };

            // Holding the fragment or power counter shows its tip, and releasing hides it.
            Script.CyFragCountLabel.GetComponent<UIEventListener>().onPress = (go, pressed) =>
            {
                if (pressed)
                {
                    if (!Script.FragTipsObj.activeSelf)
                        NGUITools.SetActive(Script.FragTipsObj, true);
                }
                else
                {
                    NGUITools.SetActive(Script.FragTipsObj, false);
                }
            };
            Script.CyPowerCount.GetComponent<UIEventListener>().onPress = (go, pressed) =>
            {
                if (pressed)
                {
                    if (!Script.ProwerTipsObj.activeSelf)
                        NGUITools.SetActive(Script.ProwerTipsObj, true);
                }
                else
                {
                    NGUITools.SetActive(Script.ProwerTipsObj, false);
                }
            };

            // Registers named buttons with the tutorial so its steps can find them; the bag's
            // first slot is registered in ReFillBag because it is recreated there.
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnCastingListener, "btn_casting");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnRestartListener, "btn_restart");

            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.CBPropListener, "btn_cbProp");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.btn_selectHeroListener, "btn_select_hero");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.PropItemListener[0], "btn_prop_item1");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnReplaceListener, "btn_replace");
        }
        // Runs even without Script; ReFillBag then returns immediately.
        ReFillBag();
        base.Init();
    }

    /// <summary>
    /// Redraws all three panels, then snaps panel positions, visibility and checkboxes to _tabIdx
    /// without tweens; the bag always lands at (0, 0, -20).
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            RefreshBagProp();
            RefreshCasting();
            RefreshProp();

            Script.PanBagObj.transform.localPosition = _tabIdx == 0 ? new Vector3(0, 0, -20) : new Vector3(0, 0, -20);
            Script.PanCastingObj.transform.localPosition = _tabIdx == 1 ? new Vector3(0, 5, 0) : new Vector3(-770, 0, 0);
            Script.PanPropObj.transform.localPosition = _tabIdx == 2 ? new Vector3(0, 5, 0) : new Vector3(-770, 0, 0);

            Script.PanCastingObj.SetActive(_tabIdx == 1);
            Script.PanPropObj.SetActive(_tabIdx == 2);

            Script.CBComposeCheckbox.isChecked = _tabIdx == 1;
            Script.CBPropCheckbox.isChecked = _tabIdx == 2;
        }
    }

    /// <summary>
    /// Each activation opens the casting tab and clears the bag, hero and slot selections along
    /// with their highlight sprites. The bag is rebuilt only when SetReFillBag was called since the
    /// last activation.
    /// </summary>
    public override void Active()
    {
        _tabIdx = 1;

        mBagSelected = null;
        mSelectedHero = null;
        mPropSelectIdx = -1;

        if (Script)
        {
            for (int i = 0; i < mRuneProps.Count; i++)
            {
                NGUITools.SetActive(mRuneProps[i].SelectedSprite.gameObject, false);
            }

            for (int i = 0; i < Script.PropItemListener.Length; i++)
            {
                RunestoneItemNGUI prop = Script.PropItemListener[i].GetComponent<RunestoneItemNGUI>();
                NGUITools.SetActive(prop.SelectedSprite.gameObject, false);
            }
        }

        if (needRefillBag)
        {
            ReFillBag();
            needRefillBag = false;
        }


        base.Active();
    }

    /// <summary>
    /// Destroys and recreates every bag slot. Configured runes get slots named by two-digit index
    /// ("00", "01"), then empty slots named "999" pad the bag to 54. With 54 or more configured
    /// runes, no padding is added.
    /// </summary>
    public void ReFillBag()
    {
        if (!Script)
            return;

        foreach (RunestoneItemNGUI item in mRuneProps)
        {
            // Detaching before Destroy takes the old slot out of the grid at once, because Unity
            // destroys objects only at the end of the frame and the grids are repositioned below.
            item.gameObject.transform.parent = null;
            UnityEngine.Object.Destroy(item.gameObject);
        }
        mRuneProps.Clear();

        mBagSelected = null;

        int idx = 0;
        for (int i = 0; i < App.Prop.RuneProps.Count; i++)
        {
            RuneProp prop = App.Prop.RuneProps[i];
            if (!RuneConfig.dic.ContainsKey(prop.RuneId))
                continue;

            GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.ItemObj) as GameObject;
            go.name = idx.ToString().PadLeft(2, '0');

            NGUITools.SetActive(go, true);
            RunestoneItemNGUI temp = go.GetComponent<RunestoneItemNGUI>();

            // Within every run of 9 slot positions, 0 to 4 go to Grid1 and 5 to 8 go to Grid2.
            // Index 12 gives 12 % 9 = 3, so Grid1; index 15 gives 6, so Grid2. Of 54 slots, Grid1
            // holds 30 and Grid2 holds 24.
            go.transform.parent = idx % 9 < 5 ? Script.Grid1Grid.transform : Script.Grid2Grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            NGUITools.SetLayer(go, go.transform.parent.gameObject.layer);

            RuneProp.RefreshUI(temp, prop);

            UIEventListener listener = go.GetComponent<UIEventListener>();
            // prop is declared inside the loop, so each closure selects its own rune.
            listener.onClick = (clickGo) =>
            {
                mBagSelected = prop;
                RefreshBagProp();
            };

            mRuneProps.Add(temp);

            idx++;
        }
        for (int i = idx; i < 54; i++)
        {
            GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.ItemObj) as GameObject;
            go.name = "999";

            NGUITools.SetActive(go, true);
            RunestoneItemNGUI temp = go.GetComponent<RunestoneItemNGUI>();

            go.transform.parent = i % 9 < 5 ? Script.Grid1Grid.transform : Script.Grid2Grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            NGUITools.SetLayer(go, go.transform.parent.gameObject.layer);

            RuneProp.RefreshNull(temp, 0, null, i, true);

            UIEventListener listener = go.GetComponent<UIEventListener>();
            listener.onClick = (clickGo) =>
            {
                mBagSelected = null;
                RefreshBagProp();
            };

            mRuneProps.Add(temp);

        }
        // The drag collider is active only with two or more configured runes.
        NGUITools.SetActive(Script.DragColliderPan, idx > 1);
        Script.Grid1Grid.repositionNow = true;
        Script.Grid2Grid.repositionNow = true;


        RefreshBagProp();


        // mRuneProps[0] is the first slot, filled or empty.
        if (mRuneProps.Count > 0)
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(mRuneProps[0].GetComponent<UIEventListener>(), "btn_run_prop1");
    }

    /// <summary>
    /// Redraws existing slots in place instead of recreating them. Configured runes fill slots from
    /// 0, and runes beyond the slot count are skipped; the remaining slots are reset to empty.
    /// Listeners are replaced so clicks select the rune now shown, and the bag selection is
    /// cleared.
    /// </summary>
    public void RefreshBag()
    {
        int idx = 0;
        for (int i = 0; i < App.Prop.RuneProps.Count; i++)
        {
            RuneProp prop = App.Prop.RuneProps[i];
            if (idx >= mRuneProps.Count)
                continue;
            if (!RuneConfig.dic.ContainsKey(prop.RuneId))
                continue;
            RuneProp.RefreshUI(mRuneProps[idx], prop);
            mRuneProps[idx].name = idx.ToString().PadLeft(2, '0');

            UIEventListener listener = mRuneProps[idx].GetComponent<UIEventListener>();
            listener.onClick = (clickGo) =>
            {
                mBagSelected = prop;
                RefreshBagProp();
            };
            idx++;
        }

        mBagSelected = null;
        for (int i = idx; i < mRuneProps.Count; i++)
        {
            mRuneProps[i].name = "999";
            UIEventListener listener = mRuneProps[i].GetComponent<UIEventListener>();
            RuneProp.RefreshNull(mRuneProps[i], 0, null, i, true);
            listener.onClick = (clickGo) =>
            {
                mBagSelected = null;
                RefreshBagProp();
            };
        }
        NGUITools.SetActive(Script.DragColliderPan, idx > 1);
        Script.Grid1Grid.repositionNow = true;
        Script.Grid2Grid.repositionNow = true;


        RefreshBagProp();
    }

    /// <summary>
    /// Updates currency counters, tip texts and the selected rune's details. It then highlights
    /// only the slot at the index FindIndexOfRuneList returns; slots past the configured rune count
    /// never show a highlight.
    /// </summary>
    private void RefreshBagProp()
    {
        Script.CyFragCountLabel.text = App.Prop.Player.RuneFrag.ToString();
        Script.CyPowerCount.text = App.Prop.Player.RunePower.ToString();

        // The config text holds a literal backslash-n sequence, which is turned into a real
        // newline after formatting.
        Script.FragTipsLabel.text = string.Format(TextConfig.dic[6002].value, App.Prop.Player.RuneFrag).Replace("\\n", "\n");
        Script.ProwerTipsLabel.text = string.Format(TextConfig.dic[6003].value, App.Prop.Player.RunePower).Replace("\\n", "\n");

        NGUITools.SetActive(Script.BagTitleObj, mBagSelected != null);
        NGUITools.SetActive(Script.UnSelTitleObj, mBagSelected == null);
        RefreshBtnReplaceName();

        if (mBagSelected != null)
        {
            Script.NameLabel.text = mBagSelected.ColorFulName;
            Script.BagPropLabel.text = "[ff460a]" + PropTypes.dic[mBagSelected.Conf.propID].desc + "[00dc86]+" + mBagSelected.Prop.ToString();
            Script.LvLabel.text = "Lv" + mBagSelected.Lv;
            // energyDecomposed is indexed by Lv - 1, so this needs Lv of at least 1.
            Script.CostLabel.text = "[19f5ff]" + mBagSelected.Conf.energyDecomposed[mBagSelected.Lv - 1];
        }

        int bagSelectIdx = FindIndexOfRuneList(mBagSelected);
        int count = RuneListCount();

        for (int i = 0; i < mRuneProps.Count; i++)
        {
            if (i < count)
                NGUITools.SetActive(mRuneProps[i].SelectedSprite.gameObject, i == bagSelectIdx);
            else
                NGUITools.SetActive(mRuneProps[i].SelectedSprite.gameObject, false);
        }
    }

    /// <summary>
    /// Shows the hero panel only when a hero is selected. Each slot is first drawn empty with the
    /// hero's runeType for it, then redrawn with the hero's rune whose Idx matches and whose RuneId
    /// is non-zero. The summary text gets one line per equipped rune.
    /// </summary>
    public void RefreshProp()
    {
        NGUITools.SetActive(Script.HeroIconScript.gameObject, mSelectedHero != null);
        NGUITools.SetActive(Script.HeroPropObj, mSelectedHero != null);
        NGUITools.SetActive(Script.PropSelectedObj, mSelectedHero != null && mPropSelectIdx > 0);
        NGUITools.SetActive(Script.PropBtnsObj, mSelectedHero != null && mPropSelectIdx >= 0);

        if (mSelectedHero != null)
        {
            for (int i = 0; i < Script.PropItemListener.Length; i++)
            {
                RunestoneItemNGUI prop = Script.PropItemListener[i].GetComponent<RunestoneItemNGUI>();
                RuneProp.RefreshNull(prop, mSelectedHero.Conf.runeType[i], mSelectedHero, i, false);
                for (int j = 0; j < mSelectedHero.Runes.Count; j++)
                {
                    if (mSelectedHero.Runes[j].Idx == i && mSelectedHero.Runes[j].RuneId != 0)
                        RuneProp.RefreshUI(prop, mSelectedHero.Runes[j]);
                }
            }

            UnitProp.RefreshUI(Script.HeroIconScript, mSelectedHero);
            UnitProp.ShowLv(Script.HeroIconScript, false);

            string strPropLab = string.Empty;
            foreach (RuneProp rune in mSelectedHero.Runes)
            {
                if (rune.RuneId != 0)
                    strPropLab += "[ff460a]" + PropTypes.dic[rune.Conf.propID].desc + "[00dc86]+" + rune.Prop + "\n";
            }

            // Plays the upgrade effect once the selected rune's level exceeds the level stored
            // before the upgrade request, then clears mCurrentLv so later refreshes do not replay
            // it.
            if (mCurrentLv > 0 && mPropSelectIdx >= 0 && mPropSelectIdx < 7 && mCurrentLv < mSelectedHero.Runes[mPropSelectIdx].Lv)
            {
                ShowUpgradeEffect(Script.PropItemListener[mPropSelectIdx].transform.position);
                mCurrentLv = 0;
            }

            Script.PropLabel.text = strPropLab;

            // Redraws the slot selection and upgrade details; this needs mSelectedHero, which this
            // branch guarantees.
            SelectePropRune();
        }
        else
        {
            for (int i = 0; i < Script.PropItemListener.Length; i++)
            {
                RunestoneItemNGUI prop = Script.PropItemListener[i].GetComponent<RunestoneItemNGUI>();
                RuneProp.RefreshNull(prop, 0, null, i, false);
            }
        }
    }

    /// <summary>
    /// Precondition: mSelectedHero is not null. Highlights the selected hero slot and, when that
    /// slot holds a rune, shows its name, level, current value, next value and remaining upgrade
    /// cost.
    /// </summary>
    private void SelectePropRune()
    {
        RefreshBtnReplaceName();

        //符文选中特效
        for (int i = 0; i < Script.PropItemListener.Length; i++)
        {
            RunestoneItemNGUI prop = Script.PropItemListener[i].GetComponent<RunestoneItemNGUI>();
            NGUITools.SetActive(prop.SelectedSprite.gameObject, mPropSelectIdx == i);
        }

        bool runeOperable = mPropSelectIdx >= 0 && mPropSelectIdx < mSelectedHero.Runes.Count && mSelectedHero.Runes[mPropSelectIdx].RuneId != 0;
        if (runeOperable)
        {
            NGUITools.SetActive(Script.TipLabel.gameObject, false);
            NGUITools.SetActive(Script.PropSelectedObj.gameObject, true);

            RuneProp prop = mSelectedHero.Runes[mPropSelectIdx];

            Script.SPropNameLabel.text = mSelectedHero.Runes[mPropSelectIdx].ColorFulName;
            Script.SPropLvLabel.text = "Lv" + mSelectedHero.Runes[mPropSelectIdx].Lv;
            Script.CurrentPropLabel.text = "[ff460a]" + PropTypes.dic[prop.Conf.propID].desc + "[00dc86]+" + prop.Prop;

            // Shows propValue[Lv] as the next value, or a blank line once Lv reaches the end of
            // propValue.
            Script.NextPropLabel.text = prop.Lv < prop.Conf.propValue.Length ? "[ff460a]" + PropTypes.dic[prop.Conf.propID].desc + "[00dc86]+" + prop.Conf.propValue[prop.Lv] : string.Empty;

            RuneProp propSmall = mSelectedHero.Runes[mPropSelectIdx];

            // The remaining cost is energyRequired[Lv] - Exp, prefixed with red markup when
            // RunePower is lower. At max level it shows 0, and the level label becomes LvMax.
            Script.UpgradeCountLabel.text = propSmall.Lv < propSmall.Conf.energyRequired.Length ? (App.Prop.Player.RunePower < propSmall.Conf.energyRequired[propSmall.Lv] - propSmall.Exp ? "[ff0000]" : string.Empty) + (propSmall.Conf.energyRequired[propSmall.Lv] - propSmall.Exp).ToString() : "0";

            if (propSmall.Lv >= propSmall.Conf.energyRequired.Length)
                Script.SPropLvLabel.text = "LvMax";
        }
        else
        {
            NGUITools.SetActive(Script.TipLabel.gameObject, true);
            NGUITools.SetActive(Script.PropSelectedObj.gameObject, false);

            Script.UpgradeCountLabel.text = "0";
        }
        // Upgrade is enabled only for an occupied slot below max level.
        SetImageButtonEnable(Script.BtnUpgradeListener.GetComponent<UIImageButton>(), runeOperable && mSelectedHero.Runes[mPropSelectIdx].Lv < mSelectedHero.Runes[mPropSelectIdx].Conf.energyRequired.Length);

        Script.UpgradeCurrentCountLabel.text = App.Prop.Player.RunePower.ToString();
        NGUITools.SetActive(Script.PropBtnsObj, mSelectedHero != null && mPropSelectIdx >= 0);


    }

    /// <summary>
    /// The casting config is keyed by cast count + 101, so with 2 runes cast the next cost comes
    /// from id 103; a missing id shows cost 0. The cost turns red when RuneFrag is below
    /// fragmentRequired.
    /// </summary>
    public void RefreshCasting()
    {
        int id = App.Prop.CastRuneList.Count + 101;
        Script.CastingCostLabel.text = RuneCreateConfig.dic.ContainsKey(id) ?
            (App.Prop.Player.RuneFrag < RuneCreateConfig.dic[id].fragmentRequired ? "[ff0000]" : string.Empty) + RuneCreateConfig.dic[id].fragmentRequired
            : "0";
        Script.CurrentCountLabel.text = App.Prop.Player.RuneFrag.ToString();
        Script.SCoinLabel.text = App.Prop.Player.Gold.ToString();

        for (int i = 0; i < 6; i++)
        {
            if (i < App.Prop.CastRuneList.Count)
            {
                NGUITools.SetActive(Script.ComposeItemListener[i].gameObject, true);
                // After 0.5 s the icon is shown. Icons that were hidden get the upgrade effect, so
                // only newly revealed runes flash.
                Script.StartCoroutine(WaitAndPrint(0.5f, Script.ComposeItemListener[i].transform.FindChild("IconObj").gameObject));

                // The rune is drawn into the slot given by its own Idx, while slot visibility
                // follows the loop index.
                RuneProp.RefreshUI(Script.ComposeItemListener[App.Prop.CastRuneList[i].Idx].GetComponent<RunestoneItemNGUI>(), App.Prop.CastRuneList[i]);

            }
            else
            {
                NGUITools.SetActive(Script.ComposeItemListener[i].transform.FindChild("IconObj").gameObject, false);
                NGUITools.SetActive(Script.ComposeItemListener[i].gameObject, false);
            }
        }

        // posStrs is read only while fewer than 6 runes are cast, which keeps the index in range.
        if (App.Prop.CastRuneList.Count < 6)
        {
            NGUITools.SetActive(Script.TPObj, true);
            NGUITools.SetActive(Script.LuckyLabel.transform.parent.gameObject, true);

            Script.TargetPosLabel.text = posStrs[App.Prop.CastRuneList.Count];
            Script.LuckyLabel.text = RuneCreateConfig.dic.ContainsKey(id) ? RuneCreateConfig.dic[id].desc : string.Empty;
        }
        else
        {
            NGUITools.SetActive(Script.TPObj, false);
            NGUITools.SetActive(Script.LuckyLabel.transform.parent.gameObject, false);
        }
    }

    /// <summary>
    /// Loads an effect asynchronously and parents a copy under parent at offset. Its scale divides
    /// by the parent's x and y scale to cancel it out, and each particle startSize is multiplied by
    /// parentScale.x / 320: a parent scale of 320 leaves sizes unchanged, and 160 halves them.
    /// </summary>
    void InitParticle(string name, GameObject parent, Vector3 offset)
    {
        ResManager.ReqFXGameObjectAnimation(name, (go) =>
        {
            GameObject particleGo = UnityEngine.Object.Instantiate(go) as GameObject;
            particleGo.transform.parent = parent.transform;
            particleGo.transform.localScale = new Vector3(1 / parent.transform.localScale.x, 1 / parent.transform.localScale.y, 1f);
            particleGo.transform.localPosition = offset;
            NGUITools.SetLayer(particleGo, parent.layer);
            NGUITools.SetActive(particleGo, true);
            ParticleSystem[] pss = particleGo.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem ps in pss)
            {
                ps.startSize /= 320f / parent.transform.localScale.x;
            }

            fxObjs.Add(particleGo);
        });
    }

    /// <summary>
    /// Selecting a hero clears the slot selection, redraws the panel and closes the picker.
    /// </summary>
    private void OnHeroInBagClick(HeroProp hero)
    {
        mSelectedHero = hero;
        mPropSelectIdx = -1;
        RefreshProp();
        App.UI.DeActive(FrameID.SELECT_HERO_FRAME);
    }

    /// <summary>
    /// Copies the template effect beside it at a world position and destroys the copy after 2
    /// seconds.
    /// </summary>
    private void ShowUpgradeEffect(Vector3 pos)
    {
        GameObject go = UFRuntime.Instantiate(Script.UpgrageParticleObj) as GameObject;
        go.transform.parent = Script.UpgrageParticleObj.transform.parent;
        go.transform.localScale = Script.UpgrageParticleObj.transform.localScale;
        go.transform.position = pos;
        NGUITools.SetActive(go, true);

        Script.StartCoroutine(Destory(2.0f, go));
    }

    /// <summary>
    /// Pending floating labels, played in order by PlayAttrs and destroyed together by
    /// ClearAddAttrs.
    /// </summary>
    List<UILabel> _attrAddLabs = new List<UILabel>();
    /// <summary>
    /// Creates one floating label per attribute change, green with a + for positive values and red
    /// otherwise. "f0" rounds to whole numbers, and negative values keep their own minus sign.
    /// Playback starts from the first pending label.
    /// </summary>
    public void PlayAttrAdd(Dictionary<UnitProp.PropDef, double> attrs)
    {
        if (Script && attrs.Count > 0)
        {
            foreach (var item in attrs)
            {
                GameObject go = UFRuntime.Instantiate(Script.HeroAttrAddLabel.gameObject) as GameObject;
                go.transform.parent = Script.HeroPosObj.transform;
                go.transform.localScale = new Vector3(32f, 32f, 1f);
                go.transform.localPosition = new Vector3(-50f, 0, -2);
                UILabel lab = go.GetComponent<UILabel>();

                lab.text = (item.Value > 0 ? "[00ff00]" : "[ff0000]") +
                    PropTypes.dic[(int)item.Key].desc + (item.Value > 0 ? " +" : " ") + item.Value.ToString("f0");
                _attrAddLabs.Add(lab);
            }

            if (_attrAddLabs.Count > 0)
            {
                Script.HeroPosCam.enabled = true;
                PlayAttrs(0);
            }
        }
    }

    /// <summary>
    /// Queues a free-text label and restarts playback from index 0.
    /// </summary>
    public void PlayStrAdd(string str)
    {
        GameObject go = UFRuntime.Instantiate(Script.HeroAttrAddLabel.gameObject) as GameObject;
        go.transform.parent = Script.HeroPosObj.transform;
        go.transform.localScale = new Vector3(32f, 32f, 1f);
        go.transform.localPosition = new Vector3(-50f, 0, -2);

        UILabel lab = go.GetComponent<UILabel>();
        lab.text = str;
        _attrAddLabs.Add(lab);

        if (_attrAddLabs.Count > 0)
        {
            Script.HeroPosCam.enabled = true;
            PlayAttrs(0);
        }

    }

    public void SetReFillBag()  //背包在下一次打开的时候刷新
    {
        needRefillBag = true;
    }

    /// <summary>
    /// Each label rises to y 40 over 0.5 s, then fades over 0.2 s while the next one starts. After
    /// the last label, all labels are destroyed and the hero camera is disabled. The closure
    /// captures idx, so each callback continues from its own position.
    /// </summary>
    private void PlayAttrs(int idx)
    {
        if (_attrAddLabs.Count > idx)
        {
            _attrAddLabs[idx].gameObject.SetActive(true);
            TweenPosition.Begin(_attrAddLabs[idx].gameObject, 0.5f, new Vector3(-50f, 40.0f, -2)).onFinished = (tween) =>
            {
                TweenAlpha.Begin(_attrAddLabs[idx].gameObject, 0.2f, 0);
                PlayAttrs(idx + 1);
            };
        }
        else
        {
            ClearAddAttrs();
        }
    }

    private void ClearAddAttrs()
    {
        for (int i = 0; i < _attrAddLabs.Count; i++)
        {
            UnityEngine.Object.Destroy(_attrAddLabs[i].gameObject);
        }
        _attrAddLabs.Clear();
        Script.HeroPosCam.enabled = false;
    }

    /// <summary>
    /// Returns the rune's position among configured runes, which matches its bag slot because
    /// ReFillBag and RefreshBag skip the same entries; returns -1 for null or absent. Matching is
    /// by reference, so a different object with equal data is not found.
    /// </summary>
    private int FindIndexOfRuneList(RuneProp prop)
    {
        int idx = -1;
        if (prop == null)
            return idx;
        for (int i = 0; i < App.Prop.RuneProps.Count; i++)
        {
            RuneProp temp = App.Prop.RuneProps[i];
            if (!RuneConfig.dic.ContainsKey(temp.RuneId))
                continue;
            idx++;

            if (temp == prop)
                return idx;
        }
        return -1;
    }
    /// <summary>
    /// Counts configured runes, which is how many bag slots hold a rune.
    /// </summary>
    private int RuneListCount()
    {
        int idx = 0;
        for (int i = 0; i < App.Prop.RuneProps.Count; i++)
        {
            RuneProp temp = App.Prop.RuneProps[i];
            if (!RuneConfig.dic.ContainsKey(temp.RuneId))
                continue;
            idx++;
        }
        return idx;
    }

    /// <summary>
    /// Returns the Idx of the first entry with RuneId 0, or the entry count when there is none.
    /// </summary>
    private int FindFirstEmpty()
    {
        for (int i = 0; i < App.Prop.RuneProps.Count; i++)
        {
            RuneProp temp = App.Prop.RuneProps[i];
            if (temp.RuneId == 0)
            {
                return temp.Idx;
            }
        }
        return App.Prop.RuneProps.Count;
    }

    /// <summary>
    /// With a slot selected, picks one of three labels: bag rune onto an occupied slot, no bag rune
    /// on an occupied slot, or an empty slot. The button is enabled when a bag rune is selected, or
    /// when none is but the slot is occupied; an empty slot with no bag rune leaves it disabled.
    /// Without a selected slot, nothing changes.
    /// </summary>
    private void RefreshBtnReplaceName()
    {
        if (mPropSelectIdx >= 0)
        {
            if (mBagSelected != null && mSelectedHero.Runes[mPropSelectIdx].RuneId != 0)
                Script.ReplaceLabel.text = TextConfig.dic[10052].value;
            else if (mBagSelected == null && mSelectedHero.Runes[mPropSelectIdx].RuneId != 0)
                Script.ReplaceLabel.text = TextConfig.dic[10053].value;
            else
                Script.ReplaceLabel.text = TextConfig.dic[10054].value;

            bool bagSel = mBagSelected != null;
            bool propSel = mSelectedHero.Runes[mPropSelectIdx].RuneId != 0;
            bool equipCheck = bagSel;
            UIImageButton button = Script.BtnReplaceListener.GetComponent<UIImageButton>();
            bool canEquip = (!bagSel && propSel) || equipCheck;
            SetImageButtonEnable(button, canEquip);
        }
    }

    /// <summary>
    /// Grays the child labels of a disabled button and whitens them when it is enabled.
    /// </summary>
    private void SetImageButtonEnable(UIImageButton button, bool enabled)
    {
        button.isEnabled = enabled;
        var labs = button.GetComponentsInChildren<UILabel>(true);
        if (labs != null)
        {
            foreach (UILabel item in labs)
            {
                item.color = enabled ? Color.white : Color.gray;
            }
        }
    }

    /// <summary>
    /// Waits, plays the upgrade effect at go if it is still hidden, then shows it.
    /// </summary>
    IEnumerator WaitAndPrint(float waitTime, GameObject go)
    {
        yield return new WaitForSeconds(waitTime);

        if (!go.activeSelf)
            ShowUpgradeEffect(go.transform.position);

        NGUITools.SetActive(go, true);
    }

    /// <summary>
    /// Hides go after waitTime seconds.
    /// </summary>
    IEnumerator WaitAndHint(float waitTime, GameObject go)
    {
        yield return new WaitForSeconds(waitTime);
        NGUITools.SetActive(go, false);
    }

    /// <summary>
    /// Destroys go after waitTime seconds.
    /// </summary>
    IEnumerator Destory(float waitTime, GameObject go)
    {
        yield return new WaitForSeconds(waitTime);
        UnityEngine.Object.Destroy(go);
    }
}
