/*
 * Explanation panel that shows text entry 40102 and a back button. Opening and closing animate the
 * back button's parent through ScaleObj.
 */
using UnityEngine;

/// <summary>
/// 远征说明界面
/// </summary>
class ExpeditionExplainFrame : BaseFrame
{
    public ExpeditionExplainFrame() : base(FrameID.EXPEDITON_EXPLAIN_FRAME, "ExpeditionExplainFrame") { }

    private ExpeditionExplainFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ExpeditionExplainFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            // Real newlines replace the literal backslash-n sequences stored in the config text.
            Script.ContentLabel.text = TextConfig.dic[40102].value.Replace("\\n", "\n");
            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // base.DeActive runs only in the scale-out callback, so the frame closes after the shrink
        // animation ends.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();
        });
    }
}
