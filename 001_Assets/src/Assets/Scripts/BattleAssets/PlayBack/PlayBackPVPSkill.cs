/// <summary>
/// Records a PVP skill cast by unit UID, with its target UIDs, impl ids and summoned unit UID, all
/// of which replay passes to TriggerSkillAni. Clone gives the copy its own arrays.
/// </summary>
class PlayBackPVPSkill : PlayBackUnitBase
{
    public long[] TargetList;
    public int SkillID;
    public int[] ImplIDs;
    public long CallUnitUID;

    public override PlayBackEntityBase Clone()
    {
        var e = new PlayBackPVPSkill();
        e.Tick = this.Tick;
        e.UID = this.UID;
        e.Wave = this.Wave;
        e.SkillID = this.SkillID;
        e.CallUnitUID = this.CallUnitUID;
        if (this.ImplIDs != null)
        {
            e.ImplIDs = this.ImplIDs.Clone() as int[];
        }
        if (this.TargetList != null)
        {
            e.TargetList = this.TargetList.Clone() as long[];
        }
        return e;
    }
}
