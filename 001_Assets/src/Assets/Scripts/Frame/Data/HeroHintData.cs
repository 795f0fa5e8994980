/// <summary>
/// Holds data for the hero hint frame: an item, a needed count and a name; Clone makes a new holder
/// with equal values.
/// </summary>
class HeroHintData : UIData
{
    public HeroHintData(ItemProp item, int needCount, string name) : base(FrameID.HERO_HINT_FRAME)
    {
        Item = item;
        NeedCount = needCount;
        Name = name;
    }

    public ItemProp Item { get; set; }
    public int NeedCount { get; set; }
    public string Name { get; set; }

    public override UIData Clone()
    {
        return new HeroHintData(Item, NeedCount, Name);
    }
}
