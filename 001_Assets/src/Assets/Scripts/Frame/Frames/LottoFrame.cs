using UnityEngine;

/// <summary>
/// 幸运转盘界面：OpenLottoFrame请求转盘信息，服务器回应(LottoInfo)后显示；抽奖结果由OnLottoResult通知
/// </summary>
class LottoFrame : BaseFrame
{
    public LottoFrame() : base(FrameID.LOTTO_FRAME, "LottoFrame") { }

    private LottoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<LottoFrameNGUI>() : null; }
    }

    private LottoItemWrap[] _items = new LottoItemWrap[0];
    private int _refreshIdx = 0;
    private int _resultIdx = -1;

    public override void Init()
    {
        if (Script)
        {
            Script.MaskListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                Script.BuyRootObj.SetActive(false);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.GoldLabel.text = App.Prop.Player.Gold.ToString();
        }
    }

    /// <summary>
    /// 请求转盘信息
    /// </summary>
    public static void OpenLottoFrame()
    {
        App.RPC.Remote.luckPlateInfo();
    }

    /// <summary>
    /// 转盘信息(服务器回应)，界面未打开时打开
    /// </summary>
    public static void ActiveFrame(LottoItemWrap[] wraps, int refreshIdx)
    {
        LottoFrame frame = App.UI.GetFrame(FrameID.LOTTO_FRAME) as LottoFrame;
        if (frame == null)
        {
            return;
        }
        frame._items = wraps;
        frame._refreshIdx = refreshIdx;
        frame._resultIdx = -1;
        if (frame.Actived)
        {
            frame.Refresh();
        }
        else
        {
            HallFrame.ActiveFrame(new UIData(FrameID.LOTTO_FRAME));
        }
    }

    /// <summary>
    /// 抽中第idx格，该格换成replaceItem
    /// </summary>
    public void OnLottoResult(int idx, LottoItemWrap replaceItem)
    {
        _resultIdx = idx;
        if (idx >= 0 && idx < _items.Length && replaceItem != null)
        {
            _items[idx] = replaceItem;
        }
        Refresh();
    }
}
