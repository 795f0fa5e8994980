/*
 * Client-side copy of the player's account state. ParseWrap loads it from a PlayerWrap, AddAward
 * applies local increments and ClearDaily zeroes the daily usage counters. Level and VIP level are
 * derived from total experience by the static Calc helpers, which scan the LevelConfig and
 * VIPConfig rows in order. Vigor and SP are not stored as live values: each read recomputes them
 * from a stored base, the last recovery time and App.Clock, capped at a maximum. Recovery
 * intervals and caps come from the first row of SysTimeConfig and PlayerInitConfig, so those
 * tables must be loaded before these getters are read.
 */
using System;
using UnityEngine;

/// <summary>
/// 玩家小衬
/// </summary>
internal class PlayerProp
{
    /// <summary>
    /// Values are grouped by thousands, following the inline notes: 1xxx drop doubling, 2xxx shops
    /// offering a given hero, 3xxx shop discounts, 4xxx card-draw effects, then 5001 and 6001.
    /// </summary>
    public enum ActiveType
    {
        NORMAL_COPY_ITEM = 1001,   //  普通副本掉落物品双倍
        ELITE_COPY_DROP = 1002, //精英副本掉落双倍
        STORM_COPY_COIN_DROP = 1003, //风暴副本掉落金币双倍
        STORM_COPY_EXP_DROP = 1004, //风暴副本掉落英雄经验双倍
        STORM_COPY_SKIN_DROP = 1005, //风暴副本掉落碎片双倍
        TRY_COPY_DROP = 1006, //试炼副本掉落物品双倍
        COPY_TEAM_EXP_DROP = 1007, //副本掉落团队经验双倍
        COPY_COIN_DROP = 1008, //副本掉落金币双倍
        COPY_HERO_EXP = 1009, //副本掉落英雄经验双倍
        AI_WEI_ER_STORE_UP_HERO = 2001, //艾薇儿商店刷出指定英雄
        LU_LU_STORE_UP_HERO = 2002, //露露商店刷出指定英雄
        OL_STORE_UP_HERO = 2003, //奥拉的英雄商店刷出指定英雄
        JJC_STORE_UP_HERO = 2004, //竞技场商店刷出指定英雄
        STONE_GOODS_DOWN_PRICE = 3001, //钻石商店打折
        COIN_GOODS_DOWN_PRICE = 3002, //金币商店折扣
        OL_COIN_GOODS_DOWN_PRICE = 3003, //奥拉的英雄商店打折
        JJC_COIN_GOODS_DOWN_PRICE = 3004, //竞技场商店打折
        TEN_EVEN_SMOKE_OUT_THREE_STAR = 4001, //十连抽必中紫卡
        COIN_CHESTS_DOWN_PRICE = 4002, //金币抽卡折扣
        STONE_CHESTS_DOWN_PRICE = 4003, //钻石抽卡折扣
        TEN_EVEN_SMOKE_OUT_HERO = 4004,//十连抽必中指定英雄
        DIAL_UP_HERO = 5001,//抽卡概率提升指定英雄概率
        STORM_COPY_OPEN_FULL = 6001//风暴副本开启完成页签     
    }

    /// <summary>
    /// Chooses which field AddAward changes; HERO_EXP has no case in that switch, so passing it
    /// changes nothing.
    /// </summary>
    public enum AwardType
    {
        EXP = 1,

        GOLD = 2,

        COIN = 3,

        VIGOR = 4,

        HERO_EXP = 5,

        SP = 6,

        VIP_EXP = 7,

        PVP_SCORE = 8,

        CAMP_SCORE = 9,
    }

    /// <summary>
    /// Always the first row of the table; this property and PlayerInitConf read no other row.
    /// </summary>
    private SysTimeConfig SysTimeConf
    {
        get { return SysTimeConfig.arr[0]; }
    }

    private PlayerInitConfig PlayerInitConf
    {
        get { return PlayerInitConfig.arr[0]; }
    }

