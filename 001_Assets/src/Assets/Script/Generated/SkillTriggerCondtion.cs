/// <summary>
/// BUFF触发出发条件
/// </summary>
 enum SkillTriggerCondtion
{      
    /// <summary>
    /// Normal is zero, so an unset trigger condition reads as Normal.
    /// </summary>
    Normal=0, //一般
    Dead=1,//死亡触发
    Born = 2,//出生点触发
    WhenHurt = 3,//受伤触发
    WhenKillSomeOne = 4,//杀人的时候出发
}
