/// <summary>
/// 技能释放类型
/// </summary>
 enum SkillType
{
    /// <summary>
    /// ActiveSkill is zero, so an unset skill type reads as active.
    /// </summary>
    ActiveSkill=0,//主动技能
    PassivitySkill=1,//被动技能
    NormalSkill = 2,//普通技能
    NormalAttack = 3,//普通攻击
}