    private long _uid;
    private string _name;
    private string _icon;
    private long _coin;
    private long _gold;
    private int _pvpScore;
    private int _campScore;
    private int _expTotal;
    private int _level;
    private int _vipExp;
    private int _vip;
    private int _vigor;//体力
    private long _lastVigorTime;
    private int _sp;//精力
    private long _lastSPTime;
    private int _pvpCount;//竞技场次数
    private long _lastPVPTime;
    private int _dailyVigor;//每日买体力次数
    private long _dailyVigorTime;
    private int _dailyRaid;//每日扫荡 也就是三星评价的 次数
    private long _dailyRaidTime;
    private int _dailyRaidReset;  //每日副本刷新
    private long _dailyRaidResetTime;
    private int _dailyCoin;//每日摇钱 次数
    private long _dailyCoinTime;
    private int _dailyPVE1;//每日精英副本 刷新
    private long _dailyPVE1Time;
    private int _dailyPVE2;//每日风暴副本 刷新
    private long _dailyPVE2Time;
    private int _dailyArena;//每日竞技场  刷新
    private long _dailyArenaTime;
    private int _dailyArenaCD;//每日购买竞技场cd  
    private long _dailyArenaTimeCD;
    private int _dailySPBuy;//每日精力购买
    private long _dailySPBuyTime;
    private long _lastLoginTime;
    private int _monthCard;//月卡到期时间
    private int _killBossRank;//世界BOSS击杀排行
    private int _freeLottoCnt;  //免费抽奖次数
    private int _actPoint;//活动积分

    public PlayerProp()
    {
    }

    /// <summary>
    /// 玩家UID
    /// </summary>
    public long UID
    {
        get { return _uid; }
    }

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    /// <summary>
    /// 玩家头像ID
    /// </summary>
    public string Icon
    {
        get { return _icon; }
        set { _icon = value; }
    }

    /// <summary>
    /// 玩家铜板数
    /// </summary>
    public long Coin
    {
        get { return _coin; }
        set { _coin = value; }
    }

    /// <summary>
    /// 玩家金币数
    /// </summary>
    public long Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    /// <summary>
    /// 玩家竞技场积分
    /// </summary>
    public int PVPScore
    {
        get { return _pvpScore; }
        set { _pvpScore = value; }
    }

    /// <summary>
    /// 玩家阵营积分
    /// </summary>
    public int CampScore
    {
        get { return _campScore; }
        set { _campScore = value; }
    }

    /// <summary>
    /// 月卡到期时间
    /// </summary>
    public int MonthCard
    {
        get { return _monthCard; }
        set { _monthCard = value; }
    }


    /// <summary>
    /// 玩家等级
    /// </summary>
    public int Level
    {
        get { return _level; }
        // Setting Level raises _expTotal to at least that level's expRequire and never lowers it:
        // at level 10 with expRequire 5000 and _expTotal 4200, _expTotal becomes 5000. LevelConf
        // must have a row for the new level.
        set
        {
            _level = value;
            if (_expTotal < LevelConf.expRequire)
            {
                _expTotal = LevelConf.expRequire;
            }
        }
    }

    /// <summary>
    /// 玩家等级对应的静态表数据
    /// </summary>
    public LevelConfig LevelConf
    {
        // Null when the level has no row; HeroMaxLv and MaxVigor handle that, while the Level
        // setter and callers that index it directly do not.
        get { return LevelConfig.dic.ContainsKey(this.Level) ? LevelConfig.dic[this.Level]: null; }
    }

    /// <summary>
    /// 玩家总经验
    /// </summary>
    public int ExpTotal
    {
        get { return _expTotal; }
        set { 
            _expTotal = value;
            // Recomputes the level from the new total, unlike ParseWrap, which copies the server's
            // level and experience as they are.
            _level = CalcLevel(_expTotal);            
        }
    }

    public int HeroMaxLv
    {
        // Falls back to the player's own level when there is no config row.
        get { return LevelConf != null ? LevelConf.maxHeroLv : Level; }
    }

