/*
 * Shared helpers: a containment check that logs instead of throwing, lookups of a unit's
 * configured anchor points with or without its battle scale, and a reset of a GameObject's local
 * transform.
 */
using System;
using System.Collections;
using UnityEngine;

internal class OtherUtil
{
	/// <summary>
	/// Logs an error and returns false when the list or dictionary lacks the value or key. Any
	/// other collection type returns true without checking.
	/// </summary>
	public static bool CheckCollectionContain(ICollection collection, object obj)
	{
		if (collection is IList)
		{
			IList list = collection as IList;
			if (!list.Contains(obj))
			{
				UnityEngine.Debug.LogError("the list not contain the value :" + obj);
				return false;
			}
		}
		else if (collection is IDictionary)
		{
			IDictionary dictionary = collection as IDictionary;
			if (!dictionary.Contains(obj))
			{
				UnityEngine.Debug.LogError("the dictionary not contain the key :" + obj);
				return false;
			}
		}
		return true;
	}

	public static Vector2 GetUnitAnchorOffset(BevUnit unit, int anchorType)
	{
		// Multiplies the anchor by the x component of the unit's battle scale only. Unknown anchor
		// types give zero.
		switch ((AnchorType)anchorType)
		{
		case AnchorType.Mid:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.midAnchor) * unit.BattleUnitScale.x;
		case AnchorType.Top:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topAnchor) * unit.BattleUnitScale.x;
		case AnchorType.TopLeft:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topLeftAnchor) * unit.BattleUnitScale.x;
		case AnchorType.TopRight:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topRightAnchor) * unit.BattleUnitScale.x;
		case AnchorType.Left:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.leftAnchor) * unit.BattleUnitScale.x;
		case AnchorType.Right:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.rightAnchor) * unit.BattleUnitScale.x;
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// The same lookup as GetUnitAnchorOffset, without scaling.
	/// </summary>
	public static Vector2 GetUnitAnchor(BevUnit unit, int anchorType)
	{
		switch ((AnchorType)anchorType)
		{
		case AnchorType.Mid:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.midAnchor);
		case AnchorType.Top:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topAnchor);
		case AnchorType.TopLeft:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topLeftAnchor);
		case AnchorType.TopRight:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.topRightAnchor);
		case AnchorType.Left:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.leftAnchor);
		case AnchorType.Right:
			return MathUtil.GetVec2(unit.aFigureUnitCnf.rightAnchor);
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// Resets local position, rotation and scale to identity, typically after reparenting.
	/// </summary>
	public static void NormalGameObj(GameObject obj)
	{
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
	}
}
