using UnityEngine;

/// <summary>
/// 英雄碎片获取途径界面(HeroHintData)
/// </summary>
class HeroHintFrame : BaseFrame
{
    public HeroHintFrame() : base(FrameID.HERO_HINT_FRAME, "HeroHintFrame") { }

    private HeroHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HeroHintFrameNGUI>() : null; }
    }

    private HeroHintData UIData { get { return _uiData as HeroHintData; } }

    public override void Init()
    {
        if (Script)
        {
            Script.ItemScript = App.UI.ReplaceItemIcon(Script.ItemScript);
            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && UIData != null)
        {
            Script.NameLabel.text = UIData.Name;
            if (UIData.Item != null)
            {
                ItemProp.RefreshUI(Script.ItemScript, UIData.Item);
                ItemProp.ShowCount(Script.ItemScript, false);
                Script.CountLabel.text = UIData.Item.Count + "/" + UIData.NeedCount;
            }
        }
    }
}