    /// <summary>
    /// VIP等级
    /// </summary>
    public int VIP
    {
        get { return _vip; }
        set
        {
            _vip = value;
            // Same rule as Level: raises VIP experience to the level's minimum, and needs a
            // VIPConfig row for the new VIP level.
            if (_vipExp < VIPConf.expRequired)
            {
                _vipExp = VIPConf.expRequired;
            }
        }
    }

    /// <summary>
    /// 玩家VIP信息对应的静态表数据
    /// </summary>
    public VIPConfig VIPConf
    {
        get { return VIPConfig.dic.ContainsKey(VIP) ? VIPConfig.dic[VIP] : null; }
    }

    /// <summary>
    /// 玩家VIP总经验
    /// </summary>
    public int VIPExp
    {
        get { return _vipExp; }
        set { 
            _vipExp = value;
            // Recomputes VIP level from the new experience total through CalcVIP.
            _vip = CalcVIP(_vipExp);            
        }
    }

    /// <summary>
    /// 体力
    /// </summary>
    public int Vigor
    {
        // Takes the larger of the stored base and the regenerated value. Because GetTimeValue caps
        // at MaxVigor, a base already above the cap (for example from awards) is shown unchanged.
        // Below the cap, one point is added per vigorTime seconds since LastVigorTime: base 50,
        // cap 60, vigorTime 300 and 1000 s elapsed gives 53.
        get { return Math.Max(_vigor, GetTimeValue(_vigor, MaxVigor, LastVigorTime, SysTimeConf.vigorTime)); }
        // Stores only the base; unless LastVigorTime is moved too, the elapsed intervals are added
        // again on top of the new value at the next read.
        set { _vigor = value; }
    }  

    /// <summary>
    /// 上次体力自动恢复时间(获得的体力大于最大体力限制时，不追加还原时间)
    /// </summary>
    public long LastVigorTime
    {
        get { return _lastVigorTime; }
        set { _lastVigorTime = value; }
    }

    /// <summary>
    /// 自动回复下一点体力剩余秒数
    /// </summary>
    public int RemainVigorSec
    {
        // With autoIncrease true the result is always in 1..vigorTime, even when vigor is full.
        get { return GetTimeValueRemainSec(LastVigorTime, SysTimeConf.vigorTime, true); }
    }

    /// <summary>
    /// 根据等级获得的最大体力值
    /// </summary>
    public int MaxVigor
    {
        // Zero when the level has no config row; regeneration is then capped at 0, so Vigor
        // returns the stored base.
        get { return LevelConf != null ? LevelConf.maxVigor : 0; }
    }

    /// <summary>
    /// 精力
    /// </summary>
    public int SP
    {
        // Same rule as Vigor, using the spTime interval and the MaxSP cap.
        get { return Math.Max(_sp, GetTimeValue(_sp, MaxSP, LastSPTime, SysTimeConf.spTime)); }
        set { _sp = value; }
    }

    /// <summary>
    /// 上次精力自动恢复时间(获得的精力大于最大精力限制时，不追加还原时间)
    /// </summary>
    public long LastSPTime
    {
        get { return _lastSPTime; }
        set { _lastSPTime = value; }
    }

    /// <summary>
    /// 自动回复下一点精力剩余秒数
    /// </summary>
    public int RemainSPSec
    {
        // Like RemainVigorSec, counts down within the current SP interval whether or not SP is
        // full.
        get { return GetTimeValueRemainSec(LastSPTime, SysTimeConf.spTime, true); }
    }

    /// <summary>
    /// 最大精力值
    /// </summary>
    public int MaxSP
    {
        // Single cap from the first PlayerInitConfig row; it does not depend on level or VIP.
        get { return PlayerInitConf.spLimit; }
    }

    /// <summary>
    /// 竞技场
    /// </summary>
    public int PVPCount
    {
        get { return _pvpCount; }
        set { _pvpCount = value; }
    }

    /// <summary>
    /// 上次场次刷新(被打排名时间)
    /// </summary>
    public long LastPVPTime
    {
        get { return _lastPVPTime; }
        set { _lastPVPTime = value; }
    }


