/*
 * Shows tutorial tips as popups. Each tip gets its own screen, named after the tip, that shows
 * only the child matching it. The tip takes input from the screen under it and gives it back when
 * popped.
 */
using UnityEngine;

public class MenuTips : IScreen
{
	public enum TipType
	{
		Bank,
		BankPresent,
		BlackMarket,
		BlackMarketComplete,
		BlackMarketPin,
		BlackMarketRewardAgain,
		LaunchButtonCountDown,
		LaunchButtonPress,
		LaunchButtonStart,
		ReactionTime,
		ResultScreenUpgradeButton,
		Slalom,
		Slalom2,
		UpgradeRace,
		UpgradeShop,
		UpgradeShopGotoUpgrades,
		UpgradeShopPresent,
		WheelHeating
	}

	public Transform tips;

	IScreen under;

	// Each showing adds the tip's name once more: tutorials count the entries.
	public static void MarkAsShown(TipType tipType)
	{
		Settings.Instance.profile.CareerData.TipsShowed.Add(tipType.ToString());
		Settings.Instance.SaveProfile();
	}

	// Every tip is a popup of its own over the current screen, whose input it takes.
	public static MenuTips ShowMenuTip(TipType tipType)
	{
		var controller = ScreenController.instance;
		var name = "MenuTips_" + tipType;
		var screen = controller.FindScreen(name, false) as MenuTips;
		if (!screen)
		{
			// The renamed screen is found by its tip name on later calls, so the tip children are
			// set only once.
			screen = controller.FindScreen("MenuTips", true) as MenuTips;
			screen.name = name;
			if (screen.tips)
				foreach (Transform tip in screen.tips)
					tip.gameObject.SetActive(tip.name == tipType.ToString());
		}
		// A tip that is already current is not pushed again, but it is still recorded as shown.
		if (controller.current != screen)
		{
			screen.under = controller.current;
			if (screen.under)
				controller.SetScreenInputAccept(screen.under, false);
			controller.PushPopup(screen);
		}
		MarkAsShown(tipType);
		return screen;
	}

	public static void HideMenuTip(TipType tipType)
	{
		if (ScreenController.instance)
			ScreenController.instance.RemoveScreenFromStack("MenuTips_" + tipType);
	}

	public override void OnPop()
	{
		if (under)
			ScreenController.instance.SetScreenInputAccept(under, true);
		// Clearing under stops a later pop from restoring input a second time.
		under = null;
	}
}
