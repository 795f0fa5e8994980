using UnityEngine;

/// <summary>
/// Holds the references of an equipment detail panel in two groups: one under MainObj describing
/// the item with its action button, and one under SubObj holding a selection row with arrows, a mix
/// recipe area and a PVE area. There is no logic here.
/// </summary>
class EquipHintFrameNGUI : MonoBehaviour
{
    public UIEventListener      MaskListener;

    // 主装备
    public GameObject           MainObj;
    public ItemIconScript       MainItemScript;
    public UILabel              NameLabel;
    public UILabel              CountLabel;
    public UILabel              StateLabel;
    public UILabel              Desc1Label;
    public UILabel              Desc2Label;
    public UISprite             DescBordSprite;
    public UIEventListener      BtnMainListener;
    public UISprite             BtnLightSprite;

    // 合成/获取
    public GameObject           SubObj;
    public UILabel              SubNameLabel;
    public UIGrid               SelectsGrid;
    /// <summary>
    /// By default there are six selection slots and five arrow sprites; the serialized arrays
    /// replace these lengths.
    /// </summary>
    public ItemIconScript[]     SelectItemScript = new ItemIconScript[6];
    public UIGrid               ArrowsGrid;
    public UISprite[]           SelectArrowSprite = new UISprite[5];
    public UISprite             ArrowIconSprite;
    public GameObject           MixObj;
    public ItemIconScript       MixMainItemScript;
    public UISprite             MixIconSprite;
    public UIGrid               MixSubsScript;
    /// <summary>
    /// MixSubItemScript and MixSubCountLabel both default to length four.
    /// </summary>
    public ItemIconScript[]     MixSubItemScript = new ItemIconScript[4];
    public UILabel[]            MixSubCountLabel = new UILabel[4];
    public UILabel              CoinLabel;
    public UIEventListener      BtnSubListener;
    public GameObject           PVEObj;
    public ItemIconScript       PVEItemScript;
    public PVEHintScript[]      PVEHintScript = new PVEHintScript[3];
}
