/*
 * Runs the options screen. The sound, music, vibration and unit toggles write into Settings and
 * save the profile, and a pair of tabs switches between a settings group and a language list.
 * Awake wires the handlers. When a garage menu is in the screen stack and a locale container
 * exists, Awake shows the language tabs and sets langSelect; otherwise the language UI is hidden.
 * A language pick is applied by DoSwitch one second after the last toggle change, or when the
 * screen is popped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class OptionsScreen : IScreen
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UIToggle sound;
	[SerializeField]
	private UIToggle music;
	[SerializeField]
	private UIToggle vibration;
	[SerializeField]
	private UIToggle metric;
	[SerializeField]
	private UIToggle imperial;
	[SerializeField]
	private UILabel version;

	[SerializeField]
	private UIButton moreGameButton;

	[Header("Settings")]
	[SerializeField]
	private UIToggle settings;
	[SerializeField]
	private GameObject settingsGroup;

	[Header("Languages")]
	[SerializeField]
	private UIToggle languages;
	[SerializeField]
	private GameObject languagesGroup;


	[Serializable]
	public class LangToggle
	{
		public LocaleContainer.Lang lang;
		public UIToggle button;
	}
	public List<LangToggle> langTouggles;
	AnimatorState vibraState;
	BoxCollider vibraCollider;

	bool langSelect = false;
	bool isBankWasEnabled = false;

	public override void OnPop()
	{
        // Restores the bank button state read in Awake, because OnEnable forces that button on.
        CarInfoDesk.Instance.bankButtonEnable = isBankWasEnabled;
		base.OnPop();
		// When the language tabs were in use, popping applies the selected language at once
		// instead of waiting for the delayed switch.
		if (langSelect)
		{
			DoSwitch();
		}
	}

	int workerId;
	void OnLang()
	{
		StartCoroutine(OnLangWait());
	}

	IEnumerator OnLangWait()
	{
		// Each call increments workerId, so only the coroutine started by the latest change is
		// still current after the one-second wait. Earlier coroutines see a newer id and stop, so
		// three quick changes run DoSwitch once.
		int currId = ++workerId;
		yield return new WaitForSeconds(1f);
		if(currId != workerId)
			yield break;
		DoSwitch();
	}

	void DoSwitch()
	{
		for (int i = 0; i < langTouggles.Count; i++){
			if (langTouggles[i].button.value){

				// Only the first toggle that is on is used. The profile is saved and the garage
				// reloaded only when SelectLang returns true.
				if (LocaleContainer.Instance.SelectLang(langTouggles[i].lang))
				{
					Notifications.SetNotificationTranslations();
					Settings.Instance.profile.LangSelected = (int)langTouggles[i].lang;
					Settings.Instance.SaveProfile ();
					ActionButton.LoadGarage();
				}
				break;
			}
		}

	}

	void Awake()
	{
        isBankWasEnabled = CarInfoDesk.Instance.bankButtonEnable;

		vibraState = vibration.GetComponent<AnimatorState> ();
		vibraCollider = vibration.GetComponent<BoxCollider> ();

		sound.onChange.Add (new EventDelegate(UpdateSound));
		music.onChange.Add (new EventDelegate(UpdateMusic));
		vibration.onChange.Add (new EventDelegate(UpdateVibration));

		// Starts on the settings tab. OnGroup is called directly because this value is set before
		// the change handler is added.
		settings.value = true;
		settings.onChange.Add (new EventDelegate(OnGroup));
		OnGroup ();

		UIEventListener.Get (metric.gameObject).onClick += (GameObject go) => {
			UpdateMetric();
		};
		
		UIEventListener.Get (imperial.gameObject).onClick += (GameObject go) => {
			UpdateImperial();
		};

		version.gameObject.SetActive (Application.platform == RuntimePlatform.Android);

		if (ScreenController.instance.ScreenInStack<GarageMenu>() && LocaleContainer.Instance) {
			titleLabel.gameObject.SetActive (false);
			moreGameButton.gameObject.SetActive (true);
			settings.gameObject.SetActive (true);
			EventDelegate onChange = new EventDelegate(OnLang);
			for (int i = 0; i < langTouggles.Count; i++){
				langTouggles[i].button.value = LocaleContainer.Instance.Current == langTouggles[i].lang;
				langTouggles[i].button.onChange.Add(onChange);
			}
			langSelect = true;
		} else {
			titleLabel.gameObject.SetActive (true);
			moreGameButton.gameObject.SetActive (false);
			settings.gameObject.SetActive (false);
			languages.gameObject.SetActive(false);
			langSelect = false;
		}
	}

	void OnGroup()
	{
		settingsGroup.SetActive (settings.value);
		languagesGroup.SetActive (!settings.value);
		StartCoroutine (ImmediatelyTransactions());
	}

	public static string Version()
	{
		var googleData = GooglePlayDownloader.GetVersion();

		string text = string.Format("{0}{1}{2}.{3}", googleData, string.Empty, string.Empty, "12723");
		return text;
	}

	public static string GetVendorName()
	{
		return "a";
	}

	void OnEnable ()
	{
		sound.value = Settings.Instance.soundEnabled;
		music.value = Settings.Instance.MusicEnabled;
		vibration.value = Settings.Instance.vibraEnabled;
		metric.value = Settings.Instance.metric;
		imperial.value = !Settings.Instance.metric;

		if (version) {
			version.text = Version();
		}
		// Without vibration hardware, the vibration toggle is locked and its collider disabled.
		vibraState.locked = !HapticIntegration.HasVibra ();

		vibraCollider.enabled = HapticIntegration.HasVibra ();
		// The music toggle cannot be clicked while an external player is playing.
		music.GetComponent<Collider> ().enabled = !ExternalMusicPlayer.isPlaying;
		
		UpdateMetricInput ();

		StartCoroutine (ImmediatelyTransactions());


        //fixed after credits (clickthrough)
        CarInfoDesk.Instance.bankButtonEnable = true;


		ScreenController.UpdatePlatformFilterComponents (this);
	}

	/// <summary>
	/// Fires an immediate on or off trigger on each active toggle's animator, so the switch jumps
	/// to its current value without a transition. Both triggers are cleared on the next frame.
	/// </summary>
	IEnumerator ImmediatelyTransactions()
	{
		var toggles = this.GetComponentsInChildren<UIToggle> ();
		foreach (var toggle in toggles) {
			Animator animator = toggle.GetComponent<Animator> ();
			if (animator.isActiveAndEnabled) {
				string triggerNam = toggle.value ? "immediatelyOn" : "immediatelyOff";
				animator.SetTrigger (triggerNam);
			}
		}

		yield return null;

		foreach (var toggle in toggles) {
			Animator animator = toggle.GetComponent<Animator> ();
			animator.ResetTrigger ("immediatelyOn");
			animator.ResetTrigger ("immediatelyOff");
		}
	}

	void UpdateSound()
	{
        bool soundBefore = Settings.Instance.soundEnabled;

        Settings.Instance.soundEnabled = sound.value;
		Settings.Instance.SaveProfile();
		Settings.Instance.Apply ();

        // The click sound plays only when sound goes from off to on.
        if (sound.value && !soundBefore)
        {
            sound.GetComponent<PlaySound2>().OnPress(true);
        }
	}

	void UpdateMusic()
	{
		// While external music plays, the toggle change is not stored, but the profile is still
		// saved and applied.
		if (!ExternalMusicPlayer.isPlaying) {
			Settings.Instance.musicEnabled = music.value;
		}
		Settings.Instance.SaveProfile();
		Settings.Instance.Apply ();
	}

	void UpdateImperial()
	{
		metric.value = !imperial.value;
		UpdateMetric ();
	}

	void UpdateMetric()
	{
		// Keeps metric and imperial opposite. Key navigation then moves to the other unit's
		// toggle, and input is reset on both toggles.
		imperial.value = !metric.value;
		Settings.Instance.metric = metric.value;
		Settings.Instance.SaveProfile();
		UIKeyNavigation.SelectKeyNavigation((Settings.Instance.metric ? imperial: metric).GetComponent<UIKeyNavigation>());
		UpdateMetricInput ();
	}

	void UpdateMetricInput ()
	{
		StartCoroutine (WaitAndSetMetricInput());
	}

	IEnumerator WaitAndSetMetricInput()
	{
		// After one frame, input is enabled only on the unit toggle that is not selected. With
		// metric on, the metric collider is disabled and the imperial collider is enabled.
		yield return null;
		ScreenController.ScreenInput.SetColliderInput (metric.GetComponent<BoxCollider> (), !Settings.Instance.metric);
		ScreenController.ScreenInput.SetColliderInput (imperial.GetComponent<BoxCollider> (), Settings.Instance.metric);
	}

	void UpdateVibration()
	{
		Settings.Instance.vibraEnabled = vibration.value;
		Settings.Instance.SaveProfile();
	}
}
