// Stands in for the game's server: runes. The casting table holds up to six runes (step 0 to 5, the
// RuneCreateConfig rows 101 to 106), the bag holds runes by slot (a slot whose runeId is 0 is empty), a hero
// has one rune slot per HeroConfig runeType (runeWraps by slot, runeId 0 when empty). A rune's level is the
// number of its energyRequired steps its exp has reached (as RuneProp counts it).
//   RuneCast()                  -> the next step's fragmentRequired rune fragments; a chest drawn by the step's
//                                  chestWeights, a rune drawn from the chest's bonusIDs by bonusWeights:
//                                  UpdateRuneFragPower, RuneCastAdd([rune], [step])
//   RuneMultiCast()             -> from VIP 5: every step left for its diamondRequired gold:
//                                  PlayerUpdateGold, RuneCastAdd(runes, steps)
//   RuneCastReset()             -> the cast runes go to the bag and casting starts again at step 0:
//                                  RuneCastAdd([], steps), RunBagAdd(runes, [])
//   RuneDecompose(slot)         -> the rune's energyDecomposed (by level) as rune power:
//   RuneMultiDecompose()           UpdateRuneFragPower, RunBagAdd([], slots)
//   RuneUpgrade(hero, slot)     -> rune power up to the next level's energyRequired: UpdateRuneFragPower,
//                                  HeroAddOrUpdate([hero])
//   RuneEquip(bag, hero, slot)  -> the bag's rune (of the slot's runeType) and the hero's swap places (an
//                                  empty bag slot takes the hero's rune off): RunBagAdd([bag slot], [bag slot]),
//                                  HeroAddOrUpdate([hero])
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int CastSteps = 6;
    const int FirstCastStep = 101;
    const int MultiCastVip = 5;

    public void RuneCast(Session s)
    {
        PlayerData p = PlayerOf(s);
        int step = p.Full.castingRunes.Length;
        if (step >= CastSteps) throw new InvalidOperationException(TextConfig.dic[10038].value);
        RuneCreateConfig conf = RuneCreateConfig.dic[FirstCastStep + step];
        if (p.Player.runeFrag < conf.fragmentRequired) throw new InvalidOperationException("not enough rune fragments");
        p.Player.runeFrag -= conf.fragmentRequired;
        RuneWrap rune = CastRune(p, step);
        s.Client.UpdateRuneFragPower(p.Player.runeFrag, p.Player.runePower);
        s.Client.RuneCastAdd(new[] { rune }, new[] { step });
    }

    public void RuneMultiCast(Session s)
    {
        PlayerData p = PlayerOf(s);
        if (p.Player.vip < MultiCastVip) throw new InvalidOperationException("VIP " + MultiCastVip + " is needed");
        int first = p.Full.castingRunes.Length;
        if (first >= CastSteps) throw new InvalidOperationException(TextConfig.dic[10038].value);
        int price = 0;
        for (int step = first; step < CastSteps; step++) price += RuneCreateConfig.dic[FirstCastStep + step].diamondRequired;
        Spend(s, (int)PlayerProp.AwardType.GOLD, price);
        var runes = new List<RuneWrap>();
        var steps = new List<int>();
        for (int step = first; step < CastSteps; step++)
        {
            runes.Add(CastRune(p, step));
            steps.Add(step);
        }
        s.Client.RuneCastAdd(runes.ToArray(), steps.ToArray());
    }

    public void RuneCastReset(Session s)
    {
        PlayerData p = PlayerOf(s);
        RuneWrap[] cast = p.Full.castingRunes;
        if (cast.Length == 0) throw new InvalidOperationException("no rune is cast yet");
        var added = new List<RuneWrap>();
        foreach (RuneWrap rune in cast)
        {
            RuneWrap slot = FreeBagSlot(p);
            slot.runeId = rune.runeId;
            slot.exp = rune.exp;
            added.Add(slot);
        }
        p.Full.castingRunes = new RuneWrap[0];
        s.Client.RuneCastAdd(new RuneWrap[0], Array.ConvertAll(cast, r => r.idx));
        s.Client.RunBagAdd(added.ToArray(), new int[0]);
    }

    public void RuneDecompose(Session s, int idxBag)
    {
        PlayerData p = PlayerOf(s);
        RuneWrap rune = Array.Find(p.Full.runes, r => r.idx == idxBag && r.runeId != 0);
        if (rune == null) throw new InvalidOperationException(TextConfig.dic[10042].value);
        Decompose(p, new[] { rune });
        s.Client.UpdateRuneFragPower(p.Player.runeFrag, p.Player.runePower);
        s.Client.RunBagAdd(new RuneWrap[0], new[] { idxBag });
    }

    public void RuneMultiDecompose(Session s)
    {
        PlayerData p = PlayerOf(s);
        RuneWrap[] runes = Array.FindAll(p.Full.runes, r => r.runeId != 0);
        if (runes.Length == 0) throw new InvalidOperationException("the rune bag is empty");
        int[] slots = Array.ConvertAll(runes, r => r.idx);
        Decompose(p, runes);
        s.Client.UpdateRuneFragPower(p.Player.runeFrag, p.Player.runePower);
        s.Client.RunBagAdd(new RuneWrap[0], slots);
    }

    public void RuneUpgrade(Session s, long heroUID, int heroRuneIdx)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = RuneHero(p, heroUID);
        RuneWrap rune = Array.Find(hero.runeWraps, r => r.idx == heroRuneIdx && r.runeId != 0);
        if (rune == null) throw new InvalidOperationException(TextConfig.dic[10049].value);
        RuneConfig conf = RuneConfig.dic[rune.runeId];
        int level = RuneLevel(rune);
        if (level >= conf.energyRequired.Length) throw new InvalidOperationException("this rune is at its top level");
        int need = conf.energyRequired[level] - rune.exp;
        if (p.Player.runePower < need) throw new InvalidOperationException(TextConfig.dic[10051].value);
        p.Player.runePower -= need;
        rune.exp = conf.energyRequired[level];
        s.Client.UpdateRuneFragPower(p.Player.runeFrag, p.Player.runePower);
        s.Client.HeroAddOrUpdate(new[] { hero });
    }

    public void RuneEquip(Session s, int idxBag, long heroUID, int heroRuneIdx)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = RuneHero(p, heroUID);
        HeroConfig heroConf = HeroConfig.dic[hero.hero_id];
        if (heroRuneIdx < 0 || heroRuneIdx >= heroConf.runeType.Length) throw new InvalidOperationException(TextConfig.dic[10049].value);
        RuneWrap slot = Array.Find(hero.runeWraps, r => r.idx == heroRuneIdx);
        RuneWrap bag = Array.Find(p.Full.runes, r => r.idx == idxBag);
        if (bag == null)
        {
            bag = new RuneWrap { idx = idxBag };
            p.Full.runes = Append(p.Full.runes, bag);
        }
        if (bag.runeId == 0 && slot.runeId == 0) throw new InvalidOperationException(TextConfig.dic[10042].value);
        if (bag.runeId != 0 && RuneConfig.dic[bag.runeId].type != heroConf.runeType[heroRuneIdx]) throw new InvalidOperationException(TextConfig.dic[10050].value);
        int runeId = bag.runeId;
        int exp = bag.exp;
        bag.runeId = slot.runeId;
        bag.exp = slot.exp;
        slot.runeId = runeId;
        slot.exp = exp;
        s.Client.RunBagAdd(new[] { bag }, new[] { idxBag });
        s.Client.HeroAddOrUpdate(new[] { hero });
    }

    // A hero's rune slots, one per HeroConfig runeType, empty.
    static RuneWrap[] RuneSlots(HeroConfig conf)
    {
        var slots = new RuneWrap[conf != null ? conf.runeType.Length : 0];
        for (int i = 0; i < slots.Length; i++) slots[i] = new RuneWrap { idx = i };
        return slots;
    }

    static HeroWrap RuneHero(PlayerData p, long heroUID)
    {
        HeroWrap hero = Array.Find(p.Full.heros, h => h.uid == heroUID);
        if (hero == null) throw new InvalidOperationException(TextConfig.dic[10048].value);
        if (hero.runeWraps.Length == 0) hero.runeWraps = RuneSlots(HeroConfig.dic[hero.hero_id]);
        return hero;
    }

    // The rune of a casting step: a chest by the step's chestWeights, a rune of it by bonusWeights.
    static RuneWrap CastRune(PlayerData p, int step)
    {
        RuneCreateConfig conf = RuneCreateConfig.dic[FirstCastStep + step];
        RuneChestConfig chest = RuneChestConfig.dic[conf.chestIDs[Pick(conf.chestWeights)]];
        var rune = new RuneWrap { idx = step, runeId = chest.bonusIDs[Pick(chest.bonusWeights)] };
        p.Full.castingRunes = Append(p.Full.castingRunes, rune);
        return rune;
    }

    // The first empty bag slot, or a new one after the last.
    static RuneWrap FreeBagSlot(PlayerData p)
    {
        RuneWrap slot = Array.Find(p.Full.runes, r => r.runeId == 0);
        if (slot != null) return slot;
        slot = new RuneWrap { idx = p.Full.runes.Length };
        p.Full.runes = Append(p.Full.runes, slot);
        return slot;
    }

    static void Decompose(PlayerData p, RuneWrap[] runes)
    {
        foreach (RuneWrap rune in runes)
        {
            p.Player.runePower += RuneConfig.dic[rune.runeId].energyDecomposed[Math.Max(1, RuneLevel(rune)) - 1];
            rune.runeId = 0;
            rune.exp = 0;
        }
    }

    static int RuneLevel(RuneWrap rune)
    {
        int[] steps = RuneConfig.dic[rune.runeId].energyRequired;
        int level = 0;
        while (level < steps.Length && rune.exp >= steps[level]) level++;
        return level;
    }
}
