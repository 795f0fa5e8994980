/*
 * Holds an ItemIconScript, seven labels and two listeners, with no methods. ShopFrameNGUI has no
 * field of this type.
 */
using UnityEngine;

public class ShopFrameItemDetailNGUI : MonoBehaviour {

    public ItemIconScript itemIconScript;
    public UILabel labelItemName;
    public UILabel labelItemNumTip;
    public UILabel labelItemPropDesc;
    public UILabel labelItemDesc;

    public UILabel labelItemBuyNum;
    public UILabel labelItemCostNum;
    public UILabel labelConfirm;

    public UIEventListener eventButtonBuy;
    public UIEventListener eventButtonClose;
}
