/*
 * Holds two root objects, listeners, labels, sprites, a grid and one SignScript for a single
 * frame. It has no methods, so each reference has to be assigned before other code reads it.
 */
using UnityEngine;

class SignFrameNGUI : MonoBehaviour{
	public GameObject			DescMainObj;
	public GameObject			BonusMainObj;

    public UIEventListener		DescObjListener;
    public UIEventListener		BonusObjListener;
    public UILabel				BonusCountLabel;
    public UILabel				BonusCountVipLabel;
    /// <summary>
    /// BonusItem and BonusItemVip each have a listener and an ItemIconScript held as separate
    /// fields, and nothing here ties each pair to one object.
    /// </summary>
    public UIEventListener		BonusItemListener;
    public ItemIconScript		BonusItemScript;
    public UIEventListener		BonusItemVipListener;
    public ItemIconScript		BonusItemVipScript;
    public UIEventListener		BtnBonusOKListener;
    public UIEventListener		BtnCloseListener;
    public UIEventListener		BtnDescListener;
    public UILabel				BonusVIPLabel;
    public UISprite 			ViewBGSprite;
    public UISprite 			ViewBG2Sprite;
    public UIGrid				SignGridGrid;
    public SignScript			SignTmpScript;
    public UILabel				TitleLabel;
    public UILabel				TitleDailyLabel;
	public GameObject			MainObj;


    public UILabel 				LabDescLabel;
}
