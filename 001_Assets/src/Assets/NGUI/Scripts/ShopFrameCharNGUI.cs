/*
 * Held by ShopFrameNGUI as leftChar; it stores a label, two sprites and a listener.
 */
using UnityEngine;

public class ShopFrameCharNGUI : MonoBehaviour {

    public UILabel lableTalk;
    public UISprite sprPop;
    public UISprite sprChar;
    public UIEventListener eventChar;
}
