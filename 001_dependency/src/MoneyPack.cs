/*
 * Holds the settings of one store currency pack and derives its internal currency id and a Money
 * value from them. The matching store item is looked up through ShopDescription.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Soomla.Store;
using Soomla;

public class MoneyPack : MonoBehaviour {
	public enum Offer {
		GasRefill,
		AdditionalGas
	}
	public List<Offer> offers = new List<Offer>();
	
	public int uniqItemId;
	public string packName;
	public string description;
	public float defaultPrice;
	public Money.Type currencyType;
	public ObscuredInt currencyAmount;
	public string productMarketId;
	public GameEvents.Event packEvent = GameEvents.Event.Last;
	public GameEvents.Event packGroupEvent = GameEvents.Event.Last;

	/// <summary>
	/// Every type other than Common maps to the premium id.
	/// </summary>
	public string CurrencyIdInternal { get { return currencyType != Money.Type.Common ? "currency_premium_unchecked" : "currency_common_unchecked"; } }
	/// <summary>
	/// The amount fills only the slot for its type. For example, Premium 500 gives Money(0, 500).
	/// Any other type gives zero in both slots.
	/// </summary>
	public Money money { get { return new Money(currencyType == Money.Type.Common ? (int)currencyAmount : 0, currencyType == Money.Type.Premium ? (int)currencyAmount : 0); } }
	public PurchasableVirtualItem GetItem() {
		return ShopDescription.Get(this);
	}
}
