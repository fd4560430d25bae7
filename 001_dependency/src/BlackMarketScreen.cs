/*
 * Sells crate packs. Start wires each pack button, and the reward screen's again button, to Buy.
 * Buy spends the pack's price or else opens the bank, then draws the pack's count of random
 * rewards from the BlackMarketRewards pool, applies them and shows them on the
 * BlackMarketRewardScreen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarketScreen : IScreen
{
	public enum PackType
	{
		IronPack,
		PlatinumPack
	}

	[Serializable]
	public class PackView
	{
		public GameObject button;
	}

	public static PackType selectPackOnStart;

	public PackView ironX1Pack = new PackView();
	public PackView ironX10Pack = new PackView();
	public PackView platinumX1Pack = new PackView();
	public PackView platinumX10Pack = new PackView();
	public bool forTutor;
	public bool timersStarted;

	// The packs' labels are drawn art here: there is nothing to redraw.
	public void Repaint()
	{
	}

	public void StartTimersFromTutor()
	{
		timersStarted = true;
	}

	void Start()
	{
		var packs = GetComponent<BlackMarketPacks>();
		Sell(ironX1Pack, packs.ironX1);
		Sell(ironX10Pack, packs.ironX10);
		Sell(platinumX1Pack, packs.platinumX1);
		Sell(platinumX10Pack, packs.platinumX10);
		// Repeating a purchase from the reward screen goes through the same Buy and pays again.
		ScreenController.instance.GetScreen<BlackMarketRewardScreen>(true).OnAgainBtnClick += Buy;
	}

	void Sell(PackView view, BlackMarketPack pack)
	{
		view.button.GetComponent<UIButton>().AddOnClick(new EventDelegate(() => Buy(pack)));
	}

	public void Buy(BlackMarketPack pack)
	{
		if (!pack.price.SpendIt(Money.SpendType.BlackMarketPack))
		{
			// Failing to pay opens the bank for the pack's price type and grants nothing.
			ScreenController.instance.ShowBank("BlackMarket", pack.priceType);
			return;
		}
		var pool = GetComponent<BlackMarketRewards>();
		var rewards = new List<Reward>();
		for (int i = 0; i < pack.count; i++)
			rewards.Add(pool.Get(UnityEngine.Random.Range(0, pool.Count)).Copy());
		LevelData.ApplyRewards(rewards);
		pack.showCratesCount = pack.count;
		var screen = ScreenController.instance.GetScreen<BlackMarketRewardScreen>();
		screen.pack = pack;
		screen.rewards = rewards;
		ScreenController.instance.PushScreen(screen, false, false);
		screen.Repaint();
	}
}
