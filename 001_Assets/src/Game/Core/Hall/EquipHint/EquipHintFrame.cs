/*
 * A hall popup shows one equipment item's stats and lets the player equip it, or walk down its
 * crafting tree in a side panel when the item is missing. ActiveFrame resets the panel state and
 * opens the frame with an EquipHintData holding the item, hero, an empty chain list and the
 * equipped level; Refresh positions the main and side panels and RefreshMain fills the stats and
 * the main button. The side panel is driven by UIData.SubItems, a breadcrumb chain whose last
 * entry is the item being shown: clicking a required part appends to it, clicking an earlier
 * breadcrumb truncates it, and RefreshSub redraws everything from it. PlayMix, given the id at the
 * end of the chain, flies clones of the part icons into the result and then steps back up the
 * chain.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityFramework.Runtime;
using tutorial;

class EquipHintFrame : BaseFrame
{
    public EquipHintFrame()
        : base(FrameID.EQUIP_HINT_FRAME, "EquipHintFrame")
    {

    }

    /// <summary>
    /// Clones created by PlayMix for the flying-icon animation; ClearMixObjs destroys them after
    /// the last icon lands or when the frame closes.
    /// </summary>
    private List<GameObject> _mixObjs = new List<GameObject>();

    /// <summary>
    /// Makes a repeated tap on the background mask call HallFrame.ClickBack only once per opening;
    /// Active sets it back to true.
    /// </summary>
    private bool _bCanClickBack = true;

    /// <summary>
    /// Looked up on every access and null when FrameObj is missing, which is why callers test it
    /// with if (Script) first.
    /// </summary>
    private EquipHintFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<EquipHintFrameNGUI>() : null; } }
    private EquipHintData UIData { get { return (_uiData as EquipHintData); } }

    /// <summary>
    /// Whether the side crafting panel is open; it selects the panel positions in Refresh and the
    /// button state in RefreshMainBtn.
    /// </summary>
    private bool _showSub = false;
    /// <summary>
    /// Turns on BtnLightSprite in the equippable state; ActiveFrame resets it to false on each
    /// opening.
    /// </summary>
    private bool _hintEquip = false;

    public override void Init()
    {
        if (Script)
        {
            // The returned icon script is stored back into the field, so later ItemProp.RefreshUI
            // calls target the replacement.
            Script.MainItemScript = App.UI.ReplaceItemIcon(Script.MainItemScript);
            Script.PVEItemScript = App.UI.ReplaceItemIcon(Script.PVEItemScript);
            Script.MixMainItemScript = App.UI.ReplaceItemIcon(Script.MixMainItemScript);
            for (int i = 0; i < Script.MixSubItemScript.Length; i++)
            {
                Script.MixSubItemScript[i] = App.UI.ReplaceItemIcon(Script.MixSubItemScript[i]);
            }
            for (int i = 0; i < Script.SelectItemScript.Length; i++)
            {
                Script.SelectItemScript[i] = App.UI.ReplaceItemIcon(Script.SelectItemScript[i]);
            }

            // The mask closes the frame, guarded by _bCanClickBack.
            Script.MaskListener.onClick = delegate
            {
                if (_bCanClickBack)
                {
                    _bCanClickBack = false;
                    HallFrame.ClickBack();
                }
            };
            // Registers the main button with the tutorial system under the key "equip_hint_equip".
            TutorialManager.Get().RegistUIButton(Script.BtnMainListener, "equip_hint_equip");
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (Script)
        {
            // These are the same end points the open and close tweens use, so a Refresh snaps the
            // panels to where the slide animations would have left them.
            Script.MainObj.transform.localPosition = (_showSub ? new Vector3(-200f, 0f, -50f) : new Vector3(0f, 0f, -50f));
            Script.SubObj.transform.localPosition = (_showSub ? new Vector3(180f, 0f, -21f) : new Vector3(0f, 0f, -21f));
            Script.SubObj.SetActive(_showSub);

            if (UIData.MainEquip != null)
            {
                RefreshMain();
            }
        }
    }

    public void RefreshMain()
    {
        if (Script && UIData.MainEquip != null)
        {
            EquipConfig conf = EquipConfig.dic[UIData.MainEquip.ID];
            ItemProp.RefreshUI(Script.MainItemScript, UIData.MainEquip);
            ItemProp.ShowCount(Script.MainItemScript, false);

            Script.NameLabel.text = UIData.MainEquip.Conf.name;
            // Empty when the hero already wears the item (EquipLv >= 0); otherwise it shows the
            // owned count formatted into text 2900, coloured by whether any are owned.
            Script.CountLabel.text = (UIData.EquipLv >= 0) ? string.Empty : "[96afd2]" + string.Format(TextConfig.dic[2900].value, (UIData.MainEquip.Count > 0 ? "[19f5ff]" : "[d20000]") + UIData.MainEquip.Count);
            StringBuilder PropStr = new StringBuilder();
            // A property missing from propValues counts as 0, and only positive values produce a
            // line.
            for (int i = 0; i < conf.propIDs.Length; i++)
            {
                // Properties flagged by UnitProp.ShowDecimal print with one decimal place, the
                // rest as whole numbers.
                bool showDecinmal = UnitProp.ShowDecimal((UnitProp.PropDef)conf.propIDs[i]);
                double value = (i < conf.propValues.Length) ? conf.propValues[i] : 0;
                if (value > 0)
                {
                    PropStr.Append(PropTypes.dic[conf.propIDs[i]].desc + " +" + value.ToString(showDecinmal ? "F1" : "F0"));
                    // The enchant bonus is enchantValues[i] times the equipped level; for example
                    // 2 per level at level 3 shows "(+6)". Bonuses of 0.05 or less are not shown.
                    if (UIData.EquipLv > 0)
                    {
                        double add = conf.enchantValues[i] * UIData.EquipLv;
                        if (add > 0.05)
                        {
                            PropStr.Append("[a0e119] (+" + add.ToString(showDecinmal ? "F1" : "F0") + ")[-]");
                        }
                    }
                    PropStr.AppendLine();
                }
            }
            Script.Desc1Label.text = "[00dc86]" + PropStr.ToString();
            // Height of the stat text in local units, relativeSize.y times scale.y; the backing
            // sprite takes that height at a width of 300, and Desc2Label is placed at y = 94 - h
            // so it sits below, e.g. h = 60 puts it at 34.
            Vector2 size = Script.Desc1Label.relativeSize;
            float h = size.y * Script.Desc1Label.transform.localScale.y;
            Script.DescBordSprite.transform.localScale = new Vector3(300f, h, 1f);

            Script.Desc2Label.text = "[96afd2]" + UIData.MainEquip.Conf.desc;
            Script.Desc2Label.transform.localPosition = new Vector3(-160f, 94f - h, -2f);

            // Button state is set after the stats, and the side panel is redrawn only while it is
            // open.
            RefreshMainBtn();

            if (_showSub)
            {
                RefreshSub();
            }
        }
    }

    /// <summary>
    /// Picks one of three button states: already equipped, owned and wearable by a hero, or
    /// missing.
    /// </summary>
    private void RefreshMainBtn()
    {
        EquipConfig conf = EquipConfig.dic[UIData.MainEquip.ID];

        UILabel BtnMainLabel = Script.BtnMainListener.gameObject.GetComponentInChildren<UILabel>();

        if (UIData.EquipLv >= 0)    // 英雄已装备
        {
            Script.StateLabel.text = string.Empty;
            BtnMainLabel.text = TextConfig.dic[10012].value;
            Script.BtnMainListener.onClick = delegate
            {
                HallFrame.ClickBack();
            };
            Script.BtnLightSprite.enabled = false;
        }
        else if (UIData.MainEquip.Count > 0 && UIData.Hero != null) // 道具足够可装备
        {
            // The hero's level plus HeroSkinMaxLevel must reach lvRequred; e.g. requirement 30,
            // level 25 and skin bonus 5 gives 30 <= 30, so it can be equipped.
            bool canEquip = conf.lvRequred <= (UIData.Hero.Level + UIData.Hero.HeroSkinMaxLevel);
            Script.StateLabel.text = canEquip ? "[a0e119]" + TextConfig.dic[2902].value : "[ff4605]" + TextConfig.dic[2903].value + conf.lvRequred + "[-]";
            BtnMainLabel.text = (canEquip ? "[ffffff]" : "[969696]") + TextConfig.dic[2904].value;
            Script.BtnMainListener.onClick = delegate
            {
                // The equip request goes to the server with the hero UID and item id; the equip
                // hint is refreshed before it is sent.
                App.Prop.RefreshHeroCanEquipHint();
                App.RPC.Remote.heroEquip(UIData.Hero.UID, UIData.MainEquip.ID);
            };
            Script.BtnLightSprite.enabled = _hintEquip;
        }
        else
        {
            // Item missing, or no hero given: the state text shows the level requirement and the
            // highlight is off.
            Script.StateLabel.text = "[ff4605]" + TextConfig.dic[2903].value + conf.lvRequred + "[-]";

            Script.BtnLightSprite.enabled = false;

            if (_showSub)
            {
                // With the side panel open and a hero present the main button does nothing;
                // without a hero it closes the frame.
                if (UIData.Hero != null)
                {
                    BtnMainLabel.text = TextConfig.dic[10013].value;
                    Script.BtnMainListener.onClick = null;
                }
                else
                {
                    BtnMainLabel.text = TextConfig.dic[10014].value;
                    Script.BtnMainListener.onClick = delegate
                    {
                        HallFrame.ClickBack();
                    };
                }
            }
            else
            {
                // The label depends on whether the item has a crafting recipe.
                if (UIData.MainEquip.Conf.mixRequreIDs.Length == 0)
                {
                    BtnMainLabel.text = TextConfig.dic[10015].value;
                }
                else
                {
                    BtnMainLabel.text = TextConfig.dic[10016].value;
                }
                // Opens the side panel: the main equip becomes the first chain entry and both
                // panels slide over 0.2 seconds. The side contents stay hidden until the side
                // slide finishes, then RefreshSub and RefreshMainBtn fill them; the !_showSub test
                // ignores repeat clicks during the slide.
                Script.BtnMainListener.onClick = delegate
                {
                    if (!_showSub)
                    {
                        _showSub = true;
                        UIData.SubItems.Add(UIData.MainEquip);
                        Script.SubObj.SetActive(true);
                        Script.MixObj.SetActive(false);
                        Script.PVEObj.SetActive(false);
                        Script.BtnSubListener.gameObject.SetActive(false);
                        Script.ArrowIconSprite.transform.parent.gameObject.SetActive(false);
                        Script.SubNameLabel.text = string.Empty;
                        TweenPosition TPmain = TweenPosition.Begin(Script.MainObj, 0.2f, new Vector3(-200f, 0f, -50f));
                        TPmain.onFinished = delegate(UITweener t)
                            {
                                // Each tween component is destroyed when it finishes so it does
                                // not linger on the object; DeActive removes any that are still
                                // running.
                                Object.Destroy(t);
                            };
                        TweenPosition TPsub = TweenPosition.Begin(Script.SubObj, 0.2f, new Vector3(180f, 0f, -21f));
                        TPsub.onFinished = delegate(UITweener t)
                            {
                                Object.Destroy(t);
                                RefreshSub();
                                RefreshMainBtn();
                            };
                    }
                };
            }
        }
    }

    /// <summary>
    /// Draws the chain's last entry as the current item, with the whole chain shown as breadcrumbs
    /// above it.
    /// </summary>
    private void RefreshSub()
    {
        Script.BtnSubListener.gameObject.SetActive(true);
        ItemProp subMainItem = UIData.SubItems.Count > 0 ? UIData.SubItems[UIData.SubItems.Count - 1] : null;
        if (subMainItem != null)
        {
            Script.SubNameLabel.text = "[f0dcbe]" + subMainItem.Conf.name;
            Script.ArrowIconSprite.transform.parent.gameObject.SetActive(true);
            // Slot i is shown when the chain has more than i entries, and arrow i-1 links slot i-1
            // to slot i; entries beyond the number of slots are not drawn.
            for (int i = 0; i < Script.SelectItemScript.Length; i++)
            {
                Script.SelectItemScript[i].gameObject.SetActive(i < UIData.SubItems.Count);
                if (i > 0)
                {
                    Script.SelectArrowSprite[i - 1].gameObject.SetActive(i < UIData.SubItems.Count);
                }
                if (i < UIData.SubItems.Count)
                {
                    ItemProp.RefreshUI(Script.SelectItemScript[i], UIData.SubItems[i]);
                    ItemProp.ShowCount(Script.SelectItemScript[i], false);
                    // Each visible breadcrumb gets a handler that cuts the chain back to it.
                    OnSelectItemClicked(Script.SelectItemScript[i], i);
                }
            }
            ResetSelectArrow();
            // Items with a recipe get the crafting view; items without one get the stage list
            // showing where to obtain them.
            Script.MixObj.SetActive(subMainItem.Conf.mixRequreIDs.Length > 0);
            Script.PVEObj.SetActive(subMainItem.Conf.mixRequreIDs.Length == 0);
            UILabel BtnSubLabel = Script.BtnSubListener.gameObject.GetComponentInChildren<UILabel>();
            if (subMainItem.Conf.mixRequreIDs.Length > 0)
            {
                bool canMix = subMainItem.CanMix();
                ItemProp.RefreshUI(Script.MixMainItemScript, subMainItem);
                ItemProp.ShowCount(Script.MixMainItemScript, false);
                Script.CoinLabel.text = "[19f5ff]" + subMainItem.Conf.mixCost;
                // Counts are summed per item id so repeated ids in a recipe compare what is owned
                // against the running total; e.g. A x2 then A x3 with 4 owned shows the first slot
                // normal (4 >= 2) and the second red (4 < 5), while each label shows its own count
                // after the slash.
                Dictionary<int, int> requireItems = new Dictionary<int, int>();
                for (int i = 0; i < Script.MixSubItemScript.Length; i++)
                {
                    Script.MixSubItemScript[i].transform.parent.gameObject.SetActive(i < subMainItem.Conf.mixRequreIDs.Length);
                    if (i < subMainItem.Conf.mixRequreIDs.Length)
                    {
                        ItemProp item = App.Prop.GetItemByID(subMainItem.Conf.mixRequreIDs[i]);
                        if (item == null)
                        {
                            // An item the player does not own is represented by a new ItemProp
                            // with count 0, so its icon and zero count still display.
                            item = new ItemProp(subMainItem.Conf.mixRequreIDs[i], 0);
                        }
                        int count = subMainItem.Conf.mixRequreCounts[i];
                        if (!requireItems.ContainsKey(item.ID))
                        {
                            requireItems.Add(item.ID, count);
                        }
                        else
                        {
                            requireItems[item.ID] += count;
                        }
                        Script.MixSubCountLabel[i].text = (item.Count < requireItems[item.ID] ? "[ff0000]" + item.Count + "[-]" : "[96afd2]" + item.Count) + " / " + count;
                        ItemProp.RefreshUI(Script.MixSubItemScript[i], item);
                        ItemProp.ShowCount(Script.MixSubItemScript[i], false);
                        // Clicking a part pushes this ItemProp onto the chain, making it the next
                        // item shown.
                        OnMixItemClicked(Script.MixSubItemScript[i], item);
                    }
                }
                // Grid spacing for 2, 3 or 4 parts; any other count keeps the previous width. The
                // arrow sprite name is built from the part count.
                switch (subMainItem.Conf.mixRequreIDs.Length)
                {
                    case 2:
                        Script.MixSubsScript.cellWidth = 150f;
                        break;

                    case 3:
                        Script.MixSubsScript.cellWidth = 95f;
                        break;

                    case 4:
                        Script.MixSubsScript.cellWidth = 84f;
                        break;
                }
                Script.MixSubsScript.repositionNow = true;
                Script.MixIconSprite.spriteName = "arrow_" + subMainItem.Conf.mixRequreIDs.Length;
                Script.MixIconSprite.MakePixelPerfect();

                BtnSubLabel.text = (canMix ? "[ffffff]" : "[969696]") + TextConfig.dic[2905].value;

                // CanMix and the coin balance are checked again at click time, not only when the
                // label was greyed; the request sends the config id of the item being crafted.
                Script.BtnSubListener.onClick = delegate
                {
                    if (!subMainItem.CanMix())
                    {
                        App.UI.ErrorMsg(TextConfig.dic[2503].value);
                        return;
                    }
                    if (App.Prop.Player.Coin < subMainItem.Conf.mixCost)
                    {
                        PlayerProp.OnCoinLack();
                        return;
                    }

                    App.RPC.Remote.itemSynthesis(subMainItem.Conf.id);
                };
            }
            else
            {
                // Without a recipe, up to three stages from getPVEIDs are listed and unused hint
                // slots are hidden; a config type of 1 is passed to PVEProp.RefreshUI as a flag.
                ItemProp.RefreshUI(Script.PVEItemScript, subMainItem);
                Script.PVEItemScript.gameObject.SetActive(false);

                ItemProp.ShowCount(Script.PVEItemScript, false);
                int[] conf = subMainItem.Conf.getPVEIDs;
                for (int i = 0; i < 3; i++)
                {
                    Script.PVEHintScript[i].gameObject.SetActive(i < conf.Length);
                    if (i < conf.Length)
                    {
                        PVEProp pve = App.Prop.GetPVEByID(conf[i]);
                        PVEProp.RefreshUI(Script.PVEHintScript[i], pve, subMainItem.Conf.type == 1);
                    }
                }

                BtnSubLabel.text = TextConfig.dic[10017].value;

                // Back button: with more than one entry it sends OnClick to the second-to-last
                // breadcrumb, so OnSelectItemClicked drops the last entry. With only the root
                // entry it clears the chain, closes the side panel at once and slides the main
                // panel back to centre, restoring the main button after the slide.
                Script.BtnSubListener.onClick = delegate
                {
                    if (UIData.SubItems.Count > 1)
                    {
                        Script.SelectItemScript[UIData.SubItems.Count - 2].SendMessage("OnClick", Script.SelectItemScript[UIData.SubItems.Count - 2].gameObject);
                    }
                    else
                    {
                        UIData.SubItems.Clear();
                        _showSub = false;
                        TweenPosition TPmain = TweenPosition.Begin(Script.MainObj, 0.2f, new Vector3(0f, 0f, -50f));
                        TPmain.onFinished = delegate(UITweener t)
                        {
                            Object.Destroy(t);
                            RefreshMainBtn();
                        };
                        Script.SubObj.SetActive(false);
                        Script.SubObj.transform.localPosition = new Vector3(0f, 0f, -21f);
                    }
                };
            }
        }
    }

    /// <summary>
    /// Clicking the current (last) breadcrumb does nothing; any earlier one removes every entry
    /// after it, e.g. 5 entries and idx 1 gives RemoveRange(2, 3), leaving 2.
    /// </summary>
    private void OnSelectItemClicked(ItemIconScript itemScript, int idx)
    {
        itemScript.Listener.onClick = delegate
        {
            int count = UIData.SubItems.Count;
            if (idx == count - 1)
            {
                return;
            }
            else
            {
                UIData.SubItems.RemoveRange(idx + 1, count - idx - 1);
                RefreshSub();
                // Scrolling is only needed if the chain was longer than four. The grid goes to x =
                // min(0, -(remaining - 4) * 90), so 2 remaining returns it to 0 and 5 remaining
                // gives -90. The arrow grid keeps its 45 offset, and the pointer is hidden until
                // the tween ends.
                if (count > 4)
                {
                    Script.ArrowIconSprite.enabled = false;
                    float w = Mathf.Min(0, -(UIData.SubItems.Count - 4) * 90);
                    TweenPosition TPs = TweenPosition.Begin(Script.SelectsGrid.transform.gameObject, 0.2f, new Vector3(w, 0f, 0f));
                    TPs.onFinished = delegate(UITweener t)
                    {
                        Object.Destroy(t);
                    };
                    TweenPosition TPa = TweenPosition.Begin(Script.ArrowsGrid.transform.gameObject, 0.2f, new Vector3(w + 45, 0f, 0f));
                    TPa.onFinished = delegate(UITweener t)
                    {
                        Object.Destroy(t);
                        ResetSelectArrow();
                    };
                }
            }
        };
    }

    /// <summary>
    /// Puts the pointer under the last breadcrumb by adding that slot's position to the grid's
    /// scroll offset, at a fixed y of -6.
    /// </summary>
    private void ResetSelectArrow()
    {
        if (UIData.SubItems.Count > 0)
        {
            Script.ArrowIconSprite.enabled = true;
            Script.ArrowIconSprite.transform.localPosition = Script.SelectItemScript[UIData.SubItems.Count - 1].transform.localPosition + Script.SelectsGrid.transform.localPosition;
            Vector3 pos = Script.ArrowIconSprite.transform.localPosition;
            pos.y = -6f;
            Script.ArrowIconSprite.transform.localPosition = pos;
        }
        else
        {
            Script.ArrowIconSprite.enabled = false;
        }
    }

    /// <summary>
    /// Appending a part makes it the current item; past four entries the breadcrumb grid scrolls
    /// left 90 per extra entry, e.g. 6 entries scroll it to -180.
    /// </summary>
    private void OnMixItemClicked(ItemIconScript itemScript, ItemProp item)
    {
        itemScript.Listener.onClick = delegate
        {
            UIData.SubItems.Add(item);
            RefreshSub();
            if (UIData.SubItems.Count > 4)
            {
                Script.ArrowIconSprite.enabled = false;
                float w = Mathf.Min(0, -(UIData.SubItems.Count - 4) * 90);
                TweenPosition TPs = TweenPosition.Begin(Script.SelectsGrid.transform.gameObject, 0.2f, new Vector3(w, 0f, 0f));
                TPs.onFinished = delegate(UITweener t)
                {
                    Object.Destroy(t);
                };
                TweenPosition TPa = TweenPosition.Begin(Script.ArrowsGrid.transform.gameObject, 0.2f, new Vector3(w + 45, 0f, 0f));
                TPa.onFinished = delegate(UITweener t)
                {
                    Object.Destroy(t);
                    ResetSelectArrow();
                };
            }
        };
    }

    /// <summary>
    /// Ignores null, unconfigured or non-equipment items. An existing frame instance has its panel
    /// flags and grid offsets reset before opening, so a new item starts with the side panel
    /// closed. equipLv &gt;= 0 marks the item as already equipped.
    /// </summary>
    public static void ActiveFrame(ItemProp item, HeroProp hero, int equipLv)
    {
        if (item == null || item.Conf == null || item.Conf.type != (int)ItemProp.ItemType.EQUIP)
        {
            return;
        }
        EquipHintFrame frame = App.UI.GetFrame(FrameID.EQUIP_HINT_FRAME) as EquipHintFrame;
        if (frame != null)
        {
            frame._showSub = false;
            frame._hintEquip = false;
            if (frame.Script)
            {
                frame.Script.SelectsGrid.transform.localPosition = Vector3.zero;
                frame.Script.ArrowsGrid.transform.localPosition = new Vector3(45f, 0f, 0f);
            }
        }
        HallFrame.ActiveFrame(new EquipHintData(item, hero, new List<ItemProp>(), equipLv), false);
    }

    /// <summary>
    /// The pointer hides at once; base.DeActive and the cleanup run only in the callback after the
    /// scale-out animation.
    /// </summary>
    public override void DeActive()
    {
        if (Script)
        {
            Script.ArrowIconSprite.transform.parent.gameObject.SetActive(false);
        }
        ScaleObj(Script ? Script.MainObj.transform.parent.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();
            if (Script)
            {
                // Any TweenPosition left on the grids or panels is destroyed so a reopened frame
                // does not resume an old slide.
                UITweener t2 = Script.SelectsGrid.GetComponent<TweenPosition>();
                if (t2)
                {
                    Object.Destroy(t2);
                }
                t2 = Script.ArrowsGrid.GetComponent<TweenPosition>();
                if (t2)
                {
                    Object.Destroy(t2);
                }
                t2 = Script.MainObj.GetComponent<TweenPosition>();
                if (t2)
                {
                    Object.Destroy(t2);
                }
                t2 = Script.SubObj.GetComponent<TweenPosition>();
                if (t2)
                {
                    Object.Destroy(t2);
                }
                ClearMixObjs();
            }
        });
    }

    public override void Active()
    {
        base.Active();
        // Re-arms the background mask for this opening before the scale-in animation.
        _bCanClickBack = true;
        ScaleObj(Script ? Script.MainObj.transform.parent.gameObject : null, true, delegate(GameObject go)
        {
        });
    }

    private void ClearMixObjs()
    {
        for (int i = 0; i < _mixObjs.Count; i++)
        {
            Object.Destroy(_mixObjs[i]);
        }
        _mixObjs.Clear();
    }

    /// <summary>
    /// Runs only when itemID matches the item at the end of the chain, i.e. the one shown in the
    /// crafting view.
    /// </summary>
    public void PlayMix(int itemID)
    {
        if (Script && UIData.SubItems.Count > 0 && UIData.SubItems[UIData.SubItems.Count - 1].ID == itemID)
        {
            ItemProp item = UIData.SubItems[UIData.SubItems.Count - 1];
            for (int i = 0; i < item.Conf.mixRequreIDs.Length; i++)
            {
                // Each clone is moved to the slot's grandparent, so its position is the slot
                // position plus the slot parent's offset, pushed 100 forward in z. It gets its own
                // UIPanel and the slot's layer.
                GameObject obj = UFRuntime.Instantiate(Script.MixSubItemScript[i].gameObject) as GameObject;
                obj.transform.parent = Script.MixSubItemScript[i].transform.parent.parent;
                obj.transform.localScale = new Vector3(0.62f, 0.62f, 0.62f);
                obj.transform.localPosition = Script.MixSubItemScript[i].transform.localPosition + Script.MixSubItemScript[i].transform.parent.localPosition + new Vector3(0f, 0f, -100f);
                obj.AddComponent<UIPanel>();
                NGUITools.SetLayer(obj, Script.MixSubItemScript[i].gameObject.layer);
                _mixObjs.Add(obj);
            }
            PlayMixItem(0);
        }
    }
    /// <summary>
    /// Sets up the tween for clone idx, then recurses straight away, so every clone flies at once
    /// over 0.3 seconds; each gets z offset -100 + idx * 10.
    /// </summary>
    private void PlayMixItem(int idx)
    {
        if (idx >= _mixObjs.Count)
        {
            return;
        }
        GameObject obj = _mixObjs[idx];
        TweenPosition TP = TweenPosition.Begin(obj, 0.3f, Script.MixMainItemScript.transform.localPosition + new Vector3(0f, 0f, -100f + idx * 10));
        TP.onFinished = delegate(UITweener tt)
        {
            // Clones other than the last hide when they land. When the last one lands, a chain
            // longer than one fades the crafting view out, pops the crafted item, refreshes to
            // show the parent recipe and fades back in; otherwise it only refreshes. All clones
            // are destroyed either way.
            if (idx == _mixObjs.Count - 1)
            {
                if (UIData.SubItems.Count > 1)
                {
                    TweenAlpha TA0 = TweenAlpha.Begin(Script.MixObj, 0.3f, 0f);
                    TA0.onFinished = delegate(UITweener t0)
                    {
                        UIData.SubItems.RemoveAt(UIData.SubItems.Count - 1);
                        Refresh();
                        TweenAlpha TA1 = TweenAlpha.Begin(Script.MixObj, 0.3f, 1f);
                        TA1.onFinished = delegate(UITweener t1)
                        {
                            Object.Destroy(t1);
                        };
                    };
                }
                else
                {
                    Refresh();
                }
                ClearMixObjs();
            }
            else
            {
                obj.SetActive(false);
            }
        };
        PlayMixItem(idx + 1);
    }
}
