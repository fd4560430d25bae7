/// <summary>
/// Holds a global sound on/off flag, on by default and changed through SetSound.
/// </summary>
public static class SoundSettingChecker
{
	public static bool SoundEnabled { get; private set; } = true;

	public static void SetSound(bool enabled)
	{
		SoundEnabled = enabled;
	}
}
