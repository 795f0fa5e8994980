 /*
  * Holds widget references for one frame, grouped around markRootObj, TopPanelObj and BuyRootObj,
  * and has no methods. Unity serializes every public field here, so serialized data replaces the
  * default array sizes set by the initializers.
  */
 using UnityEngine;

class LottoFrameNGUI : MonoBehaviour 
{
	/// <summary>
	/// ItemScript and ItemBGSprite both default to fourteen null slots. This class does not keep
	/// their lengths in step, so code pairing index i across them should check both lengths.
	/// </summary>
	public SignScript[]                 ItemScript = new SignScript[14];
	public SignScript                   ItemTmpScript;
	public GameObject                   markRootObj;
	public UISprite[]					ItemBGSprite = new UISprite[14];
    public GameObject                   blinkRootObj;

    public GameObject                   huodongFxObj;
	public GameObject		            TopPanelObj;
	public UIEventListener		        luckyCoinBGListener;
	public UISprite				        luckyCoinBGSprite;
	public UIEventListener		        BtnAddGoldListener;
	public UIEventListener              BtnAddLuckyCoinListener;
	public UILabel				        GoldLabel;
	public UILabel				        luckyCoinLabel;

	public UIEventListener		        btn_refreshListener;
	public UIEventListener		        btn_lottoOnceListener;
	public UIEventListener		        btn_lottoRepeatListener;
	public UILabel				        priceDescLabel;
	public UILabel				        priceUnitLabel;
	public UILabel				        refresh_timeLabel;
	public UILabel				        lotto_priceLabel;
	public UISprite				        sp_repeatSprite;

    /// <summary>
    /// From here down, most field names and types match SaleHintFrameNGUI. This class has
    /// LabTotalPriceLabel where that one has GoldCountLabel, and the two share no base type.
    /// </summary>
    public GameObject                   BuyRootObj;
	public UIEventListener 		        BtnCloseListener;
	public UILabel				        CountLabel;
	public UIEventListener 		        ItemIconTmpListener;
	public ItemIconScript		        ItemIconTmpScript;
	public UILabel				        ItemNameLabel;
	public UIEventListener		        BtnConfirmListener;
	public UILabel				        LabTotalPriceLabel;
	public UIEventListener		        BtnAddListener;
	public UIEventListener		        BtnSubListener;
	public UIEventListener		        BtnMaxListener;
	public UILabel				        SaleCountLabel;
	public UILabel				        LabPriceLabel;

	public UIEventListener              MaskListener;
}
