/// <summary>
/// Records a unit moving toward the unit with TargetUID; Clone copies all four fields.
/// </summary>
class PlayBackMove : PlayBackUnitBase
{
    public long TargetUID;

    public override PlayBackEntityBase Clone()
    {
        return new PlayBackMove()
        {
            Tick = this.Tick,
            UID = this.UID,
            Wave = this.Wave,
            TargetUID = this.TargetUID
        };
    }
}
