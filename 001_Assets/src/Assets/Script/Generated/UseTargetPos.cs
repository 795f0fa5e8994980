/// <summary>
/// 使用动态目标坐标
/// </summary>
 enum UseTargetPos
{
    X=1,
    Y=2,
    /// <summary>
    /// XY equals X | Y: 1 | 2 = 3.
    /// </summary>
    XY = 3,
}
