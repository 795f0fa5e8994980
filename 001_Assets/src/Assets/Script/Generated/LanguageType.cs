/// <summary>
/// 语言类型
/// </summary>
 enum LanguageType
{
    /// <summary>
    /// English is zero, so an unset language reads as English.
    /// </summary>
    English=0,
    Chinese=1
}
