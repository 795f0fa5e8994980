/// <summary>
/// 充值等待界面，由充值处打开、充值结果返回后关闭
/// </summary>
class SLoadingFrame : BaseFrame
{
    /// <summary>
    /// Adds nothing to BaseFrame besides its ID and prefab name.
    /// </summary>
    public SLoadingFrame() : base(FrameID.SLOADING_FRAME, "SLoadingFrame") { }
}
