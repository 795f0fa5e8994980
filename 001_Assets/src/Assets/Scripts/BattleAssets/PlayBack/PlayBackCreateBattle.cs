/*
 * Records the start of a battle: the PVP flag, battle type, PVE stage id, and the hero and enemy
 * props used to start it on replay.
 */
using System.Collections.Generic;

class PlayBackCreateBattle : PlayBackEntityBase
{
    public bool IsPVP;
    public BattleType BattleType;
    public int PVEID;

    public List<UnitProp> Heros;
    public List<UnitProp> enemies;

    public override PlayBackEntityBase Clone()
    {
        var e = new PlayBackCreateBattle();
        e.Tick = this.Tick;
        e.IsPVP = IsPVP;
        e.BattleType = BattleType;
        e.PVEID = PVEID;
        // Both lists are deep-copied, and a null source list becomes an empty one. Each copy is
        // cast with as HeroProp, so a clone that is not a HeroProp becomes null.
        e.Heros = new List<UnitProp>();
        e.enemies = new List<UnitProp>();
        if (Heros != null)
        {
            foreach (var h in Heros)
            {
                e.Heros.Add(h.Clone() as HeroProp);
            }
        }
        if (enemies != null)
        {
            foreach (var h in enemies)
            {
                e.enemies.Add(h.Clone() as HeroProp);
            }
        }
        return e;
    }
}
