/// <summary>
/// 基金界面，基金变化时刷新
/// </summary>
class FundFrame : BaseFrame
{
    public FundFrame() : base(FrameID.FUND_FRAME, "FundFrame") { }

    public void RefreshMyFund()
    {
        Refresh();
    }
}
