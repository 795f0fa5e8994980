using UnityEngine;

/// <summary>
/// Holds the widgets of a purchase prompt: an item icon script, name and count labels, two
/// description labels with a border sprite, buy count and price labels, an image sprite, and buy
/// and close listeners; no logic.
/// </summary>
class BuyHintFrameNGUI : MonoBehaviour
{
    public ItemIconScript       SubItemScript;
    public UILabel              NameLabel;
    public UILabel              CountLabel;
    public UILabel              Desc1Label;
    public UILabel              Desc2Label;
    public UISprite             DescBordSprite;
    public UILabel              BuyCountLabel;
    public UILabel              BuyPriceLabel;
    public UISprite             GoodImgSprite;
    public UIEventListener      BtnBuyListener;
    public UIEventListener      BtnCloseListener;
}