    /// <summary>
    /// 自动刷新下一次竞技场次数剩余秒数
    /// </summary>
    public int RemainPVPSec
    {
        // With autoIncrease false this returns 0 once a whole arenaTime interval has passed since
        // LastPVPTime, instead of wrapping into the next interval.
        get { return GetTimeValueRemainSec(LastPVPTime, SysTimeConf.arenaTime, false); }
    }

    /// <summary>
    /// 最大竞技场次数
    /// </summary>
    public int MaxPVPCount
    {
        get { return PlayerInitConf.pvpLimit; }
    }

   

    ///
    /// 次数
    ///


    /// <summary>
    /// 次数[每日买体力]
    /// </summary>
    public int DailyVigor
    {
        get { return _dailyVigor; }
        set { _dailyVigor = value; }
    }

    /// <summary>
    /// VIP最大可购买体力次数
    /// </summary>
    public int MaxDailyVigor
    {
        // Reads VIPConf without a null check, so the current VIP level needs a VIPConfig row; the
        // other Max properties below follow the same rule.
        get { return VIPConf.vigorCount; }
    }

    public long DailyVigorTime
    {
        get { return _dailyVigorTime; }
        set { _dailyVigorTime = value; }
    }

    /// <summary>
    /// 次数[每日扫荡]
    /// </summary>
    public int DailyRaid
    {
        get { return _dailyRaid; }
        set { _dailyRaid = value; }
    }

    /// <summary>
    /// VIP每日可使用扫荡次数
    /// </summary>
    public int MaxDailyRaid
    {
        get { return VIPConf.raidCount; }
    }

    public long DailyRaidTime
    {
        get { return _dailyRaidTime; }
        set { _dailyRaidTime = value; }
    }


    /// <summary>
    /// 次数[刷新副本次数]
    /// </summary>
    public int DailyRaidReset
    {
        get { return _dailyRaidReset; }
        set { _dailyRaidReset = value; }
    }

    public long DailyRaidResetTime
    {
        get { return _dailyRaidResetTime; }
        set { _dailyRaidResetTime = value; }
    }


    /// <summary>
    /// 次数[可摇钱次数]
    /// </summary>
    public int DailyCoin
    {
        get { return _dailyCoin; }
        set { _dailyCoin = value; }
    }

    /// <summary>
    /// VIP最大可摇钱次数
    /// </summary>
    public int MaxDailyCoin
    {
        get { return VIPConf.coinCount; }
    }

    public long DailyCoinTime
    {
        get { return _dailyCoinTime; }
        set { _dailyCoinTime = value; }
    }


    /// <summary>
    /// 次数[可重置精英次数]
    /// </summary>
    public int DailyPVE1
    {
        get { return _dailyPVE1; }
        set { _dailyPVE1 = value; }
    }

    /// <summary>
    /// VIP最大可重置精英次数
    /// </summary>
    public int MaxDailyPVE1
    {
        get { return VIPConf.pveReset1Count; }
    }

    public long DailyPVE1Time
    {
        get { return _dailyPVE1Time; }
        set { _dailyPVE1Time = value; }
    }


    /// <summary>
    /// 次数[可重置风暴次数]
    /// </summary>
    public int DailyPVE2
    {
        get { return _dailyPVE2; }
        set { _dailyPVE2 = value; }
    }

    /// <summary>
    /// VIP最大可重置风暴次数
    /// </summary>
    public int MaxDailyPVE2
    {
        get { return VIPConf.pveReset2Count; }
    }

    public long DailyPVE2Time
    {
        get { return _dailyPVE2Time; }
        set { _dailyPVE2Time = value; }
    }


    /// <summary>
    /// 次数[可重置竞技场次数]
    /// </summary>
    public int DailyArena
    {
        get { return _dailyArena; }
        set { _dailyArena = value; }
    }

    /// <summary>
    /// VIP最大可重置竞技场次数
    /// </summary>
    public int MaxDailyArena
    {
        get { return VIPConf.arenaCount; }
    }

