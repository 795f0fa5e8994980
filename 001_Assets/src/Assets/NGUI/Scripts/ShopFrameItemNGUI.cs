/*
 * Held once by ShopFrameShowItemNGUI as item. Besides its widgets it keeps a UIPanel, a Transform
 * and a GameObject.
 */
using UnityEngine;

public class ShopFrameItemNGUI : MonoBehaviour {

    public UILabel labelItemName;
    public UISprite sprGoldImg;
    public UILabel labelGoldNum;

    public UIPanel panelIcon;
    public UIEventListener eventListener;
    public Transform transIconPos;
    public GameObject sprSoldOut;
}
