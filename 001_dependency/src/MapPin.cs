/*
 * A clickable map location with a game mode and an optional level sequence. A click opens the
 * black market, or else makes this pin its selector's current pin.
 */
using UnityEngine;

public class MapPin : MonoBehaviour
{
	public enum GameMode
	{
		Story,
		Slalom,
		UpgradeShop,
		OnlineLadder
	}

	public GameMode gameMode;
	public Transform locator;
	public LevelsSequence levels;

	public bool isAvailable
	{
		get { return !levels || levels.ChapterIsAvailable(); }
	}

	public bool isCompleted
	{
		get { return levels && levels.ChapterIsCompleted(); }
	}

	void OnClick()
	{
		if (GetComponentInParent<MapScreen>().blackMarketPin == this)
			ScreenController.instance.PushScreen<BlackMarketScreen>(true);
		else
			GetComponentInParent<MapLevelSelector>().currentPin = this;
	}
}
