// Stands in for the game's server: heroes, equipment, skins, items, teams and the player's name and icon.
// Each request is checked whole before anything changes; a refusal is an exception (PlayerError with its text).
//   heroUnlock(heroID)             -> HeroConfig unlockItemCount of unlockItemID (the soul stones) for a hero
//                                     not owned: ItemAddOrUpdate, HeroAddOrUpdate (the new hero as NewHero makes it),
//                                     the tasks that count heroes
//   heroAdvanced(uid)              -> every equipment of the grade's HeroGradeConfig worn and a next grade in
//                                     gradeIDs: the grade + 1, the equipment gone, the new grade's skills at 1:
//                                     HeroAddOrUpdate, HeroGradeUpSuc(old, new, no bonus)
//   heroEvolution(uid)             -> the star's HeroStarConfig upgradeItemCount of upgradeItemID, below the last
//                                     star: ItemAddOrUpdate, HeroAddOrUpdate, HeroStarUpSuc(old, new)
//   heroSkillUp(skillID, heroID)   -> a learnt skill that levels (SkillConfig noUpgrade unset) below the hero's
//                                     level (with the skins' levels, as the client shows it), one SP and
//                                     SkillUpCostConfig's cost (by the skill's level) in coin:
//                                     PlayerUpdateSP, PlayerUpdateCoin, HeroAddOrUpdate, HeroSkillUpSuc
//   heroEquip(uid, equipID)        -> an equipment of the grade, not worn, in the bag, EquipConfig lvRequred
//                                     reached: ItemAddOrUpdate, HeroAddOrUpdate, HeroEquipSuc(old, new)
//   heroEquipEnch(ids, counts, uid, equipID, consume)
//                                  -> enhancement exp for a worn equipment below its last enchantExps level:
//                                     consume 1: the items' ItemConfig enchantExp (up to what is left) at
//                                     enchantCoinCost coin an exp; consume 2 (VIPConfig oneClickEnchant): all
//                                     that is left at enchantGoldCost gold an exp: ItemAddOrUpdate,
//                                     PlayerUpdateCoin/Gold, HeroAddOrUpdate, EquipEnhanceSucc(equipID), the
//                                     enhancement tasks
//   heroUseItem(uid, itemID, n)    -> n of an ItemConfig useType EAT item, useParam hero exp each, up to the
//                                     last exp of the player's LevelConfig maxHeroLv: ItemAddOrUpdate, HeroAddOrUpdate
//   heroUnlockSkin(uid, skinID)    -> HeroSkinConfig unlockGold gold for a locked skin of the hero: level 0,
//                                     worn: PlayerUpdateGold, HeroAddOrUpdate, HeroSkinUnlockSucc(skin index)
//   heroSetSkinIdx(uid, idx)       -> 0 (the hero's own look) or an unlocked skin: HeroAddOrUpdate
//   heroStrengthSkin(uid, skinID, useGold)
//                                  -> the level's HeroSkinStrength costItemCount of costItemID, or costGold gold:
//                                     the level + 1 (the stand-in never fails): ItemAddOrUpdate/PlayerUpdateGold,
//                                     HeroAddOrUpdate, HeroSkinStrenResult(level)
//   heroStrengthSkinAuto(uid, skinID, destLv)
//                                  -> the same with items, level after level up to destLv or while the items
//                                     last: ItemAddOrUpdate, HeroAddOrUpdate, HeroSkinStrenResultAuto(levels)
//   heroTransferSkin(srcUID, srcSkinID, destUID, destSkinID)
//                                  -> the source skin's level (HeroSkinTransfer costGold by that level) moves to
//                                     a lower unlocked skin of another hero, the source falls back to 0:
//                                     PlayerUpdateGold, HeroAddOrUpdate([src, dest]), HeroSkinTransSucc
//   itemSale(itemID, n)            -> n items at ItemConfig salePrice coin each: ItemAddOrUpdate, PlayerUpdateCoin
//   itemSynthesis(itemID)          -> one of an item with mixRequreIDs: each requirement from the bag, a missing
//                                     one that can be forged forged first, a missing fragment replaced by up
//                                     to mixInsteadLimit universal fragments (ItemProp.InsteadItemID); mixCost
//                                     coin for each forging: ItemAddOrUpdate, PlayerUpdateCoin
//   heroTeams(teamID, uids)        -> the owned heroes of uids (0: an empty place), one to five, no hero twice:
//                                     TeamAddOrUpdate([team])
//   playerResetName(name)          -> a name that is not empty and no other player's: PlayerResetName
//   playerResetIcon(icon)          -> the icon of a hero the player owns: PlayerResetIcon
//   pvpCreateTeam(name, uids)      -> the arena team (once): its name, the heroes as the defence team (7), the last
//                                     rank: TeamAddOrUpdate([team 7]), ArenaTeamCreate(arena)
//   getAcAward(code)               -> a gift code of GiftCodes, once a player: its awards and items,
//                                     FundGetBouns([bonus]) (the client shows it as awards)
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int MaxTeamHeroes = 5;
    const int ArenaDefenceTeam = 7;
    const int EnchantWithItems = 1;
    const int EnchantWithGold = 2;
    // TaskConditions: "Enhance equipment {param1} times".
    const int EnhanceTaskCondition = 5;

    // The gift codes the stand-in knows. HEROPACK gives what the hero, equipment, skin and item screens
    // use: team exp to level 10, coin, gold, soul stones to summon Shield Guard and to star up Blade Knight,
    // the six grade 1 equipments, fragments to forge an Iron Sword, potions, stones, junk and skin essence.
    static readonly Dictionary<string, BonusWrap> GiftCodes = new Dictionary<string, BonusWrap>
    {
        {
            "HEROPACK", new BonusWrap
            {
                bonusTypes = new[] { (int)PlayerProp.AwardType.EXP, (int)PlayerProp.AwardType.COIN, (int)PlayerProp.AwardType.GOLD },
                bonusCounts = new[] { 915, 100000, 1000 },
                itemIDs = new[] { 1002, 1001, 20011, 20012, 20013, 20014, 20015, 20016, 30021, 49999, 6001, 6002, 6101, 6201, 6202, 6401 },
                itemCounts = new[] { 10, 20, 1, 1, 1, 1, 1, 1, 5, 2, 10, 5, 10, 5, 2, 20 },
                heroIDs = new int[0],
            }
        },
        {
            // BOSSPACK (ArenaHandlers/BossHandlers): team exp to level 12 (the world boss opens there), gold
            // and coin for the arena's and the boss's buys.
            "BOSSPACK", new BonusWrap
            {
                bonusTypes = new[] { (int)PlayerProp.AwardType.EXP, (int)PlayerProp.AwardType.COIN, (int)PlayerProp.AwardType.GOLD },
                bonusCounts = new[] { 1386, 100000, 1000 },
                itemIDs = new int[0],
                itemCounts = new int[0],
                heroIDs = new int[0],
            }
        },
    };

    // ---- heroes ----

    public void heroUnlock(Session s, int heroID)
    {
        PlayerData p = PlayerOf(s);
        if (!HeroConfig.dic.ContainsKey(heroID)) throw new InvalidOperationException("no hero " + heroID);
        HeroConfig conf = HeroConfig.dic[heroID];
        if (Array.Exists(p.Full.heros, h => h.hero_id == heroID)) throw new InvalidOperationException(conf.name + " is already yours");
        if (ItemCount(p, conf.unlockItemID) < conf.unlockItemCount) throw new InvalidOperationException("Not enough soul stones to summon " + conf.name + ".");
        AddItem(s, conf.unlockItemID, -conf.unlockItemCount);
        HeroWrap hero = NewHero(p, heroID);
        p.Full.heros = Append(p.Full.heros, hero);
        s.Client.HeroAddOrUpdate(new[] { hero });
        TaskProgress(s, TaskConditionHeroes, 0);
    }

    public void heroAdvanced(Session s, long heroUID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        HeroConfig conf = HeroConfig.dic[hero.hero_id];
        if (hero.grade >= conf.gradeIDs.Length) throw new InvalidOperationException(conf.name + " has reached the highest grade.");
        foreach (int equipID in HeroGradeConfig.dic[conf.gradeIDs[hero.grade - 1]].equipIDs)
        {
            if (Array.IndexOf(hero.equipIDs, equipID) < 0) throw new InvalidOperationException(conf.name + " needs all six pieces of equipment to grade up.");
        }
        HeroWrap old = CopyHero(hero);
        hero.grade++;
        hero.equipIDs = new int[0];
        hero.equipExps = new int[0];
        foreach (int skillID in HeroGradeConfig.dic[conf.gradeIDs[hero.grade - 1]].skillIDs)
        {
            if (Array.IndexOf(hero.skillIDs, skillID) >= 0) continue;
            hero.skillIDs = Append(hero.skillIDs, skillID);
            hero.skillLvs = Append(hero.skillLvs, 1);
        }
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroGradeUpSuc(old, hero, new BonusWrap { bonusTypes = new int[0], bonusCounts = new int[0], itemIDs = new int[0], itemCounts = new int[0], heroIDs = new int[0] });
    }

    public void heroEvolution(Session s, long heroUID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        HeroConfig conf = HeroConfig.dic[hero.hero_id];
        if (hero.star >= conf.starIDs.Length) throw new InvalidOperationException(conf.name + " has reached the highest star.");
        HeroStarConfig star = HeroStarConfig.dic[conf.starIDs[hero.star - 1]];
        if (ItemCount(p, star.upgradeItemID) < star.upgradeItemCount) throw new InvalidOperationException("Not enough soul stones to star up " + conf.name + ".");
        HeroWrap old = CopyHero(hero);
        AddItem(s, star.upgradeItemID, -star.upgradeItemCount);
        hero.star++;
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroStarUpSuc(old, hero);
    }

    public void heroSkillUp(Session s, int skillID, int heroID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = Array.Find(p.Full.heros, h => h.hero_id == heroID);
        if (hero == null) throw new InvalidOperationException("no such hero");
        int i = Array.IndexOf(hero.skillIDs, skillID);
        if (i < 0 || !SkillConfig.dic.ContainsKey(skillID)) throw new InvalidOperationException("The hero has not learnt this skill yet.");
        if (SkillConfig.dic[skillID].noUpgrade) throw new InvalidOperationException("This skill grows with the hero.");
        int lv = hero.skillLvs[i];
        if (lv >= HeroLevel(hero)) throw new InvalidOperationException("A skill cannot pass the hero's level.");
        if (!SkillUpCostConfig.dic.ContainsKey(lv)) throw new InvalidOperationException("The skill has reached its highest level.");
        PlayerWrap w = p.Player;
        SettleSP(w);
        if (w.sp < 1) throw new InvalidOperationException("No skill points left.");
        Spend(s, (int)PlayerProp.AwardType.COIN, SkillUpCostConfig.dic[lv].cost);
        w.sp--;
        s.Client.PlayerUpdateSP(w.sp, w.lastSPTime);
        hero.skillLvs[i]++;
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroSkillUpSuc(hero.uid, skillID);
    }

    // ---- equipment ----

    public void heroEquip(Session s, long heroUID, int equipID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        HeroConfig conf = HeroConfig.dic[hero.hero_id];
        if (Array.IndexOf(HeroGradeConfig.dic[conf.gradeIDs[hero.grade - 1]].equipIDs, equipID) < 0) throw new InvalidOperationException("This equipment is not for the hero's grade.");
        if (Array.IndexOf(hero.equipIDs, equipID) >= 0) throw new InvalidOperationException("The hero already wears it.");
        if (ItemCount(p, equipID) < 1) throw new InvalidOperationException("You have no " + ItemConfig.dic[equipID].name + ".");
        if (HeroLevel(hero) < EquipConfig.dic[equipID].lvRequred) throw new InvalidOperationException("Requires hero level " + EquipConfig.dic[equipID].lvRequred + ".");
        HeroWrap old = CopyHero(hero);
        AddItem(s, equipID, -1);
        hero.equipIDs = Append(hero.equipIDs, equipID);
        hero.equipExps = Append(hero.equipExps, 0);
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroEquipSuc(old, hero);
    }

    public void heroEquipEnch(Session s, int[] itemIDs, int[] itemIDCounts, long heroUID, int equipID, int consume)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        int e = Array.IndexOf(hero.equipIDs, equipID);
        if (e < 0) throw new InvalidOperationException("The hero does not wear this equipment.");
        EquipConfig equip = EquipConfig.dic[equipID];
        int total = 0;
        foreach (int exp in equip.enchantExps) total += exp;
        int left = total - hero.equipExps[e];
        if (equip.enchantExps.Length == 0 || left <= 0) throw new InvalidOperationException("This equipment cannot be enhanced further.");
        int gained;
        if (consume == EnchantWithGold)
        {
            if (!VIPConfig.dic[p.Player.vip].oneClickEnchant) throw new InvalidOperationException("One-tap enhancement needs a higher VIP level.");
            gained = left;
            Spend(s, (int)PlayerProp.AwardType.GOLD, (long)gained * equip.enchantGoldCost);
        }
        else if (consume == EnchantWithItems)
        {
            if (itemIDs.Length != itemIDCounts.Length) throw new InvalidOperationException("bad item list");
            int stuff = 0;
            for (int i = 0; i < itemIDs.Length; i++)
            {
                if (!ItemConfig.dic.ContainsKey(itemIDs[i]) || ItemConfig.dic[itemIDs[i]].enchantExp <= 0) throw new InvalidOperationException("This item does not enhance equipment.");
                if (itemIDCounts[i] <= 0 || ItemCount(p, itemIDs[i]) < itemIDCounts[i]) throw new InvalidOperationException("Not enough " + ItemConfig.dic[itemIDs[i]].name + ".");
                stuff += ItemConfig.dic[itemIDs[i]].enchantExp * itemIDCounts[i];
            }
            if (stuff <= 0) throw new InvalidOperationException("Choose materials to feed the equipment.");
            gained = Math.Min(stuff, left);
            Spend(s, (int)PlayerProp.AwardType.COIN, (long)gained * equip.enchantCoinCost);
            for (int i = 0; i < itemIDs.Length; i++) AddItem(s, itemIDs[i], -itemIDCounts[i]);
        }
        else
        {
            throw new InvalidOperationException("bad enhancement " + consume);
        }
        hero.equipExps[e] += gained;
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.EquipEnhanceSucc(equipID);
        TaskProgress(s, EnhanceTaskCondition, 1);
    }

    // ---- items ----

    public void heroUseItem(Session s, long heroUID, int itemID, int count)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        if (!ItemConfig.dic.ContainsKey(itemID) || ItemConfig.dic[itemID].useType != (int)ItemConfig.UseType.EAT) throw new InvalidOperationException("This item cannot be used on a hero.");
        if (count <= 0 || ItemCount(p, itemID) < count) throw new InvalidOperationException("No more of this item left.");
        int maxLv = LevelConfig.dic[p.Player.level].maxHeroLv;
        if (HeroProp.CalcLevel(hero.hero_exp) >= maxLv) throw new InvalidOperationException("The hero has reached the highest level your team allows.");
        AddItem(s, itemID, -count);
        int lastExp = HeroLevelConfig.dic.ContainsKey(maxLv + 1) ? HeroLevelConfig.dic[maxLv + 1].expRequire - 1 : int.MaxValue;
        hero.hero_exp = (int)Math.Min(lastExp, (long)hero.hero_exp + (long)ItemConfig.dic[itemID].useParam * count);
        s.Client.HeroAddOrUpdate(new[] { hero });
    }

    public void itemSale(Session s, int itemID, int count)
    {
        PlayerData p = PlayerOf(s);
        if (!ItemConfig.dic.ContainsKey(itemID)) throw new InvalidOperationException("no item " + itemID);
        if (count <= 0 || ItemCount(p, itemID) < count) throw new InvalidOperationException("You do not have that many to sell.");
        AddItem(s, itemID, -count);
        AddAward(s, (int)PlayerProp.AwardType.COIN, ItemConfig.dic[itemID].salePrice * count);
    }

    public void itemSynthesis(Session s, int itemID)
    {
        PlayerData p = PlayerOf(s);
        if (!ItemConfig.dic.ContainsKey(itemID) || ItemConfig.dic[itemID].mixRequreIDs.Length == 0) throw new InvalidOperationException("This item cannot be forged.");
        var bag = new Dictionary<int, int>();
        foreach (ItemWrap item in p.Full.items) bag[item.itemID] = item.itemCount;
        long coin = 0;
        if (!Forge(bag, itemID, 1, ref coin)) throw new InvalidOperationException("Not enough materials to forge this.");
        Spend(s, (int)PlayerProp.AwardType.COIN, coin);
        foreach (KeyValuePair<int, int> item in bag)
        {
            int change = item.Value - ItemCount(p, item.Key);
            if (item.Key != itemID && change != 0) AddItem(s, item.Key, change);
        }
        AddItem(s, itemID, 1);
    }

    // Takes from bag what forging `times` of itemID needs (forging missing parts first), adds the coin it costs;
    // false if the bag cannot pay for it.
    static bool Forge(Dictionary<int, int> bag, int itemID, int times, ref long coin)
    {
        ItemConfig conf = ItemConfig.dic[itemID];
        coin += (long)conf.mixCost * times;
        for (int i = 0; i < conf.mixRequreIDs.Length; i++)
        {
            int partID = conf.mixRequreIDs[i];
            int need = conf.mixRequreCounts[i] * times;
            int have;
            bag.TryGetValue(partID, out have);
            bag[partID] = Math.Max(0, have - need);
            int missing = need - have;
            if (missing <= 0) continue;
            if (ItemConfig.dic[partID].mixRequreIDs.Length > 0)
            {
                if (!Forge(bag, partID, missing, ref coin)) return false;
                continue;
            }
            int instead;
            bag.TryGetValue(ItemProp.InsteadItemID, out instead);
            if (missing > conf.mixInsteadLimit * times || instead < missing) return false;
            bag[ItemProp.InsteadItemID] = instead - missing;
        }
        return true;
    }

    // ---- skins ----

    public void heroUnlockSkin(Session s, long heroUID, int skinID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        int k = SkinIndex(hero, skinID);
        if (hero.skinLvs[k] >= 0) throw new InvalidOperationException("This skin is already unlocked.");
        Spend(s, (int)PlayerProp.AwardType.GOLD, HeroSkinConfig.dic[skinID].unlockGold);
        hero.skinLvs[k] = 0;
        hero.skinMaxLvs[k] = Math.Max(0, hero.skinMaxLvs[k]);
        hero.skinIdx = k + 1;
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroSkinUnlockSucc(hero.skinIdx);
    }

    public void heroSetSkinIdx(Session s, long heroUID, int skinIdx)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        if (skinIdx < 0 || skinIdx > hero.skinIDs.Length || (skinIdx > 0 && hero.skinLvs[skinIdx - 1] < 0)) throw new InvalidOperationException("This skin is locked.");
        hero.skinIdx = skinIdx;
        s.Client.HeroAddOrUpdate(new[] { hero });
    }

    public void heroStrengthSkin(Session s, long heroUID, int skinID, bool useGold)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        int k = UnlockedSkin(hero, skinID);
        HeroSkinStrength cost = SkinStrength(skinID, hero.skinLvs[k]);
        if (useGold)
        {
            Spend(s, (int)PlayerProp.AwardType.GOLD, cost.costGold);
        }
        else
        {
            if (ItemCount(p, cost.costItemID) < cost.costItemCount) throw new InvalidOperationException("Not enough " + ItemConfig.dic[cost.costItemID].name + ".");
            AddItem(s, cost.costItemID, -cost.costItemCount);
        }
        StrengthenSkin(hero, k);
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroSkinStrenResult(hero.skinLvs[k]);
    }

    public void heroStrengthSkinAuto(Session s, long heroUID, int skinID, int destLv)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap hero = OwnedHero(p, heroUID);
        int k = UnlockedSkin(hero, skinID);
        if (destLv <= hero.skinLvs[k]) throw new InvalidOperationException("Choose a higher level.");
        var levels = new List<int>();
        int itemID = 0, used = 0, have = 0;
        while (hero.skinLvs[k] < destLv && hero.skinLvs[k] < HeroSkinConfig.dic[skinID].strengthIDs.Length - 1)
        {
            HeroSkinStrength cost = SkinStrength(skinID, hero.skinLvs[k]);
            if (itemID == 0)
            {
                itemID = cost.costItemID;
                have = ItemCount(p, itemID);
            }
            if (cost.costItemID != itemID || have - used < cost.costItemCount) break;
            used += cost.costItemCount;
            StrengthenSkin(hero, k);
            levels.Add(hero.skinLvs[k]);
        }
        if (levels.Count == 0) throw new InvalidOperationException("Not enough " + (itemID > 0 ? ItemConfig.dic[itemID].name : "materials") + ".");
        AddItem(s, itemID, -used);
        s.Client.HeroAddOrUpdate(new[] { hero });
        s.Client.HeroSkinStrenResultAuto(levels.ToArray());
    }

    public void heroTransferSkin(Session s, long srcHeroUID, int srcSkinID, long destHeroUID, int destSkinID)
    {
        PlayerData p = PlayerOf(s);
        HeroWrap src = OwnedHero(p, srcHeroUID);
        HeroWrap dest = OwnedHero(p, destHeroUID);
        if (src == dest) throw new InvalidOperationException("Choose two different heroes.");
        int from = UnlockedSkin(src, srcSkinID);
        int to = UnlockedSkin(dest, destSkinID);
        int lv = src.skinLvs[from];
        if (lv <= dest.skinLvs[to] || !HeroSkinTransfer.dic.ContainsKey(lv)) throw new InvalidOperationException("The second skin is already as strong.");
        Spend(s, (int)PlayerProp.AwardType.GOLD, HeroSkinTransfer.dic[lv].costGold);
        dest.skinLvs[to] = lv;
        dest.skinMaxLvs[to] = Math.Max(dest.skinMaxLvs[to], lv);
        src.skinLvs[from] = 0;
        s.Client.HeroAddOrUpdate(new[] { src, dest });
        s.Client.HeroSkinTransSucc();
    }

    static int SkinIndex(HeroWrap hero, int skinID)
    {
        int k = Array.IndexOf(hero.skinIDs, skinID);
        if (k < 0 || !HeroSkinConfig.dic.ContainsKey(skinID)) throw new InvalidOperationException("The hero has no such skin.");
        return k;
    }

    static int UnlockedSkin(HeroWrap hero, int skinID)
    {
        int k = SkinIndex(hero, skinID);
        if (hero.skinLvs[k] < 0) throw new InvalidOperationException("This skin is locked.");
        return k;
    }

    // What strengthening a skin from level lv costs; refuses the last level.
    static HeroSkinStrength SkinStrength(int skinID, int lv)
    {
        int[] ids = HeroSkinConfig.dic[skinID].strengthIDs;
        if (lv >= ids.Length - 1) throw new InvalidOperationException("This skin is fully strengthened.");
        return HeroSkinStrength.dic[ids[lv]];
    }

    static void StrengthenSkin(HeroWrap hero, int k)
    {
        hero.skinLvs[k]++;
        hero.skinMaxLvs[k] = Math.Max(hero.skinMaxLvs[k], hero.skinLvs[k]);
    }

    // ---- team ----

    public void heroTeams(Session s, int teamID, long[] heroUIDs)
    {
        PlayerData p = PlayerOf(s);
        TeamWrap team = SetTeam(p, teamID, heroUIDs);
        s.Client.TeamAddOrUpdate(new[] { team });
    }

    TeamWrap SetTeam(PlayerData p, int teamID, long[] heroUIDs)
    {
        var heroes = new List<HeroWrap>();
        foreach (long uid in heroUIDs)
        {
            if (uid == 0) continue;
            HeroWrap hero = OwnedHero(p, uid);
            if (heroes.Contains(hero)) throw new InvalidOperationException("A hero can only be in a team once.");
            heroes.Add(hero);
        }
        if (heroes.Count == 0) throw new InvalidOperationException("Choose at least one hero.");
        if (heroes.Count > MaxTeamHeroes) throw new InvalidOperationException("A team has at most " + MaxTeamHeroes + " heroes.");
        TeamWrap team = Array.Find(p.Full.teams, t => t.teamID == teamID);
        if (team == null)
        {
            team = new TeamWrap { teamID = teamID };
            p.Full.teams = Append(p.Full.teams, team);
        }
        team.heros = heroes.ToArray();
        return team;
    }

    // ---- player ----

    public void playerResetName(Session s, string name)
    {
        PlayerData p = PlayerOf(s);
        name = (name ?? string.Empty).Trim();
        if (name.Length == 0) throw new InvalidOperationException("Type a name first.");
        foreach (PlayerData other in Store.All)
        {
            if (other != p && other.Player.name == name) throw new InvalidOperationException("This name is taken.");
        }
        p.Player.name = name;
        s.Client.PlayerResetName(name);
    }

    public void playerResetIcon(Session s, string icon)
    {
        PlayerData p = PlayerOf(s);
        bool owned = Array.Exists(p.Full.heros, h => FigureUnitConfig.dic.ContainsKey(HeroConfig.dic[h.hero_id].figureID)
            && Array.IndexOf(FigureUnitConfig.dic[HeroConfig.dic[h.hero_id].figureID].icon, icon) >= 0);
        if (!owned) throw new InvalidOperationException("Choose the icon of one of your heroes.");
        p.Player.icon = icon;
        s.Client.PlayerResetIcon(icon);
    }

    public void pvpCreateTeam(Session s, string name, long[] heroUIDs)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        name = (name ?? string.Empty).Trim();
        if (w.arenaUID > 0) throw new InvalidOperationException("You already have an arena team.");
        if (name.Length == 0) throw new InvalidOperationException("Type a team name first.");
        TeamWrap team = SetTeam(p, ArenaDefenceTeam, heroUIDs);
        int teams = 0;
        foreach (PlayerData other in Store.All)
        {
            if (other.Player.arenaUID > 0) teams++;
        }
        w.arenaUID = p.NewUid();
        w.arenaRank = ArenaRobotRanks() + teams + 1;   // below the robots of the rank teams
        w.arenaRankTop = w.arenaRank;
        p.ArenaName = name;
        s.Client.TeamAddOrUpdate(new[] { team });
        s.Client.ArenaTeamCreate(new ArenaWrap
        {
            uid = w.arenaUID,
            name = name,
            icon = w.icon,
            level = w.level,
            rank = w.arenaRank,
            maxRank = w.arenaRankTop,
            heros = team.heros,
        });
    }

    public void getAcAward(Session s, string Activation)
    {
        PlayerData p = PlayerOf(s);
        string code = (Activation ?? string.Empty).Trim().ToUpperInvariant();
        BonusWrap bonus;
        if (!GiftCodes.TryGetValue(code, out bonus)) throw new InvalidOperationException("This gift code is not valid.");
        if (p.UsedGiftCodes.Contains(code)) throw new InvalidOperationException("This gift code has already been used.");
        p.UsedGiftCodes.Add(code);
        GiveBonus(s, bonus.bonusTypes, bonus.bonusCounts, bonus.itemIDs, bonus.itemCounts);
        s.Client.FundGetBouns(new[] { bonus });
    }

    // ---- shared by the above ----

    static HeroWrap OwnedHero(PlayerData p, long uid)
    {
        HeroWrap hero = Array.Find(p.Full.heros, h => h.uid == uid);
        if (hero == null) throw new InvalidOperationException("You do not own this hero.");
        return hero;
    }

    static int ItemCount(PlayerData p, int itemID)
    {
        ItemWrap item = Array.Find(p.Full.items, i => i.itemID == itemID);
        return item != null ? item.itemCount : 0;
    }

    // The hero's level as the client shows and checks it: its exp's HeroLevelConfig level and its skins' levels.
    static int HeroLevel(HeroWrap hero)
    {
        int lv = HeroProp.CalcLevel(hero.hero_exp);
        foreach (int skinLv in hero.skinLvs)
        {
            if (skinLv >= 0) lv += HeroSkinStrength.arr[skinLv].levelHero;
        }
        return lv;
    }

    static HeroWrap CopyHero(HeroWrap h)
    {
        return new HeroWrap
        {
            uid = h.uid,
            hero_id = h.hero_id,
            hero_exp = h.hero_exp,
            create_time = h.create_time,
            star = h.star,
            grade = h.grade,
            equipIDs = (int[])h.equipIDs.Clone(),
            equipExps = (int[])h.equipExps.Clone(),
            skillIDs = (int[])h.skillIDs.Clone(),
            skillLvs = (int[])h.skillLvs.Clone(),
            campHP = h.campHP,
            campEP = h.campEP,
            runeWraps = (RuneWrap[])h.runeWraps.Clone(),
            lastBossTime = h.lastBossTime,
            skinIdx = h.skinIdx,
            skinIDs = (int[])h.skinIDs.Clone(),
            skinLvs = (int[])h.skinLvs.Clone(),
            skinMaxLvs = (int[])h.skinMaxLvs.Clone(),
        };
    }
}
