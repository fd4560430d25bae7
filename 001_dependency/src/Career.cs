public static class Career
{
	public static int currentChapter
	{
		get { return Settings.Instance.profile.CareerData.CurrentChapter.Chapter; }
	}

	public static bool TipWasShowedImpl(NetworkModel.Profile profile, string tip)
	{
		return profile.CareerData.TipsShowed != null && profile.CareerData.TipsShowed.Contains(tip);
	}
}
