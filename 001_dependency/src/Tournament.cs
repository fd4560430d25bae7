public class Tournament
{
	public static Tournament current;
	public static BoosterData.BoostersContainer _boosters = new BoosterData.BoostersContainer();

	public BoosterData.BoostersContainer boosters = new BoosterData.BoostersContainer();

	public static void RestoreBoosters()
	{
		_boosters = new BoosterData.BoostersContainer(Settings.Instance.profile.Boosters);
	}

	public static void ResetData()
	{
		current = null;
		_boosters = new BoosterData.BoostersContainer();
	}
}
