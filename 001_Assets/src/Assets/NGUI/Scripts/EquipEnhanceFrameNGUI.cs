using UnityEngine;

/// <summary>
/// Holds an equipment enhance screen's references: a hero icon and name with a select listener, six
/// item icon listeners, an equipment info group with name, descriptions and an experience label and
/// sprite, a material group with a grid and bag listener, and coin and gold enhance buttons with
/// cost labels plus a tip label; no logic.
/// </summary>
class EquipEnhanceFrameNGUI : MonoBehaviour
{
    public HeroIconScript       HeroIconScript;
    public UILabel              heroNameLabel;
    public UIEventListener      btn_selectHeroListener;
    public UIEventListener[]    ItemIconListener = new UIEventListener[6];
    public GameObject           equipInfoObj;
    public UILabel              equipnameLabel;
    public UILabel              equipDescLabel;
    public UILabel              equipDescLabel1;
    public UILabel              enhanceLabelLabel;
    public UILabel              enhanceExpLabel;
    public UISprite             psb_expSprite;
    public GameObject           stuffInfoObj;
    public UIGrid               OffsetGrid;
    public UIEventListener      btn_openBagListener;
    public UILabel              enhanceCoinLabel;
    public UIEventListener      btn_enhanceListener;
    public UILabel              enhanceGoldLabel;
    public UIEventListener      btn_goldEnhanceListener;
    public UILabel              tipLabel;
}
