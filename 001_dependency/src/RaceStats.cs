/*
 * Keeps race results as a list of per-driver entries, created on first lookup by name, and exposes
 * them through a static Instance for the scene. Finish fills an entry. SaveStatsToProfile folds
 * the outcome into the current level's saved stats and saves the profile.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Results of the current race per driver name; the first finish of a driver counts.
/// </summary>
public class RaceStats : MonoBehaviour
{
	public class CarStats
	{
		public string name;
		public bool finished;
		public bool success;
		public float time;
		public float reactionTime;
	}

	public static RaceStats Instance { get; private set; }

	readonly List<CarStats> drivers = new List<CarStats>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public CarStats GetCarStats(string name)
	{
		// A lookup also adds a blank entry, so asking about an unknown name makes it appear in
		// GetDriversStats.
		var stats = drivers.Find(s => s.name == name);
		if (stats == null)
			drivers.Add(stats = new CarStats { name = name });
		return stats;
	}

	public List<CarStats> GetDriversStats()
	{
		// Returns the live list, not a copy.
		return drivers;
	}

	public void Finish(string name, bool success, float time)
	{
		var stats = GetCarStats(name);
		if (stats.finished)
			return;
		stats.finished = true;
		stats.success = success;
		stats.time = time;
	}

	public void SaveStatsToProfile()
	{
		var level = Settings.Instance.levelData;
		var profile = Settings.Instance.profile;
		if (!level || profile == null)
			return;
		if (profile.Stats == null)
			profile.Stats = new Dictionary<string, NetworkModel.LevelStats>();
		NetworkModel.LevelStats levelStats;
		if (!profile.Stats.TryGetValue(level.name, out levelStats))
			profile.Stats[level.name] = levelStats = new NetworkModel.LevelStats();
		var win = dependency.DependencyInjectionExt.ResolveType<WinConditionalController>(this, string.Empty, true);
		// IsWon is OR-ed in, so a level once won stays won. A resolved win controller decides when
		// there is one; otherwise the player entry's success decides.
		levelStats.IsWon |= win ? win.CheckWinConditionals() : GetCarStats("player").success;
		// LastDate holds UTC ticks from UnbiasedTime.
		levelStats.LastDate = UnbiasedTime.Instance.Now().ToUniversalTime().Ticks;
		Settings.Instance.SaveProfile();
	}
}
