/// <summary>
/// 英雄属性类型(HeroConfig.propType)
/// </summary>
 enum PropType
{
    STRENGTH = 1,//武
}
