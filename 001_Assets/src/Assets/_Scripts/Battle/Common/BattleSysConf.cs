/*
 * Holds battle-wide names and numbers: animator and effect trigger strings, animation clip names,
 * two scene ids, screen sizes and a few layout values that can change at runtime. Effect compares
 * FxAni messages against FX_END_TRIGGER.
 */
using UnityEngine;

class BattleSysConf
{
    public const string STR_ATTACK_TRIGGER = "attack";
    public const string STR_SKILL_ATTACK_TRIGGER = "skill_attack";
    public const string STR_FLASH_TRIGGER = "flash";
    public const string STR_SKILL_FLASH_TRIGGER = "skill_flash";
    public const string STR_SPECIAL_ATTACK = "special";
    public const string STR_SKILL_ANIMATION_CAST = "cast";
    public const string STR_CALL_UNIT = "callunit";
    public const string STR_SKILL_REVIVE = "revive";
    public const string STR_DEAD = "dead";
    public const string STR_SKILL_LOCK = "lock";
    /// <summary>
    /// These two are int values despite the STR_ prefix.
    /// </summary>
    public const int STR_PVP_SCENE = 103;
    public const int STR_BOSS_SCENE = 116;
    public const string FX_ATTACK_TRIGGER = "attack";
    public const string FX_END_TRIGGER = "end";
    public const string FX_ADDHP_TRIGGER = "addHp";
    public const string FX_BEHIT_TRIGGER = "beHit";
    public const string BUNDLE = ".bundle";
    public const string ANI_IDLE = "idle";
    public const string ANI_DEAD = "dead";
    public const string ANI_MOVE = "move";
    public const string ANI_STOP = "stop";
    public const string ANI_WIN = "win";
    public const string ANI_HIT = "hit";

    /// <summary>
    /// Static rather than const, so any code can change these and every later reader sees the new
    /// value.
    /// </summary>
    public static float BattleBottomBoard = 210;
    public static float BattleTopBoard = 380;

    public static float UnitBossOriScale = 1.4f;
    public static Vector3 UnitSkillScale = Vector3.one;
    public static float UnitPosZScale = 3;

    /// <summary>
    /// 1136x640 is also the resolution DebugBattle sets, and 1136 is the width DebugUnitFigure
    /// divides by.
    /// </summary>
    public const int ScreenWidth = 1136;
    public const int ScreenHeight = 640;
    public const int SceneWidth1704 = 1400;
    public const int SceneWidth1136 = 1136;
}
