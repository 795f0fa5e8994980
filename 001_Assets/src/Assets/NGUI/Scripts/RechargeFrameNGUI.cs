/*
 * Holds references for a frame with two field groups, rooted at RechargeViewObj and VipViewObj,
 * plus a separate template listener and script pair and a grid. It has no methods, so switching
 * between groups and filling the labels happens elsewhere.
 */
using UnityEngine;

class RechargeFrameNGUI : MonoBehaviour 
{
	public UIEventListener			RechargeTmpListener;
	public RechargeScript			RechargeTmpScript;
	public UIGrid					RechargeGridGrid;
	
	public UIEventListener			BtnCloseListener;
	public UIEventListener          BtnStateListener;
    public GameObject               DragColliderObj;

    public UILabel                  GoldRateLabel;
    public UIEventListener          BtnCardListener;
    public UIEventListener          BtnPayListener;
    public GameObject               hintObj;
    /// <summary>
    /// A UIInput holds the entered text as a string; any conversion of it is left to code outside
    /// this class.
    /// </summary>
    public UIInput                  InputPayInput;
    public UIEventListener          BtnPlayListener;
    public UIEventListener          BtnCancleListener;

    /// <summary>
    /// The fields from VipViewObj down form one group. Nothing here shows one group or hides the
    /// other.
    /// </summary>
    public GameObject               VipViewObj;
    public UISprite                 VipBarSprite;
    public UILabel                  VipExpLabel;
    public UILabel                  VipNextCountLabel;
    public UILabel                  VipNowLabel;
    public UILabel                  VipNextLabel;
    public UIEventListener          BtnLeftListener;
    public UILabel                  VipLLabel;
    public UIEventListener          BtnRightListener;
    public UILabel                  VipRLabel;
    public UILabel                  VipDescLabel;
    public UILabel                  VipMLabel;

    public GameObject               RechargeViewObj;
    
}
