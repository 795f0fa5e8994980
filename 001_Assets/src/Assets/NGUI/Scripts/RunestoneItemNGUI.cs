/*
 * Holds five UISprite references and no logic; each sprite's name and visibility are set by other
 * code.
 */
using UnityEngine;

class RunestoneItemNGUI : MonoBehaviour
{
	public UISprite			            IconSprite;
    public UISprite                     BordSprite;
    public UISprite                     LockSprite;
    public UISprite                     BGSprite;
    public UISprite                     SelectedSprite;
}
