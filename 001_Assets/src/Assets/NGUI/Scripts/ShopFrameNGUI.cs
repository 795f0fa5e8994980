/*
 * Groups five shown components under one reference, reached as back, leftChar, items, tip and
 * rightTop.
 */
using UnityEngine;

public class ShopFrameNGUI : MonoBehaviour {

    public ShopFrameBackFrameNGUI back;
    public ShopFrameCharNGUI leftChar;
    public ShopFrameShowItemNGUI items;
    public ShopFrameFreshTipNGUI tip;
    public ShopFrameRTNGUI rightTop;
}
