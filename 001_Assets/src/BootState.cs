/*
 * Starts the server-list request and ConfFact.LoadAll together. Update polls both each frame,
 * fills the login frame's loading bar and moves to the login state once both are done. A failed
 * server request shows a box whose retry button asks again.
 */
using UnityFramework.Resource;
/// <summary>
/// 加载服务器列表和全部配置表，进度显示在登录界面的加载条上，完成后进入登录状态
/// </summary>
internal class BootState : BaseState
{
    private bool _serversLoaded = false;

    public BootState()
        : base(StateID.BOOT_STATE) { }

    public override void Enter()
    {
        base.Enter();
        _serversLoaded = false;
        LoadServers();
        ConfFact.LoadAll();
    }

    // 登录界面(加载条)保留到登录状态
    public override void Exit()
    { }

    public override void Update()
    {
        base.Update();
        LoginFrame loginFrame = App.UI.GetFrame(FrameID.LOGIN_FRAME) as LoginFrame;
        if (ConfFact.AllLoaded && _serversLoaded)
        {
            loginFrame.LoadingPercent = 1f;
            App.State.SetActive(StateID.LOGIN_STATE);
        }
        else
        {
            // Scaling by 0.99 keeps the bar short of full until the server list is in as well. For
            // example, a Progress of 0.5 shows 0.495.
            loginFrame.LoadingPercent = ConfFact.Progress * 0.99f;
        }
    }

    private void LoadServers()
    {
        UFResource.ReqText(SysConf.SERVERS_URL, OnServersLoaded, () =>
        {
            MsgFrame.ActiveFrame("网络连接失败，请重试!", MsgFrame.MsgType.MSG_OK,
                () =>
                {
                    LoadServers();
                }, null, "重试", true);
        });
    }

    private void OnServersLoaded(string text)
    {
        ServerConf.Load(text);
        _serversLoaded = true;
    }
}
