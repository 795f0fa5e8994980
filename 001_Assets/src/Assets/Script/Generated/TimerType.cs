public enum TimerType
{
    /// <summary>
    /// UnKnown is -1, so a default zero means Once, not UnKnown.
    /// </summary>
    UnKnown = -1,
    Once = 0, //执行一次
    Repeat = 1, //重复执行
}
