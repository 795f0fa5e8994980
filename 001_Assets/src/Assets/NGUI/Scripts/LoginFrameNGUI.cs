/*
 * Holds input fields, labels, listeners and grouping objects for one frame, with no methods. Each
 * reference has to be assigned before other code reads it.
 */
using UnityEngine;

class LoginFrameNGUI : MonoBehaviour {
	public UIInput              AccountInput;

	public UILabel				descLabel;
	public UILabel				wifiLabel;

	public GameObject		    BtnEnterObj;
	public UIEventListener	    BtnEnterListener;

	public UIEventListener	    BtnChooseListener;
	
	public GameObject		    ServersObj;
	
	public UILabel			    CurServerLabel;

	/// <summary>
	/// ServerTmpListener and ServerTmpScript are separate references, and nothing here requires
	/// them to sit on the same GameObject.
	/// </summary>
	public UIEventListener	    ServerTmpListener;
	public ServerScript         ServerTmpScript;
	public UIGrid               ServerRootGrid;

	public UIEventListener	    LastServerListener;
	public ServerScript         LastServerScript;

	public GameObject           ActObjObj;
	public UIEventListener      ActOKListener;
	/// <summary>
	/// A UIInput holds the text the user types as a string; reading and checking it is left to
	/// other code.
	/// </summary>
	public UIInput              ActCodeInput;

	public GameObject           LoadingBarObj;
	public GameObject           LoadingThumbObj;
	public UISprite             LoadingFGSprite;

	public GameObject           AnnounceObjObj;
	public UILabel              LabAnnounceLabel;

    public UILabel              VersionLabel;
	public UISprite             LogoSprite;
}
