/*
 * Shop pack configured in the Inspector, with common and premium amounts held as ObscuredInt.
 * GetItem looks up the store item through ShopDescription by productMarketId.
 */
using UnityEngine;
using Soomla.Store;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopProduct : MonoBehaviour {

	public int uniqItemId;
	public string packName;
	public string description;
	public float defaultPrice;
	public string productMarketId;
	
	public ObscuredInt common;
	public ObscuredInt premium;
	public GameEvents.Event packEvent = GameEvents.Event.Last;
	
	public PurchasableVirtualItem GetItem() {
		return ShopDescription.findProduct(productMarketId);
	}
}
