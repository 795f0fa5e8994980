/*
 * Holds one PVE stage group's per-player state as received from the server. ParseWrap overwrites
 * the group fields and rebuilds the stage list from the wrap. GetPVEByID searches that list, and
 * AllPassed checks it against the group's configured stage IDs. ClearDailyCount resets the daily
 * counters locally on the group and on every stage it holds.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡Group信息
/// </summary>
internal class PVEGroupProp
{
    private long _uid;
    private int _groupID;
    private int _dailyCount;
    private long _lastTime;

    /// <summary>
    /// Owned by this object: ParseWrap clears and refills it, so PVEProp references taken before a
    /// reparse no longer belong to the group.
    /// </summary>
    private List<PVEProp> _pves = new List<PVEProp>();

    public PVEGroupProp()
    {
    }

    public PVEGroupProp(int id)
    {
        _groupID = id;
    }

    /// <summary>
    /// 玩家UID
    /// </summary>
    public long UID
    {
        get { return _uid; }
    }

    public int GroupID
    {
        get { return _groupID; }
    }

    /// <summary>
    /// 今日使用次数
    /// </summary>
    public int DailyCount
    {
        get { return _dailyCount; }
        set { _dailyCount = value; }
    }

    /// <summary>
    /// 上一次挑战时间
    /// </summary>
    public long LastTime
    {
        get { return _lastTime; }
        set { _lastTime = value; }
    }


    public PVEGroupConfig Conf
    {
        // Returns null when the group ID has no row in the static table, so callers such as
        // AllPassed must check before use.
        get { return PVEGroupConfig.dic.ContainsKey(_groupID) ? PVEGroupConfig.dic[_groupID] : null; }
    }

    /// <summary>
    /// 是否全部通关
    /// </summary>
    public bool AllPassed
    {
        get
        {
            if (Conf == null)
                return false;

            // IDs of 0 or below are skipped as empty slots, and a configured stage with no entry
            // counts as not passed: with pveIDs {101, 0, 102} and only 101 passed, the result is
            // false.
            for (int i = 0; i < Conf.pveIDs.Length; i++)
            {
                if (Conf.pveIDs[i] > 0)
                {
                    PVEProp pve = GetPVEByID(Conf.pveIDs[i]);
                    if (pve == null || pve.Passed == false)
                        return false;
                }
            }

            return true;
        }
    }


    /// <summary>
    /// 清除PVE使用计数
    /// </summary>
    public void ClearDailyCount()
    {
        // Changes local state only; nothing here tells the server about the reset.
        LastTime = 0;
        DailyCount = 0;

        for (int i = 0; i < _pves.Count; i++)
        {
            _pves[i].DailyCount = 0;
            _pves[i].LastTime = 0;
            _pves[i].ResetCount = 0;
            _pves[i].LastResetTime = 0;
        }
    }


    public PVEProp GetPVEByID(int id)
    {
        // Linear search that returns the first stage with a matching ID, or null when none
        // matches.
        for (int i = 0; i < _pves.Count; i++)
        {
            if (this._pves[i].ID == id)
                return _pves[i];
        }

        return null;
    }


    /// <summary>
    /// 使用网络数据更新属性
    /// </summary>
    /// <param name="wrap"></param>
    public void ParseWrap(PVEGroupWrap wrap)
    {
        _uid = wrap.uid;
        _groupID = wrap.groupID;
        _dailyCount = wrap.dailyCount;
        _lastTime = wrap.lastTime;

        // Clearing first means stages missing from the new wrap are dropped instead of kept from
        // an earlier parse.
        _pves.Clear();
        for (int i = 0; i < wrap.pves.Length; i++)
        {
            PVEProp prop = new PVEProp();
            prop.ParseWrap(wrap.pves[i]);
            _pves.Add(prop);
        }
    }
}
