using UnityEngine;

/// <summary>
/// 特殊副本组(限时开放)界面，关卡更新时刷新
/// </summary>
class StageHintFrame : BaseFrame
{
    public StageHintFrame() : base(FrameID.STAGE_HINT_FRAME, "StageHintFrame") { }

    private StageHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<StageHintFrameNGUI>() : null; }
    }

    private int _pveGroupID;

    public override void Init()
    {
        if (Script)
        {
            Script.ColliderPanListener.onClick = Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && PVEGroupConfig.dic.ContainsKey(_pveGroupID))
        {
            Script.TitleLabel.text = PVEGroupConfig.dic[_pveGroupID].name;
        }
    }

    public static void ActiveFrame(int pveGroupID)
    {
        StageHintFrame frame = App.UI.GetFrame(FrameID.STAGE_HINT_FRAME) as StageHintFrame;
        if (frame != null)
        {
            frame._pveGroupID = pveGroupID;
        }
        App.UI.Active(FrameID.STAGE_HINT_FRAME);
    }
}
