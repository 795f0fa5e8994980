/*
 * Held by ShopFrameNGUI as rightTop; it has one sprite and one label.
 */
using UnityEngine;

public class ShopFrameRTNGUI : MonoBehaviour {

    public UISprite goldImg;
    public UILabel goldNum;
}
