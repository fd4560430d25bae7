/*
 * Represents a price or balance in common and premium currency, kept in the Soomla store as
 * separate bought and in-game items for each currency. Balance reads all four items. CanIbuyIt
 * compares rounded amounts against the balance, SpendIt takes from the in-game pool before the
 * bought one, and AddIt grants only in-game items. Amounts are doubles, but taking and giving use
 * whole units from Units.
 */
using System;
using System.Globalization;
using Soomla.Store;

[Serializable]
public class Money {
	public enum Type {
		Common,
		Premium
	}

	public enum SpendType {
		Styling,
		FalseStartRelaunch,
		RestoreUndeground,
		OfferUpgradeCarLikeBestCar,
		RefreshOnlineLadder,
		AttempOnlineLadder,
		SupportSolution,
		UpgradePack,
		BlackMarketPack
	}

	public const string CommonId = "currency_common";
	public const string PremiumId = "currency_premium10";
	public const string CommonBoughtId = "currency_common_bought";
	public const string PremiumBoughtId = "currency_premium10_bought";

	public static bool BeforePurchase;
	public static bool PremiumJustPurchased;
	public static bool CommonJustPurchased;

	public double common;
	public double premium;
	/// <summary>
	/// Filled only by the four-argument constructor and by +; the other constructors and * leave
	/// them at 0.
	/// </summary>
	[NonSerialized] public double common_ingame_part;
	[NonSerialized] public double premium_ingame_part;

	public Money() {}

	public Money(double common, double premium) {
		this.common = common;
		this.premium = premium;
	}

	public Money(double commonBought, double premiumBought, double commonIngame, double premiumIngame)
		: this(commonBought + commonIngame, premiumBought + premiumIngame) {
		common_ingame_part = commonIngame;
		premium_ingame_part = premiumIngame;
	}

	/// <summary>
	/// Before the store is initialized, the balance reads as zero.
	/// </summary>
	public static Money Balance() {
		if (!SoomlaStore.Initialized) {
			return new Money();
		}
		return new Money(StoreInventory.GetItemBalance(CommonBoughtId), StoreInventory.GetItemBalance(PremiumBoughtId),
			StoreInventory.GetItemBalance(CommonId), StoreInventory.GetItemBalance(PremiumId));
	}

	/// <summary>
	/// Note the argument order: the premium pools come before the common ones.
	/// </summary>
	public static void ResetBalance(int premiumBought, int premiumIngame, int commonBought, int commonIngame) {
		StoreInfo.GetItemByItemId(PremiumBoughtId).ResetBalance(premiumBought);
		StoreInfo.GetItemByItemId(PremiumId).ResetBalance(premiumIngame);
		StoreInfo.GetItemByItemId(CommonBoughtId).ResetBalance(commonBought);
		StoreInfo.GetItemByItemId(CommonId).ResetBalance(commonIngame);
	}

	/// <summary>
	/// Rounds half away from zero, so 2.5 gives 3 and 2.4 gives 2.
	/// </summary>
	static int Units(double v) {
		return (int)Math.Round(v, MidpointRounding.AwayFromZero);
	}

	public bool CanIbuyIt() {
		Money fund = Balance();
		// For example, a price of 99.6 needs a balance that rounds to at least 100.
		return Units(fund.common) >= Units(common) && Units(fund.premium) >= Units(premium);
	}

	// The in-game part goes first, the bought part covers the rest.
	public bool SpendIt(SpendType type) {
		if (!CanIbuyIt()) {
			return false;
		}
		// Balance is read again to learn how much of each total is in-game.
		Money fund = Balance();
		Take(CommonId, CommonBoughtId, Units(common), Units(fund.common_ingame_part));
		Take(PremiumId, PremiumBoughtId, Units(premium), Units(fund.premium_ingame_part));
		return true;
	}

	/// <summary>
	/// Example: an amount of 30 with 20 in-game takes 20 in-game and 10 bought, and an amount of 0
	/// takes nothing.
	/// </summary>
	static void Take(string ingameId, string boughtId, int amount, int ingame) {
		int fromIngame = Math.Min(amount, ingame);
		if (fromIngame > 0) {
			StoreInventory.TakeItem(ingameId, fromIngame);
		}
		if (amount > fromIngame) {
			StoreInventory.TakeItem(boughtId, amount - fromIngame);
		}
	}

	/// <summary>
	/// Amounts that round to zero or below are not given.
	/// </summary>
	public void AddIt() {
		if (Units(common) > 0) {
			StoreInventory.GiveItem(CommonId, Units(common));
		}
		if (Units(premium) > 0) {
			StoreInventory.GiveItem(PremiumId, Units(premium));
		}
	}

	public static void AddIt(Money money) {
		money.AddIt();
	}

	static string Format(double v, string separator) {
		// Groups digits with commas in the invariant culture, then swaps the commas, so 1234567
		// with "." gives 1.234.567.
		return Units(v).ToString("#,0", CultureInfo.InvariantCulture).Replace(",", separator);
	}

	public string ToStringCommon(bool sign) {
		return (sign ? "$" : string.Empty) + Format(common, ",");
	}

	public string ToStringPremium(bool sign) {
		return Format(premium, ",");
	}

	public static string ToStringPremium(int premium) {
		return Format(premium, ",");
	}

	public string ToString(string separator, bool sign) {
		string p = Format(premium, separator);
		// Premium alone shows just the premium figure. With the default call, both give "$1,200 +
		// 5", and all zero gives "$0".
		if (Units(common) == 0 && Units(premium) != 0) {
			return p;
		}
		string c = (sign ? "$" : string.Empty) + Format(common, separator);
		return Units(premium) != 0 ? c + " + " + p : c;
	}

	public override string ToString() {
		return ToString(",", true);
	}

	public static Money operator +(Money a, Money b) {
		return new Money(a.common + b.common, a.premium + b.premium) {
			common_ingame_part = a.common_ingame_part + b.common_ingame_part,
			premium_ingame_part = a.premium_ingame_part + b.premium_ingame_part
		};
	}

	public static Money operator *(Money a, double k) {
		return new Money(a.common * k, a.premium * k);
	}

	public static bool operator ==(Money a, Money b) {
		if (ReferenceEquals(a, b)) {
			return true;
		}
		// Compares the raw doubles, not rounded units; two nulls are equal through
		// ReferenceEquals.
		return !ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.common == b.common && a.premium == b.premium;
	}

	public static bool operator !=(Money a, Money b) {
		return !(a == b);
	}

	public override bool Equals(object obj) {
		return this == obj as Money;
	}

	public override int GetHashCode() {
		// Multiplication binds first, so premium's hash is scaled before the XOR.
		return common.GetHashCode() ^ premium.GetHashCode() * 31;
	}
}
