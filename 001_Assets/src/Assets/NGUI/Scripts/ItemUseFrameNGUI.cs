/*
 * Holds a back listener, one HeroUseItemScript and a grid, with no methods.
 */
using UnityEngine;

class ItemUseFrameNGUI : MonoBehaviour {
    public UIEventListener  BtnBackListener;

    public HeroUseItemScript  BagHeroScriptScript;
    public UIGrid           OpenGGrid;
}
