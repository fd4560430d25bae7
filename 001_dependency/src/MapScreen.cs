/*
 * Map screen that starts play for the current map's current pin. Upgrade-shop pins open the shop,
 * ladder pins set up the ladder screen, and other pins load the scene of their last available
 * level.
 */
using UnityEngine;

public class MapScreen : IScreen
{
	public static bool initialSwipe;

	public MapSelector mapSelector;
	public UIButton raceButton;
	public MapPin blackMarketPin;
	public DifficultySelector difficultySelector;
	public bool ignoreBlockInput;

	public bool carClassCheck
	{
		get
		{
			var pin = mapSelector.currentMap.currentPin;
			// True when there is no level, when the level has no class requirement, or when its
			// class matches the current car's class.
			var level = pin && pin.levels ? pin.levels.LastAvailableLevel() : null;
			return level == null || level.carClass == InfoCarData.CarClass.NothingCarClass || level.carClass == InfoCarData.CurrentCarClass();
		}
	}

	void Start()
	{
		raceButton.AddOnClick(new EventDelegate(OnRace));
	}

	public override void Activate()
	{
		base.Activate();
		ScreenInputSupport.SetInput(this, true);
	}

	void OnRace()
	{
		var pin = mapSelector.currentMap.currentPin;
		if (pin.gameMode == MapPin.GameMode.UpgradeShop)
		{
			ScreenController.instance.PushScreen<UpgradeShop>(true);
			return;
		}
		var level = pin.levels.LastAvailableLevel();
		if (!level)
			return;
		if (pin.gameMode == MapPin.GameMode.OnlineLadder)
		{
			// The selection and the level data are stored before PrepareScreen is called.
			LadderInit.selectedInfo = new LadderInit.SelectedLevelInfo { selectedChapter = pin.levels.chapter, selectedLevel = level, selectedSequence = pin.levels };
			// The ladder's race takes the sequence of the current level.
			Settings.Instance.levelData = level;
			ScreenController.instance.GetScreen<LadderInit>(true).PrepareScreen();
		}
		else
			ActionButton.LoadScene(level.sceneName, level);
	}
}
