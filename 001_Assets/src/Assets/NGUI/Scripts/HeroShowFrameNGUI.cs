/*
 * Holds NGUI widget references for one frame, with the fields falling into two runs that start at
 * cardShowObj and heroShowObj. Having no methods, it only exposes them for other code to read.
 */
using UnityEngine;

class HeroShowFrameNGUI : MonoBehaviour {

    public UIEventListener      bgListener;
    public UISprite             bgSprite;

    public GameObject           cardShowObj;

    public GameObject			CardObj;
	public UISprite 			CardBordSprite;
    public UIEventListener      CardTexListener;
	public UITexture			CardTexTexture;
	public UISprite 			CardTypeIconSprite;
	public UITexture		    CardNameTexTexture;
	/// <summary>
	/// Both card arrays default to five null slots, and serialized data decides their real length.
	/// </summary>
	public UITexture[]			CardSkillTexture = new UITexture[5];
	public UICheckbox[]	        CardStarsCheckbox = new UICheckbox[5];

    public UILabel              fragmentTipLabel;

    public GameObject           heroShowObj;

    public UILabel              heroNameLabel;
    public UISprite             titleSprite;

    public UIEventListener      btn_confirmListener;

}
