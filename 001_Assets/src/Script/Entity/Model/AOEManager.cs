using UnityEngine;
/// <summary>
/// Values start at 1, so default(AOEType), which is 0, names no member.
/// </summary>
internal enum AOEType
{
    /// <summary>
    /// 单体
    /// </summary>
    Single=1,

    /// <summary>
    /// 圆形
    /// </summary>
    Circle=2, 

    /// <summary>
    /// 矩形
    /// </summary>
    Range=3
}
