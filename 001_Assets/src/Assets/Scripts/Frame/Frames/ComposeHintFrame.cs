/// <summary>
/// 碎片合成界面，合成成功(道具更新)时播放合成
/// </summary>
class ComposeHintFrame : BaseFrame
{
    public ComposeHintFrame() : base(FrameID.COMPOSE_HINT_FRAME, "ComposeHintFrame") { }

    private ItemProp _item;

    public static void ActiveFrame(ItemProp item)
    {
        ComposeHintFrame frame = App.UI.GetFrame(FrameID.COMPOSE_HINT_FRAME) as ComposeHintFrame;
        if (frame != null)
        {
            frame._item = item;
        }
        App.UI.Active(FrameID.COMPOSE_HINT_FRAME);
    }

    public void PlayMix(int itemID)
    {
        if (_item != null && _item.ID == itemID)
        {
            Refresh();
        }
    }
}
