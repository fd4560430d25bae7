public class Fame
{
	public static readonly Fame instance = new Fame();

	public double[] levelThresholds = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };

	public double points
	{
		get { return Settings.Instance.profile.CareerData.Fame; }
	}

	public int level
	{
		get
		{
			int result = 0;
			while (result + 1 < levelThresholds.Length && points >= levelThresholds[result + 1])
				result++;
			return result + 1;
		}
	}
}
