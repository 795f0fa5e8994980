/*
 * Holds one mail as received: sender, title, body, read state, send time and two pairs of parallel
 * award arrays (award type IDs with counts, and item IDs with counts). ParseWrap fills every field
 * from the server wrapper. isAttach reports whether the mail carries any award or item entries.
 */
using System;
using UnityEngine;

class MailProp
{
	long _uid;
	string _fromName;
	string _title;
    string _content;
    bool _isOpened;
    DateTime _sendTime;
    int[] _awardIDs;
    int[] _awardCounts;
    int[] _itemIDs;
    int[] _itemCounts;

    public long UID
    {
        get
        {
            return _uid;
        }
    }

    public string From
    {
        get
        {
            return _fromName;
        }
    }
    
    public string Title
    {
        get
        {
            return _title;
        }
    }

    public string Content
    {
        get
        {
            return _content;
        }
    }

    public bool IsOpened
    {
        get
        {
            return _isOpened;
        }
        set
        {
            _isOpened = value;
        }
    }

    public DateTime SendTime
    {
        get
        {
            return _sendTime;
        }
    }
    
    public int[] AwardIDs
    {
        get
        {
            return _awardIDs;
        }
    }

    public int[] AwardCounts
    {
        get
        {
            return _awardCounts;
        }
    }

    public int[] ItemIDs
    {
        get
        {
            return _itemIDs;
        }
    }

    public int[] ItemCounts
    {
        get
        {
            return _itemCounts;
        }
    }
	
    public void ParseWrap(MailWrap wrap)
    {
        _uid = wrap.uid;
        _fromName = wrap.fromName;
        _title = wrap.title;
        _content = wrap.content;
        _isOpened = wrap.isOpened;
        // DateTime.Parse uses the current culture and throws FormatException if the text cannot be
        // parsed.
        _sendTime = DateTime.Parse(wrap.sysTime);
        // The arrays are cloned, so later changes to the wrapper's arrays do not reach this mail.
        _awardIDs = (int[])wrap.awardTypes.Clone();
        _awardCounts = (int[])wrap.awardCounts.Clone();
        _itemIDs = (int[])wrap.awardItems.Clone();
        _itemCounts = (int[])wrap.awardItemCounts.Clone();
	}
    /// <summary>
    /// The arrays are null until ParseWrap has run.
    /// </summary>
    public bool isAttach()
    {
        return AwardIDs.Length > 0 || ItemIDs.Length > 0;
    }
}
