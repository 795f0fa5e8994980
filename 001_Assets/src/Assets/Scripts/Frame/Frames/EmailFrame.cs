/// <summary>
/// 邮件界面，收到/删除邮件时刷新
/// </summary>
class EmailFrame : BaseFrame
{
    public EmailFrame() : base(FrameID.EMAIL_FRAME, "EmailFrame") { }
}
