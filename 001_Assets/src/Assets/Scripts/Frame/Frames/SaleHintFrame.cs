/*
 * Lets the player pick how many of one item to sell, then sends itemSale. ActiveFrame stores the
 * item and resets the count to 1 before activation. Refresh redraws the item and reapplies the
 * count so it stays within the current stock, and every count change goes through SetSaleCount.
 */
using UnityEngine;

/// <summary>
/// 出售道具界面：选择出售数量(加/减/最大)，确认后出售，出售成功(道具更新)后关闭
/// </summary>
class SaleHintFrame : BaseFrame
{
    public SaleHintFrame() : base(FrameID.SALE_HINT_FRAME, "SaleHintFrame") { }

    private SaleHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SaleHintFrameNGUI>() : null; }
    }

    private ItemProp _item;
    private int _saleCount = 1;

    public override void Init()
    {
        if (Script)
        {
            // Replaces the icon script reference once at Init, and later draws use the returned
            // one.
            Script.ItemIconTmpScript = App.UI.ReplaceItemIcon(Script.ItemIconTmpScript);
            Script.MaskListener.onClick = Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            Script.BtnAddListener.onClick = delegate(GameObject go)
            {
                SetSaleCount(_saleCount + 1);
            };
            Script.BtnSubListener.onClick = delegate(GameObject go)
            {
                SetSaleCount(_saleCount - 1);
            };
            Script.BtnMaxListener.onClick = delegate(GameObject go)
            {
                SetSaleCount(_item.Count);
            };
            Script.BtnConfirmListener.onClick = delegate(GameObject go)
            {
                // A stock of zero is rejected here, since SetSaleCount keeps the count at 1 or
                // more.
                if (_item.Count <= 0)
                {
                    App.UI.ErrorMsg(TextConfig.dic[2509].value);
                    return;
                }
                App.RPC.Remote.itemSale(_item.ID, _saleCount);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && _item != null)
        {
            ItemProp.RefreshUI(Script.ItemIconTmpScript, _item);
            ItemProp.ShowCount(Script.ItemIconTmpScript, false);
            Script.ItemNameLabel.text = _item.Conf.name;
            Script.CountLabel.text = string.Format(TextConfig.dic[2900].value, _item.Count);
            Script.LabPriceLabel.text = _item.Conf.salePrice.ToString();
            // Re-clamps to the current stock: a count of 4 with stock falling from 5 to 2 becomes
            // 2.
            SetSaleCount(_saleCount);
        }
    }

    private void SetSaleCount(int count)
    {
        // The range is 1 to stock, and a stock of 0 still allows 1. With stock 3, a count of 4
        // becomes 3, and a price of 50 shows 150 gold.
        _saleCount = Mathf.Clamp(count, 1, Mathf.Max(1, _item.Count));
        Script.SaleCountLabel.text = _saleCount.ToString();
        Script.GoldCountLabel.text = (_saleCount * _item.Conf.salePrice).ToString();
    }

    public static void ActiveFrame(ItemProp item)
    {
        SaleHintFrame frame = App.UI.GetFrame(FrameID.SALE_HINT_FRAME) as SaleHintFrame;
        if (frame != null)
        {
            frame._item = item;
            frame._saleCount = 1;
        }
        App.UI.Active(FrameID.SALE_HINT_FRAME);
    }
}
