using UnityEngine;

public class MenuTips : MonoBehaviour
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
		UpgradeRace,
		UpgradeShop,
		UpgradeShopGotoUpgrades,
		UpgradeShopPresent,
		WheelHeating
	}
}
