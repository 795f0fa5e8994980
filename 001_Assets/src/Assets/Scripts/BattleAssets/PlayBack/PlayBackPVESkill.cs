/// <summary>
/// Records a PVE skill cast by unit UID. On replay, SkillID selects the skill and RandomValue is
/// set on it before triggering. Clone gives the copy its own arrays and keeps null ones null.
/// </summary>
class PlayBackPVESkill : PlayBackUnitBase
{
    public long[] TargetList;
    public int SkillID;
    public int[] ImplIDs;

    public float RandomValue;

    public override PlayBackEntityBase Clone()
    {
        var e = new PlayBackPVESkill();
        e.Tick = this.Tick;
        e.UID = this.UID;
        e.Wave = this.Wave;
        e.SkillID = this.SkillID;
        if (this.ImplIDs != null)
        {
            e.ImplIDs = this.ImplIDs.Clone() as int[];
        }
        e.RandomValue = this.RandomValue;

        if (this.TargetList != null)
        {
            e.TargetList = this.TargetList.Clone() as long[];
        }
        return e;
    }
}
