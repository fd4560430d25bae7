/*
 * Holds the current UI language in a scene-wide singleton; Process passes text through unchanged.
 */
using System;
using UnityEngine;

public class LocaleContainer : MonoBehaviour
{
	public enum Lang
	{
		Auto,
		English,
		Russian,
		German,
		French,
		Spanish,
		Italian,
		Portuguese,
		Japanese,
		Korean,
		Chinese
	}

	public static LocaleContainer Instance { get; private set; }

	public Lang Current { get; private set; }

	private void Awake()
	{
		// A later copy does not replace the first instance; it only skips registering itself.
		if (Instance != null && Instance != this)
		{
			return;
		}
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public bool SelectLang(Lang lang)
	{
		// Auto maps the system language by enum name, so Russian becomes Russian; any name with no
		// Lang match falls back to English.
		if (lang == Lang.Auto && !Enum.TryParse(Application.systemLanguage.ToString(), out lang))
		{
			lang = Lang.English;
		}
		if (lang == Current)
		{
			return false;
		}
		Current = lang;
		return true;
	}

	public void SelectUserLang(NetworkModel.Profile profile)
	{
		SelectLang((Lang)profile.LangSelected);
	}

	public static string Process(string text)
	{
		return text;
	}
}
