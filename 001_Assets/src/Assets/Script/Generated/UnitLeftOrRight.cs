/// <summary>
/// 
/// 左右
///
/// </summary>
 enum UnitLeftOrRight
{
    /// <summary>
    /// Left is zero, so an unset side reads as Left.
    /// </summary>
    Left=0,
    Right=1,
}
