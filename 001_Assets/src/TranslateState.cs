/// <summary>
/// 启动状态：初始化资源路径，加载UI根节点、共享Shader和config.txt，完成后进入更新状态
/// </summary>
internal class TranslateState : BaseState
{
    /// <summary>
    /// Loads the UI root first and starts the shared shaders and SysConf only from its callback, so
    /// the three flags can only be set after the root is in. Update moves to the upgrade state once
    /// all three are set, and each callback clears its own hook after firing.
    /// </summary>
    private bool _rootLoaded = false;
    private bool _shaderLoaded = false;
    private bool _confLoaded = false;

    public TranslateState()
        : base(StateID.TRANSLATE_STATE) { }

    public override void Enter()
    {
        base.Enter();
        _rootLoaded = false;
        _shaderLoaded = false;
        _confLoaded = false;

        ResPathManager.Init();
        ResPathManager.InitUpgradeResDic();

        // The hook is assigned before LoadRoot so that a load finishing at once still reaches
        // OnRootLoaded.
        App.UI.onFinish = OnRootLoaded;
        App.UI.LoadRoot();
    }

    // 登录界面(加载条)在启动的几个状态间一直保留
    public override void Exit()
    { }

    public override void Update()
    {
        base.Update();
        if (_rootLoaded && _shaderLoaded && _confLoaded)
        {
            App.State.SetActive(StateID.UPGRADE_STATIE);
        }
    }

    private void OnRootLoaded()
    {
        App.UI.onFinish = null;
        _rootLoaded = true;
        App.UI.Active(FrameID.LOGIN_FRAME);

        App.GraphicsMgr.onFinish = OnShaderLoaded;
        App.GraphicsMgr.LoadShareShader();

        SysConf.onLoaded = OnConfLoaded;
        SysConf.Load();
    }

    private void OnShaderLoaded()
    {
        App.GraphicsMgr.onFinish = null;
        _shaderLoaded = true;
    }

    private void OnConfLoaded()
    {
        SysConf.onLoaded = null;
        _confLoaded = true;
    }
}
