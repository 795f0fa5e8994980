/*
 * Base for game states. It implements IState with empty per-frame hooks and gives subclasses
 * shared connection handling. Exit hides every UI frame, and a static flag shared by all states
 * decides how a lost connection is retried.
 */
using UnityEngine;
internal class BaseState : IState
{
    private StateID _stateID;
    private static MsgFrame.MsgEvent lg;
    public BaseState(StateID id)
    { _stateID = id; }
    /// <summary>
    /// Static, so one reconnect record spans every state. SetReconnected lets outside code reset
    /// it.
    /// </summary>
    private static bool _hasReconnect = false;
    public StateID ID
    { get { return _stateID; } }
    public static void SetReconnected(bool value)
    { _hasReconnect = value; }
    public virtual void Enter()
    { Logger.LogMsg("enter state, id=" + _stateID); }
    public virtual void Exit()
    { App.UI.DeActiveAll(new FrameID[0]); }
    public virtual void Update()
    { }
    public virtual void LateUpdate()
    { }
    public virtual void OnGUI()
    { }
    public virtual void FixedUpdate()
    { }
    public virtual void OnConnected()
    {
        Logger.LogMsg("OnConnected called");
        // When an attached name exists, it is sent with true in place of the account name.
        if (string.IsNullOrEmpty(App.Prop.Account.AttachName))
        {
            App.RPC.Remote.playerReconnect(App.Prop.Account.Name, false);
        }
        else
        { App.RPC.Remote.playerReconnect(App.Prop.Account.AttachName, true); }
    }
    public virtual void OnDisConnected()
    {
        Logger.LogMsg("OnDisConnected called");
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        App.UI.DeActive(FrameID.SLOADING_FRAME);
        // The first disconnection reconnects at once and sets the flag. Later disconnections
        // reconnect only after the player confirms the message.
        if (_hasReconnect)
        {
            MsgFrame.ActiveOK(TextConfig.dic[2502].value, delegate()
            {
                App.RPC.ConnectServer(App.Prop.Account.ServerInfo.Addr, App.Prop.Account.ServerInfo.Port);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            }
            );
        }
        else
        {
            App.RPC.ConnectServer(App.Prop.Account.ServerInfo.Addr, App.Prop.Account.ServerInfo.Port);
            _hasReconnect = true;
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
    }
}
