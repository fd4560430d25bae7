/*
 * On activation, decides win or loss, from a resolved win controller if there is one and otherwise
 * from the player's race stats. It then fills the result and time labels and notes whether the
 * level starts with a launch.
 */
using UnityEngine;

/// <summary>
/// The race result: won or lost, the player's time, and a way back to the garage.
/// </summary>
public class ResultScreen : IScreen
{
	public UILabel resultLabel;
	public UILabel timeLabel;
	public UIButton garageButton;
	public UIButton buttonUpgrade;

	public bool raceResult;
	public bool activated;
	public bool isLaunch;
	public bool enableUpgradeButton = true;

	void Start()
	{
		if (garageButton)
			garageButton.AddOnClick(new EventDelegate(ActionButton.LoadGarage));
	}

	public override void Activate()
	{
		var stats = RaceStats.Instance;
		var win = dependency.DependencyInjectionExt.ResolveType<WinConditionalController>(this, string.Empty, true);
		// With no controller and no RaceStats the result is a loss.
		raceResult = win ? win.CheckWinConditionals() : stats && stats.GetCarStats("player").success;
		var level = Settings.Instance ? Settings.Instance.levelData : null;
		isLaunch = level && level.startType == LevelData.StartType.Launch;
		if (resultLabel)
			resultLabel.text = LocaleContainer.Process(raceResult ? "YOU WIN" : "YOU LOSE");
		if (timeLabel && stats)
			timeLabel.text = stats.GetCarStats("player").time.ToString("0.000");
		activated = true;
	}

	public override void OnDeactivate()
	{
		activated = false;
	}
}
