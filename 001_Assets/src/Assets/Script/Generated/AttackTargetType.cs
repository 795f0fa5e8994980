//攻击类型
 enum AttackTargetType
{
    /// <summary>
    /// Values start at 1, so a default zero matches no member.
    /// </summary>
    OppositeSide = 1,//攻击对方
    Own = 2,//攻击自己
    OwnSide = 3,//攻击自己阵营
    All = 4,//攻击所有
    OwnExceptCallUnit = 5,//攻击除召唤单位外的阵营
}
