/// <summary>
/// Base for entries tied to one unit and wave; replay waits for that wave.
/// </summary>
abstract class PlayBackUnitBase : PlayBackEntityBase
{
    public long UID;
    public int Wave;
}
