/// <summary>
/// 技能伤害类型
/// </summary>
 enum SkillPropType
{
    Physic=1,//物理
    /// <summary>
    /// Magic is 2, following Physic = 1; zero names no type.
    /// </summary>
    Magic,//魔法
}
