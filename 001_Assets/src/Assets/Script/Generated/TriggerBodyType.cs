/// <summary>
/// 触发瞄触发类型
/// </summary>
 enum TriggerBodyType
{
    /// <summary>
    /// Circle is zero, the body type an unset field holds.
    /// </summary>
    Circle=0,//圆周体
    LineX=1//直线X轴
}
