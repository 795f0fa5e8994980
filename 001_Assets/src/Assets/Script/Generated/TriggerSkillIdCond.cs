/// <summary>
/// 触发技能的id使用的条件
/// </summary>
 enum TriggerSkillIdCond
{
    /// <summary>
    /// TriggerRate is implicitly zero and WhenTargetNotDie is one.
    /// </summary>
    TriggerRate,
    WhenTargetNotDie
}
