/// <summary>
/// Records a wave change; only the Tick is carried.
/// </summary>
class PlayBackNextWave : PlayBackEntityBase
{
    public override PlayBackEntityBase Clone()
    {
        return new PlayBackNextWave(){ Tick = this.Tick };
    }
}
