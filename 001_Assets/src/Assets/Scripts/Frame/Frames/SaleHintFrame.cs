using UnityEngine;

/// <summary>
/// 出售道具界面，出售成功(道具更新)后关闭
/// </summary>
class SaleHintFrame : BaseFrame
{
    public SaleHintFrame() : base(FrameID.SALE_HINT_FRAME, "SaleHintFrame") { }

    private SaleHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SaleHintFrameNGUI>() : null; }
    }

    private ItemProp _item;

    public override void Init()
    {
        if (Script)
        {
            Script.ItemIconTmpScript = App.UI.ReplaceItemIcon(Script.ItemIconTmpScript);
            Script.MaskListener.onClick = Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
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
            Script.CountLabel.text = _item.Count.ToString();
        }
    }

    public static void ActiveFrame(ItemProp item)
    {
        SaleHintFrame frame = App.UI.GetFrame(FrameID.SALE_HINT_FRAME) as SaleHintFrame;
        if (frame != null)
        {
            frame._item = item;
        }
        App.UI.Active(FrameID.SALE_HINT_FRAME);
    }
}
