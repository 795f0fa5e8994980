/// <summary>
/// Holds the hero shown by the hero info frame; Clone returns itself.
/// </summary>
class HeroInfoData : UIData
{
    public HeroInfoData(HeroProp hero) : base(FrameID.HERO_INFO_FRAME)
    {
        Hero = hero;
    }

    public HeroProp Hero { get; set; }

    public override UIData Clone()
    {
        return this;
    }
}
