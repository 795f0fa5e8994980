/*
 * Holds labels, sprites and two listeners, and ShopFrameNGUI reaches it through its back field.
 */
using UnityEngine;

public class ShopFrameBackFrameNGUI : MonoBehaviour {
    public UILabel labelCoolDownTime;
    public UILabel labelCoolDownTip;

    public UILabel labelButtonFresh;
    public UILabel labelOwnerNameLeft;
    public UILabel labelOwnerNameRight;

    public UISprite sprNameBg;

    public UISprite sprTitle;
    public UISprite sprTitleBg;

    public UIEventListener eventButtonFresh;
    public UIEventListener eventButtonBack;
}
