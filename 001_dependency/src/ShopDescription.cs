/*
 * Connects the game's money packs and products to the Soomla store. Each Awake rebuilds the store
 * assets from every live description and initializes the store with them. A purchase stores a
 * single-use listener under the item id. The market callbacks, or the purchase itself for items
 * not bought through the market, then resolve it. Currency from paid packs can land in unchecked
 * balances, which CheckPurchased moves into the bought balances, at once or after a one-second
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class ShopDescription : MonoBehaviour {
	public enum ErrorReason {
		Cancelled,
		NotInited,
		UnknownItem,
		NotEnoughMoney
	}

	class Listener {
		public Action<NetworkModel.VirtualGood> done;
		public Action<string, ErrorReason> failed;
	}

	class Assets : IStoreAssets {
		public VirtualCurrency[] currencies;
		public VirtualCurrencyPack[] packs;
		public PurchasableVirtualItem[] goods;
		public VirtualCurrency[] GetCurrencies() { return currencies; }
		public VirtualCurrencyPack[] GetCurrencyPacks() { return packs; }
		public PurchasableVirtualItem[] GetGoods() { return goods; }
	}

	/// <summary>
	/// Extra currency ids registered beside the four from Money. CheckPurchased moves the unchecked
	/// balances into the bought currencies.
	/// </summary>
	const string CommonUncheckedId = "currency_common_unchecked";
	const string PremiumUncheckedId = "currency_premium_unchecked";
	const string ObsoletePremiumId = "currency_premium";

	public List<MoneyPack> MoneyPacks = new List<MoneyPack>();
	public List<ShopProduct> Products = new List<ShopProduct>();

	public static IStoreAssets StoreAssets { get; private set; }

	static readonly List<ShopDescription> descriptions = new List<ShopDescription>();
	static readonly Dictionary<string, Listener> listeners = new Dictionary<string, Listener>();

	void Awake() {
		// Destroyed descriptions are dropped first, so their packs and products are not
		// registered.
		descriptions.RemoveAll(d => !d);
		descriptions.Add(this);
		var currencies = new List<VirtualCurrency>();
		// Seven currencies, each registered with the same string as id and name.
		foreach (var id in new[] { Money.CommonId, Money.PremiumId, Money.CommonBoughtId, Money.PremiumBoughtId, CommonUncheckedId, PremiumUncheckedId, ObsoletePremiumId }) {
			currencies.Add(new VirtualCurrency(id, id));
		}
		var packs = new List<VirtualCurrencyPack>();
		var goods = new List<PurchasableVirtualItem>();
		foreach (var d in descriptions) {
			foreach (var p in d.MoneyPacks) {
				packs.Add(new VirtualCurrencyPack(p.packName, p.productMarketId, p.currencyAmount, p.CurrencyIdInternal, new PurchaseWithMarket(p.productMarketId)));
			}
			foreach (var p in d.Products) {
				goods.Add(new SingleUseVG(p.packName, p.productMarketId, new PurchaseWithMarket(p.productMarketId)));
			}
		}
		StoreAssets = new Assets { currencies = currencies.ToArray(), packs = packs.ToArray(), goods = goods.ToArray() };
		// Runs on every Awake with all current descriptions, so the last one to wake sets the full
		// asset list.
		SoomlaStore.Initialize(StoreAssets);
	}

	void OnDestroy() {
		descriptions.Remove(this);
	}

	public static bool IsInited() {
		return StoreAssets != null && SoomlaStore.Initialized;
	}

	static PurchasableVirtualItem Find(string itemId) {
		try {
			// Gives null before initialization or for an unknown id instead of throwing.
			return IsInited() ? StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem : null;
		} catch (VirtualItemNotFoundException) {
			return null;
		}
	}

	public static VirtualCurrencyPack Get(MoneyPack pack) {
		return Find(pack.productMarketId) as VirtualCurrencyPack;
	}

	public static PurchasableVirtualItem findProduct(string productMarketId) {
		return Find(productMarketId);
	}

	// Prices come from the market, which this build never reaches: callers show their default price.
	public static string GetPriceByItem(PurchasableVirtualItem item) {
		return null;
	}

	public static float GetPriceByItemFloat(PurchasableVirtualItem item, out string currency) {
		// No price is known: currency is empty and the amount is 0.
		currency = string.Empty;
		return 0f;
	}

	public static void Purchase(VirtualCurrencyPack pack, string payload, Action<NetworkModel.VirtualGood> done, Action<string, ErrorReason> failed) {
		// A null pack is passed on so that Buy reports the failure.
		Buy(pack, pack == null ? null : pack.ItemId, payload, done, failed);
	}

	public static void PurchaseVirtualGood(string productMarketId, string payload, Action<NetworkModel.VirtualGood> done, Action<string, ErrorReason> failed) {
		Buy(findProduct(productMarketId), productMarketId, payload, done, failed);
	}

	static void Buy(PurchasableVirtualItem item, string itemId, string payload, Action<NetworkModel.VirtualGood> done, Action<string, ErrorReason> failed) {
		if (item == null) {
			if (failed != null) {
				// With no item the purchase fails at once: NotInited before the store is ready,
				// UnknownItem after. No listener is kept.
				failed(itemId, IsInited() ? ErrorReason.UnknownItem : ErrorReason.NotInited);
			}
			return;
		}
		// Stored by item id before buying, so the immediate success below or a later market
		// callback finds it. A second purchase of the same item replaces the first listener, which
		// then never fires.
		listeners[item.ItemId] = new Listener { done = done, failed = failed };
		try {
			StoreInventory.BuyItem(item.ItemId, payload);
		} catch (InsufficientFundsException) {
			Fail(item.ItemId, ErrorReason.NotEnoughMoney);
			return;
		}
		// Items paid with virtual currency complete at once. Market items wait for
		// OnMarketPurchase or OnMarketPurchaseCanceled.
		if (!(item.PurchaseType is PurchaseWithMarket)) {
			Succeed(item.ItemId);
		}
	}

	static Listener Take(string itemId) {
		Listener l;
		// Removing the listener makes each callback fire at most once. An unknown id gives null,
		// and nothing is called.
		if (listeners.TryGetValue(itemId, out l)) {
			listeners.Remove(itemId);
		}
		return l;
	}

	static void Succeed(string itemId) {
		var l = Take(itemId);
		if (l != null && l.done != null) {
			l.done(new NetworkModel.VirtualGood(itemId));
		}
	}

	static void Fail(string itemId, ErrorReason reason) {
		var l = Take(itemId);
		if (l != null && l.failed != null) {
			l.failed(itemId, reason);
		}
	}

	public static void OnMarketPurchase(PurchasableVirtualItem item, string payload) {
		var pack = item as VirtualCurrencyPack;
		if (pack != null) {
			// The |= keeps a flag set by an earlier purchase until OnBankOpen clears it.
			Money.PremiumJustPurchased |= pack.CurrencyItemId == PremiumUncheckedId;
			Money.CommonJustPurchased |= pack.CurrencyItemId == CommonUncheckedId;
			CheckPurchased();
		}
		// Every market item, pack or not, resolves its pending listener.
		Succeed(item.ItemId);
	}

	public static void OnMarketPurchaseCanceled(PurchasableVirtualItem item) {
		Fail(item.ItemId, ErrorReason.Cancelled);
	}

	public static void ClearListeners() {
		listeners.Clear();
	}

	// Currency a paid pack delivered is moved to the bought balance.
	static void CheckPurchased() {
		Move(CommonUncheckedId, Money.CommonBoughtId);
		Move(PremiumUncheckedId, Money.PremiumBoughtId);
	}

	static void Move(string from, string to) {
		// Moves the whole balance: 120 unchecked becomes 120 more bought and 0 unchecked. A
		// balance of 0 does nothing.
		int amount = StoreInventory.GetItemBalance(from);
		if (amount > 0) {
			StoreInventory.TakeItem(from, amount);
			StoreInventory.GiveItem(to, amount);
		}
	}

	public static void StartDelayedCheck() {
		if (!IsInited()) {
			return;
		}
		descriptions.RemoveAll(d => !d);
		if (descriptions.Count > 0) {
			// StartCoroutine needs a live MonoBehaviour, so the first live description hosts the
			// delay. With none alive, the check runs at once.
			descriptions[0].StartCoroutine(DelayedCheck());
		} else {
			CheckPurchased();
		}
	}

	static IEnumerator DelayedCheck() {
		yield return new WaitForSeconds(1f);
		CheckPurchased();
	}

	public static void ConsumeOne(PurchasableVirtualItem item) {
		// Takes one unit of the product and grants its common and premium amounts to the bought
		// balances. The amounts come from the first description listing the product. A zero
		// balance is ignored.
		if (item == null || item.GetBalance() <= 0) {
			return;
		}
		item.Take(1);
		foreach (var d in descriptions) {
			var p = d.Products.Find(x => x && x.productMarketId == item.ItemId);
			if (p) {
				StoreInventory.GiveItem(Money.CommonBoughtId, p.common);
				StoreInventory.GiveItem(Money.PremiumBoughtId, p.premium);
				return;
			}
		}
	}

	public static void ConvertObsoleteCurrencies() {
		if (IsInited()) {
			// Moves the whole obsolete premium balance into the current premium currency, once the
			// store is ready.
			Move(ObsoletePremiumId, Money.PremiumId);
		}
	}

	public static void ClearObsoleteCurrencies() {
		if (IsInited()) {
			// Sets the obsolete balance to zero without crediting it anywhere, unlike
			// ConvertObsoleteCurrencies.
			StoreInfo.GetItemByItemId(ObsoletePremiumId).ResetBalance(0);
		}
	}

	public static void OnBankOpen() {
		Money.BeforePurchase = false;
		Money.PremiumJustPurchased = false;
		Money.CommonJustPurchased = false;
	}

	public static void OnBankClose() {
		// Closing the bank clears the same purchase flags as opening it.
		OnBankOpen();
	}
}
