/*
 * One text-input frame serves three modes, chosen by the flags ActiveFrame sets before showing it:
 * gift-key entry, arena team naming or player rename. Refresh titles the frame for the mode and
 * fills in a random name, except in gift-key mode. OK trims the input and sends the matching
 * request. Gift-key and team requests close the frame at once, while a rename leaves it open.
 */
using UnityEngine;

/// <summary>
/// 输入名字的界面：玩家改名(改名成功后由PlayerCmder.ResetName关闭) / 兑换码 / 创建竞技场战队
/// </summary>
class PlayerNameFrame : BaseFrame
{
    public PlayerNameFrame() : base(FrameID.PLAYER_NAME_FRAME, "PlayerNameFrame") { }

    private PlayerNameFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<PlayerNameFrameNGUI>() : null; }
    }

    /// <summary>
    /// When both flags are set, gift-key wins in OK, Refresh and the error text.
    /// </summary>
    private bool _giftKey = false;
    private bool _arenaTeam = false;

    public override void Init()
    {
        if (Script)
        {
            Script.BtnNameCancelListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            Script.BtnRandListener.onClick = delegate(GameObject go)
            {
                Script.NameInInput.text = RandName();
            };
            Script.BtnNameOKListener.onClick = delegate(GameObject go)
            {
                // Input that is empty after trimming is rejected with a message per mode: 11025
                // for a gift key, 11020 otherwise.
                string text = Script.NameInInput.text.Trim();
                if (string.IsNullOrEmpty(text))
                {
                    App.UI.ErrorMsg(TextConfig.dic[_giftKey ? 11025 : 11020].value);
                    return;
                }

                if (_giftKey)
                {
                    App.RPC.Remote.getAcAward(text);
                    App.UI.DeActive(ID);
                }
                else if (_arenaTeam)
                {
                    App.RPC.Remote.pvpCreateTeam(text, GetArenaTeamUIDs());
                    App.UI.DeActive(ID);
                }
                else
                {
                    App.RPC.Remote.playerResetName(text);
                }
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.TitleLabel.text = TextConfig.dic[_giftKey ? 11022 : (_arenaTeam ? 11023 : 11021)].value;
            // Every Refresh overwrites the input, so typed text is lost whenever the frame
            // refreshes.
            Script.NameInInput.text = _giftKey ? string.Empty : RandName();
            NGUITools.SetActive(Script.BtnRandListener.gameObject, !_giftKey);
        }
    }

    private static string RandName()
    {
        if (RandNameConfig.arr.Count == 0)
        {
            return string.Empty;
        }
        // First and last names come from two separately chosen rows. Random.Range's int upper
        // bound is exclusive, so the index stays in range.
        string firstName = RandNameConfig.arr[Random.Range(0, RandNameConfig.arr.Count)].firstName;
        string lastName = RandNameConfig.arr[Random.Range(0, RandNameConfig.arr.Count)].lastName;
        return firstName + " " + lastName;
    }

    // 竞技场战队: 前5个英雄
    private static long[] GetArenaTeamUIDs()
    {
        // Takes up to the first five heroes in App.Prop.Heros order. Fewer heroes give a shorter
        // array, and no heroes give an empty one.
        int count = Mathf.Min(5, App.Prop.Heros.Count);
        long[] uids = new long[count];
        for (int i = 0; i < count; i++)
        {
            uids[i] = App.Prop.Heros[i].UID;
        }
        return uids;
    }

    /// <summary>
    /// giftKey: 输入兑换码; arenaTeam: 给竞技场战队起名; 都为false: 玩家改名
    /// </summary>
    public static void ActiveFrame(bool giftKey, bool arenaTeam)
    {
        PlayerNameFrame frame = App.UI.GetFrame(FrameID.PLAYER_NAME_FRAME) as PlayerNameFrame;
        // If the frame isn't found, the flags keep their previous values, but the frame is still
        // activated.
        if (frame != null)
        {
            frame._giftKey = giftKey;
            frame._arenaTeam = arenaTeam;
        }
        App.UI.Active(FrameID.PLAYER_NAME_FRAME);
    }
}
