/// <summary>
/// Holds a type and a state for the stage info frame; Clone returns this same instance, not a copy.
/// </summary>
class StageInfoData : UIData
{
    public StageInfoData(StageInfoFrame.Type type, StageInfoFrame.State state) : base(FrameID.STAGE_INFO_FRAME)
    {
        Type = type;
        State = state;
    }

    public StageInfoFrame.Type Type { get; set; }
    public StageInfoFrame.State State { get; set; }

    public override UIData Clone()
    {
        return this;
    }
}
