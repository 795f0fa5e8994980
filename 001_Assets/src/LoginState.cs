/// <summary>
/// 登录状态：显示登录界面，连上服务器后由平台发起登录(playerAuth)
/// </summary>
internal class LoginState : BaseState
{
    /// <summary>
    /// Shows the login frame on entry. Once connected, it hands the login to the platform object;
    /// on a drop, it shows an OK box that reconnects to the account's server.
    /// </summary>
    public LoginState()
        : base(StateID.LOGIN_STATE) { }

    public override void Enter()
    {
        base.Enter();
        App.UI.Active(FrameID.LOGIN_FRAME);
    }

    public override void OnConnected()
    {
        Logger.LogMsg("OnConnected called, login server");
        App.PlatMgr.platFuc.LoginServer();
    }

    public override void OnDisConnected()
    {
        Logger.LogMsg("OnDisConnected called");
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        // Text 2502 must be in TextConfig.dic, or this lookup throws KeyNotFoundException.
        MsgFrame.ActiveOK(TextConfig.dic[2502].value, delegate()
        {
            App.RPC.ConnectServer(App.Prop.Account.ServerInfo.Addr, App.Prop.Account.ServerInfo.Port);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        });
    }
}
