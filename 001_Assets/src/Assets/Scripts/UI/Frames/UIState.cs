/// <summary>
/// 当前界面玩法状态: 进入关卡界面时设置, 战斗界面据此决定是否显示自动战斗
/// </summary>
public class UIState
{
    public enum State
    {
        UNKNOWN,
        HERO_TRY,       //英雄试炼
        LIGHT_STONE,    //时光之穴
    }

    /// <summary>
    /// Shared process-wide: it starts at UNKNOWN and holds the last SetState value until the next
    /// call.
    /// </summary>
    private static State s_state = State.UNKNOWN;

    public static State aState { get { return s_state; } }

    public static void SetState(State state)
    {
        s_state = state;
    }
}
