/*
 * Gathers the widget references for one large frame into a single component with no methods of its
 * own. Any logic that reads these fields has to run after they are assigned. Unity serializes the
 * public fields of this MonoBehaviour, and serialized data overrides each field initializer, so
 * the array sizes below are only defaults for a freshly added component. A reference that is never
 * assigned stays null.
 */
using UnityEngine;

class HeroInfoFrameNGUI : MonoBehaviour
{	
    public GameObject			CardObj;
    public GameObject			CardMaskObj;
	public UISprite 			CardBordSprite;
    public UIEventListener      CardTexListener;
	public UITexture			CardTexTexture;
	public UISprite			    CardTypeIconSprite;
	public UITexture		    CardNameTexTexture;
	/// <summary>
	/// This array defaults to five texture slots, and CardStarsCheckbox below also defaults to
	/// five, but nothing here keeps the two lengths equal.
	/// </summary>
	public UITexture[]			CardSkillTexture = new UITexture[5];
	public UICheckbox[]	        CardStarsCheckbox = new UICheckbox[5];

    public NGUIGridCenter       CheckPointsScript;
	/// <summary>
	/// Defaults to five null checkboxes, held apart from CheckPointsScript above; this class does
	/// not link them.
	/// </summary>
	public UICheckbox[]	        CBPointsCheckbox = new UICheckbox[5];

    public UIEventListener	    BtnSkin0Listener;
	public UILabel			    skinBtnLabLabel;
	public UISprite			    skinBarFgSprite;
	public UILabel			    skinBarLabLabel;

	public GameObject			InfoObj;
    public UILabel 		        HeroPropLabel;
    public UILabel              HeroInfoLabel;
	
	public GameObject			MainObj;
	public UIEventListener	    btn_nextListener;
	public UIEventListener	    btn_preListener;

	public UIEventListener	    BtnSkinLateListener;
	public UILabel			    skinActLabel;

    public UIEventListener      BtnStarUPListener;
	public UIEventListener	    CBPropListener;
	public UICheckbox		    CBPropCheckbox;

	public UIEventListener	    CBCardListener;
	public UICheckbox		    CBCardCheckbox;
	public UISprite				FlagBarFGSprite;
	public UILabel				FlagLabLabel;

	public UISprite				heroLockedSprite;
    public GameObject           maskObj;
	public UISprite 			GradeBGSprite;

    public UILabel              NameLabel;
    public UISprite 			TypeIconSprite;

	public UIEventListener	    HeroAnimListener;
    public GameObject           HeroPosObj;
    /// <summary>
    /// This Camera field is kept next to HeroPosObj, but nothing in this component enables it,
    /// moves it or renders with it.
    /// </summary>
    public Camera               HeroPosCam;

    public UILabel              HeroAttrAddLabel;
	public UILabel			    LevelLabel;
    public UILabel              CombatLabel;

	public UIEventListener	    BtnGradeUPListener;
	public UIEventListener	    BtnAddFlagListener;

    public UIEventListener		CBSkillListener;
	public UICheckbox			CBSkillCheckbox;
	/// <summary>
	/// SkillsScript, SkillsListener and HeroStarsCheckbox each default to five elements. Code that
	/// walks them with one index has to check each Length rather than assume they match.
	/// </summary>
	public HeroSkillScript[]    SkillsScript = new HeroSkillScript[5];
	public UIEventListener[]    SkillsListener = new UIEventListener[5];
	public UICheckbox[]		    HeroStarsCheckbox = new UICheckbox[5];
    public UILabel              ExpLabel;
	
	public UIEventListener	    BtnBackListener;

    public GameObject           StarUpHintObj;
    public GameObject           GradeUpHintObj;
    public GameObject           SkillObj;
    public GameObject           BuyObj;
    public UIEventListener      BtnBuySPListener;
    public UILabel              SPCDLabel;
    public GameObject           UnBuyObj;
    public UILabel              SPRemainLabel;

    public GameObject           StarUpObj;
    public GameObject           StarUpMainObj;
    public UIEventListener      BtnStarUpCloseListener;
    public UIEventListener      StarUpHeroLListener;
    public HeroIconScript       StarUpHeroLScript;
    public UIEventListener      StarUpHeroRListener;
    public HeroIconScript       StarUpHeroRScript;
    /// <summary>
    /// Defaults to six slots while GradeUpPropScript defaults to two, so an index shared across
    /// both would run past the shorter array.
    /// </summary>
    public PropUpScript[]       StarUpPropScript = new PropUpScript[6];

    public GameObject           GradeUpObj;
    public GameObject           GradeUpMainObj;
    public UISprite             GradeUpBGSprite;
    public UIEventListener      BtnGradeUpCloseListener;
    public UIEventListener      GradeUpHeroLListener;
    public HeroIconScript       GradeUpHeroLScript;
    public UIEventListener      GradeUpHeroRListener;
    public HeroIconScript       GradeUpHeroRScript;
    public PropUpScript[]       GradeUpPropScript = new PropUpScript[2];

    public GameObject           NewSkillObj;
    public UILabel              NewSkillDescLabel;
    public UITexture            NewSkillIconTexture;

    /// <summary>
    /// EquipsListener and EquipsScript both default to six null slots. They are separate arrays, so
    /// the same index in each need not point at the same object.
    /// </summary>
    public UIEventListener[]    EquipsListener = new UIEventListener[6];
    public HeroEquipScript[]    EquipsScript = new HeroEquipScript[6];
}
