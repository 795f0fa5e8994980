/*
 * Holds thirteen widget references, mostly listeners and labels, with no methods. LottoFrameNGUI
 * repeats most of these names in its own fields.
 */
using UnityEngine;

class SaleHintFrameNGUI : MonoBehaviour 
{
	public UIEventListener 		MaskListener;
	public UIEventListener 		BtnCloseListener;
	public UILabel				CountLabel;
	public UIEventListener 		ItemIconTmpListener;
	public ItemIconScript		ItemIconTmpScript;
	public UILabel				ItemNameLabel;
	public UILabel				GoldCountLabel;
	public UIEventListener		BtnConfirmListener;
	public UIEventListener		BtnAddListener;
	public UIEventListener		BtnSubListener;
	public UIEventListener		BtnMaxListener;
	public UILabel				SaleCountLabel;
	public UILabel				LabPriceLabel;
}
