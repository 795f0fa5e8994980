/// <summary>
/// Declares one parameterless UpdateEx hook.
/// </summary>
interface IUpdate
{
    void UpdateEx();
}
