/// <summary>
/// Holds the running tournament's state in the static current, with booster counts copied from the
/// static _boosters pool. RestoreBoosters loads that pool from the profile. RestoreTournament
/// starts a tournament only when data is given and the profile has a current tournament. The
/// implicit bool conversion lets callers use a Tournament directly as a null test.
/// </summary>
public class Tournament
{
	public const int MaxTickets = 5;

	public static Tournament current;
	public static BoosterData.BoostersContainer _boosters = new BoosterData.BoostersContainer();

	public BoosterData.BoostersContainer boosters = new BoosterData.BoostersContainer();
	public TournamentData tournamentData;
	public int falseStartCount;
	public int defeatCount;
	public int roundsPlayed;
	public bool LaunchRestart;

	public static implicit operator bool(Tournament t)
	{
		return t != null;
	}

	public bool freeFalseStart
	{
		// With freeFalseStart 2, counts 0, 1 and 2 read as free and 3 does not.
		get { return tournamentData && falseStartCount <= tournamentData.freeFalseStart; }
	}

	public bool UseBooster(BoosterData.Type type)
	{
		return boosters.Use(type);
	}

	public int RoundPlayed()
	{
		return roundsPlayed;
	}

	public void StartStatSaver()
	{
		Settings.Instance.SaveProfile();
	}

	public enum FinishStatus
	{
		Started,
		NotStarted
	}

	public static void RestoreTournamentData()
	{
		RestoreBoosters();
	}

	public static FinishStatus RestoreTournament(TournamentData data, MusicController music)
	{
		if (!data || Settings.Instance.profile.CurrentTournament == null)
			return FinishStatus.NotStarted;
		current = new Tournament { tournamentData = data, boosters = new BoosterData.BoostersContainer(_boosters) };
		if (music)
			music.gameObject.SetActive(true);
		return FinishStatus.Started;
	}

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
