/*
 * Dialog after a tournament false start. It offers a free relaunch when the StartInsurance booster
 * is owned or a free false start is available, and otherwise sells a relaunch for premium
 * currency. OnEnable picks the mode and turns off the car info desk and the result screen's input.
 * Start wires ActivateInput after Use and after Cancel, so those two paths give the input back. A
 * successful relaunch pops this screen and calls ActionButton.Restart. Cancel calls GameOver on
 * the first current stage.
 */
using UnityEngine;

public class FalseStartScreen : IScreen {
	
	public UIButton useBooster;
	public UIButton payAndRelaunch;
	public UIButton cancel;
	
	public UILabel priceText;
	public UILabel buttonText;
	
	private Money relaunchPrice;
	
	void Start () {
		useBooster.AddOnClick (new EventDelegate (Use));
		useBooster.AddOnClick (new EventDelegate (ActivateInput));
		payAndRelaunch.AddOnClick (new EventDelegate (PayAndRelaunch));
		cancel.AddOnClick (new EventDelegate (Cancel));
		cancel.AddOnClick (new EventDelegate (ActivateInput));
	}
	
	void ActivateInput () {
		if (CarInfoDesk.Instance != null)
			CarInfoDesk.Instance.gameObject.SetActive (true);
		ScreenInputSupport.SetInput (ScreenController.instance.GetScreen<ResultScreen> (), true);
	}
	
	void DeactivateInput () {
		if (CarInfoDesk.Instance != null)
			CarInfoDesk.Instance.gameObject.SetActive (false);
		ScreenInputSupport.SetInput (ScreenController.instance.GetScreen<ResultScreen> (), false);
	}
	
	void OnEnable () {
		// Without a current tournament, the buttons, labels and input are left as they were.
		if (!Tournament.current)
			return;
		DeactivateInput ();
		// In free mode, cancel is disabled, so the only way forward is the use button.
		if (Tournament.current.boosters.Contains (BoosterData.Type.StartInsurance) || Tournament.current.freeFalseStart) {
			useBooster.gameObject.SetActive (true);
			payAndRelaunch.gameObject.SetActive (false);
			cancel.isEnabled = false;
			if (buttonText) {
				int numerator = 1;
				int denominator = 1;
				if (!Tournament.current.boosters.Contains (BoosterData.Type.StartInsurance)) {
					// The label counts the free false starts still left, including this one. With
					// freeFalseStart 3 and falseStartCount 1 it reads 3/3 (3-1+1); with
					// falseStartCount 3 it reads 1/3.
					numerator = Tournament.current.tournamentData.freeFalseStart - Tournament.current.falseStartCount + 1;
					denominator = Tournament.current.tournamentData.freeFalseStart;
				} else {
					// Owning the booster takes precedence over the free allowance: the label shows
					// the booster amount over a fixed 5.
					numerator = Tournament.current.boosters.Amount (BoosterData.Type.StartInsurance);
					denominator = 5;
				}
				buttonText.text = string.Format (LocaleContainer.Process ("USE {0}/{1}"), numerator, denominator);
			}
		} else {
			if (!UpgradeData2.dataIsLoaded)
				UpgradeData2.ReloadTables ();
			// Only the premium part is set, from the booster table, which is reloaded first if it
			// is not loaded yet.
			relaunchPrice = new Money (0d, (double)UpgradeData2.boosterData.GetValue ("StartInsuranceInRace", "PremiumPrice"));
			priceText.text = relaunchPrice.premium.ToString ();
			useBooster.gameObject.SetActive (false);
			payAndRelaunch.gameObject.SetActive (true);
			cancel.isEnabled = true;
		}
	}

	void Use () {
		// UseBooster is called first, so the free allowance is only checked when it returns false.
		// If neither holds, nothing happens here.
		if (Tournament.current.UseBooster (BoosterData.Type.StartInsurance) || Tournament.current.freeFalseStart) {
			Tournament.current.StartStatSaver ();
			ScreenController.instance.PopScreen ();
			ActionButton.Restart (false);
		}
	}
	
	void PayAndRelaunch () {
		// If spending fails, the bank opens with this price instead of restarting.
		if (relaunchPrice.SpendIt (Money.SpendType.FalseStartRelaunch)) {
			GameEvents.Push (GameEvents.Event.BuyRaceRestart, new string[]{
			"Chapter", Career.currentChapter.ToString (),
			"RaceNumber", Tournament.current.RoundPlayed().ToString(),
			"Purchased", "FalseStart",
			"Lvl", Fame.instance.level.ToString ()
			});
			// The restart flag is set before the screen is popped and the restart is started.
			Tournament.current.LaunchRestart = true;
			ScreenController.instance.PopScreen ();
			ActionButton.Restart (false);
		} else
			ScreenController.instance.ShowBank (ScreenController.Transition2Bank.FalseStartRelaunch, relaunchPrice);
	}
	
	void Cancel () {
		StagesManager.CurrentStages()[0].GameOver ();
	}
}
