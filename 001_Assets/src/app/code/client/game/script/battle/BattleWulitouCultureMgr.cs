/*
 * Helper the battle uses for unit queries and move callbacks. It finds units by prop reference to
 * trigger or test active skills, and watches unit x positions to start camera follow and the
 * fade-out to the next wave. It also answers battle-type and last-wave questions, and follows
 * summon ownership recursively so nested summons count as the caller's.
 */
using System.Collections.Generic;

class BattleWulitouCultureMgr
{
    BattleMgr m_Battle;

    public BattleWulitouCultureMgr(BattleMgr battle)
    {
        m_Battle = battle;
    }
	BattleState aBattleState 
	{
		get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
	}

    public void TriggerActiveSkill(UnitProp prop)
    {
        foreach (BevUnit unit in m_Battle.aBevUnitList)
        {
            if (unit.aUnitAttribute.aUnitProp == prop)
            {
                unit.TriggerAcitveSkill(null);
            }
        }
    }

    public bool CheckCanTriggerActiveSkill(UnitProp prop)
    {
        foreach (BevUnit item in m_Battle.aBevUnitList)
        {
            if (item.aUnitAttribute.aUnitProp == prop)
            {
                // Units at or left of x 0, or beyond the scene width, cannot trigger even when the
                // skill is ready.
                if (item.aPostion.x < float.Epsilon || item.aPostion.x > BattleApp.aScene.GetSceneWidth())
                    return false;

                return item.CheckActiveSkillTrigger();
            }
        }

        return false;
    }

    /// <summary>
    /// Used as a move callback; it unregisters itself once the unit reaches moveCamPos, so camera
    /// follow is switched on a single time.
    /// </summary>
    public void MonitorUnitEnterBattle(BevUnit unit)
    {
        if (unit.aX >= BattleInitConfig.dic[0].moveCamPos)
        {
            BattleApp.aCam.aCamFollowUnitMove = true;
            unit.aUnitMove.UnRegisterMoveCallback();
        }
    }

    public void MonitorUnitMoveToNextWave(BevUnit unit)
    {
        // Reaching fadeOutPos preloads upcoming units and effects and starts the scene fade-out.
        // It then removes every unit's move callback, so this block runs once.
        if (unit.aX >= BattleInitConfig.dic[0].fadeOutPos)
        {
            if (aBattleState.BattleType == BattleType.PVE)
            {
                PreLoaderMgr.LoadEnemyUnit(aBattleState.PveID, aBattleState.CurWave, null);
            }

            List<UnitProp> props = new List<UnitProp>();
            props.AddRange(aBattleState.Heros);
            props.AddRange(aBattleState.Enemies[aBattleState.CurWave - 1]);
            PreLoaderMgr.LoadEffect(props, 0.01f, 100);
            BattleApp.aScene.aFadeOutScene = true;

            foreach (BevUnit item in m_Battle.aBevUnitList)
            {
                item.aUnitMove.UnRegisterMoveCallback();
            }
        }
    }

    public bool IsRePlay()
    {
        if (aBattleState.BattleType == BattleType.PVP_REPLAY || aBattleState.BattleType == BattleType.PVP ||
            aBattleState.BattleType == BattleType.BOSS)
            return true;
        return false;
    }

    public bool IsLastWave()
    {
        // Enemies.Length also counts empty wave entries, unlike BattleWaveMgr's wave count.
        if (aBattleState.CurWave >= aBattleState.Enemies.Length)
            return true;
        return false;
    }

    public void ShowBattleUIOfBecaller(BevUnit caller)
    {
        foreach (var item in m_Battle.aBevUnitList)
        {
            //非召唤单位
            if (item.GetOwner() == null)
                continue;

            //死亡
            if (item.GetDeadState())
                continue;

            if (!item.GetCanReplaceOwner())
                continue;

            if (RelativelyInItemAndCaller(item, caller))
            {
                item.ShowBattleUIOfBecaller(caller);
            }
        }
    }

    /// <summary>
    /// Walks the owner chain: if A summoned B and B summoned C, then C relates to caller A through
    /// B.
    /// </summary>
    bool RelativelyInItemAndCaller(BevUnit item, BevUnit caller)
    {
        if (item.GetOwner() == caller)
            return true;

        if (item.GetOwner() == null)
            return false;

        return RelativelyInItemAndCaller(item.GetOwner(), caller);
    }
}
