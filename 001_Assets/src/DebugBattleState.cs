/*
 * Both static hooks have empty bodies, so calling them leaves the hero and enemy lists unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// 调试战斗状态：编辑器调试时往战斗里追加英雄/怪物的钩子。
/// 正式客户端不注册该状态，钩子不改动队伍。
/// </summary>
internal class DebugBattleState : BattleState
{
    public static void DebugAddHeros(List<UnitProp> heros)
    {
    }

    public static void DebugAddEnemies(List<UnitProp>[] enemies)
    {
    }
}
