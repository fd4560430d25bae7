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
			var level = pin && pin.levels ? pin.levels.LastAvailableLevel() : null;
			return level == null || level.carClass == InfoCarData.CarClass.NothingCarClass || level.carClass == InfoCarData.CurrentCarClass();
		}
	}
}
