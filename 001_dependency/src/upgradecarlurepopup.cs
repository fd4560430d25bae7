/*
 * Displays the running upgrade-car lure offer: the rewarded money, a count of race-grade mods, a
 * car thumbnail, a countdown to the end, and the real and saved prices. After filling these in, it
 * marks the lure as shown. If no lure is running at push time, the screen pops itself. The get
 * button tries to buy the offer and pops the screen only on success.
 */
using UnityEngine;
using System;

public class UpgradeCarLurePopup : IScreen {


	public UITexture icon;
	public UILabel dollar;
	public UILabel gold;
	public UILabel upgradeNum;
	public Animator rewardAnimator;

	public UILabelLegacy savingLbl;
	public UILabelLegacy priceRealLbl;

	public TimerContainer timer;
	public UIButton getButton;

	OfferUpgradeCarLure data;

	void Awake() {
		getButton.onClick.Add(new EventDelegate(ByuOffer));
	}

	public override void OnPush ()
	{
		data = OfferManager.instance.offerUpgradeCarLure.GetRunningLure ();
		if (data == null) {
			PopMe ();
			return;
		}
		   
		var car = Settings.Instance.profile.Cars.Find (a=>a.Model == data.GetOfferData().CarName);
		dollar.text = data.addMoney.ToStringCommon(false);
		gold.text = data.addMoney.ToStringPremium (true);

		int modCount = 0;
		// Counts race-grade mods in every category.
		for (var i = UpgradeData2.UpgradeCategory.Engine; i < UpgradeData2.UpgradeCategory.Last; i++) {
			modCount += data.modsList.Count (i, UpgradeData2.UpgradeGrade.Race);
		}
		upgradeNum.text = "x" + modCount;

		// Chapter is 3 with no race mods and 4 with one or more, because the count is clamped to
		// 0..1.
		rewardAnimator.SetInteger ("Chapter", 3+Mathf.Clamp(modCount,0,1));

		int presetId = data.GetOfferData().PresetId;
		CarVisualSettings sett = CarVisualSettings.LoadSettingsByCarName (car.Model, true);
		// Falls back to the car's own paint when the settings or the offer's preset cannot be
		// found for that car.
		if (sett == null || sett.GetPresetById(presetId) == null) {
			presetId = car.PaintId;
		}

		icon.gameObject.SetActive (false);
		InfoCarData.instance.carThumbnails.GetThumbnailForCar(car.Model, presetId, (Texture2D res)=> {
			icon.mainTexture = res;
			icon.gameObject.SetActive (true);
		});



		DateTime dt = new DateTime(data.GetOfferData().EndDate);//UTC
		timer.StartTimer(() =>
			{
				DateTime nowTime = UnbiasedTime.Instance.Now().ToUniversalTime();
				double hardClose = dt.Subtract(nowTime).TotalSeconds;
				return (int)hardClose;
			});


		string priceStr = ShopDescription.GetPriceByItem (data.product.GetItem());
		if (string.IsNullOrEmpty (priceStr)) {
			// Without a store price, the default price is shown with two decimals, so 4.9 becomes
			// 4.90$.
			priceStr = data.product.defaultPrice.ToString ("F2") + "$";
		}
		priceRealLbl.text = priceStr;

		string savedStr = data.GetSavingPrice();
		if (string.IsNullOrEmpty (savedStr)) {
			savedStr = "1.00$";
		}
		savingLbl.text = savedStr;

        data.wasShowed = true;
	}

	void ByuOffer()
	{
		if (data.TryBuyOffer())
		{
            PopMe();
		}
	}
}
