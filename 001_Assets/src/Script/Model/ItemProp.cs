/*
 * Represents one inventory stack (item ID, count and server UID) and holds the static helpers that
 * draw item icons. Item data comes from ItemConfig.dic by ID. CanMix walks an item's crafting
 * recipe through QueryMixItemCostDic and DeComposeItem and compares the flattened raw-material
 * needs with the player's items from App.Prop. Every RefreshUI overload that draws a slot starts
 * with PreFreshUI, which resets the icon widget to a hidden baseline. The type-based overloads
 * then choose border, background and corner sprite by item type and load the icon texture
 * asynchronously. The other helpers toggle the count, selection and equip-hint marks and format an
 * item's description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

class ItemProp
{
    /// <summary>
    /// ID of the item that CanMix spends to cover missing materials, up to each material's
    /// substitute allowance.
    /// </summary>
    public const int InsteadItemID = 49999;
    public enum ItemType
    {
        UNKNOWN,
        STONE,									//宝石
        EQUIP,									//装备
        SCROLL,									//卷轴
        EQUIP_FLAG,							//装备碎片
        SCROLL_FLAG,						//卷轴碎片
        CONSUME,								//道具
    }

    /// <summary>
    /// Border sprites are indexed by grade minus one, clamped at zero. BORDS_NOR serves whole items
    /// and BORDS_EX the stone and fragment types. Grade 1 or lower maps to index 0, and grade 4
    /// maps to index 3.
    /// </summary>
    public static string[] BORDS_NOR = new string[] { "daoju_white", "daoju_green", "daoju_blue", "daoju_purple" };       //白绿蓝紫
    public static string[] BORDS_EX = new string[] { "suipian_white", "suipian_green", "suipian_blue", "suipian_purple" };




    long _uid;
    int _id;
    int _count;

    public long UID
    {
        get
        {
            return _uid;
        }
    }

    public int ID
    {
        get
        {
            return _id;
        }
    }

    public int Count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
        }
    }

    /// <summary>
    /// Null when the ID has no entry in ItemConfig.dic, so any method that reads Conf members
    /// directly needs a configured ID.
    /// </summary>
    public ItemConfig Conf
    {
        get
        {
            return ItemConfig.dic.ContainsKey(ID) ? ItemConfig.dic[ID] : null;
        }
    }

    /// <summary>
    /// Null unless the config exists, its type is EQUIP and its equipRefID has an EquipConfig
    /// entry.
    /// </summary>
    public EquipConfig EquipConf
    {
        get
        {
            if (null == Conf || Conf.type != (int)ItemType.EQUIP)
            {
                return null;
            }
            return EquipConfig.dic.ContainsKey(Conf.equipRefID) ? EquipConfig.dic[Conf.equipRefID] : null;
        }
    }

    public ItemProp()
    {
    }

    public ItemProp(int itemID, int count)
    {
        _id = itemID;
        _count = count;
    }

    /// <summary>
    /// Overwrites all three fields from the server wrapper, including the UID, which the other
    /// constructors leave at zero.
    /// </summary>
    public void ParseWrap(ItemWrap wrap)
    {
        _uid = wrap.uid;
        _id = wrap.itemID;
        _count = wrap.itemCount;
    }

    /// <summary>
    /// Returns whether one copy of this item can be crafted from the current inventory. Example: A
    /// needs 2 B and 3 C, and B needs 4 D. Owning 1 B, 3 C and no D gives a D need of 8 with 4
    /// credited by decomposition, so 4 are short. If B's substitute limit times 2 is at least 4,
    /// the result depends on holding 4 InsteadItemID items.
    /// </summary>
    public bool CanMix()
    {
        // An item with an empty recipe cannot be crafted.
        if (Conf.mixRequreIDs.Length == 0)
        {
            return false;
        }
        Dictionary<int, int> totalCostDic = new Dictionary<int, int>();   
        Dictionary<int, int> totalInsteadItemCountDic = new Dictionary<int, int>();
        Dictionary<int, int> middleItemDic = new Dictionary<int, int>();
        Dictionary<int, int> decomposeItemCountDic = new Dictionary<int, int>();
        QueryMixItemCostDic(totalCostDic, totalInsteadItemCountDic, middleItemDic, 1);
        // Each owned intermediate item is credited as the raw materials it breaks down to,
        // multiplied by the owned count.
        foreach (int currMiddleItemID in middleItemDic.Keys)
        {
            ItemProp currMiddleItemProp = App.Prop.GetItemByID(currMiddleItemID);
            if (currMiddleItemProp == null)
            {
                continue;
            }
            DeComposeItem(currMiddleItemProp.ID, currMiddleItemProp.Count, decomposeItemCountDic);
        }
        bool canMix = true;
        int insteadItemCost = 0;
        foreach (int costID in totalCostDic.Keys) 
        {
            ItemProp costItem = App.Prop.GetItemByID(costID);
            // The available amount is the directly owned stack plus what decomposition credited.
            int currCount = (costItem != null ? costItem.Count : 0) + (decomposeItemCountDic.ContainsKey(costID) ? decomposeItemCountDic[costID] : 0);
            if (currCount < totalCostDic[costID])
            {
                int instead = totalInsteadItemCountDic.ContainsKey(costID) ? totalInsteadItemCountDic[costID] : 0;
                // If even the full substitute allowance cannot close the gap, crafting is
                // impossible and the scan stops.
                if (instead + currCount < totalCostDic[costID])
                {
                    canMix = false;
                    break;
                }
                else
                {
                    insteadItemCost += totalCostDic[costID] - currCount;
                }
            }
        }
        // The shortfalls of all materials are added up and must be covered by a single stack of
        // the substitute item.
        if (insteadItemCost > 0)
        {
            ItemProp insteadItem = App.Prop.GetItemByID(InsteadItemID);
            if (insteadItem == null || insteadItem.Count < insteadItemCost)
            {
                canMix = false;
            }
        }
        return canMix;
    }


    /// <summary>
    /// Recursively breaks count copies of an item into raw materials (entries with an empty
    /// recipe), adding recipe amount times count into decomposeDic. Example: 2 of an item that
    /// needs 3 X, where X needs 5 Y, add 30 to Y. Every ID in the recipe tree must exist in
    /// ItemConfig.dic, because its indexer throws on a missing key.
    /// </summary>
    public static void DeComposeItem(int itemID,int count,Dictionary<int, int> decomposeDic)
    {
        ItemConfig currItemConfig = ItemConfig.dic[itemID];
        for (int i = 0; i < currItemConfig.mixRequreIDs.Length; i++)
        {
            ItemConfig middleConfig = ItemConfig.dic[currItemConfig.mixRequreIDs[i]];
            if (middleConfig.mixRequreIDs.Length == 0)
            {
                if (!decomposeDic.ContainsKey(middleConfig.id))
                {
                    decomposeDic.Add(middleConfig.id, currItemConfig.mixRequreCounts[i] * count);
                }
                else
                {
                    decomposeDic[middleConfig.id] += currItemConfig.mixRequreCounts[i] * count;
                }
            }
            else
            {
                DeComposeItem(middleConfig.id, currItemConfig.mixRequreCounts[i] * count, decomposeDic);
            }
        }
    }


    /// <summary>
    /// 查询需要的石头类型 和 数量
    /// dic：所需的石头类型和数量
    /// isteaddic:可以用指定道具代替 石头的数量
    /// middleItemDic: 可以分解的道具
    /// </summary>
    /// <param name="dic"></param>
    /// <param name="isteaddic"></param>
    /// <param name="middleItemDic"></param>
    /// <param name="count"></param>
    private void QueryMixItemCostDic(Dictionary<int, int> dic,Dictionary<int,int> isteaddic, Dictionary<int, int> middleItemDic, int count)
    {
        // Recipe IDs and counts are parallel arrays. On a length mismatch the walk stops and
        // leaves the dictionaries as they were filled so far.
        if (Conf.mixRequreIDs.Length != Conf.mixRequreCounts.Length)
        {
            Debug.LogError("Conf.mixRequreIDs.Length != Conf.mixRequreCounts.Length    ItemConf ID:" + this.Conf.id);
            return;
        }
        for (int i = 0; i < Conf.mixRequreIDs.Length; i++)
        {
            int currRequireID = Conf.mixRequreIDs[i];
            int needCount = Conf.mixRequreCounts[i];
            // The substitute allowance comes from the config of the item whose recipe lists the
            // material, and it is scaled by the same multiplier as the need.
            int instead = Conf.mixInsteadLimit;
            ItemProp prop = App.Prop.GetItemByID(currRequireID);
            if (prop == null)
            {
                // A placeholder with count zero lets Conf be looked up for materials the player
                // does not own.
                prop = new ItemProp(currRequireID, 0);
            }
            if (prop.Conf.mixRequreIDs.Length == 0)
            {
                if (!dic.ContainsKey(prop.Conf.id))
                {
                    dic.Add(prop.Conf.id, needCount * count);
                    // Add is safe here because the two dictionaries always gain their keys
                    // together, so a key missing from dic is also missing from isteaddic.
                    isteaddic.Add(prop.Conf.id, instead * count);
                }
                else
                {
                    dic[prop.Conf.id] += needCount * count;
                    isteaddic[prop.Conf.id] += instead * count;
                }

            }
            else
            {
                if (!middleItemDic.ContainsKey(prop.ID))
                {
                    // Only the keys are used later; the value stays 1 however often the
                    // intermediate item appears.
                    middleItemDic.Add(prop.ID, 1);
                }
                // The recursion passes needCount times count, so nested amounts multiply along the
                // path.
                prop.QueryMixItemCostDic(dic, isteaddic, middleItemDic, needCount * count);
            }
        }
    }

    /// <summary>
    /// Resets the widget before a type-specific refresh. With a config, only the small icon and the
    /// count stay visible. Without one, those are hidden too and the border falls back to the first
    /// normal sprite. Callers then switch on only the parts they need.
    /// </summary>
    private static void PreFreshUI(ItemIconScript iconScript, ItemConfig config)
    {
        if (iconScript.Icon) NGUITools.SetActive(iconScript.Icon.gameObject, null != config);
        NGUITools.SetActive(iconScript.SmallIcon.gameObject, null != config);
        NGUITools.SetActive(iconScript.Count.gameObject, null != config);
        NGUITools.SetActive(iconScript.Select.gameObject, false);
        NGUITools.SetActive(iconScript.Icon.gameObject, false);
        NGUITools.SetActive(iconScript.BG.gameObject, false);
        NGUITools.SetActive(iconScript.BGEx.gameObject, false);
        NGUITools.SetActive(iconScript.Hint.gameObject, false);
        if (iconScript.CountBG) NGUITools.SetActive(iconScript.CountBG.gameObject, false);     
        if (iconScript.FumoBG) NGUITools.SetActive(iconScript.FumoBG.gameObject, false);     
        if (iconScript.StarBGRoot) NGUITools.SetActive(iconScript.StarBGRoot.gameObject, false);
        if (iconScript.Remove) NGUITools.SetActive(iconScript.Remove.gameObject, false);
        foreach (var star in iconScript.stars)
        {
            if (star)
            {
                NGUITools.SetActive(star.gameObject, false);
            }
        }
        if (null == config && iconScript.Bord)
        {
            iconScript.Bord.spriteName = BORDS_NOR[0];
        }
    }

    /// <summary>
    /// 设置ICON的UI  ，为空表示空图标
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="empty"></param>
    public static void RefreshUI(ItemIconScript iconScript, bool empty)
    {
        // Does nothing when empty is false. Otherwise it shows a bare slot with the empty-slot
        // border and the normal background.
        if (empty)
        {
            PreFreshUI(iconScript, null);
            if (empty)
            {
                iconScript.Bord.spriteName = "daoju_wu";
            }
            NGUITools.SetActive(iconScript.BG.gameObject, true);
        }
    }

    /// <summary>
    /// 设置奖励图标用的
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="icon"></param>
    /// <param name="count"></param>
    public static void RefreshUI(ItemIconScript iconScript, string icon, int count)
    {
        PreFreshUI(iconScript, null);
        iconScript.Bord.spriteName = "daoju_wu";

        // The texture arrives in a callback, so the material is set later, while the count, icon
        // and background are shown right away.
        UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, icon + ".bundle"), delegate(Texture tex)
        {
            Material material = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
            iconScript.Icon.material = material;
        });
        iconScript.Count.text = count.ToString();
        NGUITools.SetActive(iconScript.Count.gameObject, true);
        NGUITools.SetActive(iconScript.Icon.gameObject, true);
        NGUITools.SetActive(iconScript.BG.gameObject, true);
    }

    /// <summary>
    /// 设置道具ICON的UI
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="prop"></param>
    public static void RefreshUI(ItemIconScript iconScript, ItemProp prop)
    {
        // Uses no panel batching and loads the texture.
        RefreshUI(iconScript, prop, false, true);
    }

    public static void RefreshUI(ItemIconScript iconScript, ItemProp prop, bool useBeginModify, bool loadTextureImmediate)
    {
        // BeginModify and EndModify on the widget's UIPanel bracket the synchronous changes, so
        // the UIPanel component must exist when useBeginModify is true.
        if (useBeginModify)
        {
            iconScript.gameObject.GetComponent<UIPanel>().BeginModify();
        }
        PreFreshUI(iconScript, prop.Conf);

        if (null != prop.Conf)
        {
            //set icon
            bool isFlag = false;
                // Stones and fragments get the fragment border, the alternate background and a
                // corner marker, while whole items get the normal border and background. UNKNOWN
                // or any other type matches no case and keeps the sprites PreFreshUI left.
                switch ((ItemType)prop.Conf.type)
                {
                    case ItemType.STONE:
                    case ItemType.EQUIP_FLAG:
                    case ItemType.SCROLL_FLAG:
                        iconScript.Bord.spriteName = BORDS_EX[Math.Max(0,prop.Conf.grade - 1)];
                        NGUITools.SetActive(iconScript.BGEx.gameObject, true);
                        isFlag = true;
                        NGUITools.SetActive(iconScript.SmallIcon.gameObject, true);

                        if (prop.Conf.type == (int)ItemType.STONE)
                        {
                            iconScript.SmallIcon.spriteName = "small_baoshi";
                        }
                        else
                        {
                            iconScript.SmallIcon.spriteName = "small_suipian";
                        }
                        iconScript.SmallIcon.MakePixelPerfect();
                        break;
                    case ItemType.EQUIP:
                    case ItemType.SCROLL:
                    case ItemType.CONSUME:
                        NGUITools.SetActive(iconScript.BG.gameObject, true);
                        iconScript.Bord.spriteName = BORDS_NOR[Math.Max(0, prop.Conf.grade - 1)];
                        NGUITools.SetActive(iconScript.SmallIcon.gameObject, false);
                        break;
                }

                //set count
                iconScript.Count.text = prop.Count.ToString();
                // When loadTextureImmediate is false, the Icon stays hidden as PreFreshUI left it.
                if (!string.IsNullOrEmpty(prop.Conf.icon) && loadTextureImmediate)
                {
                    UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Conf.icon + ".bundle"), delegate(Texture tex)
                    {
                        // The widget may have been destroyed before the load finished. Unity's
                        // object truth test is false for a destroyed object, so the callback then
                        // does nothing.
                        if (iconScript.Icon)
                        {
                            // The callback can run after the outer EndModify, so it opens its own
                            // modify scope.
                            if (useBeginModify)
                            {
                                iconScript.gameObject.GetComponent<UIPanel>().BeginModify();
                            }
							// Stones and fragments use the masked shader, whose mask texture is
							// copied from the alternate background of the template item icon.
							Material material = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, App.GraphicsMgr.GetShader(isFlag ? "Custom/ColoredMask" : "Unlit/Transparent Colored"));
							material.SetTexture("_MaskTex", App.UI.Root.ItemIconTmp.BGEx.material.GetTexture("_MaskTex"));

							iconScript.Icon.material = material;
                            NGUITools.SetActive(iconScript.Icon.gameObject, true);

                            if (useBeginModify)
                            {
                                iconScript.gameObject.GetComponent<UIPanel>().EndModify();
                            }
                        }
                    });
                }
        }
        if (useBeginModify)
        {
            iconScript.gameObject.GetComponent<UIPanel>().EndModify();
        }
    }

    /// <summary>
    /// Uses no panel batching.
    /// </summary>
    public static void RefreshUI(ItemIconScript iconScript, ItemConfig config)
    {
        RefreshUI(iconScript, config, false);
    }

    /// <summary>
    /// 设置配置ICON的UI
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="config"></param>
    public static void RefreshUI(ItemIconScript iconScript, ItemConfig config, bool useBeginModify)
    {
        if (useBeginModify)
        {
            iconScript.gameObject.GetComponent<UIPanel>().BeginModify();
        }
        PreFreshUI(iconScript, config);

        if (config != null)
        {
            //set icon
            bool isFlag = false;
            {
                switch ((ItemType)config.type)
                {

                    case ItemType.STONE:
                    case ItemType.EQUIP_FLAG:
                    case ItemType.SCROLL_FLAG:
                        iconScript.Bord.spriteName = BORDS_EX[Math.Max(0, config.grade - 1)];
                        NGUITools.SetActive(iconScript.BGEx.gameObject, true);
                        isFlag = true;
                        NGUITools.SetActive(iconScript.SmallIcon.gameObject, true);

                        if (config.type == (int)ItemType.STONE)
                        {
                            iconScript.SmallIcon.spriteName = "small_baoshi";
                        }
                        else
                        {
                            iconScript.SmallIcon.spriteName = "small_suipian";
                        }
                        iconScript.SmallIcon.MakePixelPerfect();
                        break;
                    case ItemType.EQUIP:
                    case ItemType.SCROLL:
                    case ItemType.CONSUME:
                        NGUITools.SetActive(iconScript.BG.gameObject, true);
                        iconScript.Bord.spriteName = BORDS_NOR[Math.Max(0, config.grade - 1)];
                        NGUITools.SetActive(iconScript.SmallIcon.gameObject, false);
                        break;
                }

                //set count
                iconScript.Count.text = string.Empty;
                // A config has no quantity, so the count text is cleared first. Unlike the
                // ItemProp overload, this one always requests the texture when an icon name
                // exists.
                if (!string.IsNullOrEmpty(config.icon))
                {
                    UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, config.icon + ".bundle"), delegate(Texture tex)
                    {
                        if (iconScript.Icon)
                        {
                            if (useBeginModify)
                            {
                                iconScript.gameObject.GetComponent<UIPanel>().BeginModify();
                            }
							Material material = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, App.GraphicsMgr.GetShader(isFlag ? "Custom/ColoredMask" : "Unlit/Transparent Colored"));
							material.SetTexture("_MaskTex", App.UI.Root.ItemIconTmp.BGEx.material.GetTexture("_MaskTex"));
							iconScript.Icon.material = material;
							NGUITools.SetActive(iconScript.Icon.gameObject, true);
                            if (useBeginModify)
                            {
                                iconScript.gameObject.GetComponent<UIPanel>().EndModify();
                            }
                        }
                    });
                }
            }
        }
        if (useBeginModify)
        {
            iconScript.gameObject.GetComponent<UIPanel>().EndModify();
        }
    }

    /// <summary>
    /// 显示ICON数量用的
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="show"></param>
    public static void ShowCount(ItemIconScript iconScript, bool show)
    {
        NGUITools.SetActive(iconScript.Count.gameObject, show);
    }

    /// <summary>
    /// Writes the count text even when show is false, so it is already set if the count is shown
    /// later.
    /// </summary>
    public static void ShowCount(int cout,ItemIconScript iconScript, bool show)
    {
        iconScript.Count.text = cout.ToString();
        NGUITools.SetActive(iconScript.Count.gameObject, show);
    }
    /// <summary>
    /// 显示选择状态用的
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="show"></param>
    public static void ShowSelect(ItemIconScript iconScript, bool show)
    {
        NGUITools.SetActive(iconScript.Select.gameObject, show);
    }

    /// <summary>
    /// 判断道具是否用来装备
    /// </summary>
    public static bool IsHeroNeedEquip(HeroProp hero, ItemProp item)
    {
        // True only for an EQUIP item whose item ID is listed in the equipment of the hero's
        // current grade and is not yet in the hero's EquipDic.
        if (item == null || item.Conf.type != (int)ItemType.EQUIP)
        {
            return false;
        }

        if (hero == null || hero.GradeConf == null)
        {
            return false;
        }

        for (int i = 0; i < hero.GradeConf.equipIDs.Length; i++)
        {
            int equipID = hero.GradeConf.equipIDs[i];
            if (equipID == item.ID && !hero.EquipDic.ContainsKey(equipID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the same test as the ItemProp overload, using the config ID.
    /// </summary>
    public static bool IsHeroNeedEquip(HeroProp hero, ItemConfig conf)
    {
        if (conf == null || conf.type != (int)ItemType.EQUIP)
        {
            return false;
        }
        if (hero == null || hero.GradeConf == null)
        {
            return false;
        }
        for (int i = 0; i < hero.GradeConf.equipIDs.Length; i++)
        {
            int equipID = hero.GradeConf.equipIDs[i];
            if (!hero.EquipDic.ContainsKey(equipID) && equipID == conf.id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="iconScript"></param>
    /// <param name="item"></param>
    public static void ShowEquipHint(ItemIconScript iconScript, ItemProp item)
    {
        // Stops at the first hero that needs the item. This method only ever shows the hint;
        // hiding relies on an earlier RefreshUI, whose PreFreshUI hides it.
        for (int j = 0; j < App.Prop.Heros.Count; j++)
        {
            HeroProp hero = App.Prop.Heros[j];
            if (hero.UID <= 0)
            {
                continue;
            }

            if (IsHeroNeedEquip(hero, item))
            {
                NGUITools.SetActive(iconScript.Hint.gameObject, true);
                return;
            }
        }
    }

    /// <summary>
    /// Returns the grade only for an EQUIP or SCROLL item above grade 2, otherwise 0. A grade 3
    /// scroll gives 3, while a grade 2 equip or a grade 5 stone gives 0.
    /// </summary>
    public static int GetBGShareGrade(ItemConfig itemConfig)
    {
        if ((ItemType)itemConfig.type == ItemType.EQUIP || (ItemType)itemConfig.type == ItemType.SCROLL)
        {
            if (itemConfig.grade > 2)
            {
                return itemConfig.grade;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns desc with literal backslash-n sequences turned into real line breaks. UNKNOWN and
    /// any other unlisted type give an empty string.
    /// </summary>
    public static string GetPropertyDesc(ItemProp itemProp)
    {
        string desc = string.Empty;
        string str = string.Empty;

        switch ((ItemType)itemProp.Conf.type)
        {
            case ItemType.EQUIP:
                // EquipConfig is looked up by the item ID itself, and that entry must exist or the
                // indexer throws.
                EquipConfig equipConfig = EquipConfig.dic[itemProp.ID];
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < equipConfig.propIDs.Length; i++)
                {
                    // Values are truncated to int, so 0.8 becomes 0 and its line is skipped, while
                    // 12.7 shows as +12.
                    if ((int)equipConfig.propValues[i] <= 0)
                    {
                        continue;
                    }
                    stringBuilder.AppendLine(PropTypes.dic[equipConfig.propIDs[i]].desc + " +" + (int)equipConfig.propValues[i]);
                }
                desc = stringBuilder.ToString();
                str = itemProp.Conf.desc;
                break;
            case ItemType.STONE:
            case ItemType.SCROLL:
                desc = itemProp.Conf.desc + "\n";
                break;
            case ItemType.CONSUME:
                // Consumable descriptions are split on '|', and only the part before the first bar
                // goes into the returned text.
                string[] consumeArray = itemProp.Conf.desc.Split('|');
                if (consumeArray.Length > 0) desc = consumeArray[0] + "\n";
                if (consumeArray.Length > 1) str = consumeArray[1];
                break;
            case ItemType.UNKNOWN:
                str = string.Empty;
                break;
            default:
                str = string.Empty;
                break;
        }
        return desc.Replace("\\n", "\n");
    }
}
