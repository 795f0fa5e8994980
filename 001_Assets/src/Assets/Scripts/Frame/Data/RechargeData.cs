/// <summary>
/// Tells the recharge frame whether to show VIP; Clone copies the flag.
/// </summary>
class RechargeData : UIData
{
    public RechargeData(bool showVIP) : base(FrameID.RECHARGE_FRAME)
    {
        ShowVIP = showVIP;
    }

    public bool ShowVIP { get; set; }

    public override UIData Clone()
    {
        return new RechargeData(ShowVIP);
    }
}
