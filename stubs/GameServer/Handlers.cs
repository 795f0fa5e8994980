// Stands in for the game's server: the request handlers. Every public method of this (partial) class answers
// the client request of the same name (AppInterface/AppPlatInterface), taking the session and then the
// request's arguments in order; GameServer checks the names and types at start. A handler changes the
// player's copy and answers through `s.Client` (the game's ClientInterface) with the messages the client's
// handler for that request expects. Helpers shared by handlers are kept non-public. One file per group of
// requests: PlayerHandlers.cs (login, session, sign), MailHandlers.cs (mail), ChatHandlers.cs (chat, news,
// push registration), ShopHandlers.cs (shops, gacha, lucky plate, the daily reset), PayHandlers.cs (coin,
// vigor and SP bought, top-up, funds), RuneHandlers.cs (runes), TaskHandlers.cs (tasks, act tasks, events).
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    readonly GameServer _server;

    public Handlers(GameServer server)
    {
        _server = server;
    }

    PlayerStore Store { get { return _server.Store; } }

    long Now { get { return _server.Now(); } }

    // The server's time as the client shows it (SysConf.TIME_ZONE applied), for days and months.
    static DateTime LocalTime(long utcMillis)
    {
        return DateTimeUtils.GetDateTimeByUTC(utcMillis);
    }

    static PlayerData PlayerOf(Session s)
    {
        if (s.Player == null) throw new InvalidOperationException("not logged in");
        return s.Player;
    }

    // A hero as the client builds one it does not own yet (HeroProp(int)): grade 1, the config's first star,
    // no exp or equipment, skins locked; with the skills its first grade unlocks (HeroGradeConfig.skillIDs)
    // at level 1, and full HP for the camp expedition.
    HeroWrap NewHero(PlayerData p, int heroID)
    {
        HeroConfig conf = HeroConfig.dic.ContainsKey(heroID) ? HeroConfig.dic[heroID] : null;
        var skills = new List<int>();
        if (conf != null && conf.gradeIDs.Length > 0 && HeroGradeConfig.dic.ContainsKey(conf.gradeIDs[0]))
        {
            skills.AddRange(HeroGradeConfig.dic[conf.gradeIDs[0]].skillIDs);
        }
        int[] skinLvs = new int[conf != null ? conf.card.Length : 0];
        for (int i = 0; i < skinLvs.Length; i++) skinLvs[i] = -1;
        return new HeroWrap
        {
            uid = p.NewUid(),
            hero_id = heroID,
            create_time = Now,
            star = conf != null ? Math.Max(1, conf.initStar) : 1,
            grade = 1,
            equipIDs = new int[0],
            equipExps = new int[0],
            skillIDs = skills.ToArray(),
            skillLvs = Array.ConvertAll(skills.ToArray(), id => 1),
            campHP = 1,
            campEP = 0,
            runeWraps = RuneSlots(conf),
            skinIdx = 0,
            skinIDs = conf != null ? (int[])conf.heroSkinId.Clone() : new int[0],
            skinLvs = skinLvs,
            skinMaxLvs = (int[])skinLvs.Clone(),
        };
    }

    // Gives the player an award of PlayerProp.AwardType and sends the new total.
    void AddAward(Session s, int awardType, int count)
    {
        PlayerWrap w = PlayerOf(s).Player;
        switch ((PlayerProp.AwardType)awardType)
        {
            case PlayerProp.AwardType.GOLD:
                w.gold += count;
                s.Client.PlayerUpdateGold(w.gold);
                break;
            case PlayerProp.AwardType.COIN:
                w.coin += count;
                s.Client.PlayerUpdateCoin(w.coin);
                break;
            case PlayerProp.AwardType.EXP:
                AddExp(s, count);
                break;
            case PlayerProp.AwardType.VIP_EXP:
                w.vipExp += count;
                w.vip = PlayerProp.CalcVIP(w.vipExp);
                s.Client.PlayerUpdateVIP(w.vip, w.vipExp);
                break;
            case PlayerProp.AwardType.VIGOR:
                SettleVigor(w, w.level);
                w.vigor += count;
                s.Client.PlayerUpdateVigor(w.vigor, w.lastVigorTime);
                break;
            case PlayerProp.AwardType.SP:
                SettleSP(w);
                w.sp += count;
                s.Client.PlayerUpdateSP(w.sp, w.lastSPTime);
                break;
            case PlayerProp.AwardType.PVP_SCORE:
                w.pvpScore += count;
                s.Client.PlayerUpdatePvpScore(w.pvpScore);
                break;
            case PlayerProp.AwardType.CAMP_SCORE:
                w.campScore += count;
                s.Client.PlayerUpdateCampScore(w.campScore);
                break;
            default:
                throw new NotSupportedException("award type " + awardType + " is not given by the stand-in yet");
        }
    }

    // Player exp: the level follows the total as PlayerProp.CalcLevel counts it (LevelConfig), and a level-up
    // adds the new level's rewardVigor, as LevelUpFrame shows it (once, however many levels were gained), and
    // counts for the level tasks.
    void AddExp(Session s, int count)
    {
        PlayerWrap w = PlayerOf(s).Player;
        int oldLevel = w.level;
        w.exp += count;
        w.level = PlayerProp.CalcLevel(w.exp);
        // The level first: the client's level-up notes the vigor it had before the reward.
        s.Client.PlayerUpdateLevelExp(w.level, w.exp);
        if (w.level > oldLevel)
        {
            SettleVigor(w, oldLevel);
            w.vigor += LevelConfig.dic[w.level].rewardVigor;
            s.Client.PlayerUpdateVigor(w.vigor, w.lastVigorTime);
            TaskProgress(s, TaskConditionLevel, 0);
        }
    }

    // Books the vigor regained since lastVigorTime into vigor (as PlayerProp.Vigor counts it: one a
    // SysTimeConfig vigorTime, up to the level's maxVigor), so that vigor can be added to or spent.
    void SettleVigor(PlayerWrap w, int level)
    {
        int max = LevelConfig.dic.ContainsKey(level) ? LevelConfig.dic[level].maxVigor : 0;
        long tick = SysTimeConfig.arr[0].vigorTime * 1000L;
        long ticks = Math.Max(0, (Now - w.lastVigorTime) / tick);
        if (w.vigor < max) w.vigor = (int)Math.Min(max, w.vigor + ticks);
        w.lastVigorTime = w.vigor < max ? w.lastVigorTime + ticks * tick : Now;
    }

    // The same for SP (one a SysTimeConfig spTime, up to PlayerInitConfig's spLimit; PlayerProp.SP).
    void SettleSP(PlayerWrap w)
    {
        int max = PlayerInitConfig.arr[0].spLimit;
        long tick = SysTimeConfig.arr[0].spTime * 1000L;
        long ticks = Math.Max(0, (Now - w.lastSPTime) / tick);
        if (w.sp < max) w.sp = (int)Math.Min(max, w.sp + ticks);
        w.lastSPTime = w.sp < max ? w.lastSPTime + ticks * tick : Now;
    }

    // Adds count (less than 0 takes) of an item to the player's bag and sends the item's new count.
    void AddItem(Session s, int itemID, int count)
    {
        PlayerData p = PlayerOf(s);
        ItemWrap item = Array.Find(p.Full.items, i => i.itemID == itemID);
        if (item == null)
        {
            item = new ItemWrap { uid = p.NewUid(), itemID = itemID };
            p.Full.items = Append(p.Full.items, item);
        }
        if (item.itemCount + count < 0) throw new InvalidOperationException("not enough items " + itemID);
        item.itemCount += count;
        s.Client.ItemAddOrUpdate(new[] { item });
    }

    static T[] Append<T>(T[] array, T item)
    {
        T[] more = new T[array.Length + 1];
        Array.Copy(array, more, array.Length);
        more[array.Length] = item;
        return more;
    }
}
