/*
 * Shows the player's account, name, level, experience, level cap and icon, and sends its buttons
 * to other frames or requests. Rename and gift-key both open PlayerNameFrame, in different modes.
 * The icon button opens SelectHeroFrame with a callback that sends playerResetIcon. Refresh reads
 * everything from App.Prop each time and loads the icon texture asynchronously.
 */
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// 玩家信息界面：帐号、名字、头像、等级和经验；改名、换头像(选一个英雄)、兑换码、设置、声音。改名/换头像后刷新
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
            Script.BtnChangeIconListener.onClick = delegate(GameObject go)
            {
                // 头像为所选英雄当前皮肤的头像，换好后(PlayerCmder.ResetIcon)关闭选择界面
                SelectHeroFrame.ActiveFrame(delegate(UnitProp unit)
                {
                    App.RPC.Remote.playerResetIcon(unit.Icon[unit.SkinIdx]);
                });
            };
            Script.BtnGiftKeyListener.onClick = delegate(GameObject go)
            {
                PlayerNameFrame.ActiveFrame(true, false);
            };
            Script.BtnSettingListener.onClick = delegate(GameObject go)
            {
                App.UI.Active(FrameID.SYS_SETTING_FRAME);
            };
            Script.BtnSoundListener.onClick = delegate(GameObject go)
            {
                // The sound setting is toggled and saved through SaveSetting, and Refresh then
                // swaps the button label.
                App.Prop.Account.SoundOpen = !App.Prop.Account.SoundOpen;
                App.Prop.Account.SaveSetting();
                Refresh();
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            PlayerProp player = App.Prop.Player;
            Script.LabAccountLabel.text = App.Prop.Account.Name;
            Script.LabNameLabel.text = player.Name;
            Script.LabLevelLabel.text = player.Level.ToString();
            // A negative remainder counts as max level and shows Max. Otherwise the label shows
            // current/needed: 30 into the level with 70 to go shows 30/100.
            int toLvUp = PlayerProp.CalcExpToLvUP(player.ExpTotal);
            Script.LabExpLabel.text = toLvUp >= 0 ? PlayerProp.CalcCurExp(player.ExpTotal) + "/" + (PlayerProp.CalcCurExp(player.ExpTotal) + toLvUp) : "Max";
            Script.LabLvMaxLabel.text = string.Format(TextConfig.dic[11024].value, player.HeroMaxLv);

            UILabel soundLabel = Script.BtnSoundListener.GetComponentInChildren<UILabel>();
            // The label is looked up among the button's children and skipped if it is absent.
            if (soundLabel)
            {
                soundLabel.text = App.Prop.Account.SoundOpen ? TextConfig.dic[2701].value : TextConfig.dic[2700].value;
            }

            if (!string.IsNullOrEmpty(player.Icon))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, player.Icon + ".bundle"), delegate(Texture tex)
                {
                    // The load finishes later. By then the Script getter returns null if FrameObj
                    // is gone, so the material is set only while the frame object exists.
                    if (Script)
                    {
                        Script.HeadIconTexture.material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    }
                });
            }
        }
    }
}
