using System;
using System.Collections.Generic;

public static class ListExtensions
{
	public static List<T> Where<T>(this List<T> list, Predicate<T> match)
	{
		return list.FindAll(match);
	}

	// A random item, or the default when the list is empty.
	public static T Random<T>(this List<T> list)
	{
		return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
	}
}
