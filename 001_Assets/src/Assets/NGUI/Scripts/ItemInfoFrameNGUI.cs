/*
 * Holds NGUI references in three matching groups rooted at EquipObj, MixObj and PVEObj. Each group
 * has a second GameObject, a UIGrid and sprites, and the class has no methods.
 */
using UnityEngine;

class ItemInfoFrameNGUI : MonoBehaviour
{
	public ItemIconScript	MainItemScript;
    public UIEventListener  MainItemListener;

    public GameObject       EquipObj;
    /// <summary>
    /// This is a plain GameObject reference; nothing here copies, shows or hides it.
    /// </summary>
    public GameObject       EquipHeroTmpObj;
    public UISprite         EquipBordSprite;
    public UIGrid           EquipGridGrid;
    
    public GameObject       MixObj;
    public GameObject       MixItemTmpObj;
    public UIGrid           MixGridGrid;
    public UISprite         MixBordSprite;
    public UISprite         MixBGSprite;
    
    public GameObject       PVEObj;
    public GameObject       PVETmpObj;
    public UIGrid           PVEGridGrid;
    public UISprite         PVEBordSprite;
    public UISprite         PVEBGSprite;
    public UILabel          HintLabLabel;

    public UIEventListener  BtnBackListener;
}
