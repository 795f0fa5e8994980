/*
 * Displays one shop's goods, its timed and paid restocking, and its currency, for the shop type in
 * the ShopData passed to the frame. Active asks the server for the shop with openShop. Refresh and
 * Update read the result from App.Prop.Shop, so no goods are drawn until it arrives. Update ticks
 * the restock countdown and re-requests once when it reaches zero. A manual restock shows a price
 * tip and checks the balance before sending refreshShop, and each purchase goes through
 * BuyHintFrame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 商店界面(ShopData)，金币/钻石/商店数据变化时刷新，竞技场积分/远征积分变化时刷新右上角货币
/// 打开时请求商店数据(openShop)，手动刷新(refreshShop)，点击商品经BuyHintFrame购买
/// </summary>
class ShopFrame : BaseFrame
{
    public ShopFrame() : base(FrameID.SHOP_FRAME, "ShopFrame") { }

    private ShopFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ShopFrameNGUI>() : null; }
    }

    /// <summary>
    /// Null when no ShopData was given, and Active, Refresh and FreshRT then do nothing.
    /// </summary>
    private ShopData UIData { get { return _uiData as ShopData; } }

    private List<ShopFrameItemNGUI> _items = new List<ShopFrameItemNGUI>();
    /// <summary>
    /// Holds the NextTime already re-requested, so the request at a zero countdown is sent once per
    /// NextTime.
    /// </summary>
    private long _reqNextTime;

    private ShopProp Shop
    {
        get
        {
            // Null until the server's data for this shop type is in App.Prop.Shop.
            if (UIData == null || !App.Prop.Shop.ContainsKey(UIData.ShopType))
            {
                return null;
            }
            return App.Prop.Shop[UIData.ShopType];
        }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.back.eventButtonBack.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            // The back bar's restock button only opens the price tip, and the tip's own button
            // performs the restock.
            Script.back.eventButtonFresh.onClick = delegate(GameObject go)
            {
                ShowFreshTip();
            };
            Script.tip.eventButtonFresh.onClick = delegate(GameObject go)
            {
                NGUITools.SetActive(Script.tip.gameObject, false);
                OnFresh();
            };
            Script.tip.eventButtonBack.onClick = delegate(GameObject go)
            {
                NGUITools.SetActive(Script.tip.gameObject, false);
            };
            Script.leftChar.eventChar.onClick = delegate(GameObject go)
            {
                Talk();
            };
            Script.back.labelButtonFresh.text = TextConfig.dic[9062].value;
            Script.tip.lableButtonFresh.text = TextConfig.dic[9062].value;
            Script.back.labelCoolDownTip.text = TextConfig.dic[9063].value;
            // The row template stays hidden, and rows are clones of it.
            NGUITools.SetActive(Script.items.item.gameObject, false);
            NGUITools.SetActive(Script.tip.gameObject, false);
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        if (Script && UIData != null)
        {
            NGUITools.SetActive(Script.tip.gameObject, false);
            Talk();
            // Cleared so that a shop opened again can re-request, even for a NextTime handled on
            // an earlier visit.
            _reqNextTime = 0;
            App.RPC.Remote.openShop((int)UIData.ShopType);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && UIData != null)
        {
            int shopID = (int)UIData.ShopType;
            // Without a ShopUIConfig row, the header and owner art keep what was last set.
            if (ShopUIConfig.dic.ContainsKey(shopID))
            {
                ShopUIConfig uiConf = ShopUIConfig.dic[shopID];
                Script.back.labelOwnerNameLeft.text = uiConf.charNameLeft;
                Script.back.labelOwnerNameRight.text = uiConf.charNameRight;
                Script.back.sprTitle.spriteName = uiConf.title;
                Script.back.sprTitleBg.spriteName = uiConf.titleBg;
                Script.leftChar.sprChar.spriteName = uiConf.charName;
                Script.rightTop.goldImg.spriteName = uiConf.goldIcon;
            }
            RefreshItems();
            FreshRT();
        }
    }

    public override void Update()
    {
        base.Update();
        ShopProp shop = Shop;
        if (Script && shop != null)
        {
            // Milliseconds left, clamped at 0. For example, 3,723,000 ms formats as 01:02:03, and
            // hours are not wrapped at 24.
            long left = Math.Max(0, shop.NextTime - App.Clock.LocalUTCMillis);
            Script.back.labelCoolDownTime.text = string.Format("{0:00}:{1:00}:{2:00}", left / 3600000, left / 60000 % 60, left / 1000 % 60);
            // 到了自动刷新时间，重新请求商品
            if (left == 0 && _reqNextTime != shop.NextTime)
            {
                // Recorded before sending, so later frames still at zero don't repeat the request
                // for the same NextTime.
                _reqNextTime = shop.NextTime;
                App.RPC.Remote.openShop((int)UIData.ShopType);
            }
        }
    }

    /// <summary>
    /// 右上角: 该商店使用的货币
    /// </summary>
    public void FreshRT()
    {
        if (Script && UIData != null)
        {
            // The header balance follows the shop: arena score, expedition score, Gold for goblin
            // and black, and Coin for all others.
            switch (UIData.ShopType)
            {
                case ShopProp.ShopType.abattoir:
                    Script.rightTop.goldNum.text = App.Prop.Player.PVPScore.ToString();
                    break;
                case ShopProp.ShopType.expedition:
                    Script.rightTop.goldNum.text = App.Prop.Player.CampScore.ToString();
                    break;
                case ShopProp.ShopType.goblin:
                case ShopProp.ShopType.black:
                    Script.rightTop.goldNum.text = App.Prop.Player.Gold.ToString();
                    break;
                default:
                    Script.rightTop.goldNum.text = App.Prop.Player.Coin.ToString();
                    break;
            }
        }
    }

    private void RefreshItems()
    {
        ShopProp shop = Shop;
        List<CommodityProp> goods = shop != null ? shop.Items : new List<CommodityProp>();
        // Each new pooled row gets an item icon child named Icon under transIconPos, which later
        // refreshes find with GetComponentInChildren.
        while (_items.Count < goods.Count)
        {
            GameObject go = UFRuntime.Instantiate(Script.items.item.gameObject) as GameObject;
            go.transform.parent = Script.items.grid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            ShopFrameItemNGUI item = go.GetComponent<ShopFrameItemNGUI>();
            GameObject icon = App.UI.InsItemIconTmp(item.transIconPos, go.layer);
            icon.name = "Icon";
            _items.Add(item);
        }
        for (int i = 0; i < _items.Count; i++)
        {
            ShopFrameItemNGUI item = _items[i];
            NGUITools.SetActive(item.gameObject, i < goods.Count);
            if (i >= goods.Count)
            {
                continue;
            }
            CommodityProp prop = goods[i];
            item.name = i.ToString("D2");
            ItemConfig conf = ItemConfig.dic[prop.ItemID];
            // The stack size is shown only above 1, as in "name x3".
            item.labelItemName.text = conf.name + (prop.Counts > 1 ? " x" + prop.Counts : string.Empty);
            item.sprGoldImg.spriteName = CurrencySprite(prop.AwardType);
            item.labelGoldNum.text = prop.Price.ToString();
            ItemProp.RefreshUI(item.transIconPos.GetComponentInChildren<ItemIconScript>(), conf);
            // Counts of 0 or below mark the goods sold out, and the click handler below then
            // ignores taps.
            NGUITools.SetActive(item.sprSoldOut, prop.Counts <= 0);
            item.eventListener.onClick = delegate(GameObject go)
            {
                if (prop.Counts > 0)
                {
                    // Captures this row's shop and goods, so BuyHintFrame gets the shop's ID and
                    // the commodity.
                    BuyHintFrame.ActiveFrame((int)shop.ShopID, prop);
                }
            };
        }
        Script.items.grid.repositionNow = true;
    }

    /// <summary>
    /// 手动刷新价格(按今日刷新次数)
    /// </summary>
    private int FreshPrice(ShopResetConfig conf)
    {
        int used = Shop != null ? Shop.UsedFreshTime : 0;
        // The price rises with today's manual refreshes and clamps to the last entry. With prices
        // {10,20,50}, 5 used gives 50 and 0 used gives 10.
        return conf.resetPrices[Math.Min(used, conf.resetPrices.Length - 1)];
    }

    private void ShowFreshTip()
    {
        ShopResetConfig conf = ShopResetConfig.dic[(int)UIData.ShopType];
        // The currency name's text id is 9070 plus the restock currency type.
        Script.tip.labelTip.text = string.Format(TextConfig.dic[9061].value, FreshPrice(conf), TextConfig.dic[9070 + conf.awardTypes].value);
        NGUITools.SetActive(Script.tip.gameObject, true);
    }

    private void OnFresh()
    {
        ShopResetConfig conf = ShopResetConfig.dic[(int)UIData.ShopType];
        int price = FreshPrice(conf);
        // Checks the balance of the currency the restock costs. Any other currency type skips the
        // check and goes straight to the request.
        switch ((PlayerProp.AwardType)conf.awardTypes)
        {
            case PlayerProp.AwardType.GOLD:
                if (App.Prop.Player.Gold < price)
                {
                    PlayerProp.OnGoldLack();
                    return;
                }
                break;
            case PlayerProp.AwardType.COIN:
                if (App.Prop.Player.Coin < price)
                {
                    PlayerProp.OnCoinLack();
                    return;
                }
                break;
            case PlayerProp.AwardType.PVP_SCORE:
                if (App.Prop.Player.PVPScore < price)
                {
                    App.UI.ErrorMsg(TextConfig.dic[502].value);
                    return;
                }
                break;
            case PlayerProp.AwardType.CAMP_SCORE:
                if (App.Prop.Player.CampScore < price)
                {
                    App.UI.ErrorMsg(TextConfig.dic[504].value);
                    return;
                }
                break;
        }
        // The displayed price isn't sent, because the request carries only the shop type.
        App.RPC.Remote.refreshShop((int)UIData.ShopType);
    }

    /// <summary>
    /// 店主说一句话(ShopUIConfig.talk)
    /// </summary>
    private void Talk()
    {
        // Picks a random text id from the shop's talk list. With no config row or an empty list,
        // the previous line stays.
        ShopUIConfig uiConf = ShopUIConfig.dic.ContainsKey((int)UIData.ShopType) ? ShopUIConfig.dic[(int)UIData.ShopType] : null;
        if (uiConf != null && uiConf.talk.Length > 0)
        {
            Script.leftChar.lableTalk.text = TextConfig.dic[uiConf.talk[UnityEngine.Random.Range(0, uiConf.talk.Length)]].value;
        }
    }

    /// <summary>
    /// Maps a goods currency to its sprite name, and unknown types get an empty name.
    /// </summary>
    private static string CurrencySprite(PlayerProp.AwardType type)
    {
        switch (type)
        {
            case PlayerProp.AwardType.COIN:
                return "jinbi";
            case PlayerProp.AwardType.GOLD:
                return "zuanshi";
            case PlayerProp.AwardType.PVP_SCORE:
                return "jiaodou_bi";
            case PlayerProp.AwardType.CAMP_SCORE:
                return "buji_bi";
            default:
                return string.Empty;
        }
    }
}
