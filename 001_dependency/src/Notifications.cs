/*
 * Keeps a global time counter computed as the stored settings value plus whole seconds of unscaled
 * time since a reference point, which the reset methods move forward.
 */
using UnityEngine;

public static class Notifications
{
	private static float reference;

	public static bool ExtNotificationsEnabled { get; set; }

	public static bool SoundEnabled { get; private set; } = true;

	public static void static_init()
	{
		reference = Time.unscaledTime;
	}

	public static long GetGlobalTime()
	{
		Settings settings = Settings.WeakInstance;
		long last = (settings != null) ? settings.LastGlobalTime : 0;
		// For example, with LastGlobalTime 1000, reference 5.0 and unscaledTime 17.8, the result
		// is 1000 + 12 = 1012, because the cast truncates; without settings, the base is 0.
		return last + (long)(Time.unscaledTime - reference);
	}

	public static long ReinitGlobalTimer()
	{
		long now = GetGlobalTime();
		reference = Time.unscaledTime;
		return now;
	}

	public static void OnResetGlobal(long globalTime)
	{
		reference = Time.unscaledTime;
	}

	public static void OnAfterResetGlobal()
	{
		TrySetupNotifications();
	}

	public static void TrySetupNotifications()
	{
	}

	public static void SetNotificationTranslations()
	{
	}

	public static void SetSound(bool enabled)
	{
		SoundEnabled = enabled;
	}
}
