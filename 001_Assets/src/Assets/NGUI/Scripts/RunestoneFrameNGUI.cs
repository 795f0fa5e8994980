/*
 * Holds widget references for a frame whose fields fall into three runs, started by PanPropObj,
 * PanBagObj and PanCastingObj. Two checkbox and listener pairs sit at the top. The class has no
 * methods, so it never switches between runs, fills labels or reacts to input. Each reference
 * stays null until assigned, and unlike most of these holders, two of its arrays have no default
 * size.
 */
using UnityEngine;

class RunestoneFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Each checkbox here comes with its own UIEventListener. The checked state lives on the
    /// UICheckbox, while NGUI's listener only forwards input events to delegates that other code
    /// sets.
    /// </summary>
    public UIEventListener          CBPropListener;
    public UICheckbox               CBPropCheckbox;

    public UIEventListener          CBComposeListener;
    public UICheckbox               CBComposeCheckbox;

    public UIEventListener          BtnChangeListener;
    public UIEventListener          MutlBtnChangeListener;

	/// <summary>
	/// Starts the first run of fields; whether this object is active is set outside this class.
	/// </summary>
	public GameObject			    PanPropObj;
    public GameObject               TPObj;
    public UILabel                  TargetPosLabel;
    public GameObject               LuckyObj;
    public UILabel                  LuckyLabel;
    public GameObject               BagTitleObj;
    public GameObject               HeroPropObj;
    public UILabel                  CyFragCountLabel;
    public UILabel                  CyPowerCount;
    public UILabel                  TipLabel;
    public GameObject               PropSelectedObj;
    public UILabel                  SPropNameLabel;
    public UILabel                  SPropLvLabel;
    public UILabel                  SCoinLabel;
    public UIEventListener          btn_selectHeroListener;
    public UIEventListener          BtnUpgradeListener;
    public UILabel                  CurrentPropLabel;
    public UILabel	                NextPropLabel;
    public UIEventListener	        HeroIconListener;
    public HeroIconScript           HeroIconScript;
    public GameObject               PropBtnsObj;
    public UIEventListener          BtnReplaceListener;

    public UIGrid                   Grid1Grid;
    public UIGrid                   Grid2Grid;

    public GameObject		        PanBagObj;
	public UILabel			        BagPropLabel;
	public UILabel			        NameLabel;
	public UILabel			        LvLabel;
	public UILabel			        CostLabel;

    public UILabel                  PropLabel;
    /// <summary>
    /// Has no initializer, so its length comes only from serialized data or from code that assigns
    /// it.
    /// </summary>
    public UIEventListener[]        PropItemListener;

    public GameObject               DragColliderPan;
	
    public UILabel                  UpgradeCountLabel;
    public UILabel                  UpgradeCurrentCountLabel;
    
    
    public GameObject               PanCastingObj;
    public UIEventListener          BtnExplainListener;
    public UIEventListener          BtnMultiCastingListener;
    public UIEventListener          BtnRestartListener;
    public UIEventListener          BtnCastingListener;
    public UILabel                  CastingCostLabel;
    public UILabel                  CurrentCountLabel;
	/// <summary>
	/// Also has no initializer, so its size is set only by what is assigned to it.
	/// </summary>
	public UIEventListener[]	    ComposeItemListener;
    public GameObject               ItemObj;

    public GameObject               UpgrageParticleObj;

    public GameObject               FragTipsObj;
    public GameObject               ProwerTipsObj;

    public UILabel                  FragTipsLabel;
    public UILabel                  ProwerTipsLabel;

    public UILabel                  HeroAttrAddLabel;
    public GameObject               HeroPosObj;
    /// <summary>
    /// HeroPosCam is a Camera reference kept beside HeroPosObj and HeroAttrAddLabel, as in
    /// HeroInfoFrameNGUI; this class never uses it itself.
    /// </summary>
    public Camera                   HeroPosCam;
    public UILabel                  ReplaceLabel;
    public GameObject               UnSelTitleObj;
}
