/*
 * Stateless geometry and parsing helpers for battle and UI code: circle and ellipse tests,
 * parabola and line sampling, vector, colour and string parsing, partial shuffling, and conversion
 * between NGUI and tk2d coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MathUtil
{
	/// <summary>
	/// Returns floor(log2 n) by counting right shifts until n is 0. For example, 10 (binary 1010)
	/// needs four shifts and gives 3. Zero or negative input gives -1.
	/// </summary>
	public static int CalcLog2(int n)
	{
		int num = 0;
		while (n > 0)
		{
			num++;
			n >>= 1;
		}
		return num - 1;
	}

	public static bool LineInterCircle(Vector2 ptStart, Vector2 ptEnd, Vector2 ptCenter, float radius, ref Vector2 ptInter1, ref Vector2 ptInter2)
	{
		// Both outputs start at (65536, 65536). An intersection outside the segment leaves that
		// value in place.
		ptInter1.x = (ptInter2.x = 65536f);
		ptInter1.y = (ptInter2.y = 65536f);
		float num = Vector2.Distance(ptStart, ptEnd);
		Vector2 normalized = (ptEnd - ptStart).normalized;
		Vector2 lhs = ptCenter - ptStart;
		float num2 = Vector2.Dot(lhs, normalized);
		float num3 = num2 * num2;
		float sqrMagnitude = lhs.sqrMagnitude;
		float num4 = radius * radius;
		// t is the start-to-centre vector projected onto the direction. The quantity r² - |d|² +
		// t² is negative when the line misses the circle.
		if (num4 - sqrMagnitude + num3 < 0f)
		{
			return false;
		}
		bool result = false;
		float num5 = Mathf.Sqrt(num4 - sqrMagnitude + num3);
		// The candidate hits lie at t - √disc and t + √disc and are kept only within [0, length],
		// allowing about float.Epsilon at each end. ptInter1 is the nearer hit. For a segment from
		// (0,0) to (10,0) with centre (5,0) and radius 2, t = 5 and disc = 4, giving hits at x = 3
		// and x = 7.
		float num6 = num2 - num5;
		if (num6 > -1E-45f && num6 - num < 1.401298E-45f)
		{
			ptInter1.x = ptStart.x + num6 * normalized.x;
			ptInter1.y = ptStart.y + num6 * normalized.y;
			result = true;
		}
		num6 = num2 + num5;
		if (num6 > -1E-45f && num6 - num < 1.401298E-45f)
		{
			ptInter2.x = ptStart.x + num6 * normalized.x;
			ptInter2.y = ptStart.y + num6 * normalized.y;
			result = true;
		}
		return result;
	}

	public static bool PointInElipse(Vector2 point, Vector2 center, float radius)
	{
		Vector2 vector = point - center;
		float num = radius * radius;
		// 0.49 is 0.7², so the ellipse has semi-axes radius in x and 0.7·radius in y, matching
		// SegmentInterceptWithElipse.
		float num2 = num * 0.49f;
		if (vector.x * vector.x / num + vector.y * vector.y / num2 < 1f)
		{
			return true;
		}
		return false;
	}

	public static Vector2 SegmentInterceptWithElipse(Vector2 point, Vector2 center, float radius)
	{
		Vector2 vector = point - center;
		// Takes the angle from the centre to the point and returns the ellipse's parametric point
		// at that angle.
		float num = Mathf.Atan2(vector.y, vector.x);
		Vector2 offset = Vector2.zero;
		offset.x = radius * Mathf.Cos(num);
		offset.y = radius * 0.7f * Mathf.Sin(num);
		return offset + center;
	}

	public static bool TwoPointNear(Vector2 p1, Vector2 p2)
	{
		if ((p1 - p2).magnitude < 10f)
		{
			return true;
		}
		return false;
	}

	public static Vector3 ParseVector3FromString(string str)
	{
		int num = str.IndexOf('(');
		int num2 = str.IndexOf(')');
		if (num < 0 || num2 < 0)
		{
			return Vector3.zero;
		}
		string text = str.Substring(num + 1, num2 - num - 1);
		try
		{
			string[] array = text.Split(',');
			if (array.Length > 2)
			{
				// Fields must be integers, so "(1.5,2)" throws; the exception is logged and then
				// rethrown. Two fields give a Vector2 that widens to z = 0. Input with no
				// parentheses gives zero.
				return new Vector3((float)int.Parse(array[0]), (float)int.Parse(array[1]), (float)int.Parse(array[2]));
			}
			return new Vector2((float)int.Parse(array[0]), (float)int.Parse(array[1]));
		}
		catch (Exception e)
		{
			Logger.LogException(e);
			throw e;
		}
	}

	public static void ParseVectorAndColorFromString(string str, out Vector2 vec, out string color)
	{
		vec = Vector2.zero;
		color = string.Empty;
		int num = str.IndexOf('(');
		int num2 = str.IndexOf(')');
		if (num < 0 || num2 < 0)
		{
			return;
		}
		string[] array = str.Substring(num + 1, num2 - num - 1).Split(',');
		vec = new Vector2((float)int.Parse(array[0]), (float)int.Parse(array[1]));
		// Input needs at least three fields, or indexing throws. The third field is kept as
		// trimmed text.
		color = array[2].Trim();
	}

	public static Vector3 ConvertNGUI2PosTk2dPos(Vector3 pos)
	{
		Vector3 vector = pos / App.UI.PixelSizeAdjustment;
		// Removes the pixel adjustment, moves the origin from the screen centre to the corner,
		// then divides by the tk2d camera scale. Screen.width / 2 is integer division. The second
		// overload differs only in using tk2dCameraScale2.
		return (vector + new Vector3(Screen.width / 2, Screen.height / 2, 0f)) / App.UI.tk2dCameraScale;
	}

	public static Vector3 ConvertNGUI2PosTk2dPos2(Vector3 pos)
	{
		Vector3 vector = pos / App.UI.PixelSizeAdjustment;
		return (vector + new Vector3(Screen.width / 2, Screen.height / 2, 0f)) / App.UI.tk2dCameraScale2;
	}

	public static List<T> RandomList<T>(List<T> list, int count)
	{
		// Returns the same list instance, not a copy, when count is at least its size.
		if (list.Count <= count)
		{
			return list;
		}
		List<T> list2 = new List<T>(list);
		// A partial Fisher–Yates shuffle on a copy: slot i swaps with a random slot in [i, end).
		// The first count slots form the sample.
		for (int num = 0; num < count; num++)
		{
			int index = num;
			int index2 = UnityEngine.Random.Range(num, list2.Count);
			T value = list2[index];
			list2[index] = list2[index2];
			list2[index2] = value;
		}
		return list2.GetRange(0, count);
	}

	public static Vector3 GetParabolaPoint(Vector3 p1, Vector3 p2, float h, float x, out float slop)
	{
		// Fits y = a·x² + b·x + c through p1, through the midpoint x at height p1.y + h, and
		// through p2, then evaluates it at x. slop is the derivative 2a·x + b. p1.x must differ
		// from p2.x, and z is taken from p1.
		Vector3 vector = new Vector3((p1.x + p2.x) / 2f, p1.y + h, p1.z);
		float num = ((p2.x - p1.x) * (vector.y - p1.y) - (vector.x - p1.x) * (p2.y - p1.y)) / ((vector.x * vector.x - p1.x * p1.x) * (p2.x - p1.x) - (p2.x * p2.x - p1.x * p1.x) * (vector.x - p1.x));
		float num2 = (vector.y - p1.y - num * (vector.x * vector.x - p1.x * p1.x)) / (vector.x - p1.x);
		float num3 = p1.y - num * p1.x * p1.x - num2 * p1.x;
		float num4 = num * x * x + num2 * x + num3;
		slop = 2f * num * x + num2;
		return new Vector3(x, num4, vector.z);
	}

	public static Vector3 GetLinePoint(Vector3 p1, Vector3 p2, float x)
	{
		// Needs p1.x != p2.x. The result's z is always 0.
		float num = (p2.y - p1.y) / (p2.x - p1.x);
		float num2 = p1.y - num * p1.x;
		float num3 = num * x + num2;
		return new Vector3(x, num3, 0f);
	}

	public static string StartWith(string str)
	{
		// Returns the text before the first '(': "name(1,2)" gives "name". Input without '(' comes
		// back unchanged.
		int num = str.IndexOf('(');
		if (num == -1)
		{
			return str;
		}
		return str.Substring(0, num);
	}

	/// <summary>
	/// These overloads return zero when the array is too short for the requested pair.
	/// </summary>
	public static Vector2 GetVec2(float[] datas)
	{
		if (datas.Length < 2)
		{
			return Vector2.zero;
		}
		return new Vector2(datas[0], datas[1]);
	}

	public static Vector2 GetVec2(int[] datas)
	{
		if (datas.Length < 2)
		{
			return Vector2.zero;
		}
		return new Vector2(datas[0], datas[1]);
	}

	public static Vector2 GetVec2(float[] datas, int idx)
	{
		if (datas.Length < idx + 2)
		{
			return Vector2.zero;
		}
		return new Vector2(datas[idx], datas[idx + 1]);
	}

	public static Color GetColor(float[] datas)
	{
		// Three values give an opaque colour. Four or more use the first four, with alpha as the
		// fourth. Fewer than three give white.
		if (datas.Length == 3)
		{
			return new Color(datas[0], datas[1], datas[2]);
		}
		if (datas.Length > 3)
		{
			return new Color(datas[0], datas[1], datas[2], datas[3]);
		}
		return Color.white;
	}

	public static Vector3 LocalToWorld(Transform trans, Vector3 offset)
	{
		if (trans == null)
		{
			return Vector3.zero;
		}
		return trans.localToWorldMatrix.MultiplyPoint(offset);
	}

	public static Vector3 NegativeX(Vector3 src)
	{
		// Forces the x component negative or positive; SetUnitOrientation uses this to mirror a
		// unit.
		return new Vector3(Math.Abs(src.x) * -1f, src.y, src.z);
	}

	public static Vector3 PositiveX(Vector3 src)
	{
		return new Vector3(Math.Abs(src.x), src.y, src.z);
	}

	public static bool IsInTwoPointInter(Vector2 point1, Vector2 point2, Vector2 tarPoint)
	{
		float num = tarPoint.x - point1.x;
		float num2 = tarPoint.x - point2.x;
		float num3 = tarPoint.y - point1.y;
		float num4 = tarPoint.y - point2.y;
		// Handles a vertical segment: when both x differences are about zero, the point counts as
		// inside only if the y differences have opposite signs.
		if (Mathf.Abs(num - num2) < float.Epsilon && Mathf.Abs(num) < float.Epsilon && !IsTwoVecSameDir(num3, num4))
		{
			return true;
		}
		// Otherwise the point is inside when its x lies strictly or loosely between the two ends,
		// that is, when the x differences do not share a direction.
		if (!IsTwoVecSameDir(num, num2))
		{
			return true;
		}
		return false;
	}

	public static bool IsInTwoValueInter(float va1, float va2, float tarVa)
	{
		return false;
	}

	public static bool IsTwoVecSameDir(float vec1, float vec2)
	{
		// Returns false when only vec2 is zero. (num ^ num2) >> 31 is -1 exactly when one sign is
		// -1 and the other is not. So (0, -3) gives false, while (0, 3) and (0, 0) give true.
		if (vec2 == 0f && vec1 != 0f)
		{
			return false;
		}
		int num = Math.Sign(vec1);
		int num2 = Math.Sign(vec2);
		int num3 = (num ^ num2) >> 31;
		if (num3 == -1)
		{
			return false;
		}
		return true;
	}

	public static Vector3 tkToNgui(tk2dCamera cam, Vector3 tkPos)
	{
		Vector3 result = cam.GetComponent<Camera>().WorldToScreenPoint(tkPos);
		// Rescales the screen point to a 1136×640 space, then subtracts half of each size so the
		// screen centre maps to (0,0).
		result.x *= 1136f / (float)Screen.width;
		result.y *= 640f / (float)Screen.height;
		result.x -= 568f;
		result.y -= 320f;
		return result;
	}
}
