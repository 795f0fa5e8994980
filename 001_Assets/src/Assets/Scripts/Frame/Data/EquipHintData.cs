/*
 * Carries data for the equipment hint frame: main item, hero, sub-item list and equipment level;
 * Clone builds a new holder sharing the same object references.
 */
using System.Collections.Generic;

class EquipHintData : UIData
{
    public EquipHintData(ItemProp mainEquip, HeroProp hero, List<ItemProp> subItems, int equipLv) : base(FrameID.EQUIP_HINT_FRAME)
    {
        MainEquip = mainEquip;
        Hero = hero;
        SubItems = subItems;
        EquipLv = equipLv;
    }

    public int EquipLv { get; set; }
    public ItemProp MainEquip { get; set; }
    public HeroProp Hero { get; set; }
    public List<ItemProp> SubItems { get; set; }

    public override UIData Clone()
    {
        return new EquipHintData(MainEquip, Hero, SubItems, EquipLv);
    }
}
