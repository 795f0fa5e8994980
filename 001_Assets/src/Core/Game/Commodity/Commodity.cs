/// <summary>
/// Read-only shop entry filled from a CommodityWrap by Parse: its unique ID, item ID, award type,
/// count and price.
/// </summary>
class CommodityProp
{
    private long _uid;
    public long UID
    {
        get
        {
            return this._uid; 
        }
    }

    private int _itemID;
    public int ItemID
    {
        get
        {
            return this._itemID;
        }
    }

    private PlayerProp.AwardType _awardType;
    internal PlayerProp.AwardType AwardType
    {
        get
        {
            return _awardType;
        }
    }


    private int _counts;
    public int Counts 
    {
        get
        {
            return this._counts;
        }
    }

    private int _price;
    public int Price
    {
        get 
        {
            return this._price;
        }
    }

    public void Parse(CommodityWrap wrap)
    {
        this._uid = wrap.uid;
        this._itemID = wrap.item_id;
        // The cast does not validate the number, so a value that is not an AwardType member stays
        // as an unnamed enum value.
        this._awardType = (PlayerProp.AwardType)wrap.award_type;
        this._counts = wrap.counts;
        this._price = wrap.price;
        Logger.LogMsg("CommodityProp::Parse() id = " + wrap.item_id + ", price = " + wrap.price);
    }
}
