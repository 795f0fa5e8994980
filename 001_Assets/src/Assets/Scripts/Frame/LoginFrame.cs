/*
 * Runs the login screen, which shows a loading bar until LoadingPercent reaches about 1 and then
 * switches to a server picker with an enter button. Active rebuilds one button per ServerConf
 * entry and requests the announcement text. Once loading has completed, Active calls InitData to
 * wire the click handlers and pick the current server. Refresh switches the widgets between the
 * loading and ready states, and a server button or the last-server button picks a server and calls
 * Refresh again. Enter stores the account and server, then connects and opens the connecting
 * frame; DeActive destroys the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Resource;

internal class LoginFrame : BaseFrame
{
    public static bool WIFIFLAG = false;

	public static string LOGONAME = string.Empty;
	/// <summary>
	/// Both arrays are indexed by ServerInfo.Status, so a status outside 0 to 2 throws. Each color
	/// tag is closed by "[-]" in the text that uses it.
	/// </summary>
	private static string[] STATUS_COLOR = new string[]{"[11fb32]", "[ffcc11]", "[e60000]"};
	private static string[] STATUS_STR = new string[]{"[11fb32]NEW[-]", "[ffcc11]CROWD[-]", "[e60000]FULL[-]"};
    /// <summary>
    /// Kept statically so that Active can reapply the last text even when it was set while no login
    /// frame existed.
    /// </summary>
    private static string s_upgradeStr = string.Empty;
    private static LoginFrame s_loginFrame = null;

    private string announcement = string.Empty;
    private ServerConf.ServerInfo _curServerInfo;
    private List<GameObject> _serverObjs = new List<GameObject>();

    /// <summary>
    /// Looked up again on every access, and null whenever FrameObj is missing.
    /// </summary>
    LoginFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<LoginFrameNGUI>() : null; }
    }

    public float LoadingPercent { get; set; }

    public ServerConf.ServerInfo CurServerInfo
    {
        get { return _curServerInfo; }
    }

    public LoginFrame() : base(FrameID.LOGIN_FRAME, "LoginFrame")
    { 
    }

    public override void Init()
    {
        if (Script)
        {
            // The template stays hidden; GetServerBtn clones it and activates each clone.
            Script.ServerTmpScript.gameObject.SetActive(false);
        }
        base.Init();
    }

    private bool m_bShowLoadingBar = true;
    public void ShowLoadingBar(bool flag)
    {
        m_bShowLoadingBar = flag;
    }

    /// <summary>
    /// Stores the text first, then forwards it only if the UI returns a LoginFrame for this id.
    /// </summary>
    public static void SetUpgradeString(string str)
    {
        s_upgradeStr = str;
        s_loginFrame = App.UI.GetFrame(FrameID.LOGIN_FRAME) as LoginFrame;
        if (s_loginFrame != null)
        {
            s_loginFrame._SetUpgradeString(str);
        }
    }

    public void _SetUpgradeString(string str)
    {
        if (Script)
        {
            Script.descLabel.text = str;
            // The wifi label follows WIFIFLAG as it is at the moment of this call.
            Script.wifiLabel.gameObject.SetActive(WIFIFLAG);
        }
    }

    public override void Active()
    {
        Camera.main.backgroundColor = Color.black;
        if (Script != null)
        {
            SetUpgradeString(s_upgradeStr);
            if (!string.IsNullOrEmpty(LOGONAME))
            {
                Script.LogoSprite.spriteName = LOGONAME;
            }

            // InitData runs only after loading is complete, and it then sets LoadingPercent to
            // exactly 1.
            if (LoadingPercent >= 0.9999f)
            {                
                InitData();
            }

            ClearServerObjs();
            // Walks the list backwards, and each button is named 9999 minus its index, so index 0
            // is named "9999" and index 2 is named "9997".
            for (int i = ServerConf.ServerList.Count - 1; i >= 0; --i)
            {
                GameObject serverObj = GetServerBtn(ServerConf.ServerList[i], i);
                _serverObjs.Add(serverObj);
            }

            Script.ServerRootGrid.repositionNow = true;

			// get notice.
			if (!string.IsNullOrEmpty(SysConf.ANNOUNCEMENT_URL))
			{
                // The fresh guid query makes every request URL distinct, and the reply arrives
                // later in OnAnnounceLoaded.
                UFResource.ReqText(SysConf.ANNOUNCEMENT_URL + "?guid=" + SysUtil.CreateGUID(), OnAnnounceLoaded);
			}
        }
        base.Active();
    }

    private void OnAnnounceLoaded(string text)
    {
		Logger.LogError("announce=" + text);
        if (!Script)
        {
            return;
        }

        announcement = text;

        // The popup opens at once only in the ready state, where the choose button is visible.
        // Otherwise the text is kept and Refresh shows it later.
        if (!string.IsNullOrEmpty(text)
            && Script.BtnChooseListener.gameObject.activeInHierarchy)
        {
            AnnounceFrame.ActiveFrame(text);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {            
            // This ready branch reads _curServerInfo, which InitData must already have set.
            if (LoadingPercent >= 0.9999f)
            {
                Script.VersionLabel.text = TextConfig.dic[801].value + SysConf.VERSION;
                Script.CurServerLabel.text = _curServerInfo.Name;
                Script.LastServerScript.Name.text = STATUS_COLOR[_curServerInfo.Status] + _curServerInfo.Name + "[-]";
                Script.LastServerScript.State.text = STATUS_STR[_curServerInfo.Status];

                Script.LoadingBarObj.SetActive(false);
                Script.ActObjObj.SetActive(false);
                Script.ServersObj.SetActive(false);
                Script.BtnEnterObj.SetActive(true);
                Script.BtnChooseListener.gameObject.SetActive(true);

                // The account field is hidden on iPhone, Android and the Windows player, and shown
                // on any other platform.
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                    case RuntimePlatform.WindowsPlayer:
                        Script.AccountInput.gameObject.SetActive(false);
                        break;
                    default:
                        Script.AccountInput.gameObject.SetActive(true);
                        break;
                }

				Script.AccountInput.text = App.Prop.Account.Name;

				// On the Windows player this overwrites the stored account name with a fixed
				// literal.
				if (Application.platform == RuntimePlatform.WindowsPlayer)
				{
					Script.AccountInput.text = "100000001";
				}

                // The announcement is shown again on every ready-state Refresh, including after
                // each server pick.
                if (!string.IsNullOrEmpty(announcement))
                {
                    AnnounceFrame.ActiveFrame(announcement);
                }
            }
            else
            {
                Script.VersionLabel.text = string.Empty;
                // Only in the loading state does m_bShowLoadingBar control whether the bar is
                // visible.
                Script.LoadingBarObj.SetActive(m_bShowLoadingBar);
                Script.ActObjObj.SetActive(false);
                Script.ServersObj.SetActive(false);
                Script.BtnEnterObj.SetActive(false);
                Script.BtnChooseListener.gameObject.SetActive(false);
            }
        }
    }

    private void InitData()
    {
        if (Script)
        {
            // If the platform is not logged in, a press only starts platform login, and the user
            // must press again to connect.
            Script.BtnEnterListener.onClick = delegate(GameObject go)
            {
                if (!App.PlatMgr.platFuc.isLogined())
                {
                    App.PlatMgr.platFuc.LoginPlat();
                    return;
                }

                App.Prop.Account.Name = Script.AccountInput.text;
                App.Prop.Account.ServerInfo = _curServerInfo;
                App.RPC.ConnectServer(_curServerInfo.Addr, _curServerInfo.Port);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            };

            // Shows the server list and hides the ready-state controls; picking a server calls
            // Refresh, which hides the list again.
            Script.BtnChooseListener.onClick = delegate(GameObject go)
            {
                Script.ServersObj.SetActive(true);
                Script.BtnEnterObj.SetActive(false);
                Script.BtnChooseListener.gameObject.SetActive(false);
                Script.AccountInput.gameObject.SetActive(false);
            };

            Script.LastServerScript.Listener.onClick = delegate(GameObject go)
            {
                Refresh();
            };

            _curServerInfo = App.Prop.Account.ServerInfo;
            // Falls back to the last list entry when the saved server is unknown, which requires
            // ServerList to be non-empty.
            if (!ServerConf.HasServerInfo(_curServerInfo))
            {
                _curServerInfo = ServerConf.ServerList[ServerConf.ServerList.Count - 1];
            }

            LoadingPercent = 1f;
        }
    }

    private GameObject GetServerBtn(ServerConf.ServerInfo info, int idx)
    {
        GameObject serverBtn = GameObject.Instantiate(Script.ServerTmpScript.gameObject) as GameObject;
        if (serverBtn)
        {
            // The four-digit name is padded with zeros, so the ordering by name is the reverse of
            // the list index.
            serverBtn.name = (9999 - idx).ToString("D4");
            serverBtn.transform.parent = Script.ServerRootGrid.transform;
            serverBtn.transform.localPosition = Vector3.zero;
            serverBtn.transform.localScale = Vector3.one;
            ServerScript script = serverBtn.GetComponent<ServerScript>();

			NGUITools.SetActive(serverBtn, true);
            script.Name.text = STATUS_COLOR[info.Status] + info.Name + "[-]";
            script.State.text = STATUS_STR[info.Status];

            script.Listener.onClick = delegate(GameObject g)
            {
                // Each handler keeps its own info, so a press selects the server that this button
                // was built for.
                _curServerInfo = info;
                Refresh();
            };
        }

        return serverBtn;
    }

    public override void DeActive()
    {
        // The server buttons are destroyed here, so Active must build them again.
        base.DeActive();
        ClearServerObjs();
        Release();
    }

    public override void Update()
    {
        base.Update();
        if (Script != null && Script.LoadingBarObj.activeInHierarchy)
        {
            // The fill runs from 0.15 at 0 to 0.85 at 1; for example, 0.5 gives 0.5. The thumb
            // moves from x 0 to x 580.
            Script.LoadingFGSprite.fillAmount = Mathf.Min(1f, 0.15f + LoadingPercent * 0.7f);
            Script.LoadingThumbObj.transform.localPosition = new Vector3(580f * LoadingPercent, 0f, 0f);
        }
    }

    private void ClearServerObjs()
    {
        for (int i = 0; i < _serverObjs.Count; ++i)
        {
            // Destroy acts on each clone, and the list is then emptied so that no destroyed object
            // is tracked.
            Object.Destroy(_serverObjs[i]);
        }
        _serverObjs.Clear();
    }
}
