/*
 * Sells upgrade packs for the shop's current car class. Start wires each UI slot's button to Buy
 * with its slot number. Buy looks up that class's packs and charges the chosen pack's price. On
 * success it applies the pack's rewards and pushes UpgradeShopShow with the pack. On a failed
 * charge it opens the bank in the currency the pack is priced in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeShop : IScreen
{
	[Serializable]
	public class UIPack
	{
		public UIButton button;
	}

	[Serializable]
	public class Packs
	{
		public List<UpgradePack> all = new List<UpgradePack>();
		Dictionary<InfoCarData.CarClass, List<UpgradePack>> byClass;

		// The list of a class is made once: a pack put into it is the one the shop sells.
		public List<UpgradePack> GetPackByClass(InfoCarData.CarClass carClass)
		{
			// The cache is created on the first lookup, so it stays null until a class is asked
			// for.
			if (byClass == null)
				byClass = new Dictionary<InfoCarData.CarClass, List<UpgradePack>>();
			List<UpgradePack> list;
			if (!byClass.TryGetValue(carClass, out list))
				byClass[carClass] = list = all.FindAll(pack => pack.carClass == carClass);
			return list;
		}
	}

	public List<UIPack> uiPacks = new List<UIPack>();
	public Packs packs = new Packs();
	public InfoCarData.CarClass carClass = InfoCarData.CarClass.Chapter1;

	void Start()
	{
		for (int i = 0; i < uiPacks.Count; i++)
		{
			int index = i;
			// The loop variable is copied first because the lambda captures variables; capturing i
			// itself would make every button call Buy(uiPacks.Count).
			uiPacks[i].button.AddOnClick(new EventDelegate(() => Buy(index)));
		}
	}

	public void Buy(int index)
	{
		var list = packs.GetPackByClass(carClass);
		// A slot beyond the class's pack count does nothing; for example, with 3 buttons and 2
		// packs, the third button returns here.
		if (index >= list.Count)
			return;
		var pack = list[index];
		// If the charge fails, nothing is granted and the bank is shown instead.
		if (!pack.price.SpendIt(Money.SpendType.UpgradePack))
		{
			// Any premium part of the price opens the Premium bank; a price with premium 0 opens
			// the Common one.
			ScreenController.instance.ShowBank("UpgradeShop", pack.price.premium > 0 ? Money.Type.Premium : Money.Type.Common);
			return;
		}
		// Rewards are granted before the show screen is pushed, which only receives the pack for
		// display.
		LevelData.ApplyRewards(pack.rewards);
		ScreenController.instance.PushScreen<UpgradeShopShow>(true).Show(pack);
	}
}
