/// <summary>
/// Adds nothing beyond BaseFrame, passing only its frame ID and name.
/// </summary>
class DragonFlyFrame : BaseFrame
{
    public DragonFlyFrame() : base(FrameID.DRAGON_FLY_FRAME, "DragonFlyFrame") { }
}
