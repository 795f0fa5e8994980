/// <summary>
/// 等待服务器回应的转圈界面，由发请求处打开、收到回应处关闭
/// </summary>
class ConnectingFrame : BaseFrame
{
    /// <summary>
    /// Passes only its frame ID and name to BaseFrame; adds no members.
    /// </summary>
    public ConnectingFrame() : base(FrameID.CONNECTING_FRAME, "ConnectingFrame") { }
}
