/// <summary>
/// Buff状态类型
/// </summary>
 enum BuffStateType
{
    /// <summary>
    /// Numbered from 1, so a default zero is no buff state.
    /// </summary>
    PhyAvoid = 1,//物理躲避
    MagAvoid = 2,//魔法躲避

    Invincible=3,//无敌
    SlowDown = 4,//减速
    BossAureole =5,//boss光环
    Cosplay=6,
    Capacity=7,//容量
    FocusAble = 8,//可被集火
    ForbidHp = 9,  //禁止回血
}
