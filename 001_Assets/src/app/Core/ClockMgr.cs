/*
 * Keeps a local clock in DateTime ticks, seeded from the device time and advanced each frame by
 * Unity's frame time. It can be reset from a tick value or from a UTC millisecond value, and it
 * calls the server's time sync every two minutes.
 */
using System;

/// <summary>
/// 时&#8226;分&#8226;秒
/// </summary>
class ClockMgr
{
    /// <summary>
    /// 2 × 60 × 1000 = 120,000 ms between sync calls.
    /// </summary>
    const long SYNC_MS = 2 * 60 * 1000;

    public ClockMgr()
    {
        _localSysTick = DateTime.Now.Ticks;
    }

    public void Shutdown()
    {
    }
    
    public DateTime LocalTime
    {
        get
        {
            return new DateTime(_localSysTick);
        }
    }

    /// <summary>
    /// 本地运行时间
    /// </summary>
    public long LocalSysTick
    {
        get
        {
            return _localSysTick;
        }
    }

    /// <summary>
	/// 根据上一帧的运行时间计算当前帧毫秒
    /// </summary>
    public long DeltaMillis
    {
        get
        {
            return (long)(UnityEngine.Time.deltaTime * 1000.0f);
        }
    }

    /// <summary>
	/// 根据上一帧的运行时间计算当前帧Tick
    /// </summary>
    public long DeltaTick
    {
        get
        {
            // Converts seconds to ticks at 10,000,000 per second. For example, a frame time of
            // 0.016 s adds 160,000 ticks, and DeltaMillis reports 16.
            return (long)(UnityEngine.Time.deltaTime * ( 1000 * 10000));
        }
    }

    /// <summary>
    /// UTC 时间
    /// </summary>
    public long LocalUTCMillis
    {
        get
        {
            DateTime basetime = new DateTime(1970, 1, 1);
            // Subtracts the tick value of 1970-01-01 and the configured zone offset, then divides
            // by 10,000 ticks per ms to get milliseconds since the epoch.
            return (LocalSysTick - basetime.Ticks - _zoneOffset) / (10000);
        }
    }
    /// <summary>
	/// 推进本地时间,并定时与服务器同步
	/// </summary>
    public void Update()
    {
        _localSysTick += DeltaTick;
        // 同步时间给服务器
        _syncMs -= DeltaMillis;
        // _syncMs starts at 0, so the first Update with a nonzero frame time triggers a sync.
        if (_syncMs < 0L)
        {
            _syncMs = SYNC_MS;
            App.RPC.Remote.playerSyncTime();
        }
    }
    // 用指定时间重置本地时间
    public void ResetSysTimeByTick(long tick)
    {
        _localSysTick = tick;
        Logger.LogMsg("Reset System Time: " + LocalTime.ToLongDateString());
        // A reset restarts the sync countdown at the full two minutes.
        _syncMs = SYNC_MS;
    }
    public void ResetSysTimeByUTC(long utcMillis)
    {
        DateTime time = DateTimeUtils.GetDateTimeByUTC(utcMillis);
        _localSysTick = time.Ticks;
        Logger.LogMsg("Reset System Time: " + LocalTime.ToLongDateString());
        _syncMs = SYNC_MS;
    }

    long _localSysTick;
    long _syncMs;
    /// <summary>
    /// TIME_ZONE is given in hours and converted to ticks. For example, 8 hours gives 8 × 3600 ×
    /// 10,000,000 = 288,000,000,000 ticks.
    /// </summary>
    long _zoneOffset = SysConf.TIME_ZONE * 60L * 60L * 10000000L;
}
