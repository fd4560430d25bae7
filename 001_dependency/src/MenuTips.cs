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

	Transform Tip(TipType tipType)
	{
		return tips ? tips.Find(tipType.ToString()) : null;
	}

	// Each showing adds the tip's name once more: tutorials count the entries.
	public static void MarkAsShown(TipType tipType)
	{
		Settings.Instance.profile.CareerData.TipsShowed.Add(tipType.ToString());
		Settings.Instance.SaveProfile();
	}

	public static MenuTips ShowMenuTip(TipType tipType)
	{
		var controller = ScreenController.instance;
		var screen = controller.GetScreen<MenuTips>(true);
		if (!controller.ScreenInStack<MenuTips>())
		{
			if (screen.tips)
				foreach (Transform tip in screen.tips)
					tip.gameObject.SetActive(false);
			screen.under = controller.current;
			if (screen.under)
				controller.SetScreenInputAccept(screen.under, false);
		}
		var shown = screen.Tip(tipType);
		if (shown)
			shown.gameObject.SetActive(true);
		controller.PushPopup(screen);
		MarkAsShown(tipType);
		return screen;
	}

	public static void HideMenuTip(TipType tipType)
	{
		var controller = ScreenController.instance;
		var screen = controller ? controller.GetScreen<MenuTips>() : null;
		if (!screen || !controller.ScreenInStack<MenuTips>())
			return;
		var shown = screen.Tip(tipType);
		if (shown)
			shown.gameObject.SetActive(false);
		if (screen.tips)
			foreach (Transform tip in screen.tips)
				if (tip.gameObject.activeSelf)
					return;
		controller.RemoveScreenFromStack(screen.name);
	}

	public override void OnPop()
	{
		if (under)
			ScreenController.instance.SetScreenInputAccept(under, true);
		under = null;
	}
}
