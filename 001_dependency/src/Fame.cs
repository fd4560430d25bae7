/// <summary>
/// Fame tracker: points live in the profile, and the level comes from the threshold table.
/// </summary>
public class Fame
{
	public static readonly Fame instance = new Fame();

	public double[] levelThresholds = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };

	public double points
	{
		get { return Settings.Instance.profile.CareerData.Fame; }
	}

	public void UpdateFame(System.Collections.Generic.List<RaceStats.CarStats> stats, LevelData level)
	{
		var player = stats.Find(s => s.name == "player");
		// A win adds 10 × (1 + difficulty) points.
		if (player != null && player.success)
			Settings.Instance.profile.CareerData.Fame += 10 * (1 + (level ? (int)level.difficulty : 0));
	}

	public int level
	{
		get
		{
			int result = 0;
			// 350 points passes 100 and 300, which gives level 3; anything under 100 gives level
			// 1.
			while (result + 1 < levelThresholds.Length && points >= levelThresholds[result + 1])
				result++;
			return result + 1;
		}
	}
}
