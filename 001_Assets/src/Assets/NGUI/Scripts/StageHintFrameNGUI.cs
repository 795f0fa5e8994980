/*
 * Holds listeners, labels, a sprite, a grid and two root objects, UnOpenObj and OpenObj, with no
 * methods. Which root is active is set outside this class.
 */
using UnityEngine;

class StageHintFrameNGUI : MonoBehaviour {
	public UIEventListener		ColliderPanListener;
	public GameObject			UnOpenObj;
	public UISprite				BgSprite;
	public UILabel				OpenTimeLabel;
	public UIGrid				AwardGridGrid;
	public GameObject 			OpenObj;
	public UIEventListener		BtnBackListener;
	public UILabel				SurplusCountLabel;

	/// <summary>
	/// DifficultyItem1 to 4 and ProwCount1 to 4 are numbered fields, not arrays. replaceSprite sits
	/// between them with no initializer, so its length comes only from data assigned to it.
	/// </summary>
	public UIEventListener	    DifficultyItem1Listener;
	public UILabel	            ProwCount1Label;

	public UIEventListener	    DifficultyItem2Listener;
	public SpriteNameScript[]	replaceSprite;

	public UILabel			    ProwCount2Label;

	public UIEventListener	    DifficultyItem3Listener;
	public UILabel	            ProwCount3Label;

	public UIEventListener	    DifficultyItem4Listener;
	public UILabel 				ProwCount4Label;

	public UILabel				TitleLabel;
    public UILabel              CoolDown;
    public UILabel              DescLabel;
	
}
