/*
 * Keeps a stack of UIData for frames opened from the hall. Entering shows the hall frame, then
 * opens a clone of the stack's top entry, if there is one.
 */
using System.Collections.Generic;
/// <summary>
/// 大厅状态：显示大厅界面，UIStack记录经大厅打开的二级界面(HallFrame.ActiveFrame/ClickBack)
/// </summary>
internal class HallState : BaseState
{
    private Stack<UIData> _uiStack = new Stack<UIData>();

    public HallState()
        : base(StateID.HALL_STATE) { }

    public Stack<UIData> UIStack
    {
        get { return _uiStack; }
    }

    /// <summary>
    /// 登录或新手战斗后进入大厅
    /// </summary>
    public static void EnterState()
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        // Clearing here makes a login start from the bare hall. LeaveBattleToHall skips the clear,
        // so the frame that was open before battle comes back.
        hallState.UIStack.Clear();
        App.State.SetActive(StateID.HALL_STATE);
    }

    /// <summary>
    /// 战斗结束回到大厅，恢复进入战斗前的界面
    /// </summary>
    public static void LeaveBattleToHall()
    {
        App.State.SetActive(StateID.HALL_STATE);
    }

    public override void Enter()
    {
        base.Enter();
        App.UI.Active(FrameID.HALL_FRAME);
        if (_uiStack.Count > 0)
        {
            App.UI.Active(_uiStack.Peek().Clone());
        }
    }
}
