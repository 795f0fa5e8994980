/// <summary>
/// 英雄皮肤界面(解锁/强化/转移)，服务器返回结果后刷新
/// </summary>
class SkinSysFrame : BaseFrame
{
    public SkinSysFrame() : base(FrameID.SKIN_SYS_FRAME, "SkinSysFrame") { }

    private SkinSysFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SkinSysFrameNGUI>() : null; }
    }

    public void HeroSkinUnlockSucc(int skinIdx)
    {
        Refresh();
    }

    public void HeroSkinStrenResult(int level)
    {
        Refresh();
    }

    public void HeroSkinStrenResultAuto(int[] levels)
    {
        Refresh();
    }

    public void HeroSkinTransSucc()
    {
        Refresh();
    }
}
