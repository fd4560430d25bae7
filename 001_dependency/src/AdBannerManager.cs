public static class AdBannerManager
{
	public static void Show()
	{
		AdMobManager.onShow -= OnAdMobShow;
		AdMobManager.onShow += OnAdMobShow;
		AdMobManager.ShowBanner();
	}

	// AdMob comes first; when it has no banner, the Audience Network one is tried.
	static void OnAdMobShow(bool showed)
	{
		AdMobManager.onShow -= OnAdMobShow;
		if (!showed)
			AudienceNetworkBanner.ShowBanner();
	}

	public static void Hide()
	{
		AdMobManager.onShow -= OnAdMobShow;
		AdMobManager.HideBanner();
		AudienceNetworkBanner.HideBanner();
	}
}
