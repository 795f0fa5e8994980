/*
 * Shows a details screen for one item: its icon, the items it can be combined into, the heroes
 * that use it as equipment, and the PVE stages it comes from. ActiveFrame stores the item on the
 * registered frame and then asks the UI manager to activate it. Refresh builds the three sections
 * by cloning template rows, sizes each border from its row count, and stacks the sections
 * vertically. The cloned rows are kept in three lists and destroyed when the close animation's
 * callback runs, so the next Refresh starts from empty grids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class ItemInfoFrame : BaseFrame
{
    public ItemInfoFrame()
        : base(FrameID.ITEM_INFO_FRAME, "ItemInfoFrame")
    {
    }

    private ItemInfoFrameNGUI Script
    {
        get
        {
            // Returns null while the frame's GameObject is not loaded, which is why every use
            // below is guarded by a check on Script.
            return FrameObj ? FrameObj.GetComponent<ItemInfoFrameNGUI>() : null;
        }
    }

    /// <summary>
    /// Set only by ActiveFrame; Refresh reads it without a null check, so it must be set before the
    /// frame refreshes.
    /// </summary>
    private ItemProp _item;
    private UIDraggablePanel _dragPanel;

    public override void Init()
    {
        if (Script)
        {
            _dragPanel = FrameObj.GetComponentInChildren<UIDraggablePanel>();

            // Swaps the template icon for the one the UI manager returns and keeps the returned
            // reference, so later RefreshUI calls reach the replacement.
            Script.MainItemScript = App.UI.ReplaceItemIcon(Script.MainItemScript);
            // The search includes inactive children and takes index 0, so it throws if the
            // template holds no HeroIconScript; the returned icon is kept only in a local.
            HeroIconScript heroIcon = Script.EquipHeroTmpObj.GetComponentsInChildren<HeroIconScript>(true)[0];
            heroIcon = App.UI.ReplaceHeroIcon(heroIcon);

            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (Script)
        {
            ItemProp.RefreshUI(Script.MainItemScript, _item);
            ItemProp.ShowCount(Script.MainItemScript, false);

            // The mix section is shown only when the config lists at least one mix target, and the
            // equipment section only for items of type EQUIP.
            Script.MixObj.SetActive(_item.Conf.mixTargetIDs.Length > 0);
            Script.EquipObj.SetActive(_item.Conf.type == (int)ItemProp.ItemType.EQUIP);

            if (Script.MixObj.activeSelf)
            {
                RefreshMix();
            }

            if (Script.EquipObj.activeSelf)
            {
                RefreshEquip();
            }

            // The PVE section is always built, because with no sources it shows a hint instead of
            // rows.
            RefreshPVE();

            // Sections start at y = 233, and each visible section above pushes the next one down
            // by its border height plus 80. With a mix border of 245, equipment sits at 233 - 325
            // = -92. The heights come from RefreshMix and RefreshEquip, so these lines must run
            // after them.
            Script.EquipObj.transform.localPosition = 
                new Vector3(0, 233 -
                    ((Script.MixObj.activeSelf ?
                    Script.MixBordSprite.transform.localScale.y + 80 : 0)), 0);

            Script.PVEObj.transform.localPosition = 
                new Vector3(0, 233 -
                    ((Script.MixObj.activeSelf ?
                    Script.MixBordSprite.transform.localScale.y + 80 : 0)) -
                            ((Script.EquipObj.activeSelf ?
                    Script.EquipBordSprite.transform.localScale.y + 80 : 0)), 0);

            // Puts the scroll bar back at the top for the newly shown item.
            _dragPanel.verticalScrollBar.scrollValue = 0;
        }
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, delegate(GameObject go)
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        // Cleanup runs inside the ScaleObj callback, so rows remain while the panel scales out;
        // base.DeActive is called from there as well.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();

            // Destroying and clearing all three lists keeps the next Refresh from adding rows next
            // to the old ones in the same grids.
            for (int i = 0; i < _mixObjs.Count; i++)
            {
                GameObject.Destroy(_mixObjs[i]);
            }
            _mixObjs.Clear();

            for (int i = 0; i < _equipObjs.Count; i++)
            {
                GameObject.Destroy(_equipObjs[i]);
            }
            _equipObjs.Clear();

            for (int i = 0; i < _pveObjs.Count; i++)
            {
                GameObject.Destroy(_pveObjs[i]);
            }
            _pveObjs.Clear();

        });
    }

    private List<GameObject> _mixObjs = new List<GameObject>();
    /// <summary>
    /// Clones one row per mix target under the grid and names it by its zero-padded index ("0000",
    /// "0001"), so name order follows config order.
    /// </summary>
    private void RefreshMix()
    {
        for (int i = 0; i < _item.Conf.mixTargetIDs.Length; i++)
        {
            GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.MixItemTmpObj) as GameObject;
            go.transform.parent = Script.MixGridGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = i.ToString("D4");
            go.SetActive(true);
            _mixObjs.Add(go);

            // A count of 0 is used because this prop only drives the icon, and ShowCount hides the
            // count below.
            ItemProp prop = new ItemProp(_item.Conf.mixTargetIDs[i], 0);

            ItemIconScript iconScript = go.GetComponentInChildren<ItemIconScript>();
            UILabel label = null;
            // Only direct children are checked, and the first one with a UILabel is used; if none
            // has one, the name is not written.
            for (int j = 0; j < go.transform.childCount; j++)
            {
                Transform child = go.transform.GetChild(j);
                if (child.gameObject.GetComponent<UILabel>())
                {
                    label = child.gameObject.GetComponent<UILabel>();
                    break;
                }
            }
            ItemProp.RefreshUI(iconScript, prop);
            ItemProp.ShowCount(iconScript, false);
            if (label)
            {
                label.text = prop.Conf.name;
            }
        }

        // Asks the NGUI grid to lay out its children again on its next update.
        Script.MixGridGrid.repositionNow = true;
        Vector3 old = Script.MixBordSprite.transform.localScale;
        // Height is (n + 1) * 80 / 2 + 85 in integer math; 3 targets give 4 * 80 / 2 + 85 = 245.
        // The background is set 20 narrower and 10 shorter than the border.
        old.y = (_item.Conf.mixTargetIDs.Length + 1) * 80 / 2 + 85;
        Script.MixBordSprite.transform.localScale = old;
        Script.MixBGSprite.transform.localScale = old - new Vector3(20, 10, 0);
    }

    private List<GameObject> _equipObjs = new List<GameObject>();
    /// <summary>
    /// Rows come from App.Prop.EquipHeroListDic keyed by item ID; when the item has no entry it
    /// returns early, before any rows are made and before the border height is set.
    /// </summary>
    private void RefreshEquip()
    {
        int gridCount = 0;
        Dictionary<int, List<PropMgr.GradeHero>> dic = App.Prop.EquipHeroListDic;
        if (!dic.ContainsKey(_item.ID))
        {
            return;
        }
        List<PropMgr.GradeHero> heroList = dic[_item.ID];
        foreach (PropMgr.GradeHero gh in heroList)
        {
            HeroConfig hc = HeroConfig.dic[gh.HeroID];
            int grade = gh.Grade;
            // Entries with a negative grade are skipped and not counted in gridCount, so they add
            // no height.
            if (grade >= 0)
            {
                GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.EquipHeroTmpObj) as GameObject;
                go.transform.parent = Script.EquipGridGrid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = gh.HeroID.ToString("D4");
                go.SetActive(true);
                _equipObjs.Add(go);

                HeroProp prop = new HeroProp(hc.id);
                // The prop is built from the hero config ID, with the grade taken from the list
                // entry, only to drive the icon and name.
                prop.Grade = grade;

                HeroIconScript iconScript = go.GetComponentInChildren<HeroIconScript>();
                UILabel label = null;
                for (int j = 0; j < go.transform.childCount; j++)
                {
                    Transform child = go.transform.GetChild(j);
                    if (child.gameObject.GetComponent<UILabel>())
                    {
                        label = child.gameObject.GetComponent<UILabel>();
                        break;
                    }
                }
                HeroProp.RefreshUI(iconScript, prop);
                HeroProp.ShowLv(iconScript, false);
                if (label)
                {
                    label.text = prop.Name;
                    // Grade 0 shows just the name; higher grades append the color tag from
                    // GetHeroColorByGrade, "+sub" when the sub-grade is above 0, and "[-]" to
                    // close the NGUI color.
                    if (grade > 0)
                    {
                        string strColor = HeroProp.GetHeroColorByGrade(grade);
                        int subGrade = HeroProp.GetSubGrade(grade);
                        label.text += " " + strColor + (subGrade > 0 ? "+" + subGrade : string.Empty) + "[-]";
                    }
                }
                gridCount++;
            }
        }
        Script.EquipGridGrid.repositionNow = true;
        Vector3 old = Script.EquipBordSprite.transform.localScale;
        // Uses the same height formula as the mix section, counting only the rows actually added;
        // no background sprite is resized here.
        old.y = (gridCount + 1) * 80 / 2 + 85;
        Script.EquipBordSprite.transform.localScale = old;
    }

    private List<GameObject> _pveObjs = new List<GameObject>();
    /// <summary>
    /// Clones one row per source stage and sets its name at once, but the stage icon arrives later
    /// through the ReqTexture callback, which wraps it in an Unlit/Transparent Colored material.
    /// </summary>
    private void RefreshPVE()
    {
        for (int i = 0; i < _item.Conf.getPVEIDs.Length; i++)
        {
            GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.PVETmpObj) as GameObject;
            go.transform.parent = Script.PVEGridGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = i.ToString("D4");
            go.SetActive(true);
            _pveObjs.Add(go);

            PVEConfig conf = PVEConfig.dic[_item.Conf.getPVEIDs[i]];
            UITexture pveTex = go.GetComponentInChildren<UITexture>();
            // Takes the first UILabel anywhere under the row and assumes one exists.
            UILabel nameLab = go.GetComponentInChildren<UILabel>();
            nameLab.text = conf.name;
            UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"), delegate(Texture tex)
            {
                Material m = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                pveTex.material = m;
            });
        }

        Script.PVEGridGrid.repositionNow = true;
        Script.HintLabLabel.enabled = _item.Conf.getPVEIDs.Length == 0;
        Vector3 old = Script.PVEBordSprite.transform.localScale;
        // At least one row of height is kept so the hint fits; with no stages the border is (1 +
        // 1) * 80 / 2 + 85 = 165.
        int rowCount = Math.Max(1, _item.Conf.getPVEIDs.Length);
        old.y = (rowCount + 1) * 80 / 2 + 85;
        Script.PVEBordSprite.transform.localScale = old;
        Script.PVEBGSprite.transform.localScale = old - new Vector3(20, 10, 0);
    }

    /// <summary>
    /// Stores the item only if the frame is registered, but asks for activation either way.
    /// </summary>
    public static void ActiveFrame(ItemProp item)
    {
        ItemInfoFrame frame = App.UI.GetFrame(FrameID.ITEM_INFO_FRAME) as ItemInfoFrame;
        if (frame != null)
        {
            frame._item = item;
        }
        App.UI.Active(FrameID.ITEM_INFO_FRAME);
    }
}
