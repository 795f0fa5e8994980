/// <summary>
/// Shows an announcement popup whose mask and close button both deactivate it. The static
/// ActiveFrame stores the text on the registered frame and calls App.UI.Active only when the frame
/// is not already active. Refresh copies the stored text to the label. Active grows the content
/// from zero scale; DeActive shrinks it and runs the base deactivation in the tween's completion
/// callback, or at once when there is no script.
/// </summary>
class AnnounceFrame : BaseFrame
{
    public AnnounceFrame() : base(FrameID.ANNOUNCE_FRAME, "AnnounceFrame") { }

    private AnnounceFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<AnnounceFrameNGUI>() : null; } }

    public override void Init()
    {
        base.Init();

        if(Script)
        {
            Script.MaskBGListener.onClick = Script.BtnCloseListener.onClick = (btn) =>
                {
                    App.UI.DeActive(FrameID.ANNOUNCE_FRAME);
                };
        }
    }

    string _announceText = string.Empty;

    public override void Refresh()
    {
        base.Refresh();
        if(Script)
        {
            Script.LabAnnounceLabel.text = _announceText;
        }
    }

    public override void Active()
    {
        base.Active();

        ScaleObj(Script ? Script.OffsetObj : null, true, null);
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.OffsetObj : null, false, (obj) =>
        {
            base.DeActive(); 
        });
    }

    //发飞机专用
    public static void ActiveFrame(string text)
    {
        AnnounceFrame frame = App.UI.GetFrame(FrameID.ANNOUNCE_FRAME) as AnnounceFrame;
        if(frame != null)
        {
            frame._announceText = text;
            if(!frame.Actived)
                App.UI.Active(FrameID.ANNOUNCE_FRAME);
        }
    }
}
