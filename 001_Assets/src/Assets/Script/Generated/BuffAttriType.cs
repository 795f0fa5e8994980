/// <summary>
/// Buff属性类型(BuffAttriFuncConfig.propType), HP/EP与UnitProp.PropDef.CUR_HP/CUR_EP一致
/// 其他值为UnitProp.PropDef的属性加成
/// </summary>
 enum BuffAttriType
{
    HP = 29,//当前血量
    EP = 30,//当前能量
    AccFactor = 37,//加速系数
}
