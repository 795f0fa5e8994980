// Stands in for the game's server: the battle it computes for the arena and the world boss, in its plainest
// form. Units act in turn (left, right, left, ...), one a second: each casts its next skill (its skills in
// order) on the first living enemy; the damage is the skill's implements' ImpSkillConfig base hurt plus per-level
// value times the skill's level plus constant (at least 1), times the unit's boost. The report lists each cast and, half a second later,
// its effect with the target's HP left; a unit at 0 HP is dead. A battle ends when a side is dead or, as the
// client's battle time runs out at 90 s, after the casts of 85 s (then the arena's defender wins).
using System;
using System.Collections.Generic;

internal static class ReportBuilder
{
    public const long FirstTick = 2000;
    public const long TurnMs = 1000;
    // Casts stop before the client's 90 s battle time (BattleState.RemainTime) runs out.
    public const long ArenaMs = 85000;
    public const long BossMs = 85000;

    public class Fighter
    {
        public long Uid;
        public double HP;
        public int[] Skills;
        public int[] SkillLvs;
        public int Casts;
        public bool Left;
        public double Power = 1;
    }

    public static BattleReport Arena(ArenaWrap left, ArenaWrap right)
    {
        var fighters = new List<Fighter>();
        foreach (HeroWrap h in left.heros) fighters.Add(HeroFighter(h, true));
        foreach (HeroWrap h in right.heros) fighters.Add(HeroFighter(h, false));
        var skills = new List<BattleReportSkill>();
        var effects = new List<BattleReportEffect>();
        Fight(Interleave(fighters), ArenaMs, skills, effects);
        bool leftWin = fighters.Exists(f => f.Left && f.HP > 0) && !fighters.Exists(f => !f.Left && f.HP > 0);
        return new BattleReport
        {
            info = new BattleReportInfo { leftTeam = left, rightTeam = right, isLeftWin = leftWin },
            reportSkills = skills.ToArray(),
            reportEffect = effects.ToArray(),
        };
    }

    // The heroes (damage times `boost`) against the boss (monster `monsterID` with `bossHP` left); returns the
    // boss's HP at the end.
    public static double Boss(HeroWrap[] heroes, long bossUID, double bossHP, int monsterID, double boost,
        List<BattleReportSkill> skills, List<BattleReportEffect> effects)
    {
        var fighters = new List<Fighter>();
        foreach (HeroWrap h in heroes)
        {
            Fighter f = HeroFighter(h, true);
            f.Power = boost;
            fighters.Add(f);
        }
        MonsterConfig m = MonsterConfig.dic[monsterID];
        var boss = new Fighter
        {
            Uid = bossUID,
            HP = bossHP,
            Skills = new[] { m.mainSkillID },
            SkillLvs = new[] { Math.Max(1, m.mainSkillLv) },
        };
        fighters.Add(boss);
        Fight(Interleave(fighters), BossMs, skills, effects);
        return boss.HP;
    }

    // Left and right units alternately, each side in its own order.
    static List<Fighter> Interleave(List<Fighter> fighters)
    {
        List<Fighter> left = fighters.FindAll(f => f.Left);
        List<Fighter> right = fighters.FindAll(f => !f.Left);
        var order = new List<Fighter>();
        for (int i = 0; i < Math.Max(left.Count, right.Count); i++)
        {
            if (i < left.Count) order.Add(left[i]);
            if (i < right.Count) order.Add(right[i]);
        }
        return order;
    }

    static void Fight(List<Fighter> order, long lengthMs, List<BattleReportSkill> skills, List<BattleReportEffect> effects)
    {
        long tick = FirstTick;
        int next = 0;
        while (tick <= FirstTick + lengthMs)
        {
            if (!order.Exists(f => f.Left && f.HP > 0) || !order.Exists(f => !f.Left && f.HP > 0)) return;
            Fighter src = order[next % order.Count];
            next++;
            if (src.HP <= 0 || src.Skills.Length == 0) continue;
            Fighter target = order.Find(f => f.Left != src.Left && f.HP > 0);
            int k = src.Casts++ % src.Skills.Length;
            int skillID = src.Skills[k];
            target.HP = Math.Max(0, target.HP - Math.Round(Damage(skillID, src.SkillLvs[k]) * src.Power));
            skills.Add(new BattleReportSkill { timestamp = tick, uid = src.Uid, targetUIDs = new[] { target.Uid }, skillID = skillID });
            SkillConfig conf = SkillConfig.dic[skillID];
            effects.Add(new BattleReportEffect
            {
                timestamp = tick + TurnMs / 2,
                uid = target.Uid,
                srcUID = src.Uid,
                buffIDs = new int[0],
                srcSkillImplID = conf.impSkillIds.Length > 0 ? conf.impSkillIds[0] : 0,
                curHP = target.HP,
                srcCurHP = src.HP,
            });
            tick += TurnMs;
        }
    }

    public static double Damage(int skillID, int lv)
    {
        double damage = 0;
        foreach (int impID in SkillConfig.dic[skillID].impSkillIds)
        {
            ImpSkillConfig imp;
            if (!ImpSkillConfig.dic.TryGetValue(impID, out imp) || imp.skillAddHp) continue;
            damage += imp.skillBaseHurt + imp.skillPerValue * lv + imp.skillConst;
        }
        return Math.Max(1, Math.Round(damage));
    }

    // A hero with the skills of SkillConfig it has, at full HP as the client counts it (HeroProp).
    public static Fighter HeroFighter(HeroWrap h, bool left)
    {
        var skills = new List<int>();
        var lvs = new List<int>();
        for (int i = 0; i < h.skillIDs.Length; i++)
        {
            if (!SkillConfig.dic.ContainsKey(h.skillIDs[i])) continue;
            skills.Add(h.skillIDs[i]);
            lvs.Add(i < h.skillLvs.Length ? Math.Max(1, h.skillLvs[i]) : 1);
        }
        return new Fighter { Uid = h.uid, HP = MaxHP(h), Skills = skills.ToArray(), SkillLvs = lvs.ToArray(), Left = left };
    }

    public static double MaxHP(HeroWrap h)
    {
        var hero = new HeroProp();
        try
        {
            hero.ParseWrap(h);
        }
        catch (NullReferenceException)
        {
            // ParseWrap's last step, the CurHP setter, looks for the client's battle frame (App.UI), which the
            // stand-in has not: the hero's props are set by then.
        }
        return Math.Max(1, hero.GetProp(UnitProp.PropDef.HP_MAX));
    }
}