    /// <summary>
    /// 次数[购买竞技场CD次数]
    /// </summary>
    public int DailyArenaCD
    {
        get { return _dailyArenaCD; }
        set { _dailyArenaCD = value; }
    }

    public long DailyArenaTime
    {
        get { return _dailyArenaTime; }
        set { _dailyArenaTime = value; }
    }


    public long DailyArenaTimeCD
    {
        get { return _dailyArenaTimeCD; }
        set { _dailyArenaTimeCD = value; }
    }


    /// <summary>
    /// 次数[可购买精力次数]
    /// </summary>
    public int DailySPBuy
    {
        get { return _dailySPBuy; }
        set { _dailySPBuy = value; }
    }

    public long DailySPBuyTime
    {
        get { return _dailySPBuyTime; }
        set { _dailySPBuyTime = value; }
    }


    /// <summary>
    /// 当前月份的已签到天数
    /// </summary>
    public int SignedDays
    {
        get;
        set;
    }

    /// <summary>
    /// 今天是否签到了
    /// </summary>
    public int Signed
    {
        get;
        set;
    }


    /// <summary>
    /// 竞技场当前排名
    /// </summary>
    public int ArenaRank
    {
        get;
        set;
    }

    /// <summary>
    /// 历史最高排名
    /// </summary>
    public int ArenaRankTop
    {
        get;
        set;
    }

    /// <summary>
    /// 当前即将挑战的人
    /// </summary>
    public long ArenaUID
    {
        get;
        set;
    }

    public long LastChatTime
    {
        get;
        set;
    }

    public int ChatCount
    {
        get;
        set;
    }

    /// <summary>
    /// Read-only; it changes only through ParseWrap.
    /// </summary>
    public long LastLoginTime
    {
        get { return _lastLoginTime; }
    }

    public int RuneFrag { get; set; }

    public int RunePower { get; set; }

    /// <summary>
    /// The setter counts the ActBonusGMWrap entries whose actPoint threshold is at or below the new
    /// total. With thresholds {100, 300, 600} and 350 points, ActPointIndex becomes 2. Only the
    /// count matters, so the list order does not.
    /// </summary>
    public int ActPoint 
    { 
        get
        {
            return _actPoint;
        }
        set{
            _actPoint = value;
            int index = 0;
            foreach (var item in App.Prop.ActBonusGMWrap)
            {
                if (_actPoint >= item.actPoint)
                {
                    index++;
                }
            }
            ActPointIndex = index;
        }
    }
    public int ActPointIndex { get; set; }
    public int ActProgress { get; set; }
    public int KillBossRank
    {
        get { return _killBossRank; }
        set { _killBossRank = value; }
    }
    public int FreeLottoCnt
    {
        get { return _freeLottoCnt; }
        set { _freeLottoCnt = value; }
    }

    /// <summary>
    /// 获得数据
    /// </summary>
    /// <param name="vBase">原始值</param>
    /// <param name="vMax">最大限制</param>
    /// <param name="lastTime">上次自动更新时间</param>
    /// <param name="cdSec">刷新间隔秒数</param>
    private int GetTimeValue(int vBase, int vMax, long lastTime, int cdSec)
    {
        // Integer division keeps only whole intervals: 1000 s elapsed at 300 s each gives 3. If
        // the clock is behind lastTime the result is negative, and the Math.Max in Vigor and SP
        // then keeps the stored base.
        int time = (int)((App.Clock.LocalUTCMillis - lastTime) / (1000 * cdSec));
        // The regenerated value never exceeds vMax, but the base itself is not clamped here.
        return Math.Min(vBase + time, vMax);
    }

