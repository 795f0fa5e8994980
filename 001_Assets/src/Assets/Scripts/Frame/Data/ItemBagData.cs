/// <summary>
/// Holds one flag for the item bag frame; Clone copies that flag.
/// </summary>
class ItemBagData : UIData
{
    public ItemBagData(bool isFlag) : base(FrameID.ITEM_BAG_FRAME)
    {
        IsFlag = isFlag;
    }

    public bool IsFlag { get; set; }

    public override UIData Clone()
    {
        return new ItemBagData(IsFlag);
    }
}
