
/// <summary>
/// Base of every recorded replay entry. SortByTick orders entries by ascending Tick; two skill
/// effects with equal Ticks are ordered by higher curHP first, with the difference truncated to
/// int.
/// </summary>
abstract class PlayBackEntityBase
{
    public long Tick;

    public abstract PlayBackEntityBase Clone();

    public static int SortByTick(PlayBackEntityBase e1, PlayBackEntityBase e2)
    {
        if (e1.Tick > e2.Tick) return 1;
        if (e1.Tick < e2.Tick) return -1;
        if (e1 is PlayBackSkillEffect)
        {
            var p1 = e1 as PlayBackSkillEffect;
            var p2 = e2 as PlayBackSkillEffect;
            if (p1 != null && p2 != null)
                return (int)(p2.curHP - p1.curHP);
        }
        return 0;
    }
}
