/// <summary>
/// 英雄背包界面，英雄/道具/装备变化时刷新
/// </summary>
class HeroBagFrame : BaseFrame
{
    public HeroBagFrame() : base(FrameID.HERO_BAG_FRAME, "HeroBagFrame") { }
}
