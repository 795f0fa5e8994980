/// <summary>
/// Handles world-boss messages from the server: HP updates, battle playback, boosts, revives, boss
/// info and end-of-fight bonuses. It clears the connecting frame when a reply arrives and pushes
/// the new data into the boss and damage-rank frames. Several methods use GetFrame, so they update
/// these frames even when they are not shown. BossBonus finishes by calling BossStart, which asks
/// the server for boss info again only while the boss frame is active.
/// </summary>
class BossCmder {

    public void BossUpdateHp(double bossHP, BossDamWrap wrap)
    {
        Logger.LogMsg("client BossUpdateHp dam:" + wrap.damage);

        //更新boss界面
        BossFrame bossFrame = App.UI.GetActivedFrame(FrameID.BOSS_FRAME) as BossFrame;
        if (bossFrame != null)
        {
            bossFrame.UpdateHp(bossHP, wrap);
        }

        //刷新排行界面
        BossHurtRankFrame bossRankFrame = App.UI.GetFrame(FrameID.BOSS_HURT_RANK_FRAME) as BossHurtRankFrame;
        // The rank frame is updated with GetFrame, so it gets the damage even when it is not
        // active.
        bossRankFrame.UpdateHp(wrap);
    }

    public void BossPlayBattle(BossBattleReport wrap)
    {
        Logger.LogMsg("client BossPlayBattle");

        // The flag is cleared before the battle state is entered.
        BossFrame.IsConServToBattle = false;
        //取消服务器端等待提示框
        if (App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) != null)
        {
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
        }

        var state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
        state.StartBattle(wrap);
    }

    public void BossBoost(int lv,long lastCoinBoostTime, int goldBoostCount)
    {
        Logger.LogMsg("client BossBoost");
        //刷新boss界面
        BossFrame bossFrame = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
        bossFrame.BossBoost(lv, lastCoinBoostTime, goldBoostCount);
    }

    public void BossRevive()
    {
        Logger.LogMsg("BossRevive");

        //取消服务器端等待提示框
        if (App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) != null)
        {
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
        }

        BossFrame bossFrame = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
        bossFrame.BossRevive();
        //通知玩家挑战boss次数加一改动成功
        foreach (HeroProp heroTemp in App.Prop.Heros)
        {
            // Every hero's LastBossTime is set to 0 after a revive.
            heroTemp.LastBossTime = 0;
        }
        
    }

    public void BossUpdateInfo(BossWrap wrap)
    {
        Logger.LogMsg("client BossUpdateInfo rank:" + wrap.rank);

        //取消服务器端等待提示框
        if (App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) != null)
        {
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
        }

        //更新boss界面
        BossFrame bossFrame = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
        bossFrame.SetWrap(wrap);

        //更新boss伤害界面
        var bossHurtFrame = App.UI.GetFrame(FrameID.BOSS_HURT_RANK_FRAME) as BossHurtRankFrame;
        bossHurtFrame.SetWrap(wrap.topTen);

        // Outside a battle the boss frame is refreshed when active; otherwise the hall opens with
        // BossData. During a battle neither happens, and the data is only stored.
        if (!(App.State.ActivedState is BattleState) && App.UI.GetActivedFrame(FrameID.BOSS_FRAME) != null)
        {
            bossFrame.Refresh();
        }
        else if (!(App.State.ActivedState is BattleState))
        {
            HallFrame.ActiveFrame(new BossData(), true);
        }
        
        //更新战斗界面boss血量上限
        BattleState state = App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        // The battle state gets the boss's maximum HP from wrap.bossLv, whether or not a battle is
        // running.
        state.SetBossMaxHp(wrap.bossLv);
    }

    //战斗结算面板
    public void BossBonus(BossBonusWrap wrap)
    {
        //刷新士气界面、弹出boss击杀排名界面、
        Logger.LogMsg("client BossBonusWrap");
        App.Prop.Player.KillBossRank = wrap.aPlayerRank;
        //如果没有杀死boss，将击杀排名清空
        if (wrap.killerName == "" || wrap.killerName == null)
        {
            App.Prop.Player.KillBossRank = 0;
        }

        var moraleFrame = App.UI.GetActivedFrame(FrameID.MORALE_FRAME) as MoraleFrame;
        if (moraleFrame != null)
        {
            moraleFrame.Refresh();
        }

        BossBonusFrame.Active(wrap);

        // After the bonus frame opens, boss info is requested again, but only while the boss frame
        // is active.
        BossStart();
        
    }

    //boss开启
    public void BossStart()
    {
        Logger.LogMsg("BossStart");

        BossFrame bossFrame = App.UI.GetActivedFrame(FrameID.BOSS_FRAME) as BossFrame;
        if (bossFrame != null)
        {
            App.RPC.Remote.BossInfo();
        }
    }
}
