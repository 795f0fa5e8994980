/// <summary>
/// 远征说明界面
/// </summary>
class ExpeditionExplainFrame : BaseFrame
{
    public ExpeditionExplainFrame() : base(FrameID.EXPEDITON_EXPLAIN_FRAME, "ExpeditionExplainFrame") { }
}
