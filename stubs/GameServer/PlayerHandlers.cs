// Stands in for the game's server: login, session and daily sign requests.
//   playerAuth      -> PlayerAuth(account), then PlayerLogin(full) for a known account or
//                      PlayerEnterCreate(full) for a new one; PlayerAuthError(1) for an empty account,
//                      PlayerAuthError(status) for an account whose status is not 0
//   playerReconnect -> PlayerReconnect(full); PlayerAuthError(1) for an account the server does not know
//   playerSyncTime  -> PlayerSyncTime(now)            (the client's heartbeat, every 120 s and on focus)
//   playerLogout    -> nothing; the connection is no longer logged in
//   playerSign(0)   -> PlayerResetSigns(this month's signs), PlayerSign(days, signed)
//   playerSign(1)   -> the day's award (+ again for the VIP double), PlayerSign(days, signed)
// At login the daily counts of a new day are reset (NewDay) and the act tasks are sent (SendActTasks).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    // What each day of the month gives for signing. The tables hold no sign rewards (the real server
    // decided them); the stand-in gives the plainest ones the tables allow, in turn: coin, one of ItemConfig's
    // consumables (type 6, not junk), gold. Every fifth day is doubled for a VIP of VIPConfig's next level
    // (day 5: VIP 1, day 10: VIP 2, ...).
    const int SignCoin = 1000;
    const int SignGold = 20;
    const int SignVipEvery = 5;

    public void playerAuth(Session s, string account, string version, string createDev, bool isAttach, string platform,
        string retention1, string retention2, string retention3, string retention4, string retention5, string retention6)
    {
        if (string.IsNullOrEmpty(account))
        {
            s.Client.PlayerAuthError(1);
            return;
        }
        PlayerData p = Store.Find(account, isAttach);
        bool created = p == null;
        if (created)
        {
            p = NewPlayer(account, isAttach);
            Store.Add(p);
        }
        else if (p.Account.status != 0)
        {
            s.Client.PlayerAuthError(p.Account.status);
            return;
        }
        AccountWrap a = p.Account;
        a.platform = platform;
        a.retention1 = retention1;
        a.retention2 = retention2;
        a.retention3 = retention3;
        a.retention4 = retention4;
        a.retention5 = retention5;
        a.retention6 = retention6;
        p.Player.lastLoginTime = Now;
        s.Player = p;
        NewDay(p);

        s.Client.PlayerAuth(a.name);
        p.Full.sysTime = Now;
        if (created) s.Client.PlayerEnterCreate(p.Full);
        else s.Client.PlayerLogin(p.Full);
        SendActTasks(s);
    }

    public void playerReconnect(Session s, string account, bool isAttach)
    {
        PlayerData p = Store.Find(account, isAttach);
        if (p == null || p.Account.status != 0)
        {
            s.Client.PlayerAuthError(p == null ? 1 : p.Account.status);
            return;
        }
        s.Player = p;
        NewDay(p);
        p.Full.sysTime = Now;
        s.Client.PlayerReconnect(p.Full);
        SendActTasks(s);
    }

    public void playerSyncTime(Session s)
    {
        s.Client.PlayerSyncTime(Now);
    }

    public void playerLogout(Session s)
    {
        if (s.Player != null) Store.Save(s.Player);
        s.Player = null;
    }

    public void playerSign(Session s, int action)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        DateTime today = LocalTime(Now);
        DateTime last = LocalTime(p.LastSignTime);
        if (last.Date != today.Date) w.signed = 0;
        if (last.Year != today.Year || last.Month != today.Month) w.signedTimes = 0;
        SignedWrap[] month = MonthSigns(today);

        if (action == 0)
        {
            s.Client.PlayerResetSigns(month);
        }
        else
        {
            // signed: 0 not today, 1 signed, 2 signed and doubled (a VIP of the day's vipLvDouble or more).
            int index = w.signed == 0 ? w.signedTimes : w.signedTimes - 1;
            SignedWrap day = index >= 0 && index < month.Length ? month[index] : null;
            bool vipDouble = day != null && day.vipLvDouble > 0 && w.vip >= day.vipLvDouble;
            if (day != null && (w.signed == 0 || (w.signed == 1 && vipDouble)))
            {
                if (w.signed == 0)
                {
                    w.signedTimes++;
                    w.signed = 1;
                    GiveSign(s, day);
                }
                if (vipDouble)
                {
                    w.signed = 2;
                    GiveSign(s, day);
                }
                p.LastSignTime = Now;
            }
        }
        s.Client.PlayerSign(w.signedTimes, w.signed);
    }

    void GiveSign(Session s, SignedWrap day)
    {
        GiveBonus(s, day.bonusTypes, day.bonusCounts, day.itemIDs, day.itemCounts);
    }

    static SignedWrap[] MonthSigns(DateTime today)
    {
        List<ItemConfig> consumables = ItemConfig.arr.FindAll(c => c.type == ItemTypeConsume && c.useType != 2);
        int topVip = VIPConfig.arr[VIPConfig.arr.Count - 1].id;
        var month = new SignedWrap[DateTime.DaysInMonth(today.Year, today.Month)];
        for (int i = 0; i < month.Length; i++)
        {
            int day = i + 1;
            int kind = i % 3;
            month[i] = new SignedWrap
            {
                days = day,
                vipLvDouble = day % SignVipEvery == 0 ? Math.Min(day / SignVipEvery, topVip) : 0,
                bonusTypes = kind == 1 ? new int[0] : new[] { (int)(kind == 0 ? PlayerProp.AwardType.COIN : PlayerProp.AwardType.GOLD) },
                bonusCounts = kind == 1 ? new int[0] : new[] { kind == 0 ? SignCoin : SignGold },
                itemIDs = kind == 1 ? new[] { consumables[(i / 3) % consumables.Count].id } : new int[0],
                itemCounts = kind == 1 ? new[] { 1 } : new int[0],
                heroIDs = new int[0],
            };
        }
        return month;
    }

    // A new account: the values and heroes of PlayerInitConfig, level 1 with the level's full vigor, full SP.
    PlayerData NewPlayer(string account, bool isAttach)
    {
        PlayerInitConfig init = PlayerInitConfig.arr.Count > 0 ? PlayerInitConfig.arr[0] : null;
        if (init == null) GameServer.Log(0, "PlayerInitConfig has no row: the new player gets no heroes");
        long uid = Store.NewPlayerUid();
        long now = Now;
        string icon = string.Empty;
        if (init != null && init.iconFigureIDs.Length > 0 && FigureUnitConfig.dic.ContainsKey(init.iconFigureIDs[0]))
        {
            string[] icons = FigureUnitConfig.dic[init.iconFigureIDs[0]].icon;
            if (icons.Length > 0) icon = icons[0];
        }
        var p = new PlayerData
        {
            Full = new FullPlayerWrap
            {
                account = new AccountWrap { uid = uid, name = account, attachName = isAttach ? account : string.Empty },
                player = new PlayerWrap
                {
                    uid = uid,
                    name = account,
                    icon = icon,
                    level = 1,
                    exp = LevelConfig.dic.ContainsKey(1) ? LevelConfig.dic[1].expRequire : 0,
                    vigor = LevelConfig.dic.ContainsKey(1) ? LevelConfig.dic[1].maxVigor : 0,
                    lastVigorTime = now,
                    sp = init != null ? init.spLimit : 0,
                    lastSPTime = now,
                    runeFrag = init != null ? init.runeFrag : 0,
                    runePower = init != null ? init.runePower : 0,
                    lastLoginTime = now,
                },
            },
        };
        int[] heroIDs = init != null ? init.heroIDs : new int[0];
        p.Full.heros = Array.ConvertAll(heroIDs, id => NewHero(p, id));
        p.Full.items = new ItemWrap[0];
        p.Full.pveGroups = PrologueGroups(p);
        p.Full.tasks = new TaskWrap[0];
        // The stage team (TeamConfig 1, the team of PVEConfig's stages, the prologue's too): the starting heroes.
        p.Full.teams = new[] { new TeamWrap { teamID = 1, heros = p.Full.heros.Length > 5 ? p.Full.heros[..5] : p.Full.heros } };
        p.Full.mails = new[] { WelcomeMail(p) };
        p.Full.gachas = new GachaWrap[0];
        p.Full.pvpReports = new BattleReportInfo[0];
        p.Full.shops = new ShopWrap[0];
        p.Full.campTeams = new CampTeamWrap[0];
        p.Full.rechargedIDs = new int[0];
        p.Full.rechargedAmounts = new int[0];
        p.Full.runes = new RuneWrap[0];
        p.Full.castingRunes = new RuneWrap[0];
        p.Full.funds = new FundWrap[0];
        return p;
    }
}
