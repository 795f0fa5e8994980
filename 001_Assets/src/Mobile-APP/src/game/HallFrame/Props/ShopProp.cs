/*
 * Holds one shop's state from the server. Parse replaces the item list and copies the refresh
 * counters. It then computes the next automatic refresh time from the config's daily reset hours,
 * relative to when the data was fetched.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 商店数据
/// </summary>
internal class ShopProp
{
    /// <summary>
    /// 商店
    /// </summary>
    public enum ShopType
    {
        normal = 1,

        /// <summary>
        /// 妖精商店
        /// </summary>
        goblin = 2,

        black = 3,

        /// <summary>
        /// 屠宰场
        /// </summary>
        abattoir = 4,
        
        /// <summary>
        /// 远征商店
        /// </summary>
        expedition = 5,
    }

    /// <summary>
    /// 商店状态
    /// </summary>
    public enum ShopState
    {
        normal = 0,
        forever = 1
    }

    private ShopType _shopID;
    private List<CommodityProp> _items;
    /// <summary>
    /// Fetch time in server UTC milliseconds, also used as the reference point for the refresh
    /// calculation.
    /// </summary>
    private long _lastTime;         // 数据获取时间（服务器时间）
    private long _nextTime;         // 下一次刷新时间
    private int _usedFreshTime;
    private long _lastFreshTime;
    /// <summary>
    /// Converted straight from the wrap's status integer into ShopState.
    /// </summary>
    private ShopState _shopStatus;  // 商店开启状态

    public ShopType ShopID
    {
        get { return _shopID; }
    }

    public List<CommodityProp> Items
    {
        get { return _items; }
    }

    /// <summary>
    /// 数据获取时间（服务器时间）
    /// </summary>
    public long LastTime
    {
        get { return _lastTime; }
    }

    /// <summary>
    /// 下一次刷新时间
    /// </summary>
    public long NextTime
    {
        get { return _nextTime; }
    }

    /// <summary>
    /// 当前商店手动刷新次数
    /// </summary>
    public int UsedFreshTime
    {
        get { return _usedFreshTime; }
    }

    /// <summary>
    /// 商店状态
    /// </summary>
    public ShopState ShopStatus
    {
        get { return _shopStatus; }
    }

    #region 数据操作

    public void Parse(ShopWrap wrap)
    {
        Logger.LogMsg(string.Format("ShopProp::Parse()  shopType = {0}, commodity.length = {1}"
                                    , wrap.shop_id, wrap.commodity.Length));
        // Read with the indexer, so wrap.shop_id must have a ShopConfig row.
        ShopConfig config = ShopConfig.dic[wrap.shop_id];
        _shopID = (ShopType)wrap.shop_id;
        _shopStatus = (ShopState)wrap.status;
        // A new list on every parse, so an Items reference taken earlier keeps the old contents.
        _items = new List<CommodityProp>();
        foreach (CommodityWrap item in wrap.commodity)
        {
            CommodityProp prop = new CommodityProp();
            prop.Parse(item);
            _items.Add(prop);
        }
        _lastTime = wrap.last_time;
        _usedFreshTime = wrap.refresh_daily;
        _lastFreshTime = wrap.refresh_daily_time;

        // The fetch time (last_time) is the reference point, not the manual refresh time.
        DateTime lastFreshTime = DateTimeUtils.GetDateTimeByUTC(_lastTime);
        DateTime curTime = App.Clock.LocalTime;
        // Tries each reset hour on today's local date and takes the first one later than the fetch
        // time, which assumes the hours are in ascending order. With hours {9, 21} and a fetch at
        // 12:00 today, the next refresh is 21:00 today.
        for (int i = 0; i < config.autoResetTime.Length; i ++ )
        {
            int autoHour = config.autoResetTime[i];
            DateTime nextFreshTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, autoHour, 0, 0);
            if (nextFreshTime > lastFreshTime)
            {
                _nextTime = DateTimeUtils.GetUtcMsByDateTime(nextFreshTime);
                break;
            }
        }
        // Used when no reset hour was found and _nextTime is still unset: the first configured
        // hour tomorrow. With hours {9, 21} and a fetch at 22:00, that is 9:00 the next day;
        // autoResetTime needs at least one entry.
        if (_nextTime <= 0)
        {
            DateTime nextFreshTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 
                                                  config.autoResetTime[0], 0, 0).AddDays(1);
            _nextTime = DateTimeUtils.GetUtcMsByDateTime(nextFreshTime);
        }
    }

    #endregion
}
