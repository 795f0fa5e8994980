using UnityEngine;

/// <summary>
/// 玩家信息界面，改名/换头像后刷新
/// </summary>
class PlayerInfoFrame : BaseFrame
{
    public PlayerInfoFrame() : base(FrameID.PLAYER_INFO_FRAME, "PlayerInfoFrame") { }

    private PlayerInfoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<PlayerInfoFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            Script.BtnChangeNameListener.onClick = delegate(GameObject go)
            {
                PlayerNameFrame.ActiveFrame(false, false);
            };
            Script.BtnGiftKeyListener.onClick = delegate(GameObject go)
            {
                PlayerNameFrame.ActiveFrame(true, false);
            };
            Script.BtnSettingListener.onClick = delegate(GameObject go)
            {
                App.UI.Active(FrameID.SYS_SETTING_FRAME);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.LabAccountLabel.text = App.Prop.Account.Name;
            Script.LabNameLabel.text = App.Prop.Player.Name;
            Script.LabLevelLabel.text = App.Prop.Player.Level.ToString();
        }
    }
}
