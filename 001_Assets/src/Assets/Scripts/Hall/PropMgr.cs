/*
 * Holds the client-side copy of one player's state (account, heroes, items, teams, PVE progress,
 * tasks, mail, shops, gacha, runes, funds and activities) and keeps hint notifications in step
 * with it. ParseFullPlayerWrap fills most collections from a full snapshot. The AddOrUpdate,
 * Remove and Update methods then apply incremental changes, usually by looking up an ID and
 * calling ParseWrap on an existing or newly created prop. Many mutators end by calling a Refresh
 * method that recomputes a hint from current data, posts or removes it through App.HintManager,
 * and sometimes redraws the hall frame. Several methods read values back through App.Prop rather
 * than through this instance's fields. Clear swaps in new collections before another full parse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Runtime;

class PropMgr
{
    //玩家账户
    AccountProp _account = new AccountProp();
    public AccountProp Account { get { return _account; } }

    //玩家数据
    PlayerProp _player = new PlayerProp();
    public PlayerProp Player { get { return _player; } }

    //英雄列表
    List<HeroProp> _heroList = new List<HeroProp>();
    //未开放的英雄
    Dictionary<int, HeroProp> _unCalledHeroDic = new Dictionary<int, HeroProp>();

    //道具列表
    List<ItemProp> _itemList = new List<ItemProp>();
    //道具索引列表
    Dictionary<int, ItemProp> _itemDic = new Dictionary<int, ItemProp>();
    //阵型列表
    List<TeamProp> _teamList = new List<TeamProp>();
    //任务列表
    List<TaskProp> _taskList = new List<TaskProp>();

    // 阵营阵型列表
    List<CampTeamProp> _campTeamList = new List<CampTeamProp>();

    //战役组列表
    List<PVEGroupProp> _pveGroupList = new List<PVEGroupProp>();

    //玩家邮件
    List<MailProp> _mailList = new List<MailProp>();
    //擂台战报
    List<BattleReportInfo> _pvpReports = new List<BattleReportInfo>();

    /// <summary>
    /// These getters hand out the live collections, so callers see and can change the same lists.
    /// After Clear they still refer to the old instances, because Clear assigns new ones.
    /// </summary>
    public List<HeroProp> Heros { get { return _heroList; } }
    public List<ItemProp> Items { get { return _itemList; } }
    public List<TeamProp> Teams { get { return _teamList; } }
    public List<TaskProp> Tasks { get { return _taskList; } }
    public List<CampTeamProp> CampTeams { get { return _campTeamList; } }
    public List<BattleReportInfo> PVPReports { get { return _pvpReports; } }

    /// <summary>
    /// Pairs a hero with the 1-based position in its config's gradeIDs at which an equipment piece
    /// is required; InitEquipHeroListDic builds these.
    /// </summary>
    public class GradeHero
    {
        public int HeroID;
        public int Grade;
    }
    //装备对应的英雄及品阶列表
    Dictionary<int, List<GradeHero>> _equipHeroListDic = new Dictionary<int, List<GradeHero>>();

    /// <summary>
    /// Keyed by equipment item ID; each value lists every hero and grade whose grade config
    /// requires that equipment, filled once on the first full parse.
    /// </summary>
    public Dictionary<int, List<GradeHero>> EquipHeroListDic { get { return _equipHeroListDic; } }

    /// <summary>
    /// Maps an ingredient item ID to the item it mixes into; each ingredient keeps only the first
    /// target found in ItemConfig.arr order.
    /// </summary>
    Dictionary<int, int> _itemMixTargetDic = new Dictionary<int, int>();
    public Dictionary<int, int> ItemMixTargetDic { get { return _itemMixTargetDic; } }

    //玩家邮件
    public List<MailProp> Mails { get { return _mailList; } }

    //宝物界面各个类型的宝物开启状态
    Dictionary<GachaStateProp.GachaType, GachaStateProp> _gachaState = new Dictionary<GachaStateProp.GachaType, GachaStateProp>();
    public Dictionary<GachaStateProp.GachaType, GachaStateProp> GachaState { get { return _gachaState; } }

    //玩家商店
    Dictionary<ShopProp.ShopType, ShopProp> _shop = new Dictionary<ShopProp.ShopType, ShopProp>();
    public Dictionary<ShopProp.ShopType, ShopProp> Shop { get { return _shop; } }

    //新抽取的英雄列表
    List<HeroProp> _getNewHeroList = new List<HeroProp>();

    //每日签到
    List<SignedWrap> _signedList = new List<SignedWrap>();
    public List<SignedWrap> SignedList { get { return _signedList; } }

    //可以回收的物品列表，具体回收哪些由服务器配置决定
    List<int> _garbageItemIDs = new List<int>();
    //玩家已经充值的记录
    Dictionary<int, int> _rechargeDic = new Dictionary<int, int>();
    public Dictionary<int, int> RechargeDic { get { return _rechargeDic; } }
    /// <summary>
    /// Filled on the first full parse with the IDs of consumable items whose config useType is 2.
    /// </summary>
    public List<int> GarbageIDList { get { return _garbageItemIDs; } }

    //聊天消息列表
    Dictionary<int, List<MessageWrap>> msgWraps = new Dictionary<int, List<MessageWrap>>();
    /// <summary>
    /// Chat messages grouped by channel ID; AddMessageWraps keeps at most 30 per channel.
    /// </summary>
    public Dictionary<int, List<MessageWrap>> MsgWraps { get { return msgWraps; } }

    //符文
    List<RuneProp> _runeProps = new List<RuneProp>();
    public List<RuneProp> RuneProps { get { return _runeProps; } }
    List<RuneProp> _castRuneList = new List<RuneProp>();
    public List<RuneProp> CastRuneList { get { return _castRuneList; } }

    //运营活动
    Dictionary<long, OperatingActProp> _operatingActDic = new Dictionary<long, OperatingActProp>();
    public Dictionary<long, OperatingActProp> OperatingActDic { get { return _operatingActDic; } }

    //基金球
    Dictionary<int, FundWrap> _fundList = new Dictionary<int, FundWrap>();
    public Dictionary<int, FundWrap> FundList { get { return _fundList; } }

    //每日活跃累积奖励信息
    List<ActBonusGMWrap> _actBonusGMWrap = new List<ActBonusGMWrap>();
    public List<ActBonusGMWrap> ActBonusGMWrap { get { return _actBonusGMWrap; } }
    //每日活跃任务信息
    List<ActTaskGMWrap> _actTaskGMWrap = new List<ActTaskGMWrap>();
    public List<ActTaskGMWrap> AactTaskGMWrap { get { return _actTaskGMWrap; } }
    //每日活跃任务状态
    Dictionary<long, ActTaskWrap> _actTaskWrap = new Dictionary<long, ActTaskWrap>();
    public Dictionary<long, ActTaskWrap> AactTaskWrap { get { return _actTaskWrap; } }

    /// <summary>
    /// Activity windows read by GetActRate and CheckAct; while null, the rate is 1 and CheckAct is
    /// false.
    /// </summary>
    ActSystemWrap[] _actSysWarp;
    public ActSystemWrap[] ActSysWraps
    {
        get { return _actSysWarp; }
        set { _actSysWarp = value; }
    }

    //判断一个战役是否开启
    public bool IsPVEOpened(int pveID)
    {
        // A stage is open only if it is configured, the previous group (when preGroupID is
        // positive) is fully passed, every positive prerequisite stage is passed, and the player
        // level meets both the stage and the group requirement. Example: a stage needing level 20
        // in a group needing level 15 stays closed at level 18.
        if (!PVEConfig.dic.ContainsKey(pveID))
        {
            return false;
        }

        PVEConfig pc = PVEConfig.dic[pveID];

        PVEGroupConfig pgc = PVEGroupConfig.dic[pc.pveGroupID];

        // GetPVEGroupByID builds a new, unlisted group for an ID with no stored data, so pgp is
        // not null here.
        PVEGroupProp pgp = GetPVEGroupByID(pc.pveGroupID);
        if (pgp.Conf.preGroupID > 0)
        {
            PVEGroupProp preGroupProp = GetPVEGroupByID(pgp.Conf.preGroupID);
            if (!preGroupProp.AllPassed)
            {
                return false;
            }
        }

        for (int i = 0; i < pc.prePveID.Length; i++)
        {
            if (pc.prePveID[i] > 0)
            {
                // A null or unpassed prerequisite closes the stage; zero or negative entries in
                // prePveID are skipped.
                PVEProp pveProp = App.Prop.GetPVEByID(pc.prePveID[i]);
                if (pveProp == null || !pveProp.Passed)
                {
                    return false;
                }
            }
        }

        return App.Prop.Player.Level >= pc.lvRequred && App.Prop.Player.Level >= pgc.lvRequred;
    }

    public HeroProp GetHeroByID(int id)
    {
        // Linear search by config ID; returns null if no stored hero has it.
        for (int i = 0; i < _heroList.Count; i++)
        {
            if (_heroList[i].ID == id)
            {
                return _heroList[i];
            }
        }
        return null;
    }

    public HeroProp GetUnCalledHero(int id)
    {
        // Returns a cached HeroProp made with the ID constructor; the first request creates and
        // stores it, so repeated calls for one ID return the same object.
        if (_unCalledHeroDic.ContainsKey(id))
        {
            return _unCalledHeroDic[id];
        }

        HeroProp hp = new HeroProp(id);

        _unCalledHeroDic.Add(id, hp);

        return hp;
    }

    public HeroProp GetHeroByUID(long uid)
    {
        // Searches by UID rather than config ID; returns null when absent.
        for (int i = 0; i < _heroList.Count; i++)
        {
            if (_heroList[i].UID == uid)
            {
                return _heroList[i];
            }
        }
        return null;
    }

    public List<ItemProp> GetStuffList()
    {
        List<ItemProp> ret = new List<ItemProp>();

        // Returns a new list of items with a positive enchantExp in config and a positive count;
        // the item objects are shared with _itemList.
        foreach (ItemProp ip in _itemList)
        {
            if (ip.Conf.enchantExp > 0 && ip.Count > 0)
            {
                ret.Add(ip);
            }
        }

        return ret;
    }

    public void AddOrUpdateHero(HeroWrap wrap)
    {
        // An unknown hero ID is appended to both the hero list and the new-hero list before
        // parsing, so both hold the same object.
        HeroProp hp = GetHeroByID(wrap.hero_id);

        if (hp == null)
        {
            hp = new HeroProp();
            _heroList.Add(hp);
            _getNewHeroList.Add(hp);
        }

        hp.ParseWrap(wrap);

        // Re-sorting after each parse keeps _heroList in SortHeroList order, which the parsed
        // values may have changed.
        _heroList.Sort(HeroProp.SortHeroList);

        // Hero changes can alter star, grade and equip hints, so these are rebuilt from scratch.
        RefreshHeroCanEquipHint();
    }

    public ItemProp GetItemByID(int id)
    {
        if (_itemDic.ContainsKey(id))
        {
            return _itemDic[id];
        }
        return null;
    }

    //是否有可以召唤的英雄
    public bool HasHeroCanCall()
    {
        // A hero counts as callable when no stored entry exists or its UID is not positive, and
        // the item whose ID equals the hero config ID has at least unlockItemCount copies.
        // Example: unlockItemCount 30 with 30 of that item returns true.
        foreach (HeroConfig hc in HeroConfig.dic.Values)
        {
            HeroProp hp = GetHeroByID(hc.id);
            if (hp != null && hp.UID > 0)
            {
                continue;
            }
            ItemProp ip = GetItemByID(hc.id);
            if (ip != null && ip.Count >= hc.unlockItemCount)
            {
                return true;
            }
        }
        return false;
    }

    public void AddOrUateItem(ItemWrap wrap)
    {
        // Uses the item table built by ParseFullPlayerWrap, which has one entry per configured
        // item ID. Hints are rebuilt afterwards because item counts feed the star-up and equip
        // checks.
        ItemProp ip = GetItemByID(wrap.itemID);
        ip.ParseWrap(wrap);

        RefreshHeroCanEquipHint();
    }

    public void RefreshHeroCanEquipHint()
    {
        // All can-equip, grade-up and star-up hints are removed first and then re-posted from
        // current data, so stale ones disappear.
        App.HintManager.RemoveCanEquipGradeUpStarUpHint();

        foreach (HeroProp hp in _heroList)
        {
            // Heroes with a non-positive UID are skipped.
            if (hp.UID <= 0)
            {
                continue;
            }

            ItemProp ip = App.Prop.GetItemByID(hp.StarConf.upgradeItemID);

            // Star-up needs enough of the star config's upgrade item and a star below 5. Example:
            // upgradeItemCount 20 with 25 owned at star 3 posts CanStarUp.
            if (ip.Count >= hp.StarConf.upgradeItemCount && hp.Star < 5)
            {
                App.HintManager.Notificate(new CanStarUp(hp.ID));
            }

            // Grade-up is hinted once the hero holds exactly six equipped entries and its grade is
            // below 10.
            if (hp.EquipDic.Count == 6 && hp.Grade < 10)
            {
                App.HintManager.Notificate(new CanGradeUp(hp.ID));
            }

            // For each equipment ID of the current grade, a hint is posted when the slot is still
            // empty, the equipment is configured, the hero meets its level, and the item is owned
            // or CanMix reports it can be mixed.
            foreach (int equipID in hp.GradeConf.equipIDs)
            {
                if (hp.EquipDic.ContainsKey(equipID))
                {
                    continue;
                }

                if (!EquipConfig.dic.ContainsKey(equipID))
                {
                    continue;
                }

                if (hp.Level < EquipConfig.dic[equipID].lvRequred)
                {
                    continue;
                }

                ItemProp testIP = GetItemByID(equipID);
                if (testIP != null)
                {
                    if (testIP.Count > 0 || testIP.CanMix())
                    {
                        App.HintManager.Notificate(new CanEquipHint(hp.ID, equipID));
                    }
                }
            }
        }
    }

    public TeamProp GetTeamByID(int id)
    {
        for (int i = 0; i < _teamList.Count; i++)
        {
            if (_teamList[i].ID == id)
            {
                return _teamList[i];
            }
        }
        return null;
    }

    public void AddOrUpdateTeam(TeamWrap wrap)
    {
        // Updates the team with this ID in place, or appends a new one before parsing.
        TeamProp tp = GetTeamByID(wrap.teamID);
        if (tp == null)
        {
            tp = new TeamProp();
            _teamList.Add(tp);
        }
        tp.ParseWrap(wrap);
    }

    public void AddOrUpdateTeam(int teamId, long[] heroIds)
    {
        // Same upsert as the wrap overload, but built from a team ID and a hero ID array.
        TeamProp tp = GetTeamByID(teamId);
        if (tp == null)
        {
            tp = new TeamProp();
            _teamList.Add(tp);
        }
        tp.ParseWrap(teamId, heroIds);
    }

    public MailProp GetMailByID(long id)
    {
        for (int i = 0; i < _mailList.Count; i++)
        {
            if (_mailList[i].UID == id)
            {
                return _mailList[i];
            }
        }
        return null;
    }
    public void AddMail(MailWrap mailWrap)
    {
        // Appends without checking for an existing mail with the same UID, then recomputes the
        // unread-mail hint.
        Logger.LogMsg("AddMail(" + mailWrap.title + ")");
        MailProp mp = new MailProp();
        mp.ParseWrap(mailWrap);
        _mailList.Add(mp);
        RefreshMailState();
    }

    public void RemoveMail(long uid)
    {
        Logger.LogMsg("RemoveMail(" + uid + ")");
        // Removes only the first mail with this UID; the unread hint is not recomputed here.
        MailProp mp = GetMailByID(uid);
        if (mp != null)
        {
            _mailList.Remove(mp);
        }
    }

    public PVEGroupProp GetPVEGroupByID(int id)
    {
        // When no group matches, returns a fresh PVEGroupProp for the ID that is not added to the
        // list, so changes to it are not kept.
        for (int i = 0; i < _pveGroupList.Count; i++)
        {
            if (_pveGroupList[i].GroupID == id)
            {
                return _pveGroupList[i];
            }
        }
        return new PVEGroupProp(id);
    }
    public void AddOrUpdatePVE(PVEGroupWrap wrap)
    {
        PVEGroupProp pegp = GetPVEGroupByID(wrap.groupID);
        // A group whose UID is not positive is treated as not yet stored and is appended before
        // parsing; a listed group is parsed in place.
        if (pegp.UID <= 0)
        {
            _pveGroupList.Add(pegp);
        }
        pegp.ParseWrap(wrap);
    }

    public PVEProp GetPVEByID(int id)
    {
        // Returns null only for an unconfigured stage ID; otherwise returns the stored stage or a
        // new, unstored PVEProp for the ID.
        if (!PVEConfig.dic.ContainsKey(id))
        {
            return null;
        }
        int groupID = PVEConfig.dic[id].pveGroupID;
        PVEGroupProp pegp = GetPVEGroupByID(groupID);
        if (pegp == null)
        {
            return new PVEProp(id);
        }
        PVEProp pp = pegp.GetPVEByID(id);

        return pp != null ? pp : new PVEProp(id);
    }
    public bool HasPassedPveID(int id)
    {
        // True only when the stage is configured and its group holds a stage entry marked Passed.
        if (!PVEConfig.dic.ContainsKey(id))
        {
            return false;
        }
        int groupID = PVEConfig.dic[id].pveGroupID;
        PVEGroupProp pegp = GetPVEGroupByID(groupID);
        if (pegp == null)
        {
            return false;
        }
        PVEProp pp = pegp.GetPVEByID(id);
        if (pp != null && pp.Passed)
        {
            return true;
        }
        return false;
    }

    public void ClearPveCounts()
    {
        // Only stored groups have their daily counts cleared.
        foreach (PVEGroupProp group in _pveGroupList)
        {
            group.ClearDailyCount();
        }
    }
    public int GetLastOpenedPveId(int type)
    {
        int result = -1;
        foreach (PVEConfig config in PVEConfig.arr)
        {
            if (!PVEGroupConfig.dic.ContainsKey(config.pveGroupID))
            {
                continue;
            }
            if (type != PVEGroupConfig.dic[config.pveGroupID].type)
            {
                continue;
            }
            bool approved = config.prePveID.Length > 0;
            foreach (int preId in config.prePveID)
            {
                if (!HasPassedPveID(preId))
                {
                    approved = false;
                    break;
                }
            }
            if (approved && result < config.id && PVEGroupConfig.dic[config.pveGroupID].lvRequred <= App.Prop.Player.Level)
            {
                result = config.id;
            }
        }
        Debug.Log(result);
        return result;
    }

    public int GetLastPveId(int type)
    {
        int result = -1;
        foreach (PVEConfig config in PVEConfig.arr)
        {
            if (!PVEGroupConfig.dic.ContainsKey(config.pveGroupID))
            {
                continue;
            }
            if (type != PVEGroupConfig.dic[config.pveGroupID].type)
            {
                continue;
            }
            bool approved = config.prePveID.Length > 0;
            foreach (int preId in config.prePveID)
            {
                if (!HasPassedPveID(preId))
                {
                    approved = false;
                    break;
                }
            }
            if (approved && result < config.id)
            {
                result = config.id;
            }
        }
        return result;
    }

    public bool AddOrUpdateTask(TaskWrap wrap)
    {
        bool finished = false;
        TaskProp tp = GetTaskByID(wrap.taskID);
        if (tp == null)
        {
            tp = new TaskProp();
            _taskList.Add(tp);
        }
        else
        {
            finished = !tp.Finished && wrap.finished;
        }
        tp.ParseWrap(wrap);

        // The hint is checked after parsing, so it reflects the new progress.
        RefreshTaskHint(tp);

        return finished;
    }

    public void RemoveTask(int taskID)
    {
        TaskProp tp = GetTaskByID(taskID);
        if (tp != null)
        {
            _taskList.Remove(tp);
        }
    }

    public TaskProp GetTaskByID(int id)
    {
        // Unconfigured task IDs give null without searching the list.
        if (!TaskConfig.dic.ContainsKey(id))
        {
            return null;
        }
        for (int i = 0; i < _taskList.Count; i++)
        {
            if (_taskList[i].ID == id)
            {
                return _taskList[i];
            }
        }
        return null;
    }

    public void AddPVPReport(BattleReportInfo info)
    {
        // Reports are deduplicated by uid; a second report with the same uid is dropped rather
        // than replacing the first.
        bool exist = false;
        for (int i = 0; i < _pvpReports.Count; i++)
        {
            if (_pvpReports[i].uid == info.uid)
            {
                exist = true;
                break;
            }
        }

        if (!exist)
        {
            _pvpReports.Add(info);
        }
    }

    public void RemovePVPReport(long uid)
    {
        // Removes at most one report, the first one with this uid.
        int foundAtIdx = -1;
        for (int i = 0; i < _pvpReports.Count; i++)
        {
            if (_pvpReports[i].uid == uid)
            {
                foundAtIdx = i;
                break;
            }
        }
        if (foundAtIdx >= 0)
        {
            _pvpReports.RemoveAt(foundAtIdx);
        }
    }

    public void ParseFullPlayerWrap(FullPlayerWrap wrap, bool isReconnect)
    {
        // The clock is reset from the snapshot's system time first, before any time-based hint
        // check below reads it.
        App.Clock.ResetSysTimeByUTC(wrap.sysTime);

        //账户
        _account.ParseWrap(wrap.account);

        //玩家
        _player.ParseWrap(wrap.player);

        //英雄
        _heroList.Clear();

        // Heroes, teams, PVE groups, tasks, camp teams, reports, mails, runes, gacha and shop
        // states are rebuilt from the snapshot, discarding previous entries.
        for (int i = 0; i < wrap.heros.Length; i++)
        {
            HeroProp hp = new HeroProp();
            hp.ParseWrap(wrap.heros[i]);
            _heroList.Add(hp);
        }

        _heroList.Sort(HeroProp.SortHeroList);

        //道具
        if (!isReconnect)
        {
            // On a first login the item table gets one zero-count entry per configured item, in
            // both _itemList and _itemDic; on reconnect the existing entries are kept and only
            // reparsed. _itemDic.Add throws on a repeated key, so a non-reconnect parse needs
            // empty item collections, as after construction or Clear.
            foreach (ItemConfig conf in ItemConfig.dic.Values)
            {
                ItemProp ip = new ItemProp(conf.id, 0);
                _itemList.Add(ip);
                _itemDic.Add(conf.id, ip);
                if (conf.type == (int)ItemProp.ItemType.CONSUME && conf.useType == /*IP_TYPE_USE_AUTO*/2)
                {
                    _garbageItemIDs.Add(conf.id);
                }
            }
        }

        //道具类别
        for (int i = 0; i < wrap.items.Length; i++)
        {
            // Snapshot items whose ID has no config entry are skipped.
            ItemProp ip = GetItemByID(wrap.items[i].itemID);
            if (ip != null)
            {
                ip.ParseWrap(wrap.items[i]);
            }
        }

        //阵型
        _teamList.Clear();
        for (int i = 0; i < wrap.teams.Length; i++)
        {
            TeamProp tp = new TeamProp();
            tp.ParseWrap(wrap.teams[i]);
            _teamList.Add(tp);
        }

        //战役
        _pveGroupList.Clear();
        for (int i = 0; i < wrap.pveGroups.Length; i++)
        {
            PVEGroupProp pgp = new PVEGroupProp();
            pgp.ParseWrap(wrap.pveGroups[i]);
            _pveGroupList.Add(pgp);
        }

        //任务
        _taskList.Clear();
        for (int i = 0; i < wrap.tasks.Length; i++)
        {
            TaskProp tp = new TaskProp();
            tp.ParseWrap(wrap.tasks[i]);
            _taskList.Add(tp);
            // Each task's hint is checked as soon as the task is parsed.
            RefreshTaskHint(tp);
        }

        // 阵营阵型
        _campTeamList.Clear();
        for (int i = 0; i < wrap.campTeams.Length; ++i)
        {
            CampTeamProp ctp = new CampTeamProp();
            ctp.ParseWrap(wrap.campTeams[i]);
            _campTeamList.Add(ctp);
        }

        //擂台战
        _pvpReports.Clear();
        // The snapshot's report objects are stored directly, not copied.
        _pvpReports.AddRange(wrap.pvpReports);

        // Hints are rebuilt once heroes and items are both in place.
        RefreshHeroCanEquipHint();

        // The equipment lookup tables come only from config, so they are built on first login
        // only; building them again would append duplicate entries to _equipHeroListDic.
        if (!isReconnect)
        {
            //装备镶嵌目标列表
            InitEquipHeroListDic();

            //装备碎片拼装目标列表
            InitEquipMixTargetDic();
        }

        _mailList.Clear();
        foreach (MailWrap wp in wrap.mails)
        {
            MailProp mp = new MailProp();
            mp.ParseWrap(wp);
            _mailList.Add(mp);
        }

        _runeProps.Clear();
        foreach (RuneWrap runeWrap in wrap.runes)
        {
            RuneProp rp = new RuneProp();
            rp.ParseWrap(runeWrap);
            _runeProps.Add(rp);
            Debug.Log(runeWrap.idx);
            Debug.Log(runeWrap.runeId);
        }

        _castRuneList.Clear();
        foreach (RuneWrap runeWrap in wrap.castingRunes)
        {
            RuneProp rp = new RuneProp();
            rp.ParseWrap(runeWrap);
            _castRuneList.Add(rp);
            Debug.Log(runeWrap.idx);
        }

        //玩家寻宝状态
        _gachaState.Clear();
        foreach (GachaWrap wrapTemp in wrap.gachas)
        {
            TreasureStateUpdate(wrapTemp);
        }

        //玩家商店状态
        _shop.Clear();
        foreach (ShopWrap wrapTemp in wrap.shops)
        {
            ShopStateUpdate(wrapTemp);
        }

        _rechargeDic.Clear();

        // rechargedIDs and rechargedAmounts are paired by index; Dictionary.Add throws if an ID
        // repeats.
        for (int i = 0; i < wrap.rechargedIDs.Length; i++)
        {
            _rechargeDic.Add(wrap.rechargedIDs[i], wrap.rechargedAmounts[i]);
        }

        //基金球相关
        _fundList.Clear();
        for (int i = 0; i < wrap.funds.Length; ++i)
        {
            Debug.Log(wrap.funds[i].id);
            // A fund ID that repeats in the snapshot keeps its first entry.
            if (!_fundList.ContainsKey(wrap.funds[i].id))
            {
                _fundList.Add(wrap.funds[i].id, wrap.funds[i]);
            }
        }
        RefreshFundHint();

        // These activity lists start empty after each full parse; UpdateActTasks and
        // UpdateActTaskAwards refill the first two.
        _actBonusGMWrap.Clear();
        _actTaskGMWrap.Clear();
        _actTaskWrap.Clear();

        if (!isReconnect)
        {
            // Tutorial data is loaded on first login only. With FORCE_TUTORIAL set, a player
            // holding more than one hero has tutorial 20001 marked finished before the tutorial
            // state is refreshed.
            tutorial.TutorialManager.Get().LoadTutorialData();

            if (SysConf.FORCE_TUTORIAL)
            {
                if (_heroList.Count > 1 && !tutorial.TutorialManager.Get().IsTutorialFinished(20001))
                {
                    tutorial.TutorialManager.Get().FinishTutorial(20001);
                }

                tutorial.TutorialManager.Get().Refresh();
            }
        }
        // Hint refreshes run after all the data above is parsed.
        RefreshFreeLottoHint();
        RefreshMailState();
        RefreshGachaState();

        // playerSign(0) is sent on every full parse, reconnects included.
        App.RPC.Remote.playerSign(0);

        // Runs once per PropMgr instance.
        PreInstantiateItemIcon();
    }

    private ActSystemWrap TestWrap(int actId, double rate, long startTime, long endTime)
    {
        ActSystemWrap w = new ActSystemWrap();
        w.actId = actId;
        w.dropRate = rate;
        w.startTime = startTime;
        w.endTime = endTime;
        return w;
    }

    bool m_bPreInitItemIcons = false;
    void PreInstantiateItemIcon()
    {
        if (m_bPreInitItemIcons)
        {
            return;
        }

        m_bPreInitItemIcons = true;

        List<GameObject> goList = new List<GameObject>();

        for (int i = 0; i < _itemList.Count; i++)
        {
            GameObject go = UFRuntime.Instantiate(App.UI.Root.ItemIconTmp.gameObject, true);
            goList.Add(go);
            UFRuntime.DontDestroyWhenClearObjectPool(go);
        }

        for (int i = 0; i < _itemList.Count; i++)
        {
            UFRuntime.Destroy(goList[i]);
        }

        goList.Clear();
    }

    void RefreshTaskHint(TaskProp task)
    {
        // Common and Daily tasks get a hint when unfinished and Progress equals conditionParam1
        // exactly; no second hint is posted for a task ID that already has one.
        if (!task.Finished && task.Progress == task.Conf.conditionParam1 && task.Conf.type == (int)TaskFrame.Type.Common)
        {
            if (!App.HintManager.ContainsFinishTaskHint(task.ID))
            {
                App.HintManager.Notificate(new MissionFinishHint(task.ID));
            }
        }
        else if (!task.Finished && task.Progress == task.Conf.conditionParam1 && task.Conf.type == (int)TaskFrame.Type.Daily)
        {
            if (!App.HintManager.ContainsFinishActivityHint(task.ID))
            {
                App.HintManager.Notificate(new ActivityFinishHint(task.ID));
            }
        }
        else if (!task.Finished)
        {
            // Other unfinished tasks are checked by time of day only. A Timelimit task between
            // startTime and endTime (both bounds exclusive) gets an activity hint regardless of
            // progress. Example: with start 12:00 and end 14:00, 13:00 posts the hint and 14:00
            // does not.
            if (App.Clock.LocalTime.TimeOfDay > task.startTime.TimeOfDay)
            {
                if (App.Clock.LocalTime.TimeOfDay < task.endTime.TimeOfDay && task.Conf.type == (int)TaskFrame.Type.Timelimit)
                {
                    if (!App.HintManager.ContainsFinishActivityHint(task.ID))
                    {
                        App.HintManager.Notificate(new ActivityFinishHint(task.ID));
                    }
                }
            }
        }
    }


    void RefreshFundHint()
    {
        // The fund hint is shown if any fund is not gotten and has remain above zero, and removed
        // otherwise; an active hall frame then redraws its hints.
        bool show = false;

        foreach (var item in _fundList)
        {
            if (!item.Value.gotten && item.Value.remain > 0)
            {
                show = true;
                break;
            }
        }
        Debug.Log(show);
        if (show)
        {
            App.HintManager.Notificate(new GameHint(HintType.Fund));
        }
        else
        {
            App.HintManager.RemoveHint(HintType.Fund);
        }

        HallFrame hf = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;

        if (hf != null)
        {
            hf.RefreshHint();
        }
    }

    public void RefreshFreeLottoHint()
    {
        // A non-positive free lotto count removes the hint; a positive one posts FreeLottoHint.
        if (Player.FreeLottoCnt <= 0)
        {
            App.HintManager.RemoveHint(HintType.FreeLotto);
        }
        else
        {
            App.HintManager.Notificate(new FreeLottoHint());
        }
    }

    void InitEquipHeroListDic()
    {
        // For each hero, each grade config is taken in gradeIDs order, and every equipment ID of
        // that grade gets a GradeHero with Grade set to index plus one. Missing grade configs are
        // skipped but still advance the index, so grade numbers follow position. Example: gradeIDs
        // [a, b] where b's config lists equip 5 gives equip 5 → (hero, 2).
        foreach (HeroConfig heroConfig in HeroConfig.arr)
        {
            for (int i = 0; i < heroConfig.gradeIDs.Length; ++i)
            {
                if (!HeroGradeConfig.dic.ContainsKey(heroConfig.gradeIDs[i]))
                {
                    continue;
                }
                HeroGradeConfig gradeConfig = HeroGradeConfig.dic[heroConfig.gradeIDs[i]];
                foreach (int equipID in gradeConfig.equipIDs)
                {
                    if (!_equipHeroListDic.ContainsKey(equipID))
                    {
                        _equipHeroListDic.Add(equipID, new List<GradeHero>());
                    }
                    List<GradeHero> list = _equipHeroListDic[equipID];
                    GradeHero gradeHero = new GradeHero();
                    gradeHero.HeroID = heroConfig.id;
                    gradeHero.Grade = i + 1;

                    list.Add(gradeHero);
                }
            }
        }
    }

    void InitEquipMixTargetDic()
    {
        // For each ingredient in mixRequreIDs, the first item in ItemConfig.arr that lists it
        // becomes its target; later items needing the same ingredient are not recorded.
        foreach (ItemConfig ic in ItemConfig.arr)
        {
            foreach (int preID in ic.mixRequreIDs)
            {
                if (!_itemMixTargetDic.ContainsKey(preID))
                {
                    _itemMixTargetDic.Add(preID, ic.id);
                }
            }
        }
    }

    public Dictionary<int, ItemProp> GetItemSnapShot()
    {
        // Copies ID and count into new ItemProp objects for items with a positive count, so later
        // count changes do not alter the snapshot; zero-count items are left out.
        Dictionary<int, ItemProp> dic = new Dictionary<int, ItemProp>();
        foreach (ItemProp ip in _itemDic.Values)
        {
            if (ip.Count > 0)
            {
                dic.Add(ip.ID, new ItemProp(ip.ID, ip.Count));
            }
        }
        return dic;
    }

    //更新状态
    public void TreasureStateUpdate(GachaWrap wrap)
    {
        // Builds a fresh state from the wrap and replaces any stored state of the same type
        // instead of merging.
        GachaStateProp state = new GachaStateProp();
        state.Parse(wrap);

        if (!_gachaState.ContainsKey(state.Type))
        {
            _gachaState.Add(state.Type, state);
        }
        else
        {
            _gachaState[state.Type] = state;
        }
    }

    //重置免费次数
    public void TreasureClearFreeCount()
    {
        // Free use counts of every gacha type are zeroed, then the free-gacha hint is recomputed.
        foreach (GachaStateProp gsp in _gachaState.Values)
        {
            gsp.UsedFreeCount = 0;
        }
        RefreshGachaState();
    }

    public CampTeamProp GetCampTeamByID(int id)
    {
        // Unconfigured camp IDs return null before the list is searched.
        if (!CampConfig.dic.ContainsKey(id))
        {
            return null;
        }
        for (int i = 0; i < _campTeamList.Count; i++)
        {
            if (_campTeamList[i].ID == id)
            {
                return _campTeamList[i];
            }
        }
        return null;
    }

    public void AddOrUpdateCampTeam(CampTeamWrap wrap)
    {
        CampTeamProp ctp = GetCampTeamByID(wrap.campID);
        if (ctp == null)
        {
            ctp = new CampTeamProp();
            _campTeamList.Add(ctp);
        }
        ctp.ParseWrap(wrap);
    }

    //更新商店状态
    public void ShopStateUpdate(ShopWrap wrap)
    {
        // Replaces the whole stored state for the shop type.
        ShopProp state = new ShopProp();
        state.Parse(wrap);

        if (!_shop.ContainsKey(state.ShopID))
        {
            _shop.Add(state.ShopID, state);
        }
        else
        {
            _shop[state.ShopID] = state;
        }
    }

    public void PushAddNewHero(HeroProp hero)
    {
        // Adds without a duplicate check.
        _getNewHeroList.Add(hero);
    }

    public void RemoveAddNewHero(int heroID)
    {
        // Removes only the first entry with this hero ID.
        HeroProp p = null;
        foreach (HeroProp hp in _getNewHeroList)
        {
            if (hp.ID == heroID)
            {
                p = hp;
                break;
            }
        }
        if (p != null)
        {
            _getNewHeroList.Remove(p);
        }
    }

    public List<HeroProp> GetNewHeroList()
    {
        // Returns the live list, not a copy.
        return _getNewHeroList;
    }

    //登入头像显示的时候读这里
    public void ResetSignedList(SignedWrap[] wraps)
    {
        // Replaces the sign-in entries and sorts them by days ascending, so list positions follow
        // days order for RefreshSignHint.
        _signedList.Clear();
        for (int i = 0; i < wraps.Length; ++i)
        {
            _signedList.Add(wraps[i]);
        }
        _signedList.Sort(delegate(SignedWrap sign1, SignedWrap sign2)
                         {
                             return sign1.days - sign2.days;
                         });
    }

    public void RefreshSignHint()
    {
        // With Signed at 0 the index is SignedDays, otherwise SignedDays - 1. Example: SignedDays
        // 3 gives index 3 when Signed is 0 and index 2 when it is not. An index past the end of
        // the list changes no hint.
        int index = App.Prop.Player.Signed == 0 ? App.Prop.Player.SignedDays : App.Prop.Player.SignedDays - 1;
        if (index < App.Prop.SignedList.Count)
        {
            SignedWrap currSigned = App.Prop.SignedList[index];
            bool canSign = App.Prop.Player.Signed == 0;
            // A Signed value of 1 still allows signing when the entry has a positive vipLvDouble
            // and the player's VIP reaches it.
            if (currSigned.vipLvDouble > 0 && App.Prop.Player.Signed == 1 && App.Prop.Player.VIP >= currSigned.vipLvDouble)
            {
                canSign = true;
            }
            if (canSign)
            {
                App.HintManager.Notificate(new GameHint(HintType.DailySign));
            }
            else
            {
                App.HintManager.RemoveHint(HintType.DailySign);
            }
        }
    }

    public bool IsShopOpened(ShopProp.ShopType shopType)
    {
        // Goblin and black shops need a stored state. A forever status means open; otherwise the
        // shop is open for under 3,600,000 ms (one hour) after LastTime. Other shop types are
        // always open. Example: a LastTime 30 minutes ago is open, 61 minutes ago is closed.
        switch (shopType)
        {
            case ShopProp.ShopType.goblin:
            case ShopProp.ShopType.black:
                if (!Shop.ContainsKey(shopType))
                {
                    return false;
                }
                if (Shop[shopType].ShopStatus == ShopProp.ShopState.forever)
                {
                    return true;
                }
                return App.Clock.LocalUTCMillis - Shop[shopType].LastTime < 3600000;
            default:
                return true;
        }
    }



    public void RefreshGachaState()
    {
        if (_gachaState == null)
        {
            return;
        }

        bool needHint = false;

        // Fewer than two stored gacha types forces the hint on, an empty dictionary included.
        if (_gachaState.Count < 2)
        {
            needHint = true;
        }
        foreach (var kvPair in _gachaState)
{
    GachaStateProp prop = kvPair.Value;
    // The mysterious type is skipped.
    if (prop.Type == GachaStateProp.GachaType.mysterious)
    {
        continue;
    }
    
    GachaStateProp.GachaType type = kvPair.Key;
    // Config is looked up by the type's int value. A type qualifies when free uses remain, or its
    // config has no free count, and more than freeCoolDown seconds have passed since LastFreeTime.
    // Example: freeCount 3, UsedFreeCount 1 and freeCoolDown 600 qualify after 700 s elapsed, but
    // not after 500 s.
    GachaConfig conf = GachaConfig.dic[(int)type];
    //免费次数减去使用的次数
    int freeCount = conf.freeCount - prop.UsedFreeCount;
    //是否还有免费次数,或者没有免费次数
    if (freeCount > 0 || conf.freeCount == 0)
    {
        //检查是否已经过了冷却时间
        if (App.Clock.LocalUTCMillis - prop.LastFreeTime > conf.freeCoolDown * 1000)
        {
            needHint = true;
        }
    }
}

        HallFrame hf = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (needHint)
        {
            // The hint is posted and the hall's treasure-box marker enabled only when no FreeGacha
            // hint exists yet; if one exists, nothing changes and the method returns.
            if (!App.HintManager.ContainsThisTypeHint(HintType.FreeGacha))
            {
                App.HintManager.Notificate(new GameHint(HintType.FreeGacha));
                if (hf != null)
                {
                    hf.SetHintTreasureBoxEnable(true);
                }
            }
            return;
        }
        App.HintManager.RemoveHint(HintType.FreeGacha);
        if (hf != null)
        {
            hf.SetHintTreasureBoxEnable(false);
        }
    }

    public void RefreshMailState()
    {
        if (_mailList == null)
        {
            return;
        }

        // Any unopened mail turns the unread-mail hint on. As in RefreshGachaState, the hall
        // mailbox marker is set only when the hint is newly added, and it is always cleared when
        // the hint is removed.
        int count = _mailList.Count;
        bool showHint = false;
        for (int i = 0; i < count; i++)
        {
            MailProp mp = _mailList[i];
            if (!mp.IsOpened)
            {
                showHint = true;
            }
        }

        HallFrame hf = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (showHint)
        {
            if (!App.HintManager.ContainsThisTypeHint(HintType.UnReadMail))
            {
                App.HintManager.Notificate(new GameHint(HintType.UnReadMail));
                if (hf != null)
                {
                    hf.SetHintMailBoxEnable(true);
                }
            }
            return;
        }
        App.HintManager.RemoveHint(HintType.UnReadMail);
        if (hf != null)
        {
            hf.SetHintMailBoxEnable(false);
        }
    }

    /// <summary>
    /// Assigns new collections rather than clearing them, so lists handed out earlier keep the old
    /// data. Chat messages, operating activities, funds, daily activity data, ActSysWraps and the
    /// icon pre-instantiation flag keep their values.
    /// </summary>
    public void Clear()
    {
        //玩家账户
        _account = new AccountProp();
        //玩家数据
        _player = new PlayerProp();
        //英雄列表
        _heroList = new List<HeroProp>();
        //未开放的英雄列表
        _unCalledHeroDic = new Dictionary<int, HeroProp>();
        //道具列表
        _itemList = new List<ItemProp>();
        //道具索引列表
        _itemDic = new Dictionary<int, ItemProp>();
        _garbageItemIDs = new List<int>();
        //阵型列表
        _teamList = new List<TeamProp>();
        //任务列表
        _taskList = new List<TaskProp>();
        _campTeamList = new List<CampTeamProp>();
        _pveGroupList = new List<PVEGroupProp>();
        _mailList = new List<MailProp>();
        _pvpReports = new List<BattleReportInfo>();
        _gachaState = new Dictionary<GachaStateProp.GachaType, GachaStateProp>();
        _shop = new Dictionary<ShopProp.ShopType, ShopProp>();
        _getNewHeroList = new List<HeroProp>();
        _signedList = new List<SignedWrap>();
        _rechargeDic = new Dictionary<int, int>();
        _equipHeroListDic = new Dictionary<int, List<GradeHero>>();
        _itemMixTargetDic = new Dictionary<int, int>();
        _runeProps = new List<RuneProp>();
        _castRuneList = new List<RuneProp>();
    }

    public void AddMessageWraps(MessageWrap[] messageWraps)
    {
        // Per channel, once a list holds 30 messages the oldest is removed before appending,
        // keeping at most 30. Example: with 30 stored, a new message drops index 0 and leaves 30.
        foreach (MessageWrap wrap in messageWraps)
        {
            if (!msgWraps.ContainsKey(wrap.channelId))
            {
                msgWraps.Add(wrap.channelId, new List<MessageWrap>());
            }

            if (msgWraps[wrap.channelId].Count > 29)
            {
                msgWraps[wrap.channelId].RemoveAt(0);
            }

            msgWraps[wrap.channelId].Add(wrap);
        }
    }

    public OperatingActProp[] AddOrUpdateOperatingActs(ActivityWrap[] wraps)
    {
        // Each wrap becomes a new prop that replaces or adds the entry for its uid. The returned
        // array matches the order of wraps, and the hint is recomputed once at the end.
        OperatingActProp[] props = new OperatingActProp[wraps.Length];
        for (int i = 0; i < wraps.Length; ++i)
        {
            ActivityWrap wrap = wraps[i];
            OperatingActProp prop = new OperatingActProp();
            prop.ParseWrap(wrap);
            if (_operatingActDic.ContainsKey(wrap.uid))
            {
                _operatingActDic[wrap.uid] = prop;
            }
            else
            {
                _operatingActDic.Add(prop.UID, prop);
            }
            props[i] = prop;
        }
        RefreshOperatingActHint();
        return props;
    }

    public List<long> GetDeleteOperatingActList(ActivityWrap[] wraps)
    {
        // Collects the uid of every stored activity absent from wraps, then removes them in a
        // second loop, because a Dictionary cannot be changed while it is enumerated. Returns the
        // removed uids; the hint is not recomputed here.
        List<long> result = new List<long>();
        foreach (KeyValuePair<long, OperatingActProp> kvp in _operatingActDic)
        {
            bool result2 = false;
            foreach (ActivityWrap wrap in wraps)
            {
                if (wrap.uid == kvp.Key)
                {
                    result2 = true;
                    break;
                }
            }
            if (!result2)
            {
                result.Add(kvp.Key);
            }
        }

        foreach (long key in result)
        {
            _operatingActDic.Remove(key);
        }
        return result;
    }

    public OperatingActProp UpdateOperatingActs(long uid, int gradeId, ActivityGradeWrap wrap)
    {
        // gradeId is an index into AwardsList; an unknown uid, or an index at or past the end,
        // returns null and changes nothing.
        if (_operatingActDic.ContainsKey(uid) && gradeId < _operatingActDic[uid].AwardsList.Count)
        {
            OperatingAwardProp prop = new OperatingAwardProp();
            prop.ParseWrap(wrap);
            _operatingActDic[uid].AwardsList[gradeId] = prop;
            RefreshOperatingActHint();

            return _operatingActDic[uid];
        }
        return null;
    }

    void RefreshOperatingActHint()
    {
        // Removes the hint, then re-posts it if any award is unfinished, has positive Progress and
        // has Progress at least Condition. Example: Condition 10 with Progress 10 qualifies;
        // Progress 9 does not. The scan stops at the first qualifying award.
        App.HintManager.RemoveHint(HintType.OperatingAct);
        foreach (KeyValuePair<long, OperatingActProp> kvp in _operatingActDic)
        {
            OperatingActProp prop = kvp.Value;
            bool result = false;
            foreach (OperatingAwardProp op in prop.AwardsList)
            {
                result = !op.Finished && op.Progress > 0 && !(op.Condition > op.Progress);
                if (result)
                {
                    if (result && !App.HintManager.ContainsThisTypeHint(HintType.OperatingAct))
                    {
                        App.HintManager.Notificate(new GameHint(HintType.OperatingAct));
                    }
                    break;
                }
            }
            if (result)
            {
                break;
            }
        }
        // Looks up the hall frame with GetFrame, whereas the other refreshers use GetActivedFrame.
        HallFrame hall = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall != null)
        {
            hall.RefreshHint();
        }
    }

    public void AddOrUpdateFund(FundWrap[] wraps)
    {
        // Each wrap replaces or adds the fund with its id, then the fund hint is recomputed.
        foreach (FundWrap w in wraps)
        {
            if (!_fundList.ContainsKey(w.id))
            {
                _fundList.Add(w.id, w);
            }
            else
            {
                _fundList[w.id] = w;
            }
        }
        RefreshFundHint();
    }

    public void UpdateActTasks(ActTaskGMWrap[] wraps)
    {
        // Replaces the whole list with the given wraps.
        _actTaskGMWrap.Clear();
        foreach (ActTaskGMWrap wrap in wraps)
        {
            _actTaskGMWrap.Add(wrap);
        }
    }

    public void UpdateActTaskAwards(ActBonusGMWrap[] wraps)
    {
        // Replaces the list and sorts it by actPoint ascending using Comparison.
        _actBonusGMWrap.Clear();
        foreach (ActBonusGMWrap wrap in wraps)
        {
            _actBonusGMWrap.Add(wrap);
        }
        _actBonusGMWrap.Sort(Comparison);

        App.Prop.Player.ActPoint = App.Prop.Player.ActPoint;
        HallFrame hall = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall != null)
        {
            hall.RefreshHint();
        }
    }

    int Comparison(ActBonusGMWrap x, ActBonusGMWrap y)
    {
        // Returns -1 when x has fewer points and 1 otherwise, equal points included; it never
        // returns 0.
        if (x.actPoint < y.actPoint)
        {
            return -1;
        }
        return 1;
    }

    public void UpdateActPointAndProgress(int point, int progress)
    {
        // Sets the player's activity point and progress, then lets an active hall frame redraw its
        // hints.
        App.Prop.Player.ActPoint = point;
        App.Prop.Player.ActProgress = progress;
        HallFrame hall = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall != null)
        {
            hall.RefreshHint();
        }
    }

    public void UpdateActTaskState(ActTaskWrap[] wraps, long[] deleteUids)
    {
        // Deletions run first, then each wrap replaces or adds its uid, so a uid present in both
        // arrays ends up stored.
        foreach (long key in deleteUids)
        {
            if (App.Prop.AactTaskWrap.ContainsKey(key))
            {
                App.Prop.AactTaskWrap.Remove(key);
            }
        }
        foreach (ActTaskWrap wrap in wraps)
        {
            if (App.Prop.AactTaskWrap.ContainsKey(wrap.uid))
            {
                App.Prop.AactTaskWrap[wrap.uid] = wrap;
            }
            else
            {
                App.Prop.AactTaskWrap.Add(wrap.uid, wrap);
            }
        }
    }

    public ActTaskWrap GetTaskStateByActTaskId(long uid)
    {
        // Matches on the stored wrap's actTaskUID, not on the dictionary key, so this is a linear
        // scan; returns null if none match.
        foreach (var a in _actTaskWrap)
        {
            if (a.Value.actTaskUID == uid)
            {
                return a.Value;
            }
        }
        return null;
    }

    public float GetActRate(PlayerProp.ActiveType type)
    {
        // Returns the dropRate of the first wrap whose actId equals the type's int value and whose
        // window contains the current UTC millis, both ends inclusive; otherwise 1.
        if (ActSysWraps == null)
        {
            return 1;
        }
        foreach (ActSystemWrap wrap in ActSysWraps)
        {
            if ((int)type != wrap.actId)
            {
                continue;
            }

            if (wrap.startTime <= App.Clock.LocalUTCMillis && wrap.endTime >= App.Clock.LocalUTCMillis)
            {
                return (float)wrap.dropRate;
            }
        }
        return 1;
    }

    public bool CheckAct(PlayerProp.ActiveType type)
    {
        // Uses the same match as GetActRate and reports only whether such an active window exists.
        if (ActSysWraps == null)
        {
            return false;
        }
        foreach (ActSystemWrap wrap in ActSysWraps)
        {
            if ((int)type != wrap.actId)
            {
                continue;
            }

            if (wrap.startTime <= App.Clock.LocalUTCMillis && wrap.endTime >= App.Clock.LocalUTCMillis)
            {
                return true;
            }
        }
        return false;
    }
}
