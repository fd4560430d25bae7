/*
 * When the screen is activated, it decides the split-screen winner from both players' race stats
 * and shows the result.
 */
using UnityEngine;

/// <summary>
/// Split-screen result: which of the two players won.
/// </summary>
public class LocalMultiplayerResultScreen : IScreen
{
	public UILabel winnerLabel;
	public UIButton garageButton;

	public int winner = -1;

	void Start()
	{
		if (garageButton)
			garageButton.AddOnClick(new EventDelegate(ActionButton.LoadGarage));
	}

	public override void Activate()
	{
		var stats = RaceStats.Instance;
		var first = stats.GetCarStats(Race.SplitPlayerNames[0]);
		var second = stats.GetCarStats(Race.SplitPlayerNames[1]);
		// A lone finisher wins. If both finish, the lower time wins, with a tie going to player
		// one (index 0). If neither finishes, winner is -1, which is shown as a draw.
		if (first.success != second.success)
			winner = first.success ? 0 : 1;
		else
			winner = first.success ? (first.time <= second.time ? 0 : 1) : -1;
		if (winnerLabel)
			winnerLabel.text = winner < 0 ? LocaleContainer.Process("DRAW") : string.Format(LocaleContainer.Process("PLAYER {0} WINS"), winner + 1);
	}
}
