/*
 * Tracks one gacha type's used free draws, last free-draw time and whether it has been paid for,
 * all filled from a GachaWrap by Parse.
 */
using System;

class GachaStateProp
{
    public enum GachaType
    {
        /// <summary>
        /// Numbering starts at 1, so a gachaID of 1 is copper, 2 is gold and 3 is mysterious.
        /// </summary>
        copper = 1,
        gold,
        mysterious
    }


    private GachaType _gachaType;
    public GachaType Type
    {
        get
        {
            return this._gachaType;
        }
    }

    private int _usedFreeCount;
    public int UsedFreeCount
    {
        get
        {
            return this._usedFreeCount;
        }
        set
        {
            this._usedFreeCount = value;
        }
    }

    private long _lastFreeTime;
    public long LastFreeTime
    {
        get
        {
            return this._lastFreeTime;
        }
    }

    private bool _isPayed;
    public bool IsPayed
    {
        get
        {
            return this._isPayed;
        }
    }
    public void Parse(GachaWrap wrap)
    {
        this._gachaType = (GachaType)wrap.gachaID;
        this._usedFreeCount = wrap.dailyCount;
        this._lastFreeTime = wrap.lastTime;
        // IsPayed is the inverse of the wrap's isFirst flag.
        this._isPayed = !wrap.isFirst;

        Logger.LogMsg("_gachaType = " + this._gachaType + ", _leftFreeCount = " + this._usedFreeCount + ", _lastFreeTime = " + this._lastFreeTime + ", ispayed = " + this._isPayed);
    }
}
