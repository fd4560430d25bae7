/*
 * Offers to upgrade the car named by carName to the parts list in upgradeData, paid in premium
 * currency. OnPush finds the car in the profile, fills in its class and its current and target
 * ratings, builds a premium-only price and loads a thumbnail. Upgrade spends that price, installs
 * the parts and saves the profile, or opens the bank when spending fails. carName and upgradeData
 * must be set before the screen is pushed.
 */
using UnityEngine;
using NetworkModel;

public class NewCarUpgradePopup : IScreen
{
	public CarClassLabel carClass;
	public CarRaitingLabel currentRaiting, nextUpgradedRaiting;
	public UITexture icon;
	public UILabel goodPrince;

	public UIButton upgradeBtn, cancelBtn;
	[HideInInspector]
    public string carName;
	[HideInInspector]
    public CarRating.UpgradesLikeBestCarAnswer upgradeData;
	Money price = new Money ();

	void Start()
	{
		upgradeBtn.onClick.Add (new EventDelegate(Upgrade));

	}

	public override void OnPush ()
	{
		Car car = Settings.Instance.profile.Cars.Find (a=>a.Model == carName);

		carClass.carClass = InfoCarData.CarClassByName (carName);
		currentRaiting.rating = (float)car.Rating;
		nextUpgradedRaiting.rating = (float)upgradeData.raiting;

        price = UpgradeData2.GetPartsInstallPriceFull (upgradeData.list, carName, upgradeData.list.raceMod);
        // Converts the full common price to premium at half price. For example, a common price of
        // 5000 adds floor(5000 / 2 / 100) = 25 premium.
        price.premium += Mathf.Floor((float)price.common / 2f / 100f);//50% off

        price.common = 0;
        goodPrince.text = price.ToStringPremium (true);

		icon.gameObject.SetActive (false);
		InfoCarData.instance.carThumbnails.GetThumbnailForCar(car.Model, car.PaintId, (Texture2D res)=> {
			icon.mainTexture = res;
			icon.gameObject.SetActive (true);
			});
	}

	void Upgrade()
	{      
		Car car = Settings.Instance.profile.Cars.Find (a=>a.Model == carName);
        if (price.SpendIt(Money.SpendType.OfferUpgradeCarLikeBestCar))
		{
			car.Upgrades = upgradeData.list.ToNetworkModel ();
			car.Rating = 0;
			Settings.Instance.profile.CurrentCar = carName;
			Settings.Instance.SaveProfile ();
			PopMe ();

			Settings.Instance.UpdateRating (car, Settings.TimeType.Basic, (float)upgradeData.raiting, true, 0.02f);
		}
		else
		{
			ScreenController.instance.ShowBank (ScreenController.Transition2Bank.OfferUpgradeCarLikeBestCar, price);
		}
	}
}
