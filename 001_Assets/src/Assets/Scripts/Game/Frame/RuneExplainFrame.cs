/*
 * Shows a fixed text panel, taken from TextConfig entry 6001, with a back button that closes the
 * frame. Opening and closing animate the panel by scaling the back button's parent.
 */
using UnityEngine;

internal class RuneExplainFrame : BaseFrame
{
    public RuneExplainFrame() : base(FrameID.RUNE_EXPLAIN_FRAME, "RuneExplainFrame")
    {
    }

    private RuneExplainFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<RuneExplainFrameNGUI>() : null; }
    }


    public override void Init()
    {
        if (Script)
        {
            Script.ContentLabel.text = TextConfig.dic[6001].value.Replace("\\n", "\n");
            Script.BtnBackListener.onClick = delegate { App.UI.DeActive(FrameID.RUNE_EXPLAIN_FRAME); };
        }

        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();

        ScaleObj(Script ? ((Script.BtnBackListener.transform.parent)).gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // base.DeActive runs only in the scale-out callback, so the frame stays active until the
        // shrink animation ends.
        ScaleObj(Script ? ((Script.BtnBackListener.transform.parent)).gameObject : null, false, delegate { base.DeActive(); });
    }
}
