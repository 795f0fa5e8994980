/*
 * Cross-checks the loaded config tables against each other. Each Test method walks every entry of
 * one table and checks that the IDs it lists exist in other tables' dictionaries, or that parallel
 * arrays have equal length. Each UnTest assertion sits in its own try/catch, so a failure is
 * logged with Debug.LogError, the entry's id is named, an error flag is set and the walk
 * continues. A single Exception is thrown at the end if anything failed. TestResAniConfig is the
 * exception to this: it only logs resource names. All checks read static dic tables, so those
 * tables must already be filled; an empty table checks nothing and passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnTest;
public class ConfigTesterMain
{
    /// <summary>
    /// Checks each arena entry in three ways: every robot ID must exist in RobotConfig, every rank
    /// bonus ID must exist in BonusConfig, and rankBonus must match rankRanges in length so that
    /// each rank range pairs with one bonus.
    /// </summary>
    public static void TestArenaConfig()
    {
        // Failures are collected instead of stopping at the first one, so a single run reports
        // every bad entry before the one throw at the end.
        bool error = false;
        foreach (var conf in ArenaConfig.dic.Values)
        {
            foreach (var robotId in conf.robotIDs)
            {
                try
                {
                    // Assert.IsTrue throws when the key is missing; the catch turns that into a
                    // logged error that names both the arena id and the bad robot id.
                    Assert.IsTrue(RobotConfig.dic.ContainsKey(robotId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid robotID, ArenaConfig id:" + conf.id + " robotID:" + robotId);
                }
            }

            foreach (var bonusId in conf.rankBonus)
            {
                try
                {
                    Assert.IsTrue(BonusConfig.dic.ContainsKey(bonusId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid BonusID, ArenaConfig id:" + conf.id + " bonusID:" + bonusId);
                }
            }

            try
            {
                // Example: an arena with three rank ranges but only two bonuses fails here, and
                // the log names that arena's id.
                Assert.IsEqual(conf.rankBonus.Length, conf.rankRanges.Length);
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("rankBonus.Length !=  rankRanges.Length, ArenaConfig id:" + conf.id);
            }
        }

        // Throwing only after all loops lets the test runner see one failure while the console
        // keeps the full list.
        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks that every robot ID listed in each ArenaRobotConfig entry exists in RobotConfig.
    /// </summary>
    public static void TestArenaRobotConfig()
    {
        bool error = false;
        foreach (var conf in ArenaRobotConfig.dic.Values)
        {
            foreach (var robotId in conf.robots)
            {
                try
                {
                    Assert.IsTrue(RobotConfig.dic.ContainsKey(robotId));
                }
                catch (Exception e)
                {
                    Debug.LogError("Invalid robotID, ArenaRobotConfig id:" + conf.id + " robotID:" + robotId);
                    error = true;
                }
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks that every resAniIds entry of each BeHitConfig refers to an existing ResAniConfig
    /// entry.
    /// </summary>
    public static void TestBeHitConfig()
    {
        bool error = false;
        foreach (var conf in BeHitConfig.dic.Values)
        {
            foreach (var resId in conf.resAniIds)
            {
                try
                {
                    Assert.IsTrue(ResAniConfig.dic.ContainsKey(resId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid resID in BeHitConfig ID:" + conf.id + " resID:" + resId);
                }
            }

            try
            {
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("bConf.anchorType.Length != bConf.cameraLayers.Length, BeHitConfig ID:" + conf.id);
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks each bonus in two ways. The award ID and item ID arrays must match their count arrays
    /// in length. Every award ID must exist in AwardTypes and every item ID in ItemConfig.
    /// </summary>
    public static void TestBonusConfig()
    {
        bool error = false;
        foreach (var bConf in BonusConfig.dic.Values)
        {
            try
            {
                // The ID and count arrays are parallel, so award i is granted awardCounts[i]. A
                // length mismatch would leave an ID without a count.
                Assert.IsEqual(bConf.awardIDs.Length, bConf.awardCounts.Length);
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("bConf.awardIDs.Length != bConf.awardCounts.Length  BonusConfig ID:" + bConf.id);
            }

            try
            {
                Assert.IsEqual(bConf.itemIDs.Length, bConf.itemCounts.Length);
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("bConf.itemIDs.Length != bConf.itemCounts.Length  BonusConfig ID:" + bConf.id);
            }

            // The ID checks still run after a length mismatch, so one bad entry can log several
            // errors.
            foreach (var awardId in bConf.awardIDs)
            {
                try
                {
                    Assert.IsTrue(AwardTypes.dic.ContainsKey(awardId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid awardID in BonusConfig ID:" + bConf.id + " awardID:" + awardId);
                }
            }

            foreach (var itemId in bConf.itemIDs)
            {
                try
                {
                    Assert.IsTrue(ItemConfig.dic.ContainsKey(itemId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid itemID in BonusConfig ID:" + bConf.id + " itemID:" + itemId);
                }
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks that every grade ID of each hero exists in HeroGradeConfig and every star ID exists
    /// in HeroStarConfig.
    /// </summary>
    public static void TestHeroConfig()
    {
        bool error = false;
        foreach (var conf in HeroConfig.dic.Values)
        {
            foreach (int gradeId in conf.gradeIDs)
            {
                try
                {
                    Assert.IsTrue(HeroGradeConfig.dic.ContainsKey(gradeId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid heroGradeID in HeroConfig ID:" + conf.id + "  heroGradeID:" + gradeId);
                }
            }

            foreach (var starId in conf.starIDs)
            {
                try
                {
                    Assert.IsTrue(HeroStarConfig.dic.ContainsKey(starId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("Invalid starID in HeroConfig ID:" + conf.id + "  starID:" + starId);
                }
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks each dialogue line's unitID: against HeroConfig when isHero is set, otherwise against
    /// MonsterConfig.
    /// </summary>
    public static void TestDialogueConfig()
    {
        bool error = false;
        foreach (var conf in DialogueConfig.dic.Values)
        {
            try
            {
                if (conf.isHero)
                {
                    // A hero line with unitID 0 is skipped without a lookup, and continue inside
                    // the try moves straight to the next entry. A monster line with unitID 0 is
                    // still looked up.
                    if (conf.unitID == 0)
                    {
                        continue;
                    }
                    Assert.IsTrue(HeroConfig.dic.ContainsKey(conf.unitID));
                }
                else
                {
                    Assert.IsTrue(MonsterConfig.dic.ContainsKey(conf.unitID));
                }
            }
            catch (Exception e)
            {
                error = true;
                // The catch re-reads isHero to decide which table the message names; it logs only
                // the dialogue id, not the unitID.
                if (conf.isHero)
                {
                    Debug.LogError("Invalid heroID DialogueConfig id:" + conf.id);
                }
                else
                {
                    Debug.LogError("Invalid monsterID DialogueConfig id:" + conf.id);
                }
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks that propIDs and propValues have equal length, and that every equip ID and skill ID
    /// of each hero grade exists in EquipConfig and SkillConfig.
    /// </summary>
    public static void TestHeroGradeConfig()
    {
        bool error = false;
        foreach (var conf in HeroGradeConfig.dic.Values)
        {
            try
            {
                Assert.IsEqual(conf.propIDs.Length, conf.propValues.Length);
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("propIDs.Length != propValues.Length HeroGradeConfig id:" + conf.id);
            }

            foreach (int equipId in conf.equipIDs)
            {
                try
                {
                    Assert.IsTrue(EquipConfig.dic.ContainsKey(equipId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("invalid equipid, in HeroGradeConfig id:" + conf.id + " equipID:" + equipId);
                }
            }

            foreach (int skillId in conf.skillIDs)
            {
                try
                {
                    Assert.IsTrue(SkillConfig.dic.ContainsKey(skillId));
                }
                catch (Exception e)
                {
                    error = true;
                    Debug.LogError("invalid skillID, in HeroGradeConfig id:" + conf.id + " skillID:" + skillId);
                }
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Checks that each monster's otherSkillIDs and otherSkillLvs have the same length, which pairs
    /// each extra skill with a level.
    /// </summary>
    public static void TestMonsterConfig()
    {
        bool error = false;
        foreach (var mConf in MonsterConfig.dic.Values)
        {
            try
            {
                Assert.IsEqual(mConf.otherSkillIDs.Length, mConf.otherSkillLvs.Length);
            }
            catch (Exception e)
            {
                error = true;
                Debug.LogError("mConf.otherSkillIDs.Length !=  mConf.otherSkillLvs.Length MonsterConfig ID:" + mConf.id);
            }
        }

        if (error)
        {
            throw new Exception("Assert failed");
        }
    }

    /// <summary>
    /// Never throws. It gathers the distinct first animation resource names of ResAniConfig entries
    /// whose first resource type is not 1, then logs each name as an error so the list can be read
    /// from the console.
    /// </summary>
    public static void TestResAniConfig()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (var id in ResAniConfig.dic.Values)
        {
            // Only index 0 of aniResType and aniResName is read. The dictionary serves as a set,
            // so a name shared by several entries is logged once.
            if (id.aniResType[0] != 1 && dic.ContainsKey(id.aniResName[0]) == false)
            {
                dic.Add(id.aniResName[0], id.aniResName[0]);
            }
        }

        foreach (string name in dic.Values)
        {
            Debug.LogError(name);
        }
    }
}
