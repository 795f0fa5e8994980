/// <summary>
/// 移动方向，上，或者下
/// </summary>
 enum QSSForward
{
    Up=0,//上
    /// <summary>
    /// Down takes 1 implicitly, following Up = 0.
    /// </summary>
    Down//下
}
