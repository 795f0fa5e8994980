/*
 * Game state that starts first-battle loading on entry if it has not begun, then polls it every
 * frame. Once all is loaded, it hides every frame, switches to the battle state and calls
 * StartBattle with 1.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
/// <summary>
///新手战斗资源预加载
/// </summary>
internal class BattlePreLoadState : BaseState
{
    public BattlePreLoadState()
        : base(StateID.BATTLE_PRE_LOAD_STATE) { }
    public override void Enter()
    {
        base.Enter();
        if (!App.FirstBattleMgr.IsStart())
        { App.FirstBattleMgr.Start(); }
    }
    public override void Exit()
    { base.Exit(); }
    private BattleState bs;
    public override void Update()
    {
        base.Update();
        if (App.FirstBattleMgr.IsAllLoaded())
        {
            App.UI.DeActiveAll(new FrameID[0]);
            bs = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
            bs.StartBattle(1);
        }
    }
}
