/// <summary>
/// 
/// 战斗状态，用来控制战斗流程的状态
/// </summary>
 enum StateBattle
{
    /// <summary>
    /// Fighting is zero, the value a default battle state holds.
    /// </summary>
    Fighting = 0, // 正在战斗中
    OneWaveWin = 1, // 一波击败
    MoveToNextWave = 2, // 向下一波移动
    Win = 3, // 获得胜利
    Loss = 4 // 战斗失败
}
