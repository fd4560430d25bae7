/*
 * Once completedLevel is complete (checked once a second), runs three phases in order, each
 * guarded by a tip key in the profile. The bank phase happens once. It swaps moneyPresent into the
 * first common money pack button, waits for a click, grants the money, puts the old pack back and
 * records "bankPresent". The upgrade-shop phase waits for a Chapter1 map with an available,
 * uncompleted shop pin. It swaps startUpgradePack into the first Chapter1 slot until the show
 * screen opens, then records its key. The Slalom2 phase points at an available Slalom pin and can
 * drop its own key again so the tip returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPresentAfterFirstSlalom : TutorialBase
{
	public LevelData completedLevel;
	public MoneyPack moneyPresent;
	public UpgradePack startUpgradePack;

	protected override IEnumerator Activate ()
	{
		while (! LevelsSequence.LevelIsComplete(completedLevel.name))
			yield return new WaitForSeconds(1.0f);
		// This event is pushed on every activation, even when the bank phase has already been
		// recorded.
		GameEvents.Push(GameEvents.Event.TutorialNoMoneyInfo);

		var bankPresent = "bankPresent";
		if (! TutorialBase.TipWasShowed(bankPresent)) {
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());
			MenuTips.ShowMenuTip(MenuTips.TipType.Bank);
			var screen = ScreenController.instance.GetScreen<MapScreen>();
			CarInfoDesk.Instance.bankButtonEnable = true;
			var raceBtnAnim = screen.raceButton.GetComponent<Animator>();
			raceBtnAnim.SetBool("anim", false);

			BankScreen screenBank = ScreenController.instance.GetScreen<BankScreen>();
			yield return StartCoroutine(TutorialBase.WaitForScreen<BankScreen>());
			GameEvents.Push(GameEvents.Event.TutorialBankScreenOpen);

			screenBank.moneyType = Money.Type.Common;
			MoneyPackButton[] buttons = screenBank.GetComponentsInChildren<MoneyPackButton>(true);
			MoneyPackButton firstPack = null;
			// The button search is in child order and includes inactive children. The first button
			// with a Common pack is used.
			foreach (var btn in buttons) {
				if (btn.MoneyPack.currencyType == Money.Type.Common) {
					firstPack = btn;
					break;
				}
			}

			var save = firstPack.MoneyPack;
			// The original pack is kept in save and restored after the purchase, so the bank shows
			// its usual pack again.
			firstPack.MoneyPack = moneyPresent;
			var anim = screenBank.GetComponentInChildren<Animation>();
			while (anim.isPlaying)
				yield return new WaitForFixedUpdate();
			MenuTips.ShowMenuTip(MenuTips.TipType.BankPresent);

			ScreenController.ScreenInput.SetColliderInput(firstPack.GetComponent<BoxCollider>(), true);
			bool wasBought = false;
			// The delegate sets the local flag, and the loop below polls it on each fixed update.
			firstPack.onClick.Add(new EventDelegate(delegate() {
				wasBought = true;
			}));
			while (! wasBought)
				yield return new WaitForFixedUpdate();

			GameEvents.Push(GameEvents.Event.TutorialMoneyPackEarned);

			// Clear removes every click handler on this button, not only the one added above.
			firstPack.onClick.Clear();
			// MoneyPack still refers to moneyPresent here, so the gift's money is the amount
			// added.
			firstPack.MoneyPack.money.AddIt();
			firstPack.MoneyPack = save;
			// The key is recorded and saved, so later activations skip this whole bank phase.
			Settings.Instance.profile.CareerData.TipsShowed.Add(bankPresent);
			Settings.Instance.SaveProfile();
			ScreenController.instance.PopScreenTo<MapScreen>();
			raceBtnAnim.SetBool("anim", true);

		}

		var upgradeShopPresent = "upgradeShopPresent";
		while (! TutorialBase.TipWasShowed(upgradeShopPresent)) {
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());
			var screenMap = ScreenController.instance.GetScreen<MapScreen>();
			MapPin pin = screenMap.mapSelector.currentMap.GetPinByMode(MapPin.GameMode.UpgradeShop);
			// The loop polls every 0.1 s until the current map is Chapter1 and its upgrade-shop
			// pin exists, is available and is not completed.
			if (screenMap.mapSelector.currentMap.carClass != InfoCarData.CarClass.Chapter1 ||
				pin == null || ! pin.isAvailable || pin.isCompleted) {
				yield return new WaitForSeconds(0.1f);
				continue;
			}
			screenMap.mapSelector.GotoPage(0, 0.1f);
			MenuTips.ShowMenuTip(MenuTips.TipType.UpgradeShop);
			ScreenController.ScreenInput.SetColliderInput(pin.GetComponent<BoxCollider>(), true);			
			yield return StartCoroutine(TutorialBase.WaitForScreen<UpgradeShop>());
			GameEvents.Push(GameEvents.Event.TutorialUpgradeShopOpen);

			MenuTips.ShowMenuTip(MenuTips.TipType.UpgradeShopPresent);
			UpgradeShop screenUpgradeShop = ScreenController.instance.GetScreen<UpgradeShop>();
			ScreenInputSupport.SetInput(screenUpgradeShop.uiPacks[0].button, true);
			var packs = screenUpgradeShop.packs.GetPackByClass(InfoCarData.CarClass.Chapter1);
			// The first entry of the list returned for Chapter1 is replaced while the shop is
			// open. It is put back once UpgradeShopShow appears.
			var savePack = packs[0];
			packs[0] = startUpgradePack;
			yield return StartCoroutine(TutorialBase.WaitForScreen<UpgradeShopShow>());
			GameEvents.Push(GameEvents.Event.TutorialKitsPackBought);
			packs[0] = savePack;

			Settings.Instance.profile.CareerData.TipsShowed.Add(upgradeShopPresent);
			Settings.Instance.SaveProfile();
			UpgradeShopShow screenUpgradeShopShow = ScreenController.instance.GetScreen<UpgradeShopShow>();
			// Input on the show screen is off while it plays. After that, plus one more second,
			// only the go-to-upgrades button is enabled.
			ScreenController.instance.SetScreenInputAccept(screenUpgradeShopShow, false);
			while (screenUpgradeShopShow.isPlaying)
				yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(1.0f);
			MenuTips.ShowMenuTip(MenuTips.TipType.UpgradeShopGotoUpgrades);
			ScreenInputSupport.SetInput(screenUpgradeShopShow.gotoUpgradeButton, true);
			yield return StartCoroutine(TutorialBase.WaitForScreen<UpgradeScreen>());
			GameEvents.Push(GameEvents.Event.TutorialUpgradeScreenOpen2);
			ScreenController.instance.GetScreen<MapScreen>()
				.mapSelector.currentMap.SelectPinByMode(MapPin.GameMode.Story);
		}

		while (! TutorialBase.TipWasShowed(MenuTips.TipType.Slalom2)) {
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());
			var screenMap = ScreenController.instance.GetScreen<MapScreen>();
			var pin = screenMap.mapSelector.currentMap.currentPin;
			if (pin && pin.isAvailable && pin.gameMode == MapPin.GameMode.Slalom && screenMap.carClassCheck) {
				GameEvents.Push(GameEvents.Event.TutorialEliteRaces);
				MenuTips.ShowMenuTip(MenuTips.TipType.Slalom2);

				ScreenInputSupport.SetInput(ScreenController.instance.GetScreen<MapScreen>(), true);
				var popHandle = new EventDelegate(delegate() {
					ScreenController.instance.PopScreenTo<GarageMenu>();
				});
				var backButton = CarInfoDesk.Instance.backButton;
				backButton.AddOnClick(popHandle);
				// Waits until the tip screen closes, a difficulty other than 0 is picked, or the
				// selected pin is no longer Slalom. While it waits, the back button also pops to
				// GarageMenu.
				while (TutorialBase.IsScreen<MenuTips>() && screenMap.difficultySelector.selected == 0
						&& screenMap.mapSelector.currentMap.currentPin.gameMode == MapPin.GameMode.Slalom)
					yield return new WaitForFixedUpdate();
				backButton.RemoveOnClick(popHandle);
				// If difficulty is still 0, the Slalom2 key is removed from the profile so the tip
				// can show again. This is skipped when the active scene is not loaded.
				if (screenMap.difficultySelector.selected == 0) {
					if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded) {
						Settings.Instance.profile.CareerData.TipsShowed.Remove(MenuTips.TipType.Slalom2.ToString());
						Settings.Instance.SaveProfile();
					}
				}
				MenuTips.HideMenuTip(MenuTips.TipType.Slalom2);
			}
			yield return new WaitForFixedUpdate();
		}
		
	}
}
