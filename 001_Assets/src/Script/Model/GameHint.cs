/*
 * Defines the hint records that the hint manager stores and passes to listeners. Every hint
 * carries a HintType and a Stackable flag, which the manager reads to decide whether several hints
 * of one type may coexist. The subclasses add the hero, equipment or task ID that the manager's
 * lookup and removal methods match on. Five subclasses set Stackable to true in their
 * constructors. FreeLottoHint keeps the default false, so the manager stores at most one of it.
 */
using System;

public class GameHint
{
    protected HintType m_type;
    /// <summary>
    /// Defaults to false, and in this code it is only set in constructors, so a hint's stackability
    /// is fixed once it is built.
    /// </summary>
    protected bool m_stackable;

    public GameHint(HintType type)
    {
        this.m_type = type;
    }

    public HintType Type
    {
        get
        {
            return this.m_type;
        }
    }

    public bool Stackable
    {
        get
        {
            return this.m_stackable;
        }
    }
}
	public class CanEquipHint : GameHint
	{
		private int m_heroID;

		private int m_equipID;

		public CanEquipHint(int heroID, int equipID) : base(HintType.CanEquip)
		{
			this.m_heroID = heroID;
			this.m_equipID = equipID;
			this.m_stackable = true;
		}

		public int HeroID
		{
			get
			{
				return this.m_heroID;
			}
		}

		public int EquipID
		{
			get
			{
				return this.m_equipID;
			}
		}
	}
	public class CanGradeUp : GameHint
	{
		private int m_heroID;

		public CanGradeUp(int heroID) : base(HintType.CanUpgradeUp)
		{
			this.m_heroID = heroID;
			this.m_stackable = true;
		}

		public int HeroID
		{
			get
			{
				return this.m_heroID;
			}
		}
	}
	public class CanStarUp : GameHint
	{
		private int m_heroID;

		public CanStarUp(int heroID) : base(HintType.CanStarUp)
		{
			this.m_heroID = heroID;
			this.m_stackable = true;
		}

		public int HeroID
		{
			get
			{
				return this.m_heroID;
			}
		}
	}
	public class ActivityFinishHint : GameHint
	{
		private int m_taskID;

		public ActivityFinishHint(int taskID) : base(HintType.Activity)
		{
			this.m_taskID = taskID;
			this.m_stackable = true;
		}

		public int TaskID
		{
			get
			{
				return this.m_taskID;
			}
		}
	}
	public class MissionFinishHint : GameHint
	{
		private int m_taskID;

		public MissionFinishHint(int taskID) : base(HintType.FinishMission)
		{
			this.m_taskID = taskID;
			this.m_stackable = true;
		}

		public int TaskID
		{
			get
			{
				return this.m_taskID;
			}
		}
	}
	public class FreeLottoHint : GameHint
	{
		public FreeLottoHint() : base(HintType.FreeLotto)
		{

		}
	}
