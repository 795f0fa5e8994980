/*
 * Holds inspector-set references for star sprites and their background; no logic.
 */
using UnityEngine;
internal class StarNGUI : MonoBehaviour
{
    public GameObject StarObj;
    public UISprite Star1Sprite;
    public UISprite BgSprite;
    public UISprite Star2Sprite;
    public UISprite Star3Sprite;
}
