/*
 * Holds a tab row, a back-button listener, a grid and a detail group rooted at SubObj. It has no
 * methods, so each reference stays null until assigned.
 */
using UnityEngine;

class ItemBagFrameNGUI : MonoBehaviour
{
	/// <summary>
	/// Defaults to five null checkboxes, and the array serialized on the component decides the real
	/// count.
	/// </summary>
	public UICheckbox[]                 RowTabCheckbox = new UICheckbox[5];

    public UIEventListener              BtnBackListener;

    public UIGrid                       OffsetGrid;

    public GameObject                   SubObj;
	public UIEventListener			    BtnInfoListener;
    public UIEventListener              BtnSaleListener;
    public UILabel                      SubCountLabel;
    public UILabel                      Desc1Label;
    public UILabel                      Desc2Label;
    public UILabel                      SubNameLabel;
    public UILabel                      SalePriceLabel;
    public ItemIconScript               SubItemScript;
    public UIEventListener              SubItemListener;
    public UISprite                     DescBordSprite;
}
