/*
 * Binds one toggle to the music or sound setting chosen by settingType. Start copies the stored
 * profile option into the toggle. OnStateChanged writes the toggle value back through Settings and
 * applies it.
 */
using UnityEngine;

public class SettingSetter : MonoBehaviour
{
	public UIToggle toggle;
	public SettingType settingType;
	
	public enum SettingType
	{
		MusicEnabled,
		SoundEnabled
	}
	
	public bool settingValue
	{
		get
		{
			switch (settingType)
			{
				case SettingType.MusicEnabled: return Settings.Instance.profile.Options.MusicEnabled;
				case SettingType.SoundEnabled: return Settings.Instance.profile.Options.SoundEnabled;
			}
			// Any unmatched type reads as false.
			return false;
		}
		set
		{
			switch (settingType)
			{
				case SettingType.MusicEnabled: Settings.Instance.musicEnabled = value; break;
				case SettingType.SoundEnabled: Settings.Instance.soundEnabled = value; break;
			}
			Settings.Instance.Apply();
		}
	}

	void Start()
	{
		if (toggle)
		{
			toggle.value = settingValue;
		}
	}

	public void OnStateChanged()
	{
		if (toggle)
		{
			settingValue = toggle.value;
		}
	}
}
