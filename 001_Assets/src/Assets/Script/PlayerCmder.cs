/*
 * Applies player-state updates on the client. Each handler writes the values it is given into
 * App.Prop, mostly App.Prop.Player, then refreshes the UI frames that show them, usually only when
 * GetActivedFrame finds the frame open. Most handlers log their inputs first. A few also change
 * screens or game state: login and character creation switch to the hall or a tutorial battle and
 * notify the platform layer, reconnection reloads the full player and re-sends the last RPC
 * packet, and VIP changes can open purchase prompts that call App.RPC.Remote. In the update
 * handlers, the model is written before frames are refreshed.
 */
using tutorial;
using UnityEngine;
using UnityFramework.Resource;

public class PlayerCmder
{
    private static MsgFrame.MsgEvent jp;
    internal void Auth(string account)
    {
        Logger.LogMsg("authorize, account=" + account);
        // The account name is stored and then persisted with SaveSetting.
        App.Prop.Account.Name = account;
        App.Prop.Account.SaveSetting();
    }

    internal void Login(FullPlayerWrap wrap)
    {
        Logger.LogMsg("login, name=" + wrap.player.name);
        // This passes false here, while Reconnect passes true; settings are saved right after
        // parsing.
        App.Prop.ParseFullPlayerWrap(wrap, false);
        App.Prop.Account.SaveSetting();

        // All frames are closed before the hall state is entered, so no earlier screen stays open.
        App.UI.DeActiveAll();
        HallState.EnterState();

        // Framework-held resource objects are released first; Unity's UnloadUnusedAssets then
        // frees assets nothing references any longer.
        UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();

        App.PlatMgr.platFuc.RoleLogin();
    }

    internal void AuthError(int status)
    {
        Logger.LogMsg("can't login error " + status);
        // Statuses -1 and 1 return to the login screen, 7 shows text entry 4110, and any other
        // status is only logged.
        switch (status)
        {
            case -1:
            case 1:
                App.UI.DeActiveAll();
                App.UI.Active(FrameID.LOGIN_FRAME);
                break;
            case 7:
                App.UI.ErrorMsg(TextConfig.dic[4110].desc);
                break;
        }
    }

    internal void EnterCreate(FullPlayerWrap wrap)
    {
        Logger.LogMsg("login, name=" + wrap.player.name);
        App.Prop.ParseFullPlayerWrap(wrap, false);
        App.Prop.Account.SaveSetting();

        // With the forced tutorial on, the new player goes to the battle preload state instead of
        // the hall.
        if (SysConf.FORCE_TUTORIAL)
        {
            App.State.SetActive(StateID.BATTLE_PRE_LOAD_STATE);
        }
        else
        {
            App.UI.DeActiveAll();
            HallState.EnterState();
        }

        // The platform layer is told of role creation before the role login.
        App.PlatMgr.platFuc.CreateRole();
        App.PlatMgr.platFuc.RoleLogin();
    }

    internal void UpdateGold(long gold)
    {
        Logger.LogMsg("update gold, value=" + gold);
        App.Prop.Player.Gold = gold;
        // Each frame is refreshed only if it is currently active; closed frames are left alone.
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame) //刷新大厅界面
        {
            hallFrame.Refresh();
        }

        if (App.UI.GetActivedFrame(FrameID.SHOP_FRAME) is ShopFrame shopFrame) //刷新商店界面
        {
            shopFrame.Refresh();
        }

