/*
 * Held by ShopFrameNGUI as items; it pairs a UIGrid with one ShopFrameItemNGUI.
 */
using UnityEngine;
public class ShopFrameShowItemNGUI : MonoBehaviour {

    public UIGrid grid;
    public ShopFrameItemNGUI item;
}
