/// <summary>
/// 形象资源类型(FigureUnitConfig.resType)
/// </summary>
 enum eResType
{
    AssetBundle = 0,//从AssetBundle加载
}
