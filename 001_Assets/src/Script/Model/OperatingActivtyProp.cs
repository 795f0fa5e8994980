/*
 * Holds one operating activity or notice: display text, type and hot codes, time window, enabled
 * flag and its list of award tiers. ParseWrap overwrites every field from the server wrapper and
 * rebuilds the tiers as OperatingAwardProp objects. TypeIcon and HotIcon turn the numeric type and
 * hot codes into sprite names for display.
 */
using System;
using System.Collections.Generic;


class OperatingActProp
{
	long _uid;
	string _title = string.Empty;
	int _type;
	int _hot;
	string _content = string.Empty;
	int _activityType;
	long _startTime;
    long _endTime;
    bool _enabled;
    List<OperatingAwardProp> _awardsList = new List<OperatingAwardProp>();
	string _icon = string.Empty;

    public long UID
    {
        get
        {
            return _uid;
        }
    }

    public string Title
    {
        get
        {
            return _title;
        }
		set
		{
			_title = value;
		}
    }
	
    public int Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

	public int Hot
	{
		get
		{
			return _hot;
		}
		set
		{
			_hot = value;
		}
	}
	
	public string Content
	{
		get
		{
			return _content;
		}
        set
        {
            _content = value;
        }
	}
	
	public int ActivityType
	{
		get
		{
			return _activityType;
		}
        set
        {
            _activityType = value;
        }
	}
	
	public long StartTime
	{
		get
		{
			return _startTime;
		}
        set
        {
            _startTime = value;
        }
	}
	
	public long EndTime
	{
		get
		{
			return _endTime;
		}
        set
        {
            _endTime = value;
        }
	}
	
	public bool Enabled
	{
		get
		{
			return _enabled;
		}
        set
        {
            _enabled = value;
        }
	}
	
	/// <summary>
	/// Returns the live list. ParseWrap clears and refills this same instance, so a reference a
	/// caller already holds sees the new tiers.
	/// </summary>
	public List<OperatingAwardProp> AwardsList
	{
		get
		{
			return _awardsList;
		}
	}
	
	public string Icon
	{
		get
		{
			return _icon;
		}
	}

    /// <summary>
    /// Codes 1, 2 and 3 map to sprite names, and any other type yields an empty string.
    /// </summary>
    public string TypeIcon
    {
        get
        {
            switch (_type)
            {
                case 1:
                    return "gg_1";
                case 2:
                    return "hd_1";
                case 3:
                    return "gx_1";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Code 1 gives "new", code 2 gives "hot", and anything else an empty string.
    /// </summary>
    public string HotIcon
    {
        get
        {
            switch (_hot)
            {
                case 1:
                    return "new";
                case 2:
                    return "hot";
                default:
                    return string.Empty;
            }
        }
    }

	public void ParseWrap(ActivityWrap wrap)
	{
		_uid = wrap.uid;
		_title = wrap.title;
		_type = wrap.type;
		_hot = wrap.hot;
		_icon = wrap.icon;
		_content = wrap.content;
		_activityType = wrap.activityType;
		_startTime = wrap.startTime;
		_endTime = wrap.endTime;
		_enabled = wrap.enabled;
		// Clearing first keeps tiers from an earlier parse from piling up. One award object is
		// built for each grade entry, in wrapper order.
		_awardsList.Clear();
		foreach (ActivityGradeWrap activityGradeWrap in wrap.activityGrade) {
			OperatingAwardProp opAwardProp = new OperatingAwardProp();
			opAwardProp.ParseWrap(activityGradeWrap);
			_awardsList.Add(opAwardProp);
		}
	}
}
