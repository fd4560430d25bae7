/*
 * Scene singleton for career state; its static members read the chapter and shown tips from the
 * current Settings profile, not from the instance.
 */
using UnityEngine;

public class Career : MonoBehaviour
{
	public static Career instance { get; private set; }

	public static int currentChapter
	{
		get { return Settings.Instance.profile.CareerData.CurrentChapter.Chapter; }
	}

	public static bool TipWasShowed(MenuTips.TipType tip)
	{
		return TipWasShowedImpl(Settings.Instance.profile, tip.ToString());
	}

	public static bool TipWasShowed(string tip)
	{
		return TipWasShowedImpl(Settings.Instance.profile, tip);
	}

	public static bool TipWasShowedImpl(NetworkModel.Profile profile, string tip)
	{
		// A profile whose tip list is null counts as having shown no tips.
		return profile.CareerData.TipsShowed != null && profile.CareerData.TipsShowed.Contains(tip);
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void Restart()
	{
	}
}
