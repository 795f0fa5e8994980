/// <summary>
/// 战斗类型
/// </summary>
 enum BattleType
{
    /// <summary>
    /// Values are explicit from UNKNOW 0 to BOSS 6, so reordering keeps numbers.
    /// </summary>
    UNKNOW = 0,

    PVE = 1,
    PVP = 2,
    PVP_REPLAY = 3,
    DemoBattle = 4,
    CAMP = 5,
    BOSS = 6
}
