/// <summary>
/// Holds wrap results for the mopup hint frame; Clone shares the array.
/// </summary>
class MopupData : UIData
{
    public MopupData(MopupWrap[] wraps) : base(FrameID.MOPUP_HINT_FRAME)
    {
        Wraps = wraps;
    }

    public MopupWrap[] Wraps { get; set; }

    public override UIData Clone()
    {
        return new MopupData(Wraps);
    }
}
