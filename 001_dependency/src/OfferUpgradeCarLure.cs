/*
 * Describes one time-limited upgrade offer for a car and manages its record in the profile's
 * OfferData, keyed by this object's name. Check decides whether the offer may start, and
 * StartOffer writes a fresh record with UTC start and end ticks and a paint preset. TryBuyOffer
 * starts a store purchase and stamps StartPurchase. Cancel clears that stamp, and Apply grants
 * cards, mods, preset, blueprint parts and money, marks the record accepted, and takes one unit of
 * the product. GetSavingPrice estimates how much cheaper the offer is than buying its contents
 * through money packs.
 */
using NetworkModel;
using Soomla.Store;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OfferUpgradeCarLure : MonoBehaviour
{
    public LevelData mission;
    /// <summary>
    /// Offer duration in seconds. StartOffer adds it to the start time, so 3600 gives an EndDate
    /// one hour of ticks after StartDate.
    /// </summary>
    public int timeLimitation;
    public ShopProduct product;    
    public ShopDescription commonMoney;
    public ShopDescription premiumMoney;
    public UpgradeData2.UpgradeList modsList = new UpgradeData2.UpgradeList(false);
    public Money addMoney = new Money();
    public BlackMarketPacks blackMarketPacks;
    public bool isOnlyForTestEnabled = true;

    /// <summary>
    /// Reads and writes WasShowed on the stored record, and the setter saves the profile at once.
    /// Both need a record created by StartOffer, because GetOfferData returns null when there is
    /// none.
    /// </summary>
    public bool wasShowed
    {
        get
        {
            return GetOfferData().WasShowed;
        }
        set
        {
            GetOfferData().WasShowed = value;
            Settings.Instance.SaveProfile();
        }
    }

	public bool doCheatOffer = false;

    /// <summary>
    /// Seconds after StartPurchase during which WaitPurchase still reports the purchase as pending
    /// (300 s, five minutes).
    /// </summary>
    const int timePurchaseSecond = 300;

    /// <summary>
    /// Key into the profile's OfferData dictionary, so lure objects must have distinct names or
    /// they share one record.
    /// </summary>
    public string id
    {
        get { return name; }
    }

    /// <summary>
    /// Returns true only if every gate below passes, and each early return rejects the offer.
    /// </summary>
    public bool Check()
    {
        // The mission must have a stats entry, which means it was played at least once, won or
        // not.
        if (!Settings.Instance.profile.Stats.ContainsKey(mission.name))
        {
            return false;
        }

        if (InfoCarData.CurrentCarClass() != mission.carClass)
        {
            return false;
        }

        // The mission's parent object is expected to carry its LevelsSequence. A chapter whose
        // levels are all won rules the offer out.
        LevelsSequence sequence = mission.transform.parent.GetComponent<LevelsSequence>();
        if (sequence != null && sequence.ChapterIsCompleted())
        {
            return false;
        }

        if (sequence)
        {
            // Pay_date is read as milliseconds since the Unix epoch. If it is later than the
            // earliest positive LastDate among the chapter's levels, the offer is rejected. When
            // no level has such a date, GetLevelFirstDate returns null and this gate is skipped.
            DateTime dt = new DateTime(1970, 1, 1);
            DateTime registred = dt.AddMilliseconds(Settings.Instance.profile.Analytics.PaymentBase.Pay_date);
            DateTime? first = sequence.GetLevelFirstDate();
			if( first.HasValue )
			{
				if ( first.HasValue && registred > first)
				{
					return false;
				}
			}
        }

        {
            // Any owned car of the mission's class that already has RaceMod rules the offer out.
            var cc = mission.carClass;
            foreach (var car in Settings.Instance.profile.Cars)
            {
                if (InfoCarData.CarClassByName(car.Model) == cc)
                    if (car.Upgrades.RaceMod)
                        return false;
            }
        }

        // Race or street blueprint parts already held for the current car also rule it out.
        string carName = Settings.Instance.currentCar.Model;
        var bluePrint = Settings.Instance.profile.Blueprints.Find((Blueprint a) => a.Car == carName);
        if (bluePrint != null)
            if (bluePrint.RaceParts > 0 || bluePrint.StreetParts > 0)
                return false;

        return true;
    }

    /// <summary>
    /// Replaces any earlier record for this id with a new one, so calling it again restarts the
    /// time window.
    /// </summary>
    public void StartOffer()
    {
        NetworkModel.Car car = Settings.Instance.currentCar;

        // Falls back to Settings.customPresetId when the car has no visual settings or no
        // race-only preset. Otherwise one race-only preset is picked at random, and Apply later
        // paints the car with it.
        int lotteryPreset = Settings.customPresetId;

        var visual = CarVisualSettings.LoadSettingsByCarName(car.Model, true);
        if (visual != null)
        {
            var list = visual.Presets.Where((CarVisualPreset preset) => preset.RaceOnly);
            var preset = list.Random();
            if (preset != null)
            {
                lotteryPreset = preset.Id;
            }
        }


        DateTime startDate = UnbiasedTime.Instance.Now().ToUniversalTime();
        DateTime endDate = startDate.AddSeconds(timeLimitation);
        OfferData offerData = new OfferData(id, car.Model, lotteryPreset, startDate.Ticks, endDate.Ticks, false, false, 0);

        // The record is saved at once so a restart still sees the offer as started and CheckLures
        // does not start it again.
        Dictionary<string, OfferData> offerProgresses = Settings.Instance.profile.OfferData;
        if (offerProgresses.ContainsKey(id))
            offerProgresses[id] = offerData;
        else
            offerProgresses.Add(id, offerData);

        Settings.Instance.SaveProfile();
    }

    public OfferData GetOfferData()
    {
        Dictionary<string, OfferData> offerProgresses = Settings.Instance.profile.OfferData;

        if (offerProgresses.ContainsKey(id))
            return offerProgresses[id];
            return null;
    }

    /// <summary>
    /// Returns false only when the network is unreachable. Otherwise it starts the purchase with
    /// Apply and Cancel as callbacks and returns true without waiting for the outcome.
    /// </summary>
    public bool TryBuyOffer()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MsgBox.ShowMsgBoxNetworkNotReachable(null);

            return false;
        }

        ShopDescription.PurchaseVirtualGood(product.productMarketId, string.Empty, Apply, Cancel);
        var data = GetOfferData();
        // Stamps the pending purchase for WaitPurchase using local Now, the same clock
        // WaitPurchase compares against, unlike the UTC start and end dates. It needs a record
        // from StartOffer.
        data.StartPurchase = UnbiasedTime.Instance.Now().Ticks;
        Settings.Instance.SaveProfile();
        GetComponentInParent<OfferUpgradeCar>().OnUpdateOfferLure(this);

        return true;
    }

    /// <summary>
    /// Pending means the record is unaccepted and StartPurchase is set. If the store already holds
    /// a unit of the product, Apply runs right here and true is returned. Otherwise pending lasts
    /// 300 s from StartPurchase: 120 s elapsed gives true, 301 s gives false.
    /// </summary>
    public bool WaitPurchase()
    {
        var data = GetOfferData();
        if (data != null && !data.Accept && data.StartPurchase != 0)
        {
            if (product.GetItem().GetBalance() >= 1)
            {
                Apply(null);
                return true;
            }

            DateTime start = new DateTime(data.StartPurchase);
            DateTime now = UnbiasedTime.Instance.Now();
            double since = (now - start).TotalSeconds;
            return since < timePurchaseSecond;
        }
        return false;
    }

    /// <summary>
    /// Store failure callback. Clearing StartPurchase ends the pending state, so GetRunningLure can
    /// offer this lure again.
    /// </summary>
    public void Cancel(string pductId, ShopDescription.ErrorReason reason)
    {
        var data = GetOfferData();
        data.StartPurchase = 0;
        Settings.Instance.SaveProfile();
        GetComponentInParent<OfferUpgradeCar>().OnUpdateOfferLure(this);
    }

    public void Apply(NetworkModel.VirtualGood vg)
    {
        // Proceeds only while the store reports a positive balance of the product. A repeated call
        // therefore returns early once the balance has been taken down to zero.
        if (product.GetItem().GetBalance() <= 0)
        {
            return;
        }

        OfferData data = GetOfferData();

        string carName = data.CarName;

        // установить модификации
        for (UpgradeData2.UpgradeCategory cat = UpgradeData2.UpgradeCategory.Engine; cat < UpgradeData2.UpgradeCategory.Last; ++cat)
        {
            var cardsList = modsList.values(cat);
            for (int cardIdx = 0; cardIdx < cardsList.Count; ++cardIdx)
            {
                var grade = (UpgradeData2.UpgradeGrade)cardsList[cardIdx].Grade;
                if (grade != UpgradeData2.UpgradeGrade.Nothing)
                    Settings.Instance.AddUpgradeCard(mission.carClass, cat, grade);
            }
        }

        // The car is found by the name stored when the offer started, not by the current car.
        var car = Settings.Instance.profile.Cars.Find((NetworkModel.Car a) => a.Model == carName);
        car.Upgrades.RaceMod = modsList.raceMod;
        car.Upgrades.TurboCharged = modsList.turboCharged;
        car.Upgrades.NitroSystem = modsList.nitroSystem;
		
		var cvs = CarVisualSettings.LoadSettingsByCarName(carName, true);
		if (cvs != null)
        {
			
			// The preset chosen in StartOffer replaces any custom decals and sets the paint id.
			var preset = cvs.GetPresetById(data.PresetId);
            if (preset != null)
            {
                car.CustomDecals = null;
                car.CustomPresetInfo = new CustomPaintInfo(preset.PaintId, preset.WheelPaintId, preset.DecalSetId, preset.Id);
                car.PaintId = data.PresetId;
                cvs.CustomDecalSet.Clear();

            }
        }

        var blueprint = Settings.Instance.profile.Blueprints.Find(item => item.Car == carName);
        if (blueprint == null)
        {
            blueprint = new Blueprint(car.Model, 0, 0);
            Settings.Instance.profile.Blueprints.Add(blueprint);
        }
        // RaceParts is set, not added, to the car's full blueprint count, so an entry is created
        // first when the car has none.
        blueprint.RaceParts = (int)InfoCarData.instance.CarInfoByName(car.Model).blueprintCount;

        // добавить денег, реюзая функцию добавления денег из буста
        Money.AddIt(addMoney);

        // установить чекер, что наличие оффера было оплачено.
        data.Accept = true;
        // The offer's car becomes current before saving, and the product unit is taken only after
        // all grants and the rating update.
        Settings.Instance.profile.CurrentCar = car.Model;
        Settings.Instance.SaveProfile();

        // Update rating
        Settings.Instance.UpdateRating(car, Settings.TimeType.Basic, -1, true, (float)0.02);
        GetComponentInParent<OfferUpgradeCar>().OnUpdateOfferLure(this);

        product.GetItem().Take(1);
    }

	/// <summary>
	/// Estimates the real-money cost of buying gamePrice worth of currency. Packs are tried from
	/// the largest currencyAmount down, taking whole packs of each (floor), and the smallest pack
	/// is rounded up to cover what remains. Example with packs of 100 and 1000 and gamePrice 2350:
	/// two 1000 packs leave 350, then ceil(3.5) = 4 packs of 100, so the cost is 2 × the 1000 price
	/// + 4 × the 100 price.
	/// </summary>
	double GetMarketPriceForMoney(List<MoneyPack> lstPack, double gamePrice)
    {
        double price = 0;

        // Indices are sorted instead of the packs themselves, so the caller's list order is left
        // unchanged.
        var list = new List<int>();
        for (int i = 0; i < lstPack.Count; i++)
        {
            list.Add(i);
        }
        list.Sort((int x, int y) => ((int)lstPack[x].currencyAmount).CompareTo((int)lstPack[y].currencyAmount));

        for (int i = list.Count - 1; i >= 0; --i)
        {
            MoneyPack pack = lstPack[list[i]];
            float packCount =0f;
            if (i == 0)
            {
                packCount = Mathf.Ceil((float)gamePrice / (int)pack.currencyAmount);
            }
            else
            {
                packCount = Mathf.Floor((float)gamePrice / (int)pack.currencyAmount);
            }
            string currency = string.Empty;
            float packPrice = ShopDescription.GetPriceByItemFloat(pack.GetItem(), out currency);

            // When the store gives no price, the pack's defaultPrice is used.
            if (packPrice <= Mathf.Epsilon)
                packPrice = pack.defaultPrice;

            price += packPrice * packCount;
            gamePrice -= (int)pack.currencyAmount * packCount;
            // Stops once the remaining amount is covered. In the example above, 350 − 400 = −50
            // ends the loop.
            if (gamePrice <= 0)
                break;
        }
        return price;
    }

    // вычисление экономии при покупке за аддкные деньги
    public string GetSavingPrice()
    {
        // Returns null when no record exists. Otherwise it prices the car's premium cost plus
        // addMoney plus the upgrade cards as black-market packs, converts both currencies to
        // money-pack prices, and subtracts the product's price.
        OfferData data = GetOfferData();
        if(data == null)
            return null;
        float carCost = InfoCarData.instance.CarInfoByName(data.CarName).pricePremium;
        Money mods = new Money(0, carCost);

        mods += addMoney;
        
        int effCount = 0;
        int subCount = 0;
        for (UpgradeData2.UpgradeCategory cat = UpgradeData2.UpgradeCategory.Engine; cat < UpgradeData2.UpgradeCategory.Last; ++cat)
        {
            var cardsList = modsList.values(cat);
            for (int cardIdx = 0; cardIdx < cardsList.Count; ++cardIdx)
            {
                var grade = (UpgradeData2.UpgradeGrade)cardsList[cardIdx].Grade;
                // Race and above are priced as platinum, lower grades as iron.
                if (grade >= UpgradeData2.UpgradeGrade.Race)
                    effCount++;
                else if (grade > UpgradeData2.UpgradeGrade.Nothing)
                    subCount++;
            }
        }

        // Cards are priced in tens first and the rest singly. For example, 13 lower-grade cards
        // with an ironX10 count of 10 give one x10 pack plus three x1 packs.
        int gpx10 = Mathf.FloorToInt(subCount / blackMarketPacks.ironX10.count);
        subCount -= gpx10 * blackMarketPacks.ironX10.count;
        mods += blackMarketPacks.ironX10.price * gpx10;

        mods += blackMarketPacks.ironX1.price * subCount;

        int gx10 = Mathf.FloorToInt(effCount / blackMarketPacks.platinumX10.count);
        effCount -= gx10 * blackMarketPacks.platinumX10.count;
        mods += blackMarketPacks.platinumX10.price * gx10;
        mods += blackMarketPacks.platinumX1.price * effCount;

        double marketSum = 0;
        marketSum += GetMarketPriceForMoney(commonMoney.MoneyPacks, mods.common);
        marketSum += GetMarketPriceForMoney(premiumMoney.MoneyPacks, mods.premium);
     
        string currency = string.Empty;
        float packPrice = ShopDescription.GetPriceByItemFloat(product.GetItem(), out currency);
        if (packPrice <= Mathf.Epsilon)
            packPrice = product.defaultPrice;

		// The saving is rounded to whole units. An empty currency falls back to "$", and a
		// currency string longer than one character goes on a new line.
		var ret = (marketSum - packPrice).ToString("F0");
		if(currency == string.Empty)
			currency = "$";
        if (currency.Length > 1)
            ret += "\n";
        ret += currency;

        return ret;
    }
}
