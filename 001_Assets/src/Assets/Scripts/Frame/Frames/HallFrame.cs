using System.Collections.Generic;

/// <summary>
/// 大厅界面。经大厅打开的二级界面记录在HallState.UIStack上：
/// ActiveFrame打开并入栈，ClickBack关闭栈顶并回到上一层，PopUIStack只出栈(界面随状态切换关闭)
/// </summary>
class HallFrame : BaseFrame
{
    public HallFrame() : base(FrameID.HALL_FRAME, "HallFrame") { }

    private bool _mailBoxHint = false;
    private bool _treasureBoxHint = false;
    private int _unlockLevel = 0;
    private string _unlockName = string.Empty;

    private static Stack<UIData> UIStack
    {
        get
        {
            HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
            return hallState.UIStack;
        }
    }

    public static void ActiveFrame(UIData data)
    {
        ActiveFrame(data, true);
    }

    /// <summary>
    /// 打开二级界面并入栈
    /// </summary>
    /// <param name="data">界面数据</param>
    /// <param name="hidePre">是否隐藏当前栈顶界面(弹框类传false，留在原界面之上)</param>
    public static void ActiveFrame(UIData data, bool hidePre)
    {
        Stack<UIData> stack = UIStack;
        if (stack.Count > 0)
        {
            UIData top = stack.Peek();
            if (top.ID == data.ID)
            {
                stack.Pop();
            }
            else if (hidePre)
            {
                App.UI.DeActive(top.ID);
            }
        }
        stack.Push(data.Clone());
        App.UI.Active(data);
    }

    public static void ClickBack()
    {
        ClickBack(true);
    }

    /// <summary>
    /// 关闭栈顶界面
    /// </summary>
    /// <param name="activePre">是否重新打开(刷新)上一层界面</param>
    public static void ClickBack(bool activePre)
    {
        Stack<UIData> stack = UIStack;
        if (stack.Count == 0)
        {
            return;
        }
        App.UI.DeActive(stack.Pop().ID);
        if (activePre && stack.Count > 0)
        {
            App.UI.Active(stack.Peek().Clone());
        }
    }

    /// <summary>
    /// 栈顶出栈，不关闭界面
    /// </summary>
    public static void PopUIStack()
    {
        Stack<UIData> stack = UIStack;
        if (stack.Count > 0)
        {
            stack.Pop();
        }
    }

    /// <summary>
    /// 功能开放等级检查，lvText为开放等级，等级不足时提示
    /// </summary>
    public static bool CheckFuncLv(string lvText)
    {
        int lv = int.Parse(lvText);
        if (App.Prop.Player.Level < lv)
        {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[2013].value, lv));
            return false;
        }
        return true;
    }

    public void RefreshHint()
    {
        Refresh();
    }

    public void SetHintMailBoxEnable(bool enable)
    {
        _mailBoxHint = enable;
    }

    public void SetHintTreasureBoxEnable(bool enable)
    {
        _treasureBoxHint = enable;
    }

    /// <summary>
    /// 升级后记录新的等级，用于提示新开放的功能
    /// </summary>
    public void SetUnlockLevel(int level)
    {
        _unlockLevel = level;
    }

    /// <summary>
    /// 记录新开启的商店名，用于提示
    /// </summary>
    public void SetUnlockName(string name)
    {
        _unlockName = name;
    }
}
