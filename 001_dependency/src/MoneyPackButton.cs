/*
 * Shows a money pack or a shop product on a button and starts its purchase on click. Repaint fills
 * the labels and the price from the store item and falls back to a default price. After a purchase
 * starts, a static lock and a loading indicator stay on until a purchase callback or the 10-second
 * timeout clears them. Because the lock is static, clicks on every button are ignored while it is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using Soomla;
using NetworkModel;
using System.Collections;

public class MoneyPackButton : MonoBehaviour {
	private class Purchase {
		public int id;
		public string receipt;
	}
    public const string authenticationErrorText = "You should authorize to proceed.";
    public const string commonErrorText = "Error.";



    [SerializeField]
	MoneyPack moneyPack;

	[SerializeField]
	ShopProduct product;

    public string freePackText = "GET";
	public UILabel nameLabel;
	public UILabel packAmountLabel;
	public UILabel packAmountLabel2;
    public UILabelLegacy costLabel;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>
	/// Set in Awake to a sibling named icon_loading, if there is one.
	/// </summary>
	GameObject loading;

	public string currency;
	public static string defaultCurr = " $";

	public MoneyPack MoneyPack {
		get {
			return moneyPack;
		}
		set {
			moneyPack = value;
			Repaint();
			
		} 
		
	}
	
	void Awake () {
		Repaint();
		if (transform.parent) {
			foreach (Transform child in transform.parent) {
				if (child.name == "icon_loading") {
					loading = child.gameObject;
				}
			}
		}

		// The lock is static, so each new button's Awake clears any lock still held by another
		// button.
		purchaseLocked = false;
	}
	
	/// <summary>
	/// A money pack takes precedence over the product. If the store returns no price, the default
	/// price is shown with defaultCurr, so 4.99 gives "4.99 $". A money pack whose default price is
	/// not positive shows freePackText instead.
	/// </summary>
	void Repaint() {
		
		if(moneyPack != null) {
			nameLabel.text = moneyPack.packName;
			packAmountLabel.text = moneyPack.money.ToString();
		} else {
			nameLabel.text = product.packName;
			packAmountLabel.text = Money.ToStringPremium(product.premium);
			packAmountLabel2.text = Money.ToStringPremium(product.common);
		}
		
		string p = null;
		PurchasableVirtualItem item = moneyPack!=null? moneyPack.GetItem(): product.GetItem();

		ShopDescription.GetPriceByItemFloat(item, out currency);
		p = ShopDescription.GetPriceByItem(item);
		if(p == null || p.Length == 0) {
			p = moneyPack != null ? (moneyPack.defaultPrice > 0 ? moneyPack.defaultPrice.ToString("F2") + defaultCurr : freePackText) : product.defaultPrice.ToString ("F2") + defaultCurr;
		}

		costLabel.text = p;
		
		
	}
	
	void OnClick() {
		StartCoroutine(ClickAndWaitForAnimationFinished());
	}
	
	static bool purchaseLocked;
	static int wait_id = 0;

	IEnumerator ClickAndWaitForAnimationFinished() {
		if (purchaseLocked) {
			yield break;
		}
		// When no store assets are loaded, no purchase starts, but the onClick delegates and the
		// tap event still run.
		if(ShopDescription.StoreAssets != null) {
			VirtualCurrencyPack pack = moneyPack == null ? null : ShopDescription.Get(moneyPack);

			if (pack != null || product!=null ){
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					MsgBox.ShowMsgBoxNetworkNotReachable(null);                
					yield break;
				}
			}

			if (pack != null) {
				ShopDescription.Purchase(pack,"DR3D money pack " + moneyPack.currencyAmount.ToString(),  OnPurchaseGood, OnPurchaseError); 
				// Runs on Settings.Instance, so the timeout continues even if this button's object
				// is deactivated.
				Settings.Instance.StartCoroutine(WaitForTimeout(10.0f));
				yield return new WaitForSeconds(0.1f);
				if (moneyPack.currencyType == Money.Type.Common) {
					Money.BeforePurchase = true;
				}
				if (moneyPack.currencyType == Money.Type.Premium) {
					Money.BeforePurchase = true;
				}				
			}
			else if (product) {
				ShopDescription.PurchaseVirtualGood (product.productMarketId, "Shop product " + product.name, OnPurchaseSpecialProduct, OnPurchaseError);
				Settings.Instance.StartCoroutine(WaitForTimeout(10.0f));
			}
			else {
				Debug.LogError(string.Format("No such money pack registred {0} {1} {2}", moneyPack.productMarketId, moneyPack.currencyType, moneyPack.currencyAmount));
			}
		}
		EventDelegate.Execute(onClick);
		if (moneyPack) {
			GameEvents.Push(moneyPack.currencyType == Money.Type.Premium ? GameEvents.Event.BankGoldPackTap : GameEvents.Event.BankCashPackTap);
		} else if (product) {
			GameEvents.Push(GameEvents.Event.BankMegaPackTap);
		}	

	}

	/// <summary>
	/// Each call takes a new wait_id. It sets the lock and shows the loading indicator until the
	/// timeout ends.
	/// </summary>
	IEnumerator WaitForTimeout(float timeout) {
		int currId = ++wait_id;
		purchaseLocked = true;
		if (loading) {
			loading.SetActive(true);
		}


		yield return new WaitForSeconds(timeout);
		if (currId == wait_id && purchaseLocked) {
			purchaseLocked = false;
		}
		OnOperationEnd();		
	}

	void OnPurchaseGood(VirtualGood vg) {
		OnOperationEnd();		
	}
	
	/// <summary>
	/// Consumes one unit only when the delivered good is this button's product.
	/// </summary>
	void OnPurchaseSpecialProduct(VirtualGood vg) {
		if (vg.Id == product.productMarketId) {
			var sp = ShopDescription.findProduct(vg.Id);
			if (sp != null) {
				ShopDescription.ConsumeOne(sp);
			} else {
				Debug.LogError("Unknown shop product " + vg.Id);
			}
		}
		OnOperationEnd();
	}

	void OnPurchaseError(string pductId, ShopDescription.ErrorReason reason) {
		OnOperationEnd();
		
	}
	void OnOperationEnd() {
		purchaseLocked = false;
		if (loading) {
            loading.SetActive(false);
		}

	}

}
