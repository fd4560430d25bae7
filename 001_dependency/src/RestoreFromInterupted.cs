/*
 * Offers to restore an interrupted tournament for a premium price. OnEnable wires the OK and leave
 * buttons, disables their ActionButton components and reads the price from the booster table.
 * BuyAnotherTry spends the price and restores the tournament from data and tournamentMusic.
 * Discard clears the saved tournament from the profile and saves it.
 */
using UnityEngine;

public class RestoreFromInterupted : IScreen {
	
	public UIButton ok;
	public UIButton leave;
	public UILabel priceLabel;
	
	[System.NonSerialized]
	public TournamentData data;
	[System.NonSerialized]
	public MusicController tournamentMusic;
	
	Money restartPrice;
	
	EventDelegate onAnotherTry;
	EventDelegate onLeave;
	
	void OnEnable () {
		// The delegates are created once and the same instances are passed to AddOnClick on every
		// enable.
		if (onAnotherTry == null)
			onAnotherTry = new EventDelegate (BuyAnotherTry);
		if (onLeave == null)
			onLeave = new EventDelegate (Discard);
		ok.AddOnClick (onAnotherTry);
		leave.AddOnClick (onLeave);
		if (!UpgradeData2.dataIsLoaded)
			UpgradeData2.ReloadTables ();

		var okButtons = ok.GetComponents<ActionButton> ();
		foreach (var i in okButtons)
			i.enabled = false;
		var leaveButtons = leave.GetComponents<ActionButton> ();
		foreach (var i in leaveButtons)
			i.enabled = false;

		restartPrice = new Money (0, (double)UpgradeData2.boosterData.GetValue ("RestarAfterRace", "PremiumPrice"));
		priceLabel.text = restartPrice.premium.ToString ();
	}
	
	void BuyAnotherTry () {
		// With no saved tournament in the profile, the screen closes without charging.
		if (Settings.Instance.profile.CurrentTournament == null) {
			ScreenController.instance.PopScreen ();
			return;
		}
		if (restartPrice.SpendIt (Money.SpendType.RestoreUndeground)) {
			ScreenController.instance.PopScreen ();
			Tournament.RestoreTournamentData ();
			// UndergroundScreen is pushed only when the restore reports Started.
			if (Tournament.RestoreTournament (data, tournamentMusic) == Tournament.FinishStatus.Started)
				ScreenController.instance.PushScreen<UndergroundScreen> ();
		} else
			ScreenController.instance.ShowBank (ScreenController.Transition2Bank.RestoreInterupted, restartPrice);
	}
	
	void Discard () {
		Settings.Instance.profile.CurrentTournament = null;
		Settings.Instance.SaveProfile ();
		ScreenController.instance.PopScreen ();
	}
}
