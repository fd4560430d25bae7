/*
 * Keeps a set of labels showing the player's common money, premium money or fuel above the base
 * maximum, depending on type. Update polls the source values each frame and calls UpdateText only
 * when they change. The static fakeDelta is added to the money shown, so AddDelta shifts every
 * money label at once. Backgrounds show only when the text is not empty, and an effect trigger
 * fires when the shown value rises.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDataLabel : MonoBehaviour 
{
	public enum Type {Money = 0, Premium, OverFuel};
	public Type type;
	public List<UILabel> labels = new List<UILabel> ();
	public List<GameObject> bkgs = new List<GameObject> ();
	Money playerMoney = new Money ();
	double lastValue = -1;
	public Animator fxAnimator;

	public static Money fakeDelta = new Money ();
	static public void AddDelta(Money delta)
	{
		fakeDelta+=delta;
	}

	void Start()
	{
		Update ();
		UpdateText ();
	}

	int gasAmount = 0;
	int gasExtra = 0;

	Money myFake = new Money();
	void Update()
	{
		if (type == Type.OverFuel) {
			int newAmount = InfoCarData.instance.gasData.GetAmountInt();
			if(gasAmount != newAmount || 
				gasExtra != Settings.Instance.profile.Inventory.AdditionalGasSlots)
			{
				gasAmount = newAmount;
				gasExtra = Settings.Instance.profile.Inventory.AdditionalGasSlots;
				UpdateText ();
			}
		} else 	if (myFake != fakeDelta || playerMoney != Settings.Instance.fund) {
			playerMoney = Settings.Instance.fund;
			myFake = fakeDelta;
			UpdateText();
		}
	}

	void UpdateText()
	{
		string str = string.Empty;
		double val = 0;
		if (type == Type.OverFuel) {
			// Fuel above the base slots, clamped to 0..99. With a maximum of 5, 2 extra slots and
			// 6 fuel, over = 6 - (5 - 2) = 3, shown as +3/2.
			int over  = Mathf.Clamp(gasAmount - (InfoCarData.instance.gasData.maxGasAmount - gasExtra), 0, 99);
			if(gasExtra > 0) {
				str = string.Format("+{0}/{1}",over, gasExtra);
			} else if(over > 0) {
				str = string.Format("+{0}",over);
			}

			val = gasAmount;

		} else {
			Money playerMoney = (this.playerMoney + myFake);

			if (type == Type.Money) {
				str = playerMoney.ToStringCommon (false);
				val = playerMoney.common;
			} else if (type == Type.Premium) {
				str = playerMoney.ToStringPremium (false);
				val = playerMoney.premium;
			}
    }

		foreach (UILabel label in labels) {
			label.text = str;
		}

		foreach (var bkg in bkgs) {
			bkg.SetActive(str != string.Empty);
		}

		// lastValue starts at -1, so the first value shown never plays the effect.
		if (val > lastValue && lastValue >= 0) {
			PlayFx ();
		}

		lastValue = val;
	}

	void PlayFx()
	{
		if (fxAnimator)
		{
			fxAnimator.SetTrigger ("addMoney");
		}

	}
}
