using UnityEngine;

/// <summary>
/// 商店界面(ShopData)，金币/钻石/商店数据变化时刷新，竞技场积分/远征积分变化时刷新右上角货币
/// </summary>
class ShopFrame : BaseFrame
{
    public ShopFrame() : base(FrameID.SHOP_FRAME, "ShopFrame") { }

    private ShopFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ShopFrameNGUI>() : null; }
    }

    private ShopData UIData { get { return _uiData as ShopData; } }

    public override void Init()
    {
        if (Script)
        {
            Script.back.eventButtonBack.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.tip.eventButtonBack.onClick = delegate(GameObject go)
            {
                NGUITools.SetActive(Script.tip.gameObject, false);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && UIData != null)
        {
            int shopID = (int)UIData.ShopType;
            if (ShopUIConfig.dic.ContainsKey(shopID))
            {
                ShopUIConfig uiConf = ShopUIConfig.dic[shopID];
                Script.back.labelOwnerNameLeft.text = uiConf.charNameLeft;
                Script.back.labelOwnerNameRight.text = uiConf.charNameRight;
                Script.rightTop.goldImg.spriteName = uiConf.goldIcon;
            }
            FreshRT();
        }
    }

    /// <summary>
    /// 右上角: 该商店使用的货币
    /// </summary>
    public void FreshRT()
    {
        if (Script && UIData != null)
        {
            switch (UIData.ShopType)
            {
                case ShopProp.ShopType.abattoir:
                    Script.rightTop.goldNum.text = App.Prop.Player.PVPScore.ToString();
                    break;
                case ShopProp.ShopType.expedition:
                    Script.rightTop.goldNum.text = App.Prop.Player.CampScore.ToString();
                    break;
                default:
                    Script.rightTop.goldNum.text = App.Prop.Player.Coin.ToString();
                    break;
            }
        }
    }
}
