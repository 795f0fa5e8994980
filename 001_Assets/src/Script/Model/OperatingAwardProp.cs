/*
 * Describes one award tier of an activity: parallel arrays of bonus types with counts and of item
 * IDs with counts, hero IDs, a title, and the condition, progress and finished state. ParseWrap
 * copies a server tier wrapper into it, and the setters let code update values afterwards.
 */
using System;

class OperatingAwardProp
{
	int[] _bonusTypes;
	int[] _bonusCounts;
	int[] _itemIDs;
	int[] _itemCounts;
    int[] _heroIDs;
	string _title = string.Empty;
    int _condition;
    int _progress;
	bool _finished;

    public OperatingAwardProp()
    {

    }

	public int[] BonusTypes
	{
		get
		{
			return _bonusTypes;
		}
        // The setters store the given array reference without copying, unlike ParseWrap.
        set
        {
            _bonusTypes = value;
        }
	}
	
	public int[] BonusCounts
	{
		get
		{
			return _bonusCounts;
		}
        set
        {
            _bonusCounts = value;
        }
	}
	
	public int[] ItemIDs
	{
		get
		{
			return _itemIDs;
		}
        set
        {
            _itemIDs = value;
        }
	}
	
	public int[] ItemCounts
	{
		get
		{
			return _itemCounts;
		}
        set
        {
            _itemCounts = value;
        }
	}

    public int[] HeroIDs
    {
        get
        {
            return _heroIDs;
        }
        set
        {
            _heroIDs = value;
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
	
    public int Condition
    {
        get
        {
            return _condition;
        }
        set
        {
            _condition = value;
        }
    }

    public int Progress
    {
        get
        {
            return _progress;
        }
        set
        {
            _progress = value;
        }
    }

	public bool Finished 
	{
		get 
		{
			return _finished;
		}
		set
		{
			_finished = value;
		}
	}

	public void ParseWrap(ActivityGradeWrap wrap)
	{
		// Each array is cloned, so this tier keeps its own copy apart from the wrapper.
		_bonusTypes     = (int[])wrap.bonusTypes.Clone();
		_bonusCounts    = (int[])wrap.bonusCounts.Clone();
		_itemIDs        = (int[])wrap.itemIDs.Clone();
		_itemCounts     = (int[])wrap.itemCounts.Clone();
        _heroIDs        = (int[])wrap.heroIDs.Clone();
		_title          = wrap.title;
		// Condition and progress are copied as given; nothing here compares them or derives
		// Finished from them.
		_condition      = wrap.condition;
		_progress       = wrap.progress;
		_finished       = wrap.finished;
	}
}
