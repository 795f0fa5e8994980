// Stands in for the game's server: the request handlers. Every public method of this (partial) class answers
// the client request of the same name (AppInterface/AppPlatInterface), taking the session and then the
// request's arguments in order; GameServer checks the names and types at start. A handler changes the
// player's copy and answers through `s.Client` (the game's ClientInterface) with the messages the client's
// handler for that request expects. Helpers shared by handlers are kept non-public. One file per group of
// requests: PlayerHandlers.cs (login, session, sign).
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
            runeWraps = new RuneWrap[0],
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
            default:
                throw new NotSupportedException("award type " + awardType + " is not given by the stand-in yet");
        }
    }
}