        if (App.UI.GetActivedFrame(FrameID.LOTTO_FRAME) is LottoFrame lottoFrame) //刷新招将界面
        {
            lottoFrame.Refresh();
        }
        
    }

    internal void UpdateCoin(long coin)
    {
        Logger.LogMsg("update coin, value=" + coin);
        App.Prop.Player.Coin = coin;
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }

        if (App.UI.GetActivedFrame(FrameID.SHOP_FRAME) is ShopFrame shopFrame)
        {
            shopFrame.Refresh();
        }

        // The sound plays on every call, whether the coin value rose, fell or stayed the same.
        AudioMgr.PlaySE("common_coin_change");
    }

    internal void UpdatePVPScore(int pvpScore)
    {
        Logger.LogMsg("update pvp score, value=" + pvpScore);
        App.Prop.Player.PVPScore = pvpScore;
        // Only the shop shows this score, and it uses FreshRT rather than Refresh; UpdateCampScore
        // does the same.
        if (App.UI.GetActivedFrame(FrameID.SHOP_FRAME) is ShopFrame shopFrame)
        {
            shopFrame.FreshRT();
        }
    }

    internal void UpdateCampScore(int campScore)
    {
        Logger.LogMsg("update camp score, value=" + campScore);
        App.Prop.Player.CampScore = campScore;
        if (App.UI.GetActivedFrame(FrameID.SHOP_FRAME) is ShopFrame shopFrame)
        {
            shopFrame.FreshRT();
        }
    }

    internal void UpdateLevelExp(int level, int exp)
    {
        Logger.LogMsg("update level and exp, level=" + level + ", exp=" + exp);
        // unlock becomes true whenever the level differs, including a lower level.
        bool unlock = false;
        if (App.Prop.Player.Level != level)
        {
            unlock = true;
            // These calls still see the old Level. Going from 5 to 6 passes (5, 6, vigor) here,
            // and Players_level below also gets 5, because Level is overwritten only afterwards.
            LevelUpFrame.RefreshData(App.Prop.Player.Level, level, App.Prop.Player.Vigor);
        }
        App.PlatMgr.platFuc.Players_level(App.Prop.Player.Level , App.Prop.Player.Vigor);
        App.Prop.Player.Level = level;
        App.Prop.Player.ExpTotal = exp;
        if (unlock && SysConf.FORCE_TUTORIAL)
        {
            TutorialManager.Get().Refresh();
        }
        // GetFrame is used rather than GetActivedFrame, so the unlock level is set on the hall
        // even while it is hidden; the refresh and level-up popup wait until it is active.
        HallFrame hallFrame = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hallFrame != null)
        {
            if (unlock)
            {
                hallFrame.SetUnlockLevel(level);
            }
            if (hallFrame.Actived)
            {
                hallFrame.Refresh();
                LevelUpFrame.TryActive();
            }
        }
        if (App.UI.GetActivedFrame(FrameID.PLAYER_INFO_FRAME) is PlayerInfoFrame playerInfoFrame)
        {
            playerInfoFrame.Refresh();
        }
        
    }

    internal void UpdateVigor(int vigor, long lastVigorTime)
    {
        Logger.LogMsg("update vigor, vigor=" + vigor + ", lastVigorTime=" + lastVigorTime);
        App.Prop.Player.Vigor = vigor;
        App.Prop.Player.LastVigorTime = lastVigorTime;
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }
    }

    internal void SyncTime(long utcMillis)
    {
        Logger.LogMsg("sync time, value=" + utcMillis);
        // The clock is reset from the given UTC millisecond value.
        App.Clock.ResetSysTimeByUTC(utcMillis);
    }



    internal void ResetName(string name)
    {
        Logger.LogMsg("reset name, name=" + name);
        App.Prop.Player.Name = name;
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }
        if (App.UI.GetActivedFrame(FrameID.PLAYER_INFO_FRAME) is PlayerInfoFrame playerInfoFrame)
        {
            playerInfoFrame.Refresh();
        }
        // The rename frame is closed once the new name is stored.
        if (App.UI.GetActivedFrame(FrameID.PLAYER_NAME_FRAME) is PlayerNameFrame playerNameFrame)
        {
            App.UI.DeActive(FrameID.PLAYER_NAME_FRAME);
        }

    }

    internal void ResetIcon(string icon)
    {
        Logger.LogMsg("reset icon, icon=" + icon);
        App.Prop.Player.Icon = icon;
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }
        if (App.UI.GetActivedFrame(FrameID.PLAYER_INFO_FRAME) is PlayerInfoFrame playerInfoFrame)
        {
            playerInfoFrame.Refresh();
        }
        // The hero-select frame is closed after an icon change.
        if (App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME) is SelectHeroFrame selectHeroFrame)
        {
            App.UI.DeActive(FrameID.SELECT_HERO_FRAME);
        }
    }

    internal void UpdateVIP(int vip, int exp)
    {
        Logger.LogMsg("update vip, vip=" + vip + ", exp=" + exp);
        // The old VIP is read before the overwrite so an increase can be detected: 2 to 3 opens
        // the message, 3 to 3 does not.
        int oldVIP = App.Prop.Player.VIP;
        App.Prop.Player.VIPExp = exp;
        App.Prop.Player.VIP = vip;
        if (oldVIP < vip)
        {
            MsgFrame.ActiveFrame("恭喜，您已经升级到VIP" + vip + "级！！", MsgFrame.MsgType.MSG_YESNO, () =>
            {
                // Choosing yes opens the hall with recharge data.
                HallFrame.ActiveFrame(new RechargeData(true));
            }, null, TextConfig.dic[201].value);
        }
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }

        // A missing shop entry counts as not forever, so the hint check still runs. These checks
        // run on every call, including calls where only VIP exp changed.
        ShopProp prop = App.Prop.Shop.ContainsKey(ShopProp.ShopType.goblin) ? App.Prop.Shop[ShopProp.ShopType.goblin] : null;
        if (prop == null || prop.ShopStatus != ShopProp.ShopState.forever)
        {
            this.HintBuyShopForever(ShopProp.ShopType.goblin, vip);
        }

        prop = App.Prop.Shop.ContainsKey(ShopProp.ShopType.black) ? App.Prop.Shop[ShopProp.ShopType.black] : null;
        if (prop == null || prop.ShopStatus != ShopProp.ShopState.forever)
        {
            this.HintBuyShopForever(ShopProp.ShopType.black, vip);
        }

    }

    void HintBuyShopForever(ShopProp.ShopType shopID, int vip)
    {
        ShopConfig shopConf = ShopConfig.dic[(int)shopID];
        // The hint appears only when the new VIP equals the shop's required level exactly, so
        // higher levels get no prompt. It can appear again each time this handler runs at that
        // level.
        if (shopConf.summonVipRequired == vip)
        {
            string payMsg = string.Format(TextConfig.dic[380].value, shopConf.summonPrice, shopConf.name);
            MsgFrame.ActiveYesNo(payMsg, () =>
            {
                // Accepting sends the buy request with the config's id.
                App.RPC.Remote.buyShop(shopConf.id);
            });
        }
    }

    internal void UpdateSP(int sp, long lastSPTime)
    {
        Logger.LogMsg("update sp, sp=" + sp + ", lastSPTime=" + lastSPTime);
        App.Prop.Player.SP = sp;
        App.Prop.Player.LastSPTime = lastSPTime;
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }
    }
    
    internal void UpdatePVPCount(int count, long lastTime)
    {
        Logger.LogMsg("update pvp count, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.PVPCount = count;
        App.Prop.Player.LastPVPTime = lastTime;
        if (App.UI.GetActivedFrame(FrameID.ARENA_FRAME) is ArenaFrame arenaFrame)
            arenaFrame.Refresh();
    }

    

    internal void DailyVigor(int count, long lastTime)
    {
        Logger.LogMsg("DailyVigor, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyVigor = count;
        App.Prop.Player.DailyVigorTime = lastTime;
    }

    internal void DailyRaid(int count, long lastTime)
    {
        Logger.LogMsg("DailyRaid, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyRaid = count;
        App.Prop.Player.DailyRaidTime = lastTime;

        // GetFrame is used, so the stage info frame is refilled even when it is not active.
        StageInfoFrame infoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
        if (infoFrame != null)
            infoFrame.RefillIconAndRefesh();
    }

    internal void DailyRaidReset(int count, long lastTime)
    {
        Logger.LogMsg("DailyRaidReset, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyRaidReset = count;
        App.Prop.Player.DailyRaidResetTime = lastTime;
    }

    internal void DailyCoin(int count, long lastTime)
    {
        Logger.LogMsg("DailyCoin, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyCoin = count;
        App.Prop.Player.DailyCoinTime = lastTime;
    }

    internal void DailyPVE1(int pveID, int count, long lastTime)
    {
        Logger.LogMsg("DailyPVE1, pveID=" + pveID + ", count=" + count + ", lastTime=" + lastTime);
        PVEProp prop = App.Prop.GetPVEByID(pveID);
        // The PVE entry's daily count is zeroed, and the given count and time are stored as its
        // reset values.
        prop.DailyCount = 0;
        prop.ResetCount = count;
        prop.LastResetTime = lastTime;
    }

    internal void DailyPVE2(int count, long lastTime)
    {
        Logger.LogMsg("DailyPVE2, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyPVE2 = count;
        App.Prop.Player.DailyPVE2Time = lastTime;
    }



    internal void DailyArena(int count, long lastTime)
    {
        Logger.LogMsg("DailyArena, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyArena = count;
        App.Prop.Player.DailyArenaTime = lastTime;
    }

    internal void DailyArenaCD(int count, long lastTime)
    {
        Logger.LogMsg("DailyArenaCD, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailyArenaCD = count;
        App.Prop.Player.DailyArenaTimeCD = lastTime;
    }

    internal void DailySP(int count, long lastTime)
    {
        Logger.LogMsg("DailySP, count=" + count + ", lastTime=" + lastTime);
        App.Prop.Player.DailySPBuy = count;
        App.Prop.Player.DailySPBuyTime = lastTime;
    }

    internal void ClearDaily()
    {
        // Player daily counters, treasure free counts and PVE counts are cleared before the hall
        // is refreshed.
        App.Prop.Player.ClearDaily();
        App.Prop.TreasureClearFreeCount();
        App.Prop.ClearPveCounts();
        if (App.UI.GetActivedFrame(FrameID.HALL_FRAME) is HallFrame hallFrame)
        {
            hallFrame.Refresh();
        }
    }

    internal void MsgError(string errorMsg)
    {
        App.UI.ErrorMsg(errorMsg);
        // If a connecting frame is active, it is closed after the error is shown.
        IFrame frame = App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME);
        if (frame != null)
        {
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
        }
    }

    internal void Reconnect(FullPlayerWrap wrap)
    {
        Logger.LogMsg("Reconnected");
        // The steps run in order: clear the reconnect flag, reload full player state, re-send the
        // last packet, then close the connecting frame.
        BaseState.SetReconnected(false);
        App.Prop.ParseFullPlayerWrap(wrap, true);
        App.RPC.ReSendLastPack();
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        BattleState battleState = App.State.ActivedState as BattleState;
        // A battle whose result is already Win runs Win again after the reconnect.
        if (battleState != null && battleState.Result == BattleState.BattleResult.Win)
        {
            battleState.Win();
        }
    }

    internal void BuyCoinSuc(int coin, int crit)
    {
        Logger.LogMsg("buy coin success, coin=" + coin + ", crit=" + crit);
        // The coin result is shown only if the make-coin frame is open; otherwise it is only
        // logged.
        MakeCoinFrame makeCoinFrame = App.UI.GetActivedFrame(FrameID.MAKE_COIN_FRAME) as MakeCoinFrame;
        if (makeCoinFrame != null)
        {
            makeCoinFrame.ShowGet(coin, crit);
        }
    }
    #region 签到

    internal void ResetSigns(SignedWrap[] signs)
    {
        Logger.LogMsg("reset signs, count=" + signs.Length);
        App.Prop.ResetSignedList(signs);
        App.Prop.RefreshSignHint();
        // The sign frame comes from GetFrame, so it is reset even when inactive, while the hall
        // hint is refreshed only when the hall is active.
        SignFrame signFrame = App.UI.GetFrame(FrameID.SIGN_FRAME) as SignFrame;
        if (signFrame != null)
        {
            signFrame.ResetSigns();
        }
        HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hallFrame != null)
        {
            hallFrame.RefreshHint();
        }
    }

    internal void Sign(int days, int signCount)
    {
        Logger.LogMsg("sign, days=" + days + ", signCount=" + signCount);
        int oldSigned = App.Prop.Player.Signed;
        App.Prop.Player.Signed = signCount;
        App.Prop.Player.SignedDays = days;
        App.Prop.RefreshSignHint();
        SignFrame signFrame = App.UI.GetActivedFrame(FrameID.SIGN_FRAME) as SignFrame;
        if (signFrame != null)
        {
            signFrame.Refresh();
            // ShowItem gets true only when signs go from 0 to 2; 0 to 1 or 1 to 2 gives false.
            signFrame.ShowItem(oldSigned == 0 && signCount == 2);
        }
        HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hallFrame != null)
        {
            hallFrame.RefreshHint();
        }
    }
    #endregion

    internal void OnRecharge(int goldStoreID, int resCode, int amount)
    {
        // The loading frame closes first, whatever the result.
        App.UI.DeActive(FrameID.SLOADING_FRAME);
        if (resCode == 0)
        {
            MsgFrame.ActiveOK(TextConfig.dic[705].value);
            // Amounts accumulate per store id: 30 and then 60 on the same id leaves 90.
            if (App.Prop.RechargeDic.ContainsKey(goldStoreID))
            {
                App.Prop.RechargeDic[goldStoreID] += amount;
            }
            else
            {
                App.Prop.RechargeDic.Add(goldStoreID, amount);
            }
            RechargeFrame frame = App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME) as RechargeFrame;
            if (frame != null)
            {
                frame.Refresh();
            }
        }
        else
        {
            // Codes 1 to 3 each have their own text; every other nonzero code shares text entry
            // 710.
            switch (resCode)
            {
                case 1:
                    MsgFrame.ActiveOK(TextConfig.dic[707].value);
                    break;
                case 2:
                    MsgFrame.ActiveOK(TextConfig.dic[708].value);
                    break;
                case 3:
                    MsgFrame.ActiveOK(TextConfig.dic[709].value);
                    break;
                default:
                    MsgFrame.ActiveOK(TextConfig.dic[710].value);
                    break;
            }
        }
    }

    internal void UpdateMonthCard(int monthCard)
    {
        Logger.LogMsg("update month card, monthCard=" + monthCard);
        App.Prop.Player.MonthCard = monthCard;
        RechargeFrame frame = App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME) as RechargeFrame;
        if (frame != null)
        {
            frame.Refresh();
        }
    }

    internal void UpdateChatCount(int count, long time)
    {
        App.Prop.Player.ChatCount = count;
        App.Prop.Player.LastChatTime = time;
        ChatRoomFrame chatFrame = App.UI.GetActivedFrame(FrameID.CHATROOM_FRAME) as ChatRoomFrame;
        if (chatFrame != null)
        {
            chatFrame.Refresh();
        }
    }

    internal void PlayerUpdateRechargeRate(double moneyGoldRate, double moneyBackRate, double moneyBackRateEx)
    {
        Logger.LogError("moneyGoldRate=" + moneyGoldRate + ", moneyBackRate=" + moneyBackRate + ", moneyBackRateEx=" + moneyBackRateEx);
        // The rates are static on RechargeFrame, so they persist for frames opened later; an
        // already open frame is refreshed now.
        RechargeFrame.MoneyGoldRate = moneyGoldRate;
        RechargeFrame.MoneyBackRate = moneyBackRate;
        RechargeFrame.MoneyBackRateEx = moneyBackRateEx;

        RechargeFrame frame = App.UI.GetActivedFrame(FrameID.RECHARGE_FRAME) as RechargeFrame;
        if (frame != null)
        {
            frame.Refresh();
        }
    }
}
