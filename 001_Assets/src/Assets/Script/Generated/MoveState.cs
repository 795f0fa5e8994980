/// <summary>
/// 状态切换的时候，攻击状态和移动状态切换
/// </summary>
 enum MoveState
{
    /// <summary>
    /// Normal is zero, so an unset move state reads as Normal.
    /// </summary>
    Normal,//正常状态,攻击状态
    MoveToTarget,//向目标移动状态
    QucikShortStep,//快速短步状态
    MoveToNextWave,//进入下一波
 
}
