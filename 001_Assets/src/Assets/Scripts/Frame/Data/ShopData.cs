/*
 * Selects which shop type the shop frame opens; Clone creates a new holder with the same type.
 */
using UnityEngine;

class ShopData : UIData
{
    public ShopData(ShopProp.ShopType shopType) : base(FrameID.SHOP_FRAME)
    {
        ShopType = shopType;
    }

    public ShopProp.ShopType ShopType { get; set; }

    public override UIData Clone()
    {
        return new ShopData(ShopType);
    }
}
