/*
 * Runs a monthly sign-in panel. Init clones one template cell 32 times into a grid and wires the
 * buttons. Refresh fills those cells from App.Prop.SignedList when a rebuild is flagged, then sets
 * up today's cell so a click either sends a sign request or offers a VIP recharge. ResetSigns sets
 * the rebuild flag, and ShowItem opens the reward popup for the last signed day. Active and
 * DeActive scale the main object in and out, and base.DeActive runs only once the scale-out
 * callback fires.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 签到界面
/// </summary>
class SignFrame : BaseFrame
{
    /// <summary>
    /// Fixed pool of cells filled once by Init. The capacity of 32 matches the loop count there.
    /// </summary>
    private List<GameObject> _objs = new List<GameObject>(32);
    private UIDraggablePanel _dragPanel;

    /// <summary>
    /// 是否重写签到列表
    /// </summary>
    private bool _resetSigns;

    public SignFrame()
        : base(FrameID.SIGN_FRAME, "SignFrame")
    {
    }

    /// <summary>
    /// Looks the component up on every access. It yields null while FrameObj is missing, so every
    /// use is guarded by a truth check.
    /// </summary>
    private SignFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SignFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            _dragPanel = Script.GetComponentInChildren<UIDraggablePanel>();

            // The configured text holds a literal backslash-n, which is turned into a real line
            // break here.
            Script.LabDescLabel.text = TextConfig.dic[400].value.Replace("\\n", "\n");

            // Icons are replaced on the template before cloning, so every clone inherits the
            // replaced icons and their drag hookup.
            Script.SignTmpScript.HeroScript = App.UI.ReplaceHeroIcon(Script.SignTmpScript.HeroScript);
            Script.SignTmpScript.ItemScript = App.UI.ReplaceItemIcon(Script.SignTmpScript.ItemScript);

            // Links the icons to the draggable panel so a drag that starts on an icon still
            // scrolls the list.
            SysUtil.GetComponent<UIDragPanelContents>(Script.SignTmpScript.HeroScript.gameObject).draggablePanel = _dragPanel;
            SysUtil.GetComponent<UIDragPanelContents>(Script.SignTmpScript.ItemScript.gameObject).draggablePanel = _dragPanel;

            Script.BonusItemScript = App.UI.ReplaceItemIcon(Script.BonusItemScript);
            Script.BonusItemVipScript = App.UI.ReplaceItemIcon(Script.BonusItemVipScript);

            // Cell names are two-digit indexes, so 7 becomes "07". Cells stay hidden until Refresh
            // fills them.
            for (int i = 0; i < 32; i++)
            {
                var o = UnityFramework.Runtime.UFRuntime.Instantiate(Script.SignTmpScript.gameObject) as GameObject;
                o.name = i.ToString("D2");
                o.transform.parent = Script.SignGridGrid.transform;
                o.transform.localScale = Vector3.one;
                o.transform.localPosition = Vector3.zero;
                o.SetActive(false);
                _objs.Add(o);
            }

            // Hides the template so that only the clones appear in the grid.
            Script.SignTmpScript.gameObject.SetActive(false);

            Script.SignGridGrid.repositionNow = true;

            Script.BtnCloseListener.onClick = delegate { HallFrame.ClickBack(); };
            Script.BtnDescListener.onClick = delegate
                                                 {
                                                     Script.DescObjListener.gameObject.SetActive(true);

                                                     ScaleObj(Script.DescMainObj, true, null);
                                                 };

            Script.DescObjListener.onClick = delegate { ScaleObj(Script.DescMainObj, false, f => Script.DescObjListener.gameObject.SetActive(false)); };
            // The background and the OK button share one handler. The popup object is hidden only
            // after the scale-out finishes.
            Script.BonusObjListener.onClick = Script.BtnBonusOKListener.onClick = delegate { ScaleObj(Script.BonusMainObj, false, f => Script.BonusObjListener.gameObject.SetActive(false)); };
        }

        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (Script)
        {
            Debug.Log(App.Prop.SignedList.Count);

            //重写签到物品
            if (_resetSigns)
            {
                // Cells past the end of SignedList are hidden. List entries beyond the 32 cells
                // get no cell.
                for (int i = 0; i < _objs.Count; i++)
                {
                    if (i < App.Prop.SignedList.Count)
                    {
                        var s = _objs[i].GetComponent<SignScript>();
                        var signed = App.Prop.SignedList[i];

                        _objs[i].name = signed.days.ToString("D2");

                        s.DoubleObj.SetActive(signed.vipLvDouble > 0);
                        s.LabVIP.text = signed.vipLvDouble.ToString();

                        // Days before SignedDays are shown as taken. With SignedDays = 3, cells 0
                        // to 2 get the mask.
                        s.SignMask.SetActive(i < App.Prop.Player.SignedDays);
                        s.SignBG.spriteName = i < App.Prop.Player.SignedDays ? "xinxik_5" : "xinxik_3";

                        s.GoldIcon.enabled = signed.bonusTypes.Length > 0;
                        s.ItemScript.gameObject.SetActive(signed.itemIDs.Length > 0);
                        s.HeroScript.gameObject.SetActive(signed.heroIDs.Length > 0);

                        // Only the first reward is shown, checked in order: bonus, then item, then
                        // hero.
                        if (signed.bonusTypes.Length > 0)
                        {
                            s.LabCount.text = "x" + signed.bonusCounts[0];
                        }
                        else if (signed.itemIDs.Length > 0)
                        {
                            var item = ItemConfig.dic[signed.itemIDs[0]];

                            s.LabCount.text = "x" + signed.itemCounts[0];
                            ItemProp.RefreshUI(s.ItemScript, item);
                            // The tooltip opens while the icon is held and is cleared with null on
                            // release.
                            s.ItemScript.Listener.onPress = (go, state) => EquipToolTip.Instance.Show(state ? item : null);
                        }
                        else if (signed.heroIDs.Length > 0)
                        {
                            s.LabCount.text = string.Empty;

                            UnitProp.RefreshUI(s.HeroScript, new HeroProp(signed.heroIDs[0]));
                            UnitProp.ShowLv(s.HeroScript, false);
                            UnitProp.ShowStars(s.HeroScript, false);

                            var heroId = signed.heroIDs[0];
                            s.HeroScript.Listener.onPress = (go, state) => EquipToolTip.Instance.Show(state ? heroId : 0);
                        }
                    }

                    _objs[i].SetActive(i < App.Prop.SignedList.Count);
                }

                // Clearing the flag makes later refreshes update only today's cell.
                _resetSigns = false;
            }

            // Skipped once SignedDays reaches the pool size, since no cell is left to index.
            if (_objs.Count > App.Prop.Player.SignedDays)
            {
                SignScript s = null;

                //今天还没有签
                if (App.Prop.Player.Signed <= 0)
                {
                    // When today is not yet signed, today's cell is at SignedDays. Otherwise
                    // SignedDays already counts today, so the cell is at SignedDays - 1. For
                    // example, SignedDays 4 gives cell 4 before signing and cell 3 after.
                    s = _objs[App.Prop.Player.SignedDays].GetComponent<SignScript>();
                }
                else
                {
                    s = _objs[App.Prop.Player.SignedDays - 1].GetComponent<SignScript>();
                }

                // A day counts as finished after a second claim, or after one claim when it has no
                // VIP double. With vipLvDouble = 3 and Signed = 1 the result is false, so the cell
                // stays clickable for the VIP claim.
                var signed = App.Prop.Player.Signed > 1 || (App.Prop.Player.Signed == 1 && App.Prop.SignedList[App.Prop.Player.SignedDays - 1].vipLvDouble == 0);

                s.SignMask.SetActive(signed);
                s.SignBG.spriteName = "xinxik_5";
                // All three handlers share one delegate. It captures signed as it was at this
                // Refresh, so a state change needs another Refresh.
                s.HeroScript.Listener.onClick =
                s.ItemScript.Listener.onClick =
                s.Listener.onClick =
                    delegate
                    {
                        if (!signed)
                        {
                            // Repeats the index choice above, but tests Signed == 0 rather than
                            // Signed <= 0.
                            var index = App.Prop.Player.Signed == 0 ? App.Prop.Player.SignedDays : App.Prop.Player.SignedDays - 1;

                            if (index < App.Prop.SignedList.Count)
                            {
                                var todaySign = App.Prop.SignedList[index];

                                // On a second claim, a VIP level below the day's requirement opens
                                // a yes/no message that leads to the recharge view instead of
                                // sending the request.
                                if (App.Prop.Player.Signed == 1 && App.Prop.Player.VIP < todaySign.vipLvDouble)
                                {
                                    MsgFrame.ActiveFrame(string.Format(TextConfig.dic[403].value, todaySign.vipLvDouble), MsgFrame.MsgType.MSG_YESNO, () => HallFrame.ActiveFrame(new RechargeData(true), false), null, TextConfig.dic[2004].value, true);
                                }
                                else
                                {
                                    App.RPC.Remote.playerSign(1);
                                }
                            }
                        }
                    };

            }

            Script.TitleDailyLabel.text = string.Format(TextConfig.dic[401].value, App.Prop.Player.SignedDays);
            Script.TitleLabel.text = string.Format(TextConfig.dic[402].value, App.Clock.LocalTime.Month);

            // Recomputes the panel bounds after cells were shown or hidden, so the scroll range
            // fits the visible cells.
            Script.SignGridGrid.transform.parent.GetComponent<UIPanel>().ReCalcBound();
        }
    }

    /// <summary>
    /// When the frame is inactive, only the flag is set, and the rebuild waits for the next
    /// Refresh.
    /// </summary>
    public void ResetSigns()
    {
        _resetSigns = true;

        if (Actived)
            Refresh();
    }

    public void ShowItem(bool showVIPItem)
    {
        if (Script && Actived)
        {
            // Reads the day at SignedDays - 1, so this expects at least one signed day.
            var signed = App.Prop.SignedList[App.Prop.Player.SignedDays - 1];

            if (signed.itemIDs.Length > 0)
            {
                var item = ItemConfig.dic[signed.itemIDs[0]];

                ItemProp.RefreshUI(Script.BonusItemScript, item);
                // The VIP copy of the reward and its label appear only when showVIPItem is true.
                Script.BonusItemVipScript.gameObject.SetActive(showVIPItem);
                Script.BonusCountVipLabel.enabled = showVIPItem;

                if (showVIPItem)
                {
                    ItemProp.RefreshUI(Script.BonusItemVipScript, item);
                    Script.BonusCountVipLabel.text = item.name + " x" + signed.itemCounts[0] + "(VIP)";
                }

                // The VIP hint appears only for days with a double that have not yet had their
                // second claim.
                Script.BonusVIPLabel.text = signed.vipLvDouble > 0 && App.Prop.Player.Signed < 2 ? string.Format(TextConfig.dic[403].value, signed.vipLvDouble) : string.Empty;
                Script.BonusCountLabel.text = item.name + " x" + signed.itemCounts[0];

                Script.BonusObjListener.gameObject.SetActive(true);

                ScaleObj(Script.BonusMainObj, true, null);
            }
            else if (signed.heroIDs.Length > 0)
            {
                // The hero is looked up among the player's heroes, and nothing is shown when it is
                // not found.
                var hero = App.Prop.GetHeroByID(signed.heroIDs[0]);

                if (hero != null)
                    HeroShowFrame.ShowHero(hero, hero.Conf.returnCount);
            }
        }
    }

    public override void Active()
    {
        base.Active();

        if (Script)
        {
            // Both popups start hidden on each activation.
            Script.BonusObjListener.gameObject.SetActive(false);
            Script.DescObjListener.gameObject.SetActive(false);

            // _disableViewports is set only after the scale-in animation completes.
            ScaleObj(Script.MainObj, true, f => _disableViewports = true);
        }
    }

    public override void DeActive()
    {
        // base.DeActive is deferred into the scale-out callback, so the frame deactivates after
        // the animation.
        ScaleObj(Script ? Script.MainObj : null, false, f => base.DeActive());
    }
}
