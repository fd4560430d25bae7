using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slow motion requested by several owners at once: the slowest requested scale is the game's
/// time scale, and 1 when nobody asks or while force-deactivated.
/// </summary>
public static class SloMoManager
{
	static readonly Dictionary<object, float> scales = new Dictionary<object, float>();
	static bool deactivated;

	public static void Set(object owner, float scale, bool smooth = true)
	{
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

	public static void ForceDeactivate(bool state)
	{
		deactivated = state;
		Apply();
	}

	static void Apply()
	{
		float scale = 1f;
		if (!deactivated)
			foreach (var s in scales.Values)
				scale = Mathf.Min(scale, s);
		Time.timeScale = scale;
	}
}
