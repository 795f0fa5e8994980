/*
 * Holds inspector-set background, frame and icon sprites and a name label for one result item; no
 * logic.
 */
using SimpleJSON;
using UnityEngine;

public class TreasureResultItemNGUI : MonoBehaviour
{
#pragma warning disable 414
	public UISprite spriteBg;
	public UISprite spriteFrame;
	public UISprite spriteIcon;
	public UILabel labelName;
#pragma warning restore 414
}
