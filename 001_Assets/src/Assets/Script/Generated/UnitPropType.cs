/// <summary>
/// Unit属性类型
/// </summary>
 enum UnitPropType
{
    Hero=1,//英雄属性
    /// <summary>
    /// Enemy is 2, following Hero = 1; zero names no type.
    /// </summary>
    Enemy,//敌人属性
}
