/*
 * Held by ShopFrameNGUI as tip; it has two labels and two listeners and no logic.
 */
using UnityEngine;

public class ShopFrameFreshTipNGUI : MonoBehaviour {

    public UILabel labelTip;
    public UILabel lableButtonFresh;
    public UIEventListener eventButtonFresh;
    public UIEventListener eventButtonBack;
}
