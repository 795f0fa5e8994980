/*
 * Help popup for the boss event. Init fills the text from a text config entry, with literal \n
 * sequences turned into line breaks, and wires Back to close it. Opening and closing scale the
 * Back button's parent in and out, and the actual close waits for the animation callback.
 */
using UnityEngine;

internal class BossExplainFrame : BaseFrame
{
    public BossExplainFrame()
        : base(FrameID.BOSS_EXPLAIN_FRAME, "BossExplainFrame")
    {
    }

    private BossExplainFrameNGUI Script
    {
        get { return (FrameObj ? FrameObj.GetComponent<BossExplainFrameNGUI>() : null); }
    }

    public override void Init()
    {
        if ((bool)Script)
        {
            Script.ContentLabel.text = TextConfig.dic[7001].value.Replace("\\n", "\n");
            Script.BtnBackListener.onClick = delegate
            {
                App.UI.DeActive(FrameID.BOSS_EXPLAIN_FRAME);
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
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate
        {
            base.DeActive();
        });
    }
}
