/// <summary>
/// 弹道目标类型
/// </summary>
 enum TrajectoryTargetType
{
   /// <summary>
   /// Starts at 1; a default zero is no trajectory target type.
   /// </summary>
   LockTarget = 1, //锁定目标
   FireTargetPos =2,//发射指定坐标
   Direction = 3,//方向
}
