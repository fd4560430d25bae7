/*
 * Bank screen that pages between currencies, with page 1 for premium and page 0 for common.
 * Setting moneyType stores it, moves the page list, re-enables CarInfoDesk buttons and raises
 * onMoneyTypeChanged. Push saves the desk's back-button state, forces it on and reports the cash
 * tab opening. Pop restores that state and reports a potential purchase when nothing was just
 * bought.
 */
using System.Collections.Generic;
using UnityEngine;

public class BankScreen : IScreen {
	[SerializeField] MultiPage list;
	[SerializeField] List<GameObject> gasOffer = new List<GameObject>();
	
	bool isBackEnable;

	Money.Type _moneyType = Money.Type.Premium;
	public event System.Action onMoneyTypeChanged;
	
	public static string Transition { get; set; }
	public bool isAnimated { get { return list.isAnimated; } }
	public GameObject FirstBankElement {
		// Assumes the current page has a ToggleSelector with at least one toggle.
		get { return ((ToggleSelector)list.currentPage.GetComponent<ToggleSelector>()).toggles[0].gameObject; }
	}

	public Money.Type moneyType {
		get { return _moneyType; }
		set {
			_moneyType = value;
			Repaint();
			if (onMoneyTypeChanged != null) {
				onMoneyTypeChanged();
			}
		}
	}

	void Awake() {
		list.OnMapStartChange += List_OnMapChanged;
		SetOfferLabels();
	}
	
	void SetOfferLabels() {
		var isOfferEnabled = Settings.Instance.GasOffer;
		foreach (var g in gasOffer) {
			g.SetActive(isOfferEnabled);
		}
	}

	/// <summary>
	/// Swipes update only the backing field and skip Repaint and the event, so page changes made by
	/// the list don't loop back into GotoPage.
	/// </summary>
	void List_OnMapChanged(int index) {
		_moneyType = index == 1 ? Money.Type.Premium : Money.Type.Common;
	}

	void OnMoneyClicked() {
		
		moneyType = Money.Type.Common;
		GameEvents.Push(
			GameEvents.Event.BankGoldTabOpen,
			new []{ "PreviousScreen", ScreenController.instance.previousScreen }
		);
	}
	
	public override void OnPush() {
		base.OnPush();
		isBackEnable = CarInfoDesk.Instance.backButtonEnable;
		CarInfoDesk.Instance.backButtonEnable = true;
		GameEvents.Push(
			GameEvents.Event.BankCashTabOpen, 
			new []{ "PreviousScreen", ScreenController.instance.previousScreen }
		);

		ShopDescription.OnBankOpen();

		CarInfoDesk.Instance.gameObject.SetActive(true);
	}

	public override void OnPop() {
		base.OnPop();
		CarInfoDesk.Instance.backButtonEnable = isBackEnable;

		if (!Money.PremiumJustPurchased && !Money.CommonJustPurchased) {
			GameEvents.Push(
				GameEvents.Event.PotentialPurchase, 
				new [] { "Transition", Transition, "ClickOnPack", Money.BeforePurchase ? "1" : "0" }
			);
		}

		ShopDescription.OnBankClose();
	}
		
	void OnEnable() {
		UICamera.selectedObject = null;	
	}
		
	void Repaint() {
		// Premium maps to page 1 and anything else to page 0, matching List_OnMapChanged.
		list.GotoPage(moneyType == Money.Type.Premium ? 1 : 0, 1);
		CarInfoDesk.Instance.bankButtonEnable = true;

		CarInfoDesk.Instance.EnableGasButton(true);

		CarInfoDesk.Instance.backButtonEnable = true;
	}
}