    /// <summary>
    /// 自动刷新时间 计算未刷新剩余时间
    /// </summary>
    /// <param name="lastTime">上次刷新时间</param>
    /// <param name="cdSec">刷新间隔秒数</param>
    /// <param name="autoIncrease">是否自动增加</param>
    /// <returns>返回 0 表示已满足刷新时间  大于0 表示还未满足刷新时间 </returns>
    private int GetTimeValueRemainSec(long lastTime, int cdSec, bool autoIncrease)
    {
        // Applies only to non-recovering timers: once cdSec has passed since lastTime, 0 means a
        // refresh is due.
        if(!autoIncrease && (cdSec * 1000 + lastTime) < App.Clock.LocalUTCMillis)
        {
            return 0;
        }
        // Subtracts the seconds already spent in the current interval: with cdSec 300 and 1000 s
        // elapsed, 1000 % 300 is 100, so 200 remains. Math.Max stops a negative remainder (clock
        // behind lastTime) from pushing the result above cdSec.
        return cdSec - Math.Max(0, (int)((App.Clock.LocalUTCMillis - lastTime) / 1000 % cdSec));
    }

    /// <summary>
    /// 使用网络数据更新属性
    /// </summary>
    /// <param name="wrap"></param>
    public void ParseWrap(PlayerWrap wrap)
    {
        // Writes the backing fields directly, bypassing the Level, VIP and ExpTotal setters, so
        // the server's level and experience are kept without being reconciled.
        this._uid = wrap.uid;
        this._name = wrap.name;
        this._icon = wrap.icon;
        this._coin = wrap.coin;
        this._gold = wrap.gold;
        this._pvpScore = wrap.pvpScore;
        this._campScore = wrap.campScore;
        this._expTotal = wrap.exp;
        this._level = wrap.level;
        this._vip = wrap.vip;
        this._vipExp = wrap.vipExp;

        this._vigor = wrap.vigor;
        this._lastVigorTime = wrap.lastVigorTime;
        this._sp = wrap.sp;
        this._lastSPTime = wrap.lastSPTime;
        this._pvpCount = wrap.pvpCount;
        this._lastPVPTime = wrap.lastPVPTime;

        this._dailyVigor = wrap.vigorDaily;
        this._dailyVigorTime = wrap.vigorDailyTime;
        this._dailyRaid = wrap.raidDaily;
        this._dailyRaidTime = wrap.raidDailyTime;
        this._dailyRaidReset = wrap.raidResetDaily;
        this._dailyRaidResetTime = wrap.raidResetDailyTime;
        this._dailyCoin = wrap.coinDaily;
        this._dailyCoinTime = wrap.coinDailyTime;
        this._dailyPVE1 = wrap.pveReset1Daily;
        this._dailyPVE1Time = wrap.pveReset1DailyTime;
        this._dailyPVE2 = wrap.pveReset2Daily;
        this._dailyPVE2Time = wrap.pveReset2DailyTime;
        this._dailyArena = wrap.arenaDaily;
        this._dailyArenaTime = wrap.arenaDailyTime;
        this._dailyArenaCD = wrap.arenaCdDaily;
        this._dailyArenaTimeCD = wrap.arenaCdDailyTime;
        this._dailySPBuy = wrap.spDaily;
        this._dailySPBuyTime = wrap.spDailyTime;
        this._lastLoginTime = wrap.lastLoginTime;
        this.SignedDays = wrap.signedTimes;
        this.Signed = wrap.signed;

        this.ArenaRank = wrap.arenaRank;
        this.ArenaRankTop = wrap.arenaRankTop;
        this.ArenaUID = wrap.arenaUID;
        this.LastChatTime = wrap.lastChatTime;
        this.ChatCount = wrap.chatCount;
        this.RuneFrag = wrap.runeFrag;
        this.RunePower = wrap.runePower;
        this._monthCard = wrap.monthCard;            

        // Goes through the property so that ActPointIndex is recomputed; App.Prop.ActBonusGMWrap
        // must be available at this point.
        this.ActPoint = wrap.actPoint;
        this.ActProgress = wrap.actProgress;
        // The boss-buff flag is stored as 1 or 0 in the kill-rank field that KillBossRank exposes.
        this._killBossRank = wrap.hasBossBuff ? 1 : 0;
        this._freeLottoCnt = wrap.freeLottoCnt;
    }

