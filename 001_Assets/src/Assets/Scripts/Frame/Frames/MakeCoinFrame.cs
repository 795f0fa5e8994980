using UnityEngine;

/// <summary>
/// 炼金(用钻石换金币)界面，购买成功后显示获得的金币和暴击
/// </summary>
class MakeCoinFrame : BaseFrame
{
    public MakeCoinFrame() : base(FrameID.MAKE_COIN_FRAME, "MakeCoinFrame") { }

    private MakeCoinFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<MakeCoinFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnUseListener.onClick = delegate(GameObject go)
            {
                App.RPC.Remote.buyCoin();
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.LabDailyLabel.text = App.Prop.Player.DailyCoin + "/" + App.Prop.Player.MaxDailyCoin;
        }
    }

    /// <summary>
    /// 显示本次获得的金币，crit为暴击倍数
    /// </summary>
    public void ShowGet(int coin, int crit)
    {
        if (Script)
        {
            Script.LabGetLabel.text = "+" + coin;
            NGUITools.SetActive(Script.CritSprite.gameObject, crit > 1);
            Refresh();
        }
    }
}
