/*
 * Keeps the list of pending hints and a table of listener delegates for each hint type. Init must
 * run before any other method, because the constructor leaves both collections null. Notificate
 * stores a hint and then invokes the listeners for its type. The Contains methods let callers
 * query by hero or task ID, and the Remove methods clear hints once they have been acted on. A
 * stackable hint may be stored any number of times, while a non-stackable type keeps at most one
 * entry.
 */
using System;
using System.Collections.Generic;

public delegate void OnReceiveHint(GameHint hint);
public class GameHintManager
{
    /// <summary>
    /// Maps each hint type to a multicast delegate. An entry can hold null after its last listener
    /// has been removed.
    /// </summary>
    private Dictionary<HintType, OnReceiveHint> m_linsterDic;
    /// <summary>
    /// Pending hints in insertion order. Every lookup scans this list from the start and stops at
    /// the first match.
    /// </summary>
    private List<GameHint> m_hintList;

    public GameHintManager()
	{
	}

	public void Init()
    {
        this.m_linsterDic = new Dictionary<HintType, OnReceiveHint>();
        this.m_hintList = new List<GameHint>();
    }

    /// <summary>
    /// Adding the same listener twice makes it run twice per notification, since Delegate.Combine
    /// appends without checking for duplicates.
    /// </summary>
    public void AddHintLintener(HintType type, OnReceiveHint lintener)
    {
        if (this.m_linsterDic.ContainsKey(type))
        {
            OnReceiveHint onReceiveHint = this.m_linsterDic[type];
            this.m_linsterDic[type] = (OnReceiveHint)Delegate.Combine(onReceiveHint, lintener);
        }
        else
        {
            this.m_linsterDic.Add(type, lintener);
        }
    }

    public void RemoveHintLintener(HintType type, OnReceiveHint lintener)
    {
        if (this.m_linsterDic.ContainsKey(type))
        {
            OnReceiveHint onReceiveHint = this.m_linsterDic[type];
            // Removing the last listener leaves the key mapped to null instead of deleting it,
            // which is why Notificate checks for null before invoking.
            this.m_linsterDic[type] = (OnReceiveHint)Delegate.Remove(onReceiveHint, lintener);
        }
    }

    /// <summary>
    /// The hint is stored before listeners run, so a listener that queries this manager already
    /// sees it. Listeners are still invoked when a non-stackable hint was dropped as a duplicate.
    /// </summary>
    public void Notificate(GameHint hint)
    {
        if (!hint.Stackable)
        {
            if (!this.ContainsThisTypeHint(hint.Type))
            {
                this.m_hintList.Add(hint);
            }
        }
        else
        {
            this.m_hintList.Add(hint);
        }

        if (this.m_linsterDic.ContainsKey(hint.Type) && this.m_linsterDic[hint.Type] != null)
        {
            this.m_linsterDic[hint.Type](hint);
        }
    }

    /// <summary>
    /// Removes only a non-stackable hint, and only the first one of that type; stackable hints are
    /// removed through the ID-based methods. The break right after Remove stops the foreach from
    /// advancing over the changed list, which would make the enumerator throw.
    /// </summary>
    public void RemoveHint(HintType type)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if (!current.Stackable && current.Type == type)
            {
                this.m_hintList.Remove(current);
                break;
            }
        }

    }
    /// <summary>
    /// Collects the matches first and removes them afterwards, because removing inside the foreach
    /// would make the List enumerator throw on its next step. Every equip, grade-up and star-up
    /// hint goes, for every hero.
    /// </summary>
    public void RemoveCanEquipGradeUpStarUpHint()
    {
        IList<GameHint> list = new List<GameHint>();

        foreach (GameHint current in this.m_hintList)
        {
            if (current is CanEquipHint || current is CanStarUp || current is CanGradeUp)
            {
                list.Add(current);
            }
        }

        foreach (GameHint current2 in list)
        {
            this.m_hintList.Remove(current2);
        }
    }

    public bool ContainsThisTypeHint(HintType type)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if (current.Type == type)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns true if any CanEquipHint for this hero exists, whatever its equipment ID.
    /// </summary>
    public bool ContainsCanEquipHint(int heroID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as CanEquipHint) == null)
            {
                continue;
            }
            CanEquipHint canEquipHint = current as CanEquipHint;
            if (canEquipHint.HeroID == heroID)
            {
                return true;
            }
        }

        return false;
    }
    public bool ContainsCanGradeUpHint(int heroID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            CanGradeUp canGradeUp = current as CanGradeUp;
            if (canGradeUp != null)
            {
                if (canGradeUp.HeroID == heroID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool ContainsCanStarUpHint(int heroID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as CanStarUp) == null)
            {
                continue;
            }
            CanStarUp canUpgradeUp = current as CanStarUp;
            if (canUpgradeUp.HeroID == heroID)
            {
                return true;
            }
        }

        return false;
    }

    public bool ContainsFinishTaskHint(int taskID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as MissionFinishHint) == null)
            {
                continue;
            }
            MissionFinishHint finishMissionHint = current as MissionFinishHint;
            if (finishMissionHint.TaskID == taskID)
            {
                return true;
            }
        }

        return false;
    }
    public bool ContainsFinishActivityHint(int taskID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as ActivityFinishHint) == null)
            {
                continue;
            }
            ActivityFinishHint finishActivityHint = current as ActivityFinishHint;
            if (finishActivityHint.TaskID == taskID)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Builds a new list on each call, so callers may change it without touching the stored hints.
    /// </summary>
    public List<CanEquipHint> GetCanEquipHintList()
    {
        List<CanEquipHint> list = new List<CanEquipHint>();
        foreach (GameHint current in this.m_hintList)
        {
            if (current is CanEquipHint)
            {
                list.Add(current as CanEquipHint);
            }
        }

        return list;
    }

    /// <summary>
    /// Removes only the first hint with this task ID, and returns straight after Remove so the
    /// changed list is not enumerated further. Stackable hints allow duplicates, and each duplicate
    /// needs its own call.
    /// </summary>
    public void RemoveFinishTaskHint(int taskID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as MissionFinishHint) == null)
            {
                continue;
            }

            if ((current as MissionFinishHint).TaskID == taskID)
            {
                this.m_hintList.Remove(current);
                return;
            }
        }
    }
    public void RemoveFinishActivityHint(int taskID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as ActivityFinishHint) == null)
            {
                continue;
            }
            if ((current as ActivityFinishHint).TaskID == taskID)
            {
                this.m_hintList.Remove(current);
                return;
            }
        }
    }

    /// <summary>
    /// Uses the same first-match removal as RemoveFinishTaskHint, keyed on hero ID.
    /// </summary>
    public void RemoveCanGradeUpHint(int heroID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as CanGradeUp) == null)
            {
                continue;
            }
            if ((current as CanGradeUp).HeroID == heroID)
            {
                this.m_hintList.Remove(current);
                return;
            }
        }
    }

    public void RemoveCanStarUpHint(int heroID)
    {
        foreach (GameHint current in this.m_hintList)
        {
            if ((current as CanStarUp) == null)
            {
                continue;
            }
            if ((current as CanStarUp).HeroID == heroID)
            {
                this.m_hintList.Remove(current);
                return;
            }
        }
    }

    public void DeInit()
    {
    }


}
