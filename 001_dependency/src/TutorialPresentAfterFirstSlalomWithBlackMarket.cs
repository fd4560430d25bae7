/*
 * Runs the bank gift and then a black-market walkthrough, with extra handling for a TV build and a
 * connected joystick. Activate waits for completedLevel, then runs BankPresent. After that it
 * loops while the black-market tip is unrecorded. If the upgrade-shop tip is already recorded, the
 * timers are started quietly and the loop exits to Slalom2. If the Slalom2 tip is recorded, the
 * timers are started and Activate ends. Otherwise it runs the pin, screen, reward-again and
 * reward-complete steps in that order. The screen step records BLACK_MARKET_TIP, and that is what
 * ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPresentAfterFirstSlalomWithBlackMarket : TutorialBase
{
	public const string BLACK_MARKET_TIP = "blackMarket";
	public const string BANK_PRESENT = "bankPresent";

	/// <summary>
	/// True once the BLACK_MARKET_TIP key has been recorded. It is the loop condition in Activate.
	/// </summary>
	public static bool isBlackMarketShowed {
		get {
			return TutorialBase.TipWasShowed(BLACK_MARKET_TIP);
		}
	}

	public LevelData completedLevel;
	public MoneyPack moneyPresent;

	IEnumerator BankPresent()
	{
		if (! TutorialBase.TipWasShowed(BANK_PRESENT)) {
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());
			// The bank screen is looked up before it opens. The same reference is used after
			// WaitForScreen<BankScreen> returns.
			BankScreen screenBank = ScreenController.instance.GetScreen<BankScreen>();
			yield return null;

			MenuTips.ShowMenuTip(MenuTips.TipType.Bank);
			var screen = ScreenController.instance.GetScreen<MapScreen>();
			// Input blocking on the map screen is ignored only while a joystick is connected.
			screen.ignoreBlockInput = InputWrapper.isJoystickConnected;
			CarInfoDesk.Instance.bankButtonEnable = true;

			// Input on the bank button is turned off for each CarInfoDesk under the map screen,
			// even though bankButtonEnable is set just above.
			foreach(var carid in screen.transform.GetComponentsInChildren<CarInfoDesk>())
			{
				ScreenInputSupport.SetInput(carid.bankButton, false);
			}

			if(Settings.TvVersion)
			{
				yield return StartCoroutine(SelectControlOnScreenTVOS(screen, CarInfoDesk.Instance.bankCommonButton));
			}

			var raceBtnAnim = screen.raceButton.GetComponent<Animator>();
			raceBtnAnim.SetBool("anim", false);

			yield return StartCoroutine(TutorialBase.WaitForScreen<BankScreen>());
			GameEvents.Push(GameEvents.Event.TutorialBankScreenOpen);

			screenBank.moneyType = Money.Type.Common;
			// The gift goes into whichever button FirstBankElement refers to. It stays there until
			// the purchase, then the saved pack is restored.
			MoneyPackButton firstPack = screenBank.FirstBankElement.GetComponent<MoneyPackButton>();

			var save = firstPack.MoneyPack;
			firstPack.MoneyPack = moneyPresent;
			MenuTips.ShowMenuTip(MenuTips.TipType.BankPresent);

			ScreenController.ScreenInput.SetColliderInput(firstPack.GetComponent<BoxCollider>(), true);

			if(Settings.TvVersion)
			{
				yield return StartCoroutine(SelectControlOnScreenTVOS(screenBank, firstPack.gameObject));
			}

			bool wasBought = false;
			firstPack.onClick.Add(new EventDelegate(delegate() {
				wasBought = true;
			}));

			// This binding lets joystick button 0 act on the gift pack. It is destroyed once the
			// purchase is seen, so it lasts only for this step.
			var keyBinding = firstPack.gameObject.AddComponent<UIKeyBinding>();
			keyBinding.keyCode = KeyCode.JoystickButton0;

			while (! wasBought)
			{
				yield return null;
			}

			Destroy(keyBinding);

			GameEvents.Push(GameEvents.Event.TutorialMoneyPackEarned);

			firstPack.onClick.Clear();
			firstPack.MoneyPack.money.AddIt();
			firstPack.MoneyPack = save;
			Settings.Instance.profile.CareerData.TipsShowed.Add(BANK_PRESENT);
			Settings.Instance.SaveProfile();
			ScreenController.instance.PopScreenTo<MapScreen>();
			raceBtnAnim.SetBool("anim", true);

		}
	}

	IEnumerator BlackMarketPin()
	{
		var screenMap = ScreenController.instance.GetScreen<MapScreen>();
		// One WaitForSeconds instance is reused for every 0.1 s poll while the pin is missing or
		// unavailable.
		var wait01 = new WaitForSeconds(0.1f);
		var pinBlackMarket = screenMap.blackMarketPin;

		while (pinBlackMarket == null || !pinBlackMarket.isAvailable)
		{
			yield return wait01;
		}

		screenMap.mapSelector.GotoPage(0, 0.1f);
		// Map-screen input is turned off, and after two frames only the black-market pin is
		// enabled. The bank button is also turned off on each CarInfoDesk.
		ScreenInputSupport.SetInput(screenMap, false);
		screenMap.ignoreBlockInput = InputWrapper.isJoystickConnected;

		yield return null;

		MenuTips.ShowMenuTip(MenuTips.TipType.BlackMarketPin);

		yield return null;

		ScreenController.ScreenInput.SetInput(pinBlackMarket.gameObject, true);

		foreach (var carid in screenMap.transform.GetComponentsInChildren<CarInfoDesk>())
		{
			carid.bankButtonEnable = false;
		}

		yield return new WaitForFixedUpdate();
		if(Settings.TvVersion)
		{
			yield return StartCoroutine(SelectControlOnScreenTVOS(screenMap, pinBlackMarket.gameObject));
		}
		yield return StartCoroutine(WaitForScreen<BlackMarketScreen>());
	}

	IEnumerator BlackMarketScreen()
	{
		GameEvents.Push(GameEvents.Event.TutorialBlackMarketOpen);

		MenuTips.ShowMenuTip(MenuTips.TipType.BlackMarket);
		BlackMarketScreen blackMarketScreen = ScreenController.instance.GetScreen<BlackMarketScreen>();
		ScreenController.ScreenInput.SetInput(blackMarketScreen.ironX1Pack.button, true);
		// forTutor is set and Repaint is called before input goes to the iron pack button. Both
		// flags stay set until BlackMarketRewardComplete clears them.
		blackMarketScreen.forTutor = true;
		blackMarketScreen.Repaint();

		if(Settings.TvVersion)
		{
			yield return StartCoroutine(SelectControlOnScreenTVOS(blackMarketScreen, blackMarketScreen.ironX1Pack.button));
		}

		yield return StartCoroutine(TutorialBase.WaitForScreen<BlackMarketRewardScreen>());

		BlackMarketRewardScreen blackMarketRewardScreen = ScreenController.instance.GetScreen<BlackMarketRewardScreen>();
		blackMarketRewardScreen.forTutor = true;

		blackMarketScreen.StartTimersFromTutor();


		// Recording this key makes isBlackMarketShowed true, which ends Activate's loop after the
		// remaining steps.
		Settings.Instance.profile.CareerData.TipsShowed.Add(BLACK_MARKET_TIP);
		Settings.Instance.SaveProfile();
	}

	IEnumerator BlackMarketRewardAgain()
	{
		CarInfoDesk.Instance.bankButtonEnable = false;

		BlackMarketRewardScreen blackMarketRewardScreen = ScreenController.instance.GetScreen<BlackMarketRewardScreen>();



		TvOSInputController inputController = null;

		if(Settings.TvVersion)
		{
			inputController = blackMarketRewardScreen.GetComponent<TvOSInputController>();
			inputController.enableInput = false;
			inputController.ResetController();
		}

		bool waitAgainClick = true;

		// Each click decrements the counter, and the wait ends only when it goes below zero. The
		// first click takes it from 1 to 0 and the wait continues. The second click takes it to -1
		// and the wait ends.
		int countAgain = 1;

		EventDelegate againHandler = new EventDelegate(delegate ()
		{
			if(--countAgain < 0)
			{
				waitAgainClick = false;
			}
		});

		ScreenInputSupport.SetInput(blackMarketRewardScreen, false);

		if(Settings.TvVersion)
		{
			inputController.enableInput = false;
			inputController.ResetController();
		}

		yield return new WaitForSeconds(1f);

		MenuTips.ShowMenuTip(MenuTips.TipType.BlackMarketRewardAgain);

		ScreenInputSupport.SetInput(blackMarketRewardScreen, false);

		// Removing the handler before adding it keeps it from being registered twice on btnAgain.
		blackMarketRewardScreen.btnAgain.RemoveOnClick(againHandler);
		blackMarketRewardScreen.btnAgain.AddOnClick(againHandler);
		ScreenInputSupport.SetInput(blackMarketRewardScreen.btnAgain, true);

		if(Settings.TvVersion)
		{
			yield return SelectControlOnScreenTVOS(blackMarketRewardScreen, blackMarketRewardScreen.btnAgain);
		}

		int cachedCount = countAgain;
		BlackMarketWinPopUp blackmarketWinPopUp = ScreenController.instance.GetScreen<BlackMarketWinPopUp>();
		while (waitAgainClick)
		{
			// While the win pop-up is shown, no click check is done.
			while(blackmarketWinPopUp.isShowed)
			{
				yield return null;
			}

			// A change in the counter means a click that did not end the wait. The tip is hidden,
			// input is locked for 1 s, and then the tip and btnAgain are turned back on.
			if(cachedCount != countAgain)
			{
				cachedCount = countAgain;
				
				ScreenInputSupport.SetInput(blackMarketRewardScreen, false);

				if(Settings.TvVersion)
				{
					inputController.enableInput = false;
					inputController.ResetController();
				}
				
				MenuTips.HideMenuTip(MenuTips.TipType.BlackMarketRewardAgain);
				
				yield return new WaitForSeconds(1f);
				
				MenuTips.ShowMenuTip(MenuTips.TipType.BlackMarketRewardAgain);
				
				ScreenInputSupport.SetInput(blackMarketRewardScreen.btnAgain, true);
				
				if(Settings.TvVersion)
				{
					yield return StartCoroutine(SelectControlOnScreenTVOS(blackMarketRewardScreen, blackMarketRewardScreen.btnAgain));
				}
			}

			yield return null;
			// The bank button is forced off every frame while the step waits.
			CarInfoDesk.Instance.bankButtonEnable = false;
		}

		blackMarketRewardScreen.btnAgain.RemoveOnClick(againHandler);
	}

	IEnumerator BlackMarketRewardComplete()
	{
		BlackMarketRewardScreen blackMarketRewardScreen = ScreenController.instance.GetScreen<BlackMarketRewardScreen>();

		yield return new WaitForSeconds(0.3f);
		MenuTips.ShowMenuTip(MenuTips.TipType.BlackMarketComplete);

		yield return null;
		// Only btnComplete gets input here. After it is clicked, both screens leave tutor mode and
		// the bank button is turned back on.
		ScreenInputSupport.SetInput(blackMarketRewardScreen, false);
		ScreenInputSupport.SetInput(blackMarketRewardScreen.btnAgain, false);
		ScreenInputSupport.SetInput(blackMarketRewardScreen.btnComplete, true);
		CarInfoDesk.Instance.bankButtonEnable = false;

		if(Settings.TvVersion)
		{
			yield return StartCoroutine(SelectControlOnScreenTVOS(blackMarketRewardScreen, blackMarketRewardScreen.btnComplete.gameObject));
		}

		bool waitCompleteClick = true;
		EventDelegate completeEventHandler = new EventDelegate(delegate ()
		{
			waitCompleteClick = false;
		});

		blackMarketRewardScreen.btnComplete.AddOnClick(completeEventHandler);

		while (waitCompleteClick)
		{
			yield return null;
		}
		blackMarketRewardScreen.btnComplete.RemoveOnClick(completeEventHandler);

		BlackMarketScreen blackMarketScreen = ScreenController.instance.GetScreen<BlackMarketScreen>();
		blackMarketScreen.forTutor = false;
		blackMarketRewardScreen.forTutor = false;
		
		CarInfoDesk.Instance.bankButtonEnable = true;
	}

	IEnumerator Slalom2()
	{
		// Same flow as the Slalom2 phase of the bank-and-upgrade tutorial, but checked every
		// frame. The key is removed again if difficulty is still 0 when the wait ends.
		while (! TutorialBase.TipWasShowed(MenuTips.TipType.Slalom2))
		{
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());
			var screenMap = ScreenController.instance.GetScreen<MapScreen>();
			var pin = screenMap.mapSelector.currentMap.currentPin;

			if (pin && pin.isAvailable && pin.gameMode == MapPin.GameMode.Slalom && screenMap.carClassCheck)
			{
				GameEvents.Push(GameEvents.Event.TutorialEliteRaces);
				MenuTips.ShowMenuTip(MenuTips.TipType.Slalom2);

				ScreenInputSupport.SetInput(ScreenController.instance.GetScreen<MapScreen>(), true);
				var popHandle = new EventDelegate(delegate ()
				{
					ScreenController.instance.PopScreenTo<GarageMenu>();
				});

				var backButton = CarInfoDesk.Instance.backButton;
				backButton.AddOnClick(popHandle);

				while (TutorialBase.IsScreen<MenuTips>() && screenMap.difficultySelector.selected == 0
						&& screenMap.mapSelector.currentMap.currentPin.gameMode == MapPin.GameMode.Slalom)
				{
					yield return null;
				}

				backButton.RemoveOnClick(popHandle);

				if (screenMap.difficultySelector.selected == 0)
				{
					if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded)
					{
						Settings.Instance.profile.CareerData.TipsShowed.Remove(MenuTips.TipType.Slalom2.ToString());
						Settings.Instance.SaveProfile();
					}
				}
				MenuTips.HideMenuTip(MenuTips.TipType.Slalom2);
			}

			yield return null;
		}
	}

	protected override IEnumerator Activate ()
	{
		// The completed-level check runs every frame, followed by a fixed 1 s wait.
		while (! LevelsSequence.LevelIsComplete(completedLevel.name))
			yield return null;

		yield return new WaitForSeconds(1.0f);
		GameEvents.Push(GameEvents.Event.TutorialNoMoneyInfo);

		yield return StartCoroutine(BankPresent());

		while (!isBlackMarketShowed)
		{
			yield return StartCoroutine(TutorialBase.WaitForScreen<MapScreen>());

			// The key "upgradeShopPresent" is written as a literal here, not as one of this
			// class's constants.
			if(TutorialBase.TipWasShowed("upgradeShopPresent"))
			{
				StartBlackMarket();
				// break goes on to Slalom2, while the yield break below skips it because that tip
				// is already recorded.
				break;
			}

			if(TutorialBase.TipWasShowed(MenuTips.TipType.Slalom2))
			{
				StartBlackMarket();
				yield break;
			}

			yield return StartCoroutine(BlackMarketPin());
			yield return StartCoroutine(BlackMarketScreen());
			yield return StartCoroutine(BlackMarketRewardAgain());
			yield return StartCoroutine(BlackMarketRewardComplete());
		}

		yield return StartCoroutine(Slalom2());
	}

	/// <summary>
	/// Selects pin idx on the current map every frame with no exit. It stops only when the
	/// coroutine is stopped.
	/// </summary>
	IEnumerator SelectMapPin(int idx)
	{
		var screenMap = ScreenController.instance.GetScreen<MapScreen>();

		while(true)
		{
			screenMap.mapSelector.currentMap.Select(idx);

			yield return null;
		}
	}

	/// <summary>
	/// Starts the black-market timers and records the tip without showing any screens. Activate
	/// uses it when later tutorials are already recorded.
	/// </summary>
	void StartBlackMarket()
	{
		BlackMarketScreen blackMarketScreen = ScreenController.instance.GetScreen<BlackMarketScreen>();
		blackMarketScreen.Repaint();
		blackMarketScreen.StartTimersFromTutor();
		Settings.Instance.profile.CareerData.TipsShowed.Add(BLACK_MARKET_TIP);
		Settings.Instance.SaveProfile();
	}
}
