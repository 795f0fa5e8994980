/*
 * Runs the equipment enhancement screen, where the player picks a hero, then one of that hero's
 * owned equipment slots, then chooses bag items whose enchant experience feeds that slot, and then
 * sends an enhance request either with those items or as a one-click gold enhance. The state that
 * moves through the screen is m_selectHero, m_selectEquipID and m_selectStuffDic, and it has to be
 * set in that order. Most helpers look up m_selectHero.EquipDic[m_selectEquipID], so they assume a
 * hero is chosen and an owned equip is selected. Choosing a hero or an equip clears the item
 * selection, and OnEnhanceSucc rebuilds the item bag.
 */
using UnityEngine;
using System.Collections.Generic;

class EquipEnhanceframe : BaseFrame
{
    public EquipEnhanceframe() : base(FrameID.EQUIP_ENHANCE_FRAME, "EquipEnhanceFrame")
    {
    }

    EquipEnhanceFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<EquipEnhanceFrameNGUI>() : null; }
    }

    HeroProp m_selectHero = null;
    int m_selectEquipID = -1;
    /// <summary>
    /// Slot icons filled by Init from Script.ItemIconListener. RefreshHeroEquipInfo indexes this
    /// array by position in GradeConf.equipIDs, so no grade can list more equips than there are
    /// slots.
    /// </summary>
    ItemIconScript[] equips = new ItemIconScript[6];
    List<GameObject> m_heroList = new List<GameObject>();
    List<GameObject> m_stuffList = new List<GameObject>();
    /// <summary>
    /// Maps an item config id to how many of that item are chosen. An entry stays in the map at 0
    /// once it is added, because Remove adds the key before it checks the count.
    /// </summary>
    Dictionary<int, int> m_selectStuffDic = new Dictionary<int, int>();
    UIDraggablePanel m_stuffDragPanel;
    Camera m_stuffViewCamera;
    /// <summary>
    /// True only after RefreshStuffBag has built the item icons for an equip that still has
    /// experience left. ResetStuffSelectInfo reads it to choose between a full rebuild and only
    /// resetting the count labels.
    /// </summary>
    bool m_stuffBagValid = false;

    public override void Init()
    {
        if (Script)
        {
            m_stuffDragPanel = Script.OffsetGrid.transform.parent.GetComponent<UIDraggablePanel>();
            m_stuffViewCamera = Script.GetComponentInChildren<UIViewport>().camera;

            Script.HeroIconScript = App.UI.ReplaceHeroIcon(Script.HeroIconScript);
            for (int i = 0; i < Script.ItemIconListener.Length; i++)
            {
                equips[i] = App.UI.ReplaceItemIcon(Script.ItemIconListener[i].GetComponent<ItemIconScript>());
                NGUITools.SetActive(equips[i].gameObject, false);
            }


            // The chained assignment gives the hero icon and the select-hero button the same
            // handler. The picker's callback ignores any unit that is not a HeroProp.
            Script.HeroIconScript.Listener.onClick =
            Script.btn_selectHeroListener.onClick = (go) =>
            {
                SelectHeroFrame.ActiveFrame((unit) =>
                {
                    HeroProp hero = unit as HeroProp;
                    if (hero != null)
                    {
                        OnHeroInBagClick(hero);
                    }
                });
            };
            //select stuff
            Script.btn_openBagListener.onClick = (go) =>
            {
                // Hides the open-bag button before it builds the bag. RefreshStuffBag reads
                // m_selectHero, so this button must only be usable after a hero is chosen.
                NGUITools.SetActive(Script.btn_openBagListener.gameObject, false);
                RefreshStuffBag();
            };
            //enhance
            Script.btn_enhanceListener.onClick = (go) =>
            {
                // Sends nothing while the capped selected experience is zero. The counts sent are
                // the raw dictionary counts, not capped, and can include entries that were reduced
                // to 0.
                if (GetSelectedStuffExp() > 0)
                {
                    //request enhance
                    List<int> selectItemIDList = new List<int>();
                    List<int> selectItemCountList = new List<int>();
                    foreach (int itemID in m_selectStuffDic.Keys)
                    {
                        selectItemIDList.Add(itemID);
                        selectItemCountList.Add(m_selectStuffDic[itemID]);
                    }
                    // Sends the item ids and counts as two parallel arrays built from the same key
                    // enumeration, so index i in one matches index i in the other. The last
                    // argument is 1 here for item enhance and 2 for the gold enhance below.
                    App.RPC.Remote.heroEquipEnch(selectItemIDList.ToArray(), selectItemCountList.ToArray(), m_selectHero.UID, m_selectEquipID, 1);
                }
            };
            Script.btn_goldEnhanceListener.onClick = (go) =>
            {
                // Without the VIP one-click flag, shows a yes/no message whose yes action opens
                // the recharge page. Nothing is sent in that case.
                if (!App.Prop.Player.VIPConf.oneClickEnchant)
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[2808].value, MsgFrame.MsgType.MSG_YESNO, () =>
                    {
                        HallFrame.ActiveFrame(new RechargeData(true), false);
                    }, null, TextConfig.dic[2004].value, true);
                    return;
                }
                if (GetCurEquipExpLeft() > 0)
                {
                    // The gold enhance sends empty item arrays. The cost for all remaining
                    // experience is shown by RefreshEnhancePrice.
                    App.RPC.Remote.heroEquipEnch(new int[0], new int[0], m_selectHero.UID, m_selectEquipID, 2);
                }
            };

            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.btn_selectHeroListener, "enhance_openHeroWnd");
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.btn_enhanceListener, "enhance_enhance");
        }

        base.Init();
    }

    public override void Active()
    {
        base.Active();
        _disableViewports = true;
    }

    /// <summary>
    /// Destroys any existing item icons, then builds a new set only when the hero has equipment, an
    /// equip is selected and that equip still needs experience. In every other case the bag stays
    /// empty and m_stuffBagValid stays false.
    /// </summary>
    void RefreshStuffBag()
    {
        if (Script)
        {
            ClearStuffObjects();
            if (m_selectHero.GetEquipCount() > 0 && m_selectEquipID > 0)
            {
                if (GetCurEquipExpLeft() > 0)
                {
                    //fill all kind of stuffs
                    List<ItemProp> list = App.Prop.GetStuffList();
                    // Sorts by enchant experience, highest first, so the items worth the most
                    // experience come first.
                    list.Sort(SortByEnhanceExp);
                    for (int i = 0; i < list.Count; i++)
                    {
                        ItemProp iPropTemp = list[i];
                        GameObject obj = App.UI.InsItemIconTmp(Script.OffsetGrid.transform, Script.OffsetGrid.gameObject.layer);
                        SysUtil.GetComponent<UIDragPanelContents>(obj).draggablePanel = m_stuffDragPanel;
                        obj.SetActive(false);
                        m_stuffList.Add(obj);
                        // Names icons with their three-digit position in the sorted list, such as
                        // 001, 002 and 003. This keeps each name in step with the sorted order.
                        obj.name = m_stuffList.Count.ToString("d3");

                        ItemIconScript iis = obj.GetComponent<ItemIconScript>();
                        ItemProp.RefreshUI(iis, iPropTemp);
                        NGUITools.SetActive(iis.gameObject, true);
                        OnClickStuff(iis, iPropTemp);

                        // Registers each item icon for the tutorial as enhance_stuff plus its
                        // 1-based position, for example enhance_stuff1 for the first item.
                        tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(iis.Listener, "enhance_stuff" + m_stuffList.Count);

                        tutorial.Singleton<tutorial.TutorialManager>.Get().SendEvent(new tutorial.EventDefault((int)ID));

                    }
                    // Asks the grid to lay itself out again after all icons have been added.
                    Script.OffsetGrid.repositionNow = true;
                    m_stuffBagValid = true;
                }
            }
        }
    }

    /// <summary>
    /// Resets the bag without rebuilding it. It hides every remove button and cuts each count label
    /// back to the item's total, so "2/5" becomes "5". A label with no slash is left unchanged.
    /// </summary>
    void ResetStuffBagUsedItemCount()
    {
        if (m_stuffList != null)
        {
            for (int i = 0; i < m_stuffList.Count; i++)
            {
                ItemIconScript iis = m_stuffList[i].GetComponent<ItemIconScript>();
                NGUITools.SetActive(iis.Remove.gameObject, false);
                string str = iis.Count.text;
                int k = str.IndexOf("/");
                if (k > 0)
                {
                    iis.Count.text = str.Substring(k + 1);
                }
            }
        }

        // The item view camera stays on only when a hero with equipment and a selected equip that
        // still needs experience are all present. Otherwise the bag is hidden but not destroyed.
        bool active = true;
        if (m_selectHero == null)
        {
            active = false;
        }
        else if (m_selectHero.GetEquipCount() == 0)
        {
            active = false;
        }
        else
        {
            if (m_selectEquipID <= 0)
            {
                active = false;
            }
            if (m_selectEquipID > 0 && GetCurEquipExpLeft() <= 0)
            {
                active = false;
            }
        }
        m_stuffViewCamera.enabled = active;
        RefreshTip();
    }

    /// <summary>
    /// Comparison for List.Sort that orders items by descending enchantExp. Equal values return 0,
    /// so their order is not defined.
    /// </summary>
    static int SortByEnhanceExp(ItemProp t1, ItemProp t2)
    {
        if (t1.Conf.enchantExp > t2.Conf.enchantExp)
        {
            return -1;
        }
        else if (t1.Conf.enchantExp < t2.Conf.enchantExp)
        {
            return 1;
        }
        return 0;
    }

    void OnClickStuff(ItemIconScript icon, ItemProp prop)
    {
        // A click adds one of the item only while an equip is selected and the capped selection is
        // below the experience left. For example, with 100 left and a 60-exp item, the first click
        // gives 60, the second gives 100 because of the cap, and a third is refused. The count
        // never goes above the number owned.
        icon.Listener.onClick = (go) =>
        {
            if (m_selectEquipID <= 0)
            {
                return;
            }
            if (GetSelectedStuffExp() >= GetCurEquipExpLeft())
            {
                return;
            }
            if (!m_selectStuffDic.ContainsKey(prop.Conf.id))
            {
                m_selectStuffDic.Add(prop.Conf.id, 0);
            }
            int count = m_selectStuffDic[prop.Conf.id];
            if (count + 1 <= prop.Count)
            {
                int orgExp = GetSelectedStuffExp();
                m_selectStuffDic[prop.Conf.id] += 1;
                int curExp = GetSelectedStuffExp();
                icon.Count.text = m_selectStuffDic[prop.Conf.id] + "/" + prop.Count;
                RefreshExp(orgExp, curExp);
            }
            if (m_selectStuffDic[prop.Conf.id] > 0)
            {
                NGUITools.SetActive(icon.Remove.gameObject, true);
            }
        };
        // Removes one of the item. The label keeps the "chosen/owned" form even at zero, and the
        // remove button is hidden once the count reaches 0.
        icon.Remove.onClick = (go) =>
        {
            if (!m_selectStuffDic.ContainsKey(prop.Conf.id))
            {
                m_selectStuffDic.Add(prop.Conf.id, 0);
            }
            int count = m_selectStuffDic[prop.Conf.id];
            if (count > 0)
            {
                int orgExp = GetSelectedStuffExp();
                m_selectStuffDic[prop.Conf.id] -= 1;
                int curExp = GetSelectedStuffExp();
                icon.Count.text = m_selectStuffDic[prop.Conf.id] + "/" + prop.Count;
                RefreshExp(orgExp, curExp);
            }
            if (m_selectStuffDic[prop.Conf.id] == 0)
            {
                NGUITools.SetActive(icon.Remove.gameObject, false);
            }
        };
    }

    /// <summary>
    /// Destroys the item icons and marks the bag invalid, so the next ResetStuffSelectInfo rebuilds
    /// it.
    /// </summary>
    void ClearStuffObjects()
    {
        if (m_stuffList != null)
        {
            foreach (GameObject obj in m_stuffList)
            {
                if (obj != null)
                {
                    UnityFramework.Runtime.UFRuntime.Destroy(obj);
                }
            }
            m_stuffList.Clear();
        }
        m_stuffBagValid = false;
    }

    /// <summary>
    /// Empties each slot icon and sets its alpha back to 1, which undoes the 0.5 fade applied by
    /// TweenOtherEquip.
    /// </summary>
    void ClearAllEquip()
    {
        foreach (ItemIconScript iis in equips)
        {
            ItemProp.RefreshUI(iis, true);
            iis.GetComponent<UIPanel>().alpha = 1f;
        }
    }

    /// <summary>
    /// Clears every selection and animation before Release, so the screen always opens again with
    /// no hero chosen.
    /// </summary>
    public override void DeActive()
    {
        base.DeActive();
        if (Script)
        {
            foreach (GameObject obj in m_heroList)
            {
                UnityFramework.Runtime.UFRuntime.Destroy(obj);
            }
            m_heroList.Clear();
            ClearStuffObjects();
            ClearAllEquip();
            m_selectHero = null;
            m_selectEquipID = -1;
            m_selectStuffDic.Clear();
            ClearExpAnimation();
        }
        Release();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Only sets _needFresh here. The redraw for this frame is done in RealRefresh.
        _needFresh = true;
    }

    protected override void RealRefresh()
    {
        base.RealRefresh();
        if (Script)
        {
            RefreshHeroInfo();
        }
    }
    void RefreshHeroInfo()
    {
        if (m_selectHero == null)
        {
            // With no hero, blanks the name and icon and hides the bag button and item info.
            // RefreshHeroEquipInfo then hides the equip panel.
            Script.heroNameLabel.text = string.Empty;

            UnitProp.RefreshUI(Script.HeroIconScript, null);
            RefreshHeroEquipInfo();
            NGUITools.SetActive(Script.btn_openBagListener.gameObject, false);
            NGUITools.SetActive(Script.stuffInfoObj, false);
        }
        else
        {
            Script.heroNameLabel.text = m_selectHero.Conf.name;
            UnitProp.RefreshUI(Script.HeroIconScript, m_selectHero);
            RefreshHeroEquipInfo();
        }
        RefreshTip();
    }

    /// <summary>
    /// Passes true to force a bag rebuild, because owned counts and equip experience have changed.
    /// RefreshHeroEquipInfo then rereads EquipDic so the stars and experience bar show the new
    /// values.
    /// </summary>
    public void OnEnhanceSucc(int equipID)
    {
        Debug.LogError("OnEnhanceSucc");
        ResetStuffSelectInfo(true);
        RefreshTip();
        RefreshHeroEquipInfo();
    }

    //fill equip info
    void RefreshHeroEquipInfo()
    {
        if (m_selectHero == null)
        {
            NGUITools.SetActive(Script.equipInfoObj, false);
        }
        else
        {
            NGUITools.SetActive(Script.equipInfoObj, true);
            // Every id in GradeConf.equipIDs must exist in both ItemConfig.dic and
            // EquipConfig.dic, because both are looked up for every slot, owned or not.
            for (int i = 0; i < m_selectHero.GradeConf.equipIDs.Length; i++)
            {
                ItemConfig iConf = ItemConfig.dic[m_selectHero.GradeConf.equipIDs[i]];
                EquipConfig eConf = EquipConfig.dic[m_selectHero.GradeConf.equipIDs[i]];
                NGUITools.SetActive(equips[i].gameObject, true);

                if (m_selectHero.EquipDic.ContainsKey(iConf.id))
                {
                    //show equip & enhance exp
                    ItemProp.RefreshUI(equips[i], iConf);
                    OnClickEquip(equips[i], iConf);
                    // Stars are only shown for grades above 1. Star j is lit when the enhance
                    // level is above j, and its background is shown when the equip has a threshold
                    // at index j.
                    if (iConf.grade > 1)
                    {
                        NGUITools.SetActive(equips[i].StarBGRoot, true);
                        NGUITools.SetActive(equips[i].FumoBG.gameObject, true);
                        int lvl = GetEnhanceLevel(m_selectHero.EquipDic[iConf.id], EquipConfig.dic[iConf.id].enchantExps);
                        for (int j = 0; j < equips[i].stars.Length; j++)
                        {
                            NGUITools.SetActive(equips[i].stars[j].gameObject, lvl > j);
                            NGUITools.SetActive(equips[i].starsBG[j].gameObject, eConf.enchantExps.Length > j);
                        }
                        tutorial.Singleton<tutorial.TutorialManager>.Get().SendEvent(new tutorial.EquipCanEnhance(equips[i].Listener));
                    }
                }
                else
                {
                    //no show
                    ItemProp.RefreshUI(equips[i], true);
                    // A null config removes the click handler, so slots the hero does not own
                    // cannot be selected.
                    OnClickEquip(equips[i], null);
                }
            }

            RefreshSelectEquipInfo();
        }
    }

    /// <summary>
    /// Treats expDatas as per-level increments and uses them up in order. For example, exp 250 with
    /// [100, 200, 300] takes 100, leaves 150, which is below 200, and returns level 1. Enough exp
    /// for every step returns the array length.
    /// </summary>
    int GetEnhanceLevel(int exp, int[] expDatas)
    {
        for (int i = 0; i < expDatas.Length; i++)
        {
            if (exp >= expDatas[i])
            {
                exp = exp - expDatas[i];
            }
            else
            {
                return i;
            }
        }
        return expDatas.Length;
    }

    void RefreshEnhancePrice()
    {
        if (m_selectHero != null && m_selectEquipID > 0)
        {
            int stuffExp = GetSelectedStuffExp();
            // The coin cost is the capped selected experience times the equip's coin cost per exp
            // point. The gold cost is the remaining experience, never negative, times the gold
            // cost per point. For example, 50 remaining at 3 gold gives 150.
            Script.enhanceCoinLabel.text = (stuffExp * EquipConfig.dic[m_selectEquipID].enchantCoinCost).ToString();
            Script.enhanceGoldLabel.text = (Mathf.Max(0, GetCurEquipExpLeft()) * EquipConfig.dic[m_selectEquipID].enchantGoldCost).ToString();
        }
    }

    void RefreshTip()
    {
        if (Script)
        {
            // Picks the tip by how far the player has got: no hero, a hero with no equipment, no
            // equip selected, equip fully enhanced, or ready to enhance.
            if (m_selectHero == null)
            {
                Script.tipLabel.text = TextConfig.dic[2800].value;
            }
            else if (m_selectEquipID < 0)
            {
                if (m_selectHero.GetEquipCount() == 0)
                {
                    Script.tipLabel.text = TextConfig.dic[2801].value;
                }
                else
                {
                    Script.tipLabel.text = TextConfig.dic[2802].value;
                }
            }
            else if (GetCurEquipExpLeft() <= 0)
            {
                Script.tipLabel.text = TextConfig.dic[2803].value;
            }
            else
            {
                Script.tipLabel.text = TextConfig.dic[2804].value;
            }
        }
    }
    void RefreshSelectEquipInfo()
    {
        if (m_selectEquipID < 0)
        {
            NGUITools.SetActive(Script.stuffInfoObj, false);
            Script.equipnameLabel.text = string.Empty;
            Script.enhanceLabelLabel.text = string.Empty;
            Script.equipDescLabel.text = string.Empty;
            Script.equipDescLabel1.text = string.Empty;
        }
        else
        {
            NGUITools.SetActive(Script.stuffInfoObj, true);
            EquipConfig eConf = EquipConfig.dic[m_selectEquipID];
            Script.equipnameLabel.text = eConf.name;
            // The enhance label depends only on whether the selected equip has any experience yet.
            Script.enhanceLabelLabel.text = m_selectHero.EquipDic[m_selectEquipID] > 0 ? TextConfig.dic[2805].value : TextConfig.dic[2806].value;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            int jj = 0;
            for (int i = 0; i < eConf.propIDs.Length; i++)
            {
                bool isDecimal = UnitProp.ShowDecimal((UnitProp.PropDef)eConf.propIDs[i]);
                double v = i < eConf.propValues.Length ? eConf.propValues[i] : 0;
                if (v > 0)
                {
                    // Only properties with a positive base value are shown, and they alternate
                    // between the two columns by display order. The first goes left, the second
                    // right, the third left, and so on.
                    System.Text.StringBuilder sbTemp = (jj % 2 == 0) ? sb : sb1;
                    sbTemp.Append(PropTypes.dic[eConf.propIDs[i]].desc + ": [dc0000]" + v.ToString(isDecimal ? "F1" : "F0") + "[-]");

                    int eLv = m_selectHero.GetEquipLv(m_selectEquipID);
                    if (eLv > 0)
                    {
                        // The bonus is the per-level enchant value times the current enhance
                        // level, and it is only added when it exceeds 0.05. This reads
                        // enchantValues at the same index as propIDs.
                        double v1 = eConf.enchantValues[i] * eLv;
                        if (v1 > 0.05)
                        {
                            sbTemp.Append("[a0e119] (+" + v1.ToString(isDecimal ? "F1" : "F0") + ")[-]");
                        }
                    }

                    sbTemp.AppendLine();
                    jj++;
                }
            }
            Script.equipDescLabel.text = "[96afd2]"+sb.ToString();
            Script.equipDescLabel1.text = "[96afd2]"+sb1.ToString();
            SetExp(m_selectEquipID, 0);
            RefreshEnhancePrice();
        }
    }

    /// <summary>
    /// Draws the experience bar for the stored exp plus addExp. addExp is how the tween in
    /// RefreshExp previews selected experience before anything is sent. The label and bar show
    /// progress within the current level, not the total.
    /// </summary>
    bool SetExp(int equipID, float addExp)
    {
        if (Script)
        {
            EquipConfig eConf = EquipConfig.dic[equipID];
            float curValue;
            int maxValue;
            bool isEmpty;
            bool isFull;
            QueryEnhanceExpInfo(m_selectHero.EquipDic[equipID] + addExp, eConf.enchantExps, out curValue, out maxValue, out isEmpty, out isFull);
            Script.enhanceExpLabel.text = ((int)curValue) + "/" + maxValue;
            Script.psb_expSprite.transform.localScale = new Vector3(curValue / maxValue * m_psbExpLength, 20, 1);
            return false;
        }
        return false;
    }


    /// <summary>
    /// Width of a full experience bar in local scale units. SetExp multiplies it by the level
    /// fraction.
    /// </summary>
    float m_psbExpLength = 889;

    /// <summary>
    /// Total experience needed to pass every enhance level. It is the sum of all per-level
    /// thresholds.
    /// </summary>
    int GetTotoalExp(int[] expDatas)
    {
        int totalExp = 0;
        foreach (int exp in expDatas)
        {
            totalExp += exp;
        }
        return totalExp;
    }

    /// <summary>
    /// Returns the selected items' experience, capped at what the equip can still take and never
    /// negative. For example, total 600, current 550 and a selection worth 120 returns 50. With no
    /// equip selected it returns 0.
    /// </summary>
    int GetSelectedStuffExp()
    {
        if (m_selectEquipID < 0)
        {
            return 0;
        }
        int stuffExp = 0;
        foreach (int itemID in m_selectStuffDic.Keys)
        {
            ItemConfig iconf = ItemConfig.dic[itemID];
            stuffExp += iconf.enchantExp * m_selectStuffDic[itemID];
        }
        int curExp = m_selectHero.EquipDic[m_selectEquipID];
        EquipConfig eConf = EquipConfig.dic[m_selectEquipID];
        int totalExp = GetTotoalExp(eConf.enchantExps);
        if ((stuffExp + curExp) > totalExp)
        {
            stuffExp = totalExp - curExp;
        }
        return System.Math.Max(0, stuffExp);
    }

    /// <summary>
    /// A result of 0 or less means the equip is fully enhanced. It needs a selected hero that owns
    /// m_selectEquipID.
    /// </summary>
    int GetCurEquipExpLeft()
    {
        int curExp = m_selectHero.EquipDic[m_selectEquipID];
        EquipConfig eConf = EquipConfig.dic[m_selectEquipID];
        int totalExp = GetTotoalExp(eConf.enchantExps);
        return totalExp - curExp;
    }

    void RefreshExp(int orgExp, int curExp)
    {
        // A click the cap made useless leaves the experience unchanged, so there is nothing to
        // animate or reprice.
        if (orgExp == curExp)
        {
            return;
        }

        RefreshEnhancePrice();

        // Removes any running tween before starting a new one, so only one tween drives the bar at
        // a time.
        ClearExpAnimation();

        itweenCompleteScript its = Script.psb_expSprite.gameObject.GetComponent<itweenCompleteScript>();
        if (its == null)
        {
            its = Script.psb_expSprite.gameObject.AddComponent<itweenCompleteScript>();
        }
        // Each tween value is passed to SetExp as added experience, so the bar moves from the old
        // selection toward the new one.
        its.onTweenUpdate = (v) =>
        {
            SetExp(m_selectEquipID, v);
        };
        // The duration grows with the change, at 0.05 s per exp point, so a 60-exp change takes 3
        // seconds. Update and complete messages go to the sprite object that holds
        // itweenCompleteScript.
        iTween.ValueTo(Script.psb_expSprite.gameObject, iTween.Hash("time", Mathf.Abs(curExp - orgExp) * 0.05f, "from", (float)orgExp, "to", (float)curExp,
            "onupdate", "onupdate", "onupdatetarget", Script.psb_expSprite.gameObject,
            "oncomplete", "oncomplete", "oncompletetarget", Script.psb_expSprite.gameObject));

    }

    void ClearExpAnimation()
    {
        iTween it = Script.psb_expSprite.gameObject.GetComponent<iTween>();
        if (it != null)
        {
            GameObject.Destroy(it);
        }
    }

    //--------------------------------------------------------
    //xp info
    //--------------------------------------------------------

    static void QueryEnhanceExpInfo(float totalExp, int[] expDatas, out float curValue, out int maxValue, out bool isEmpty, out bool isFull)
    {
        // Walks the per-level thresholds, subtracting each one that is fully met. The first unmet
        // threshold becomes maxValue and what is left becomes curValue. For example, 250 with
        // [100, 200, 300] gives 150 of 200. A total of exactly 0 returns 0 of the first threshold
        // and sets isEmpty.
        isEmpty = false;
        isFull = false;
        if (totalExp == 0)
        {
            curValue = 0;
            maxValue = expDatas[0];
            isEmpty = true;
            return;
        }
        curValue = totalExp;
        maxValue = expDatas[expDatas.Length - 1];
        for (int i = 0; i < expDatas.Length; i++)
        {
            if (curValue >= expDatas[i])
            {
                curValue = curValue - expDatas[i];
            }
            else
            {
                maxValue = expDatas[i];
                break;
            }
            // Once the last threshold is also met, the equip is maxed. The bar is then shown full,
            // with curValue equal to maxValue, and isFull is set.
            if (i == expDatas.Length - 1)
            {
                if (curValue >= 0)
                {
                    curValue = maxValue;
                    isFull = true;
                }
            }
        }
    }


    void OnClickEquip(ItemIconScript iis, ItemConfig iConf)
    {
        if (iConf != null)
        {
            iis.Listener.onClick = (go) =>
            {
                // Clicking the slot that is already selected does nothing. An equip with no
                // enhance levels shows an error and is never selected.
                if (m_selectEquipID == iConf.id)
                {
                    return;
                }
                if (EquipConfig.dic[iConf.id].enchantExps.Length == 0)
                {
                    App.UI.ErrorMsg(TextConfig.dic[2807].value);
                    return;
                }
                m_selectEquipID = iConf.id;
                // Fades every other slot to half alpha and brings this one to full alpha over 0.2
                // seconds. Then it clears the item selection, rebuilding the bag if it is invalid,
                // before redrawing the equip details.
                TweenOtherEquip(iis);
                TweenAlpha.Begin(iis.gameObject, 0.2f, 1f);
                ResetStuffSelectInfo(false);
                SetExp(iConf.id, 0);
                RefreshSelectEquipInfo();
                RefreshTip();
            };
        }
        else
        {
            iis.Listener.onClick = null;
        }
    }

    void TweenOtherEquip(ItemIconScript iis)
    {
        if (Script)
        {
            foreach (ItemIconScript i in equips)
            {
                if (i == iis)
                {
                    continue;
                }
                TweenAlpha.Begin(i.gameObject, 0.2f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Called by the hero picker's callback. The equip selection is reset to -1 before the refresh,
    /// so ResetStuffSelectInfo leaves the bag empty or hidden until a slot is clicked. The picker
    /// frame is then closed.
    /// </summary>
    void OnHeroInBagClick(HeroProp hero)
    {
        m_selectHero = hero;
        foreach (GameObject obj in m_heroList)
        {
            UnitProp.ShowSelect(obj.GetComponent<HeroIconScript>(), false);
        }
        m_selectEquipID = -1;
        ClearAllEquip();
        RefreshHeroInfo();
        ResetStuffSelectInfo(false);
        RefreshTip();
        App.UI.DeActive(FrameID.SELECT_HERO_FRAME);
    }

    void ResetStuffSelectInfo(bool needRefreshStuffBag)
    {
        m_selectStuffDic.Clear();
        // A full rebuild runs when it is asked for or when no valid bag exists. Otherwise the
        // existing icons are kept and only their counts and remove buttons are reset.
        if (needRefreshStuffBag || !m_stuffBagValid)
        {
            RefreshStuffBag();
        }
        else
        {
            ResetStuffBagUsedItemCount();
        }
    }
}
