using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ObjectExtensions
{
	public static T GetOrCreate<T>(this GameObject obj) where T : Component
	{
		var c = obj.GetComponent<T>();
		return c ? c : obj.AddComponent<T>();
	}

	public static T Pop<T>(this List<T> list)
	{
		var item = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return item;
	}

	public static List<T> Shuffle<T>(this List<T> list)
	{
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

	public static string CodeToHex(byte[] code)
	{
		if (code == null)
			return string.Empty;
		var sb = new StringBuilder(code.Length * 2);
		foreach (var b in code)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
