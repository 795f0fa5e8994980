/// <summary>
/// BUFF挂载对象
/// </summary>
 enum BuffAttachOBj
{
    /// <summary>
    /// Starts at 1, so a default zero names no attach target.
    /// </summary>
    OppositeSide = 1, //对方BUFF
    Own = 2, //己方BUFF
  
}
