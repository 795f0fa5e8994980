/*
 * Applies layered scale and tint overrides to a unit, each keyed by a guid so an effect can later
 * revert its own entry. After a revert, whichever remaining value the dictionary enumerates last
 * is applied; with no entries left this is zero scale or white. Every scale change reapplies the
 * facing by forcing the sign of x.
 */
using System.Collections.Generic;
using UnityEngine;

internal class UnitTransCompnent
{
	private BevUnit m_BevUnit;

	private Dictionary<string, Vector3> m_ScaleDic = new Dictionary<string, Vector3>();

	private Dictionary<string, Color> m_ColorDic = new Dictionary<string, Color>();

	public UnitTransCompnent(BevUnit unit)
	{
		m_BevUnit = unit;
	}

	/// <summary>
	/// Dictionary.Add throws if the guid is already present. Removing an unknown guid changes
	/// nothing, but the scale is still recomputed.
	/// </summary>
	public void SetUnitScale(IUpdate sender, Vector3 scale, UnitSkill skill, BevUnit.Status status, bool isRevert, string guid)
	{
		if (!isRevert)
		{
			m_ScaleDic.Add(guid, scale);
			m_BevUnit.aAniTrans.localScale = scale;
		}
		else
		{
			m_ScaleDic.Remove(guid);
			Vector3 localScale = Vector3.zero;
			foreach (Vector3 value in m_ScaleDic.Values)
			{
				localScale = value;
			}
			// The scale becomes Vector3.zero when no overrides remain.
			m_BevUnit.aAniTrans.localScale = localScale;
		}
		// The stored scales keep whatever x sign they had when added, so the facing has to be
		// reapplied afterwards.
		SetUnitOrientation(m_BevUnit.aUnitAttribute.aUnitOrientation);
	}

	public void SetUnitCosplayScale()
	{
		Vector3 localScale = Vector3.zero;
		foreach (Vector3 value in m_ScaleDic.Values)
		{
			localScale = value;
		}
		m_BevUnit.aAniTrans.localScale = localScale;
		SetUnitOrientation(m_BevUnit.aUnitAttribute.aUnitOrientation);
	}

	public void SetUnitOrientation(UnitLeftOrRight lor)
	{
		m_BevUnit.aUnitAttribute.aUnitOrientation = lor;
		if (lor == UnitLeftOrRight.Left)
		{
			m_BevUnit.aAniTrans.localScale = MathUtil.NegativeX(m_BevUnit.aAniTrans.localScale);
		}
		else
		{
			m_BevUnit.aAniTrans.localScale = MathUtil.PositiveX(m_BevUnit.aAniTrans.localScale);
		}
	}

	/// <summary>
	/// Sets the layer recursively. Children named "skillResCore", and their whole subtrees, keep
	/// their own layer.
	/// </summary>
	public void SetMainSkillLayer(GameObject obj, int layer)
	{
		obj.layer = layer;
		Transform transform = obj.transform;
		int i = 0;
		for (int childCount = transform.childCount; i < childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!(child.name == "skillResCore"))
			{
				SetMainSkillLayer(child.gameObject, layer);
			}
		}
	}

	/// <summary>
	/// force skips the dead-state check. Without it, a dead or edge-dead unit's colour is never
	/// changed or reverted.
	/// </summary>
	public void SetUnitColor(bool force, Color color, bool isRevert, string guid)
	{
		if (force)
		{
			SetColor(color, isRevert, guid);
		}
		else if (IsValidToChangeColor())
		{
			SetColor(color, isRevert, guid);
		}
	}

	private void SetColor(Color color, bool isRevert, string guid)
	{
		if (!isRevert)
		{
			m_ColorDic.Add(guid, color);
			m_BevUnit.aColor = color;
		}
		else
		{
			m_ColorDic.Remove(guid);
			Color aColor = Color.white;
			foreach (Color value in m_ColorDic.Values)
			{
				aColor = value;
			}
			m_BevUnit.aColor = aColor;
		}
	}

	public Color GetUnitCloor()
	{
		return m_BevUnit.aColor;
	}

	protected bool IsValidToChangeColor()
	{
		if (m_BevUnit.GetEdgeDeadOrDeadState())
		{
			return false;
		}
		return true;
	}

	public void Destroy()
	{
		m_BevUnit = null;
	}
}
