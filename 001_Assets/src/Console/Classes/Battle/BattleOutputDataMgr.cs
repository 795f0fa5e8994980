/*
 * Tallies how much each unit on each battle side has produced. Units are the keys, and totals are
 * sums of non-positive point values taken as absolute amounts. AddOriData gives each non-summoned
 * unit a zero entry through BattleApp.aOutput, and SaveData routes later amounts. Points from a
 * summoned unit go to the first owner up its chain that is not itself summoned. GetMaxPoint finds
 * the top total across both sides, and GetMySide picks the side holding a unit known to App.Prop.
 * Clear and ClearRightData reset the tallies.
 */
using UnityEngine;
using System.Collections.Generic;

internal class BattleOutputDataMgr
{
    /// <summary>
    /// Left-side totals. A unit appears here once SaveData has been given it with a point of zero
    /// or below.
    /// </summary>
    Dictionary<BevUnit, int> m_LeftData = new Dictionary<BevUnit, int>();
    Dictionary<BevUnit, int> m_RightData = new Dictionary<BevUnit, int>();
    
    public Dictionary<BevUnit, int> aLeftData
    {
        get
        {
            return m_LeftData;
        }
    }

    public Dictionary<BevUnit, int> aRightData
    {
        get
        {
            return m_RightData;
        }
    }
    
    public void AddOriData(BevUnit[] units)
    {
        foreach (BevUnit item in units)
        {
            // Summoned units get no zero entry of their own. Their later output lands on their
            // owner's entry instead.
            if (item.GetIsCallUnit())
            {
                continue;
            }
            BattleApp.aOutput.SaveData(item, 0);
        }
    }
    
    /// <summary>
    /// 包含了CallUnit的产生的数据,会向下查找传送者的数据.直到找到最原始传送者
    /// </summary>
	public void SaveData(BevUnit unit, int point)
	{
		if (unit == null)
		{
			Logger.LogError("unit is null");
			return;
		}

        if (unit.GetIsCallUnit())
        {
            // Replaces the summoned unit with its first non-summoned owner. A chain that ends
            // without one yields null, which is logged below.
            unit = GetHeroPropOwner(unit);
        }

        if (unit == null)
		{
			Logger.LogError("unit GetOwner is null");
			return;
		}

		// The side comes from the resolved owner, so a summoned unit's output is credited to its
		// owner's side.
		if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
		{
			Save(m_LeftData, unit, point);
		}
		else
		{
			Save(m_RightData, unit, point);
		}
	}
    
    public void ClearRightData()
    {
        m_RightData.Clear();
    }
    
    public void Clear()
    {
        m_LeftData.Clear();
        m_RightData.Clear();
    }
    
	private void Save(Dictionary<BevUnit, int> dataDic, BevUnit unit, int point)
	{
        // Positive values are dropped. SaveData(u, -30) then SaveData(u, -20) leaves 50 for u,
        // while SaveData(u, 15) changes nothing.
        if (point > 0)
        {
            return;
        }

		if (dataDic.ContainsKey(unit) == false)
		{
			dataDic.Add(unit, 0);
		}
		dataDic[unit] += (Mathf.Abs(point));
	}

	public int GetMaxPoint()
	{
		// Starts at zero, so with both sides empty the result is 0. Stored totals are sums of
		// absolute values and never go below zero.
		int maxPoint = 0;

		foreach (KeyValuePair<BevUnit, int> item in m_LeftData)
		{
			if (item.Value > maxPoint)
            {
				maxPoint = item.Value;
			}
		}

		foreach (KeyValuePair<BevUnit, int> item in m_RightData)
		{
			if (item.Value > maxPoint)
			{
				maxPoint = item.Value;
			}
		}
		return maxPoint;
	}

	public Dictionary<BevUnit, int> GetMySide()
	{
		// Left is checked first, so if both sides hold a unit whose UID App.Prop recognises, the
		// left dictionary wins. Returns null when neither side has one.
		foreach (KeyValuePair<BevUnit, int> item in m_LeftData)
		{
			if (App.Prop.GetHeroByUID(item.Key.UID) != null)
			{
				return m_LeftData;
			}
		}

		foreach (KeyValuePair<BevUnit, int> item in m_RightData)
		{
			if (App.Prop.GetHeroByUID(item.Key.UID) != null)
			{
				return m_RightData;
			}
		}

		return null;
	}

    /// <summary>
    /// 获取驱动这个unit的原始唯一owner,用来向上查询Hero
    /// </summary>
    private BevUnit GetHeroPropOwner(BevUnit unit)
    {
        // Recurses while the owner is itself summoned. Summon A owned by summon B owned by hero H
        // returns H.
        BevUnit owner = unit.GetOwner();
        if (owner != null && owner.GetIsCallUnit())
        {
            return GetHeroPropOwner(owner);
        }
        else
        {
            return owner;
        }
    }
}
