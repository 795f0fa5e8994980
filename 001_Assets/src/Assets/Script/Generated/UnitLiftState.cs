/// <summary>
/// 怪物的生死状态
/// </summary>
 enum UnitLiftState
{
    Living=0,
    /// <summary>
    /// EdgeDead sits between Living and Dead in numeric order.
    /// </summary>
    EdgeDead=1,
    Dead = 2,
}
