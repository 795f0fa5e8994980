/// <summary>
/// 资源更新状态：由UpgradeManager检查并下载更新(SysConf.USE_UPGRADE)，完成后进入启动加载状态
/// </summary>
internal class UpgradeState : BaseState
{
    /// <summary>
    /// Starts App.Upgrade with a callback that only sets a flag. Update sees the flag on a later
    /// frame and moves to the boot state.
    /// </summary>
    private bool _finished = false;

    public UpgradeState()
        : base(StateID.UPGRADE_STATIE) { }

    public override void Enter()
    {
        base.Enter();
        _finished = false;
        App.Upgrade.Start(OnUpgradeFinished);
    }

    // 登录界面(加载条)在启动的几个状态间一直保留
    public override void Exit()
    { }

    public override void Update()
    {
        base.Update();
        if (_finished)
        {
            App.State.SetActive(StateID.BOOT_STATE);
        }
    }

    private void OnUpgradeFinished()
    {
        _finished = true;
    }
}
