using System.Collections.Generic;
using UnityEngine;

public class CarVisualSettings : MonoBehaviour
{
	public List<CarVisualPreset> Presets = new List<CarVisualPreset>();

	static readonly Dictionary<string, CarVisualSettings> cache = new Dictionary<string, CarVisualSettings>();

	public static CarVisualSettings LoadSettingsByCarName(string carName, bool createDefault = false)
	{
		CarVisualSettings settings;
		if (cache.TryGetValue(carName, out settings) && settings)
			return settings;
		settings = Resources.Load<CarVisualSettings>("CarVisualSettings/" + carName);
		if (!settings && createDefault)
		{
			settings = new GameObject(carName).AddComponent<CarVisualSettings>();
			settings.Presets.Add(new CarVisualPreset { Id = 1, PaintId = 1 });
			settings.Presets.Add(new CarVisualPreset { Id = 2, PaintId = 2, RaceOnly = true });
		}
		if (settings)
			cache[carName] = settings;
		return settings;
	}

	public static void CleanupSettingsCache()
	{
		cache.Clear();
	}
}
