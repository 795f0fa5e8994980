/*
 * Lists the junk items the player holds with their total sale price, and sells them all with one
 * button. GarbageItems filters the garbage id list down to items actually owned. Refresh and the
 * sell button both call it, so a click sells what is held at click time. Icons are rebuilt on
 * every Refresh and destroyed on close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 出售杂物界面：背包里的杂物(PropMgr.GarbageIDList)和总售价，一键全部出售
/// </summary>
class GarbageSaleFrame : BaseFrame
{
    public GarbageSaleFrame() : base(FrameID.GARBAGE_SALE_FRAME, "GarbageSaleFrame") { }

    private GarbageSaleFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<GarbageSaleFrameNGUI>() : null; }
    }

    private List<GameObject> _itemObjs = new List<GameObject>();

    public override void Init()
    {
        if (Script)
        {
            Script.MaskListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnSaleListener.onClick = delegate(GameObject go)
            {
                List<ItemProp> items = GarbageItems();
                // Nothing is sent when no junk is held; text 11040 is shown instead.
                if (items.Count == 0)
                {
                    App.UI.ErrorMsg(TextConfig.dic[11040].value);
                    return;
                }
                foreach (ItemProp item in items)
                {
                    // Each item gets one itemSale request for its full count, and the frame then
                    // backs out without waiting for replies.
                    App.RPC.Remote.itemSale(item.ID, item.Count);
                }
                HallFrame.ClickBack();
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ClearItems();
            int coin = 0;
            foreach (ItemProp item in GarbageItems())
            {
                GameObject obj = App.UI.InsItemIconTmp(Script.ItemGridGrid.transform, Script.ItemGridGrid.gameObject.layer);
                obj.name = item.ID.ToString();
                ItemProp.RefreshUI(obj.GetComponent<ItemIconScript>(), item);
                _itemObjs.Add(obj);
                // The total is count times sale price summed per item, e.g. 3 at 20 plus 1 at 50
                // gives 110.
                coin += item.Count * item.Conf.salePrice;
            }
            Script.ItemGridGrid.repositionNow = true;
            // The leading bracket code is NGUI color markup for the number.
            Script.CoinLabel.text = "[19f5ff]" + coin;
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        ClearItems();
    }

    private static List<ItemProp> GarbageItems()
    {
        List<ItemProp> items = new List<ItemProp>();
        foreach (int id in App.Prop.GarbageIDList)
        {
            ItemProp item = App.Prop.GetItemByID(id);
            // Ids with no matching item or with a zero count are skipped, so they are neither
            // shown nor sold.
            if (item != null && item.Count > 0)
            {
                items.Add(item);
            }
        }
        return items;
    }

    private void ClearItems()
    {
        for (int i = 0; i < _itemObjs.Count; i++)
        {
            // Icons are destroyed rather than pooled; the list is emptied after them, so a second
            // call does nothing.
            UFRuntime.Destroy(_itemObjs[i]);
        }
        _itemObjs.Clear();
    }
}
