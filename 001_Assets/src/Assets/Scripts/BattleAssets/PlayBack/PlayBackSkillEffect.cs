/// <summary>
/// Records one hit on unit UID: the source unit, skill impl and buff, the hp and ep values of
/// target and source, the effect state and the buff ids. Replay hands the whole record to
/// ReplayBeHurted. Clone copies every field and gives buffIDs its own array.
/// </summary>
class PlayBackSkillEffect : PlayBackUnitBase
{
    public long srcUID;
    public int srcSkillImplID;
    public double curHP;
    public double curEP;
    public double srcCurHP;
    public double srcCurEP;
    public int srcBuffID;
    public int effectState;

    public int[] buffIDs;

    public override PlayBackEntityBase Clone()
    {
        var e = new PlayBackSkillEffect();
        e.Tick = this.Tick;
        e.UID = this.UID;
        e.Wave = this.Wave;
        e.srcUID = this.srcUID;
        e.srcSkillImplID = this.srcSkillImplID;
        e.curHP = this.curHP;
        e.curEP = this.curEP;
        e.srcCurHP = this.srcCurHP;
        e.srcCurEP = this.srcCurEP;
        e.effectState = this.effectState;
        e.srcBuffID = this.srcBuffID;
        if (this.buffIDs != null)
        {
            e.buffIDs = this.buffIDs.Clone() as int[];
        }

        return e;
    }
}
