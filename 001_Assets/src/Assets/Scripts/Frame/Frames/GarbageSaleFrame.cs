/// <summary>
/// 出售杂物界面
/// </summary>
class GarbageSaleFrame : BaseFrame
{
    public GarbageSaleFrame() : base(FrameID.GARBAGE_SALE_FRAME, "GarbageSaleFrame") { }
}
