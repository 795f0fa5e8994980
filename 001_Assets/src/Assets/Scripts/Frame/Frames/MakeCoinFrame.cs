/*
 * Lets the player spend Gold for Coin, one purchase per press, up to a daily cap. Init wires the
 * buttons. Active clears the last result and plays the scale-in, and Refresh redraws the balance,
 * price and counters from App.Prop.Player. The use button checks the cap and then the Gold balance
 * before it sends buyCoin. ShowGet writes the outcome and ends with Refresh, so the next price
 * shows.
 */
using System;
using UnityEngine;

/// <summary>
/// 炼金(用钻石换金币)界面，购买成功后显示获得的金币和暴击
/// 每日次数由VIP等级决定(VIPConfig.coinCount)，价格按今日次数(PurchaseConfig.goldFinger)
/// </summary>
class MakeCoinFrame : BaseFrame
{
    public MakeCoinFrame() : base(FrameID.MAKE_COIN_FRAME, "MakeCoinFrame") { }

    private MakeCoinFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<MakeCoinFrameNGUI>() : null; }
    }

    /// <summary>
    /// Price of the next purchase, looked up by today's count and clamped to the last row. With 5
    /// rows and DailyCoin 7 the key is 4, so every purchase past the table costs the last price.
    /// </summary>
    private int Price
    {
        get { return PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyCoin, PurchaseConfig.arr.Count - 1)].goldFinger; }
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
                // Once the cap is reached, a yes/no box opens instead of a purchase, and its yes
                // opens the recharge page.
                if (App.Prop.Player.DailyCoin >= App.Prop.Player.MaxDailyCoin)
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[9113].value, MsgFrame.MsgType.MSG_YESNO, delegate
                    {
                        HallFrame.ActiveFrame(new RechargeData(true), false);
                    }, null, TextConfig.dic[2004].value);
                    return;
                }
                if (App.Prop.Player.Gold < Price)
                {
                    PlayerProp.OnGoldLack();
                    return;
                }
                App.RPC.Remote.buyCoin();
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        if (Script)
        {
            Script.LabGetLabel.text = string.Empty;
            NGUITools.SetActive(Script.CritSprite.gameObject, false);
            ScaleObj(Script.MainObj, true, null);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            // The cost block is hidden once the cap is reached, the same test the use button
            // makes.
            bool canMake = App.Prop.Player.DailyCoin < App.Prop.Player.MaxDailyCoin;
            Script.LabCoinLabel.text = App.Prop.Player.Coin.ToString();
            Script.LabGoldLabel.text = Price.ToString();
            NGUITools.SetActive(Script.CostObj, canMake);
            Script.LabDailyLabel.text = string.Format(TextConfig.dic[9111].value, App.Prop.Player.DailyCoin, App.Prop.Player.MaxDailyCoin);
            Script.LabVIPLabel.text = string.Format(TextConfig.dic[9112].value, App.Prop.Player.VIP, App.Prop.Player.MaxDailyCoin);
        }
    }

    /// <summary>
    /// 显示本次获得的金币，crit为暴击倍数
    /// </summary>
    public void ShowGet(int coin, int crit)
    {
        if (Script)
        {
            // A crit of 1 or less shows only the coin line and hides the crit sprite. For example,
            // coin 500 and crit 2 add the crit text with 2.
            Script.LabGetLabel.text = string.Format(TextConfig.dic[9114].value, coin) + (crit > 1 ? " " + string.Format(TextConfig.dic[9115].value, crit) : string.Empty);
            NGUITools.SetActive(Script.CritSprite.gameObject, crit > 1);
            Refresh();
        }
    }
}
