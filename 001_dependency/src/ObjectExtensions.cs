/*
 * Static helpers used across the game: get-or-add for components, squared distance and a signed XZ
 * angle sine, swap, pop and shuffle for collections, search for children by name, and hex text for
 * byte arrays. Most methods stand alone. The Component overload of GetOrCreate forwards to the
 * GameObject one, and the GameObject overload of GetFirstChildByName forwards to the Transform
 * search.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ObjectExtensions
{
	public static T GetOrCreate<T>(this GameObject obj) where T : Component
	{
		var c = obj.GetComponent<T>();
		// The bool test of UnityEngine.Object is false for null, so a new T is added only when
		// GetComponent finds none.
		return c ? c : obj.AddComponent<T>();
	}

	public static T GetOrCreate<T>(this Component obj) where T : Component
	{
		return obj.gameObject.GetOrCreate<T>();
	}

	public static float Distance2(Vector3 a, Vector3 b)
	{
		// Squared distance with no square root, so compare it with squared limits: points 3 and 4
		// apart on two axes give 25, not 5.
		return (a - b).sqrMagnitude;
	}

	// The sine of the angle from a to b seen from above (y up): positive when b turns right of a.
	public static float PseudoScalarXZNorm(Vector3 a, Vector3 b)
	{
		// Only x and z count. When either vector has no horizontal part, len is 0 and the result
		// is 0 instead of a division by zero. Example: a = (0,0,1) and b = (1,0,0) give (1·1 −
		// 0·0)/1 = 1.
		float len = Mathf.Sqrt((a.x * a.x + a.z * a.z) * (b.x * b.x + b.z * b.z));
		return len > 0f ? (a.z * b.x - a.x * b.z) / len : 0f;
	}

	public static void Swap<T>(this object owner, ref T a, ref T b)
	{
		var tmp = a;
		a = b;
		b = tmp;
	}

	public static void MustBeNotNull(this Object obj, string message)
	{
		// Only logs an error and does not throw, so execution goes on. Destroyed objects also fail
		// the Unity bool test.
		if (!obj)
			Debug.LogError(message);
	}

	public static float Duration(this AnimationCurve curve)
	{
		var keys = curve.keys;
		// The duration runs from the first key's time, not from zero: keys at 0.5 and 2 give 1.5.
		// A curve with no keys gives 0.
		return keys.Length > 0 ? keys[keys.Length - 1].time - keys[0].time : 0f;
	}

	public static void Set<K, V>(this Dictionary<K, V> dict, K key, V value)
	{
		dict[key] = value;
	}

	public static T Pop<T>(this List<T> list)
	{
		// An empty list throws ArgumentOutOfRangeException from the indexer at index -1.
		var item = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return item;
	}

	public static List<T> Shuffle<T>(this List<T> list)
	{
		// Fisher–Yates shuffle in place. Random.Range with int arguments excludes its upper bound,
		// so i + 1 lets j range over 0..i inclusive.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			var tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
		return list;
	}

	public static Transform GetFirstChildByName(Transform root, string name, bool recursive)
	{
		// Depth-first: each child's name is tested before its subtree is searched, so a match deep
		// under an earlier sibling wins over a later sibling.
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child;
			var found = recursive ? GetFirstChildByName(child, name, true) : null;
			if (found != null)
				return found;
		}
		return null;
	}

	public static GameObject GetRoot(this GameObject obj)
	{
		return obj.transform.root.gameObject;
	}

	public static GameObject GetFirstChildByName(this GameObject obj, string name)
	{
		// Always recursive, and obj itself is never tested, unlike GetFirstChildByNamePart.
		var child = GetFirstChildByName(obj.transform, name, true);
		return child != null ? child.gameObject : null;
	}

	public static GameObject GetFirstChildByNamePart(this GameObject obj, string namePart)
	{
		// GetComponentsInChildren with true includes obj itself and inactive children, and any
		// name containing namePart matches.
		foreach (var child in obj.GetComponentsInChildren<Transform>(true))
			if (child.name.Contains(namePart))
				return child.gameObject;
		return null;
	}

	public static string CodeToHex(byte[] code)
	{
		if (code == null)
			return string.Empty;
		// Two lowercase hex digits per byte, so the capacity is exact.
		var sb = new StringBuilder(code.Length * 2);
		foreach (var b in code)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