    /// <summary>
    /// 玩家属性之中的累加操作
    /// </summary>
    public void AddAward(AwardType awardType, int value)
    {
        // EXP and VIP_EXP also recompute the derived level. VIGOR and SP add to the stored base
        // without touching the recovery times, and HERO_EXP and unknown values fall through with
        // no change.
        switch (awardType)
        {
            case AwardType.EXP:
                this._expTotal += value;
                this._level = CalcLevel(_expTotal);
                break;
            case AwardType.VIP_EXP:
                this._vipExp += value;
                this._vip = CalcVIP(_vipExp);
                break;
            case AwardType.GOLD:
                this._gold += value;
                break;
            case AwardType.COIN:
                this._coin += value;
                break;
            case AwardType.VIGOR:
                // Because the Vigor getter takes the larger of base and regeneration, an award
                // here can lift Vigor above MaxVigor.
                this._vigor += value;
                break;
            case AwardType.SP:
                this._sp += value;
                break;
            case AwardType.PVP_SCORE:
                this._pvpScore += value;
                break;
            case AwardType.CAMP_SCORE:
                this._campScore += value;
                break;
        }

    }

    /// <summary>
    /// 清除每日重置次数信息（仅做本地操作）
    /// </summary>
    public void ClearDaily()
    {
        // Local reset only: all daily counters and their timestamps return to 0.
        this._dailyVigor = 0;
        this._dailyVigorTime = 0;
        this._dailyRaid = 0;
        this._dailyRaidTime = 0;
        this._dailyRaidReset = 0;
        this._dailyRaidResetTime = 0;
        this._dailyCoin = 0;
        this._dailyCoinTime = 0;
        this._dailyPVE1 = 0;
        this._dailyPVE1Time = 0;
        this._dailyPVE2 = 0;
        this._dailyPVE2Time = 0;
        this._dailyArena = 0;
        this._dailyArenaTime = 0;
        this._dailyArenaCD = 0;
        this._dailyArenaTimeCD = 0;
        this._dailySPBuy = 0;
        this._dailySPBuyTime = 0;
        // The free draw count is set to the configured daily allowance from the first
        // LuckPlateConfig row, not to zero.
        this._freeLottoCnt = LuckPlateConfig.arr[0].dailyFreeCount; 
    }

    /// <summary>
    /// 根据等级上限列表来计算可达等级（最大等级）
    /// </summary>
    /// <param name="totalExp">当前拥有的总经验</param>
    /// <returns></returns>
    public static int CalcLevel(int totalExp)
    {
        // Starts at 1 and scans the rows in order, stopping at the first requirement not reached;
        // this relies on expRequire ascending. With rows 1:0, 2:100, 3:300, a total of 250 gives
        // level 2.
        int level = 1;
        for (int i = 0; i < LevelConfig.arr.Count; i ++ )
        {
            if(totalExp < LevelConfig.arr[i].expRequire)
            {
                break;
            }
            level = LevelConfig.arr[i].id;
        }
        return level;
    }

    /// <summary>
    /// 通过玩家经验，获得当前等级段的经验值级别
    /// </summary>
    /// <param name="totalExp"></param>
    /// <returns></returns>
    public static int CalcCurExp(int totalExp)
    {
        int level = CalcLevel(totalExp);
        // Treats a level equal to the row count as the top level, which assumes ids run 1..Count;
        // the top level reports 0 progress.
        if (level == LevelConfig.arr.Count)
        {
            return 0;
        }
        else
        {
            // Progress is experience earned past the current level's threshold: 250 at level 2
            // (threshold 100) gives 150.
            LevelConfig curConf = LevelConfig.dic[level];
            return totalExp - curConf.expRequire;
        }
    }

    /// <summary>
    /// 通过玩家经验，获得水晶和升级之间的经验百分比
    /// </summary>
    /// <param name="totalExp"></param>
    /// <returns></returns>
    public static float CalcExpRate(int totalExp)
    {
        int level = CalcLevel(totalExp);
        if (level == LevelConfig.arr.Count)
        {
            // At the top level the bar is reported as full.
            return 1;
        }
        else
        {
            LevelConfig curConf = LevelConfig.dic[level];
            LevelConfig nextConf = LevelConfig.dic[level + 1];
            // With levels 2:100 and 3:300, a total of 250 gives (250 - 100) / (300 - 100) = 0.75.
            return (float)(totalExp - curConf.expRequire) / (nextConf.expRequire - curConf.expRequire);
        }

    }

