/// <summary>
/// 目标选择类型
/// </summary>
 enum TargetSelectPriorit
{
    /// <summary>
    /// Numbered from 1, so a default zero selects no priority.
    /// </summary>
    Nearest=1,//近中
    Random=2,//随机中
    Farthest = 3, //远程
    HpPersecondLow = 4,//每秒掉血最少的
    HpPersecondHeight = 5,  //每秒掉血最多的
    Pos = 6,    //选择某个位置
}
