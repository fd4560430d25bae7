/*
 * Lets several owners each request a time scale: Time.timeScale becomes the smallest requested
 * value, capped at 1, and goes back to 1 once no requests remain.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SloMoManager
{
	static readonly Dictionary<object, float> scales = new Dictionary<object, float>();

	public static void Set(object owner, float scale, bool smooth = true)
	{
		// Calling Set again for the same owner replaces its earlier scale.
		scales[owner] = scale;
		Apply();
	}

	public static void Reset(object owner, bool smooth = true)
	{
		scales.Remove(owner);
		Apply();
	}

	public static void ResetAll()
	{
		scales.Clear();
		Apply();
	}

	public static void ForceDeactivate(bool immediately)
	{
		ResetAll();
	}

	static void Apply()
	{
		float scale = 1f;
		foreach (var s in scales.Values)
			scale = Mathf.Min(scale, s);
		Time.timeScale = scale;
	}
}