    /// <summary>
    /// 通过玩家经验，获得距离下一级的经验值
    /// </summary>
    /// <param name="totalExp"></param>
    /// <returns></returns>
    public static int CalcExpToLvUP(int totalExp)
    {
        int level = CalcLevel(totalExp);
        if (level == LevelConfig.arr.Count)
        {
            // -1 marks the top level, where no further level exists.
            return -1;
        }
        else
        {
            LevelConfig nextConf = LevelConfig.dic[level + 1];
            // With the next threshold at 300 and a total of 250, 50 experience remains.
            return nextConf.expRequire - totalExp;
        }
    }

    /// <summary>
    /// 根据VIP等级上限列表来计算可达VIP等级（最大VIP等级）
    /// </summary>
    /// <param name="vipExp">当前拥有的经验</param>
    /// <returns>玩家可达VIP等级</returns>
    public static int CalcVIP(int vipExp)
    {
        // Starts at 0, unlike CalcLevel's 1, so experience below the first row's requirement gives
        // VIP 0.
        int vipLevel = 0;
        for (int i = 0; i < VIPConfig.arr.Count; i++)
        {
            if (vipExp < VIPConfig.arr[i].expRequired)
            {
                break;
            }
            vipLevel = VIPConfig.arr[i].id;
        }
        return vipLevel;
    }

    /// <summary>
    /// 通过玩家经验，获得当前VIP和升级之间的经验百分比
    /// </summary>
    /// <param name="vipExp"></param>
    /// <returns></returns>
    public static float CalcVIPExpRate(int vipExp)
    {
        int vipLevel = CalcVIP(vipExp);

        // The top VIP level is detected by a missing next id rather than by row count; the bar is
        // then full.
        if (!VIPConfig.dic.ContainsKey(vipLevel + 1))
        {
            return 1;
        }
        else
        {
            VIPConfig curConf = VIPConfig.dic[vipLevel];
            VIPConfig nextConf = VIPConfig.dic[vipLevel + 1];
            // With VIP 1 at 100 and VIP 2 at 500, vipExp 300 gives (300 - 100) / 400 = 0.5.
            return (float)(vipExp - curConf.expRequired) / (nextConf.expRequired - curConf.expRequired);
        }
    }

    /// <summary>
    /// 通过玩家经验，获得距离下一级VIP的经验值
    /// </summary>
    /// <param name="vipExp"></param>
    /// <returns></returns>
    public static int CalcVIPExpToLvUP(int vipExp)
    {
        int vipLevel = CalcVIP(vipExp);
        if (!VIPConfig.dic.ContainsKey(vipLevel + 1))
        {
            // -1 marks the top VIP level.
            return -1;
        }
        else
        {
            VIPConfig nextConf = VIPConfig.dic[vipLevel + 1];

            return nextConf.expRequired - vipExp;
        }
    }

    /// <summary>
    /// 金币不足弹窗用
    /// </summary>
    public static void OnCoinLack()
    {
        // The Yes action opens the coin frame only if the function-level check on text 3106
        // passes; No has no action.
        MsgFrame.ActiveYesNo(TextConfig.dic[500].value, () => 
        {           
            if(HallFrame.CheckFuncLv(TextConfig.dic[3106].value))
                HallFrame.ActiveFrame(new UIData(FrameID.MAKE_COIN_FRAME), false);     
        }, null);
    }
    /// <summary>
    /// 钻石不足弹窗用
    /// </summary>
    public static void OnGoldLack()
    {
        MsgFrame.ActiveYesNo(TextConfig.dic[501].value,()=>
            {
                // The Yes action opens the recharge frame; No has no action.
                HallFrame.ActiveFrame(new RechargeData(false), false);
            }, null);
    }
}
