/// <summary>
/// 技能分类
/// </summary>
 enum SkillResType
{
    /// <summary>
    /// Values start at 1; a default zero is no resource type.
    /// </summary>
    FxAni =1,
    Tk2dAni = 2,
    Tk2dColl = 3,
}
