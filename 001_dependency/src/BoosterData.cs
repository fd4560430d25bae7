/*
 * Keeps boosters as a list of entries whose reid maps to a type through a config table built
 * lazily. The container counts, consumes and expires entries by that type.
 */
using System.Collections.Generic;

public static class BoosterData
{
	public enum Type
	{
		Nitromethane,
		StartInsurance,
		nitro,
		gears,
		Kinds
	}

	public class BoosterConfig
	{
		public int reid;
		public Type type;
	}

	public class Booster
	{
		public int reid;
		public NetworkModel.BoosterInfo info;
	}

	public class BoostersContainer
	{
		public List<Booster> boosters = new List<Booster>();

		public BoostersContainer()
		{
		}

		public BoostersContainer(BoostersContainer other)
		{
			boosters.AddRange(other.boosters);
		}

		public BoostersContainer(List<NetworkModel.BoosterInfo> infos)
		{
			if (infos != null)
				foreach (var info in infos)
					boosters.Add(new Booster { reid = info.Id, info = info });
		}

		public bool Contains(Type type)
		{
			return Amount(type) > 0;
		}

		public int Amount(Type type)
		{
			return boosters.FindAll(b => GetBoosterConfig(b.reid).type == type).Count;
		}

		public bool Use(Type type)
		{
			// Removes only the first entry of the type; returns false when none is held.
			int i = boosters.FindIndex(b => GetBoosterConfig(b.reid).type == type);
			if (i < 0)
				return false;
			boosters.RemoveAt(i);
			return true;
		}

		public bool CheckForExpire(Type type)
		{
			long now = Notifications.GetGlobalTime();
			// Drops entries whose elapsed time since StartTime has reached Duration. Entries
			// without info or with zero Duration never expire. Returns true if anything was
			// removed.
			return boosters.RemoveAll(b => GetBoosterConfig(b.reid).type == type && b.info != null
				&& b.info.Duration > 0 && now - b.info.StartTime >= b.info.Duration) > 0;
		}
	}

	static readonly Dictionary<int, BoosterConfig> configs = new Dictionary<int, BoosterConfig>();

	public static BoosterConfig GetBoosterConfig(int reid)
	{
		BoosterConfig config;
		if (!configs.TryGetValue(reid, out config))
			configs[reid] = config = new BoosterConfig { reid = reid, type = (Type)reid };
		return config;
	}
}
