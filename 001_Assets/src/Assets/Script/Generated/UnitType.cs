/// <summary>
/// Unit类型
/// </summary>
 enum UnitType
{
    /// <summary>
    /// Hero is zero, so an unset unit type reads as Hero.
    /// </summary>
    Hero,
    Monster,//怪物
    Call,//召唤生物
}
