/*
 * Tests the bank, car list, shop stats and upgrade offers end to end on the test engine, with
 * scene objects built in code. Garage starts Settings, a CarInfoDesk and a ScreenController with a
 * Garage screen pushed. Build and Fill create hidden objects whose Component fields are filled by
 * reflection before their startup runs. Input is simulated with OnClick and press/drag messages,
 * store purchases are finished through SoomlaStore.CompletePurchase, and progress is checked
 * through the profile's tutorial counters. Lure sets up a played first-chapter race and an offer
 * manager, which the three lure tests share.
 */
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// SendMessage reaches every component on that object that has an OnClick method, not only the
    /// one passed in.
    /// </summary>
    static void Click(Component c) => c.gameObject.SendMessage("OnClick");

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static object Get(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Reads the profile's tutorial counter stored at the event's integer value. Several tests
    /// assert it stays at 1 or 0 to prove an event is counted once or not at all.
    /// </summary>
    static int Count(GameEvents.Event evt) => Settings.Instance.profile.ProgressEvents.Tutorial[(int)evt];

    /// <summary>
    /// The new child is parented with worldPositionStays false, so it keeps its local placement
    /// under the parent.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // A scene object with its widget fields filled by child objects, as the scene holds it; hidden until shown.
    static T Build<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        // The object is deactivated before AddComponent, so T's Awake waits until the caller
        // activates it, after Fill has wired its fields.
        go.SetActive(false);
        if (parent)
            go.transform.SetParent(parent.transform, false);
        var c = go.AddComponent<T>();
        // Depth 2 fills T's fields and the fields of the children created for them. Those
        // grandchildren are left unfilled.
        Fill(c, 2);
        return c;
    }

    static void Fill(Component c, int depth)
    {
        // Walks from the concrete type up to, but not including, MonoBehaviour, reading only the
        // fields declared at each level. This way private fields of base classes are reached as
        // well.
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (depth > 0 && typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) as Component == null
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    // A component of the field's type already on the same object is used first.
                    // Otherwise a child named after the field is created, which is why tests can
                    // Find parts such as "grid" by field name.
                    var value = c.GetComponent(f.FieldType);
                    if (!value)
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        value = child.AddComponent(f.FieldType);
                        // Recurses one level shallower. Build's depth 2 fills the child at depth
                        // 1, and that child's own new children at depth 0 stay empty.
                        Fill(value, depth - 1);
                    }
                    f.SetValue(c, value);
                }
    }

    // The game's first scene: settings, the money desk and the screens with the garage on view.
    static ScreenController Garage(out CarInfoDesk desk)
    {
        StartSettings();
        desk = new GameObject("Desk").AddComponent<CarInfoDesk>();
        var screens = new GameObject("UI").AddComponent<ScreenController>();
        // The Garage screen is a bare IScreen, inactive until PushScreen shows it.
        Child<IScreen>(screens, "Garage").gameObject.SetActive(false);
        screens.PushScreen("Garage");
        return screens;
    }

    /// <summary>
    /// Simulates one gesture: press, a single drag of dx, release. In these tests -300 moves to the
    /// next page, +300 moves back, and -50 is too short to turn the page.
    /// </summary>
    static void Swipe(MultiPage pages, float dx)
    {
        pages.SendMessage("OnPress", true);
        pages.SendMessage("OnDrag", new Vector2(dx, 0));
        pages.SendMessage("OnPress", false);
    }

    [Fact]
    public void J18_AddMoneyOpensTheBankOnItsTabAndTabsSwitch()
    {
        var screens = Garage(out var desk);
        var go = new GameObject("AddCash");
        go.AddComponent<UIButton>();
        // AddMoney's type is private, so it is set by reflection to ask for the cash tab.
        Set(go.AddComponent<AddMoney>(), "type", Money.Type.Common);

        Click(go.transform);
        var bank = (BankScreen)screens.current;
        var pages = bank.GetComponentInChildren<MultiPage>();
        Assert.Equal("Bank", bank.name);
        Assert.Equal("Garage", BankScreen.Transition);
        Assert.Equal(Money.Type.Common, bank.moneyType);
        Assert.Equal(0, pages.currentIndex);
        // Opening the bank from the garage is expected to enable the back, bank and gas buttons
        // and count one cash-tab visit.
        Assert.True(desk.backButtonEnable && desk.bankButtonEnable && desk.gasButtonEnable);
        Assert.Equal(1, Count(GameEvents.Event.BankCashTabOpen));

        // Swiping left switches to the gold tab, whose first pack is gold_small. The page then
        // animates and settles at minus one page width within 20 frames.
        Swipe(pages, -300);
        Assert.Equal(Money.Type.Premium, bank.moneyType);
        Assert.Equal("gold_small", bank.FirstBankElement.name);
        Assert.True(bank.isAnimated);
        EngineLoop.Frames(20);
        Assert.False(bank.isAnimated);
        Assert.Equal(-pages.pageWidth, pages.transform.localPosition.x);

        Click(bank.transform.Find("CashTab"));
        Assert.Equal(Money.Type.Common, bank.moneyType);
        Assert.Equal("cash_small", bank.FirstBankElement.name);
        // The gold-tab counter reads 1 from the earlier swipe, and returning to the cash tab does
        // not add to it.
        Assert.Equal(1, Count(GameEvents.Event.BankGoldTabOpen));

        screens.PopScreen();
        Assert.Equal("Garage", screens.currentScreen);
        Assert.False(desk.backButtonEnable);
        // Leaving the bank without buying counts one potential purchase and turns the back button
        // off again.
        Assert.Equal(1, Count(GameEvents.Event.PotentialPurchase));
    }

    [Fact]
    public void J18_ShortSwipeOrSwipePastTheLastPageKeepsTheTab()
    {
        var screens = Garage(out _);
        var bank = screens.ShowBank("Garage", Money.Type.Premium);
        var pages = bank.GetComponentInChildren<MultiPage>();

        // The short swipe leaves the premium tab on page 1. The long left swipe then has no page
        // to go to, so the index and tab stay put.
        Swipe(pages, -50);
        Swipe(pages, -300);
        Assert.Equal(1, pages.currentIndex);
        Assert.Equal(Money.Type.Premium, bank.moneyType);
        Swipe(pages, 300);
        Assert.Equal(Money.Type.Common, bank.moneyType);
    }

    [Fact]
    public void J18_BankFromAShortPriceOpensOnTheMissingCurrency()
    {
        var screens = Garage(out _);
        // The player holds 10 gold. A price of 500 cash plus 10 gold is expected to open on cash,
        // while 11 gold exceeds the 10 held and opens on gold.
        Money.AddIt(new Money(0, 10));

        Assert.Equal(Money.Type.Common, screens.ShowBank(ScreenController.Transition2Bank.LadderRefresh, new Money(500, 10)).moneyType);
        screens.PopScreen();
        var bank = screens.ShowBank(ScreenController.Transition2Bank.FalseStartRelaunch, new Money(0, 11));
        Assert.Equal(Money.Type.Premium, bank.moneyType);
        // The enum transition is recorded by its name.
        Assert.Equal("FalseStartRelaunch", BankScreen.Transition);
    }

    /// <summary>
    /// Packs are found by their path under the bank's Pages object, such as "Gold/gold_small".
    /// </summary>
    static MoneyPackButton Pack(BankScreen bank, string path) => bank.transform.Find("Pages/" + path).GetComponent<MoneyPackButton>();

    [Fact]
    public void J19_UnpaidPackEndsInTheErrorPathAndOfflineShowsTheNetworkBox()
    {
        var screens = Garage(out _);
        var bank = screens.ShowBank("Garage", Money.Type.Premium);
        var button = Pack(bank, "Gold/gold_small");
        var loading = bank.transform.Find("Pages/Gold/icon_loading").gameObject;
        Assert.Equal("Gold 50", button.nameLabel.text);
        Assert.Equal("50", button.packAmountLabel.text);
        Assert.Equal("0.99 $", button.costLabel.text);

        // The first tap shows the loading icon. A second tap and one frame later the icon is gone,
        // yet only one gold-pack tap is counted.
        Click(button);
        Assert.True(loading.activeSelf);
        Click(Pack(bank, "Gold/gold_medium"));
        EngineLoop.Frame();
        Assert.False(loading.activeSelf);
        EngineLoop.Frames(10);
        Assert.Equal(1, Count(GameEvents.Event.BankGoldPackTap));
        // No purchase was completed, so premium stays 0 while the purchase is still marked as
        // pending.
        Assert.True(Money.BeforePurchase);
        Assert.Equal(0, Money.Balance().premium);

        // Reachability is switched off only for this click and restored in finally, so later tests
        // are not offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Click(Pack(bank, "Gold/gold_medium"));
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        // Offline, the tap opens the network message box instead of loading, and the tap counter
        // stays at 1.
        var box = (MsgBox)screens.current;
        Assert.Equal(MsgBox.networkNotReachableText, box.label.text);
        Assert.False(loading.activeSelf);
        EngineLoop.Frames(10);
        Assert.Equal(1, Count(GameEvents.Event.BankGoldPackTap));
    }

    [Fact]
    public void J19_PaidPackIsBoughtAndLeavingTheBankIsNoPotentialPurchase()
    {
        var screens = Garage(out _);
        var bank = screens.ShowBank("Garage", Money.Type.Common);
        Click(Pack(bank, "Cash/cash_medium"));

        // CompletePurchase returns true for the pending cash_medium pack. After ten frames the
        // cash balance reads 30000.
        Assert.True(SoomlaStore.CompletePurchase("cash_medium"));
        EngineLoop.Frames(10);
        Assert.Equal(30000, Money.Balance().common);
        Assert.Equal(1, Count(GameEvents.Event.BankCashPackTap));
        screens.PopScreen();
        // A bank visit that ended in a purchase adds no potential-purchase count.
        Assert.Equal(0, Count(GameEvents.Event.PotentialPurchase));
    }

    [Fact]
    public void J16_NewCarIsOfferedTheBestCarUpgradesForGold()
    {
        var screens = Garage(out _);
        var popup = Build<NewCarUpgradePopup>(screens, "NewCarUpgradePopup");
        var offer = new GameObject("Offer").AddComponent<OfferUpgradeLikeBestCar>();
        EngineLoop.Frame();
        var best = Settings.Instance.profile.Cars[0];
        // Gives the best owned car upgrades and waits up to ten frames for its rating, because the
        // offer compares against a rated car.
        Settings.Instance.SetupUpgrades(best.Model, new UpgradeData2.UpgradeList(best.Upgrades), Settings.TimeType.Basic);
        Assert.True(EngineLoop.RunUntil(() => best.Rating > 0, 10));

        Settings.Instance.AddCar("golf_gti", 1);
        EngineLoop.Frame();
        var car = Settings.Instance.GetMyCar("golf_gti");
        // Adding a car in the same class opens the upgrade popup after one frame.
        Assert.Same(popup, screens.current);
        // The offer opens in Update, before the new car's rating run ends.
        Assert.Equal("0", popup.currentRaiting.label.text);
        Assert.Equal("0.00001", popup.nextUpgradedRaiting.label.text);
        Assert.True(EngineLoop.RunUntil(() => car.Rating > 0, 10));
        // The offer price is read from the popup's label. The test then uses exactly that amount
        // of gold.
        var price = int.Parse(popup.goodPrince.text);
        Assert.True(price > 0);

        // Without enough gold, the upgrade button opens the bank on gold and records the offer's
        // transition name.
        Click(popup.upgradeBtn);
        var bank = (BankScreen)screens.current;
        Assert.Equal(Money.Type.Premium, bank.moneyType);
        Assert.Equal("OfferUpgradeCarLikeBestCar", BankScreen.Transition);
        screens.PopScreen();

        // With exactly the price in gold, the upgrade is bought: premium returns to 0, the new car
        // becomes current and its engine reaches Common grade.
        Money.AddIt(new Money(0, price));
        Click(popup.upgradeBtn);
        Assert.Equal("Garage", screens.currentScreen);
        Assert.Equal(0, Money.Balance().premium);
        Assert.Equal("golf_gti", Settings.Instance.profile.CurrentCar);
        Assert.Equal(UpgradeData2.UpgradeGrade.Common, new UpgradeData2.UpgradeList(car.Upgrades).MaxGrade(UpgradeData2.UpgradeCategory.Engine));
    }

    [Fact]
    public void J16_NoOfferOnIgnoredScreensOrWithoutARatedCarOfTheClass()
    {
        var screens = Garage(out _);
        var popup = Build<NewCarUpgradePopup>(screens, "NewCarUpgradePopup");
        var offer = new GameObject("Offer").AddComponent<OfferUpgradeLikeBestCar>();
        // With Garage in ignoreScreens, adding a car does not change the screen.
        offer.ignoreScreens.Add("Garage");
        EngineLoop.Frame();
        Settings.Instance.profile.Cars[0].Rating = 0.00001;

        Settings.Instance.AddCar("golf_gti", 1);
        EngineLoop.Frames(2);
        Assert.Equal("Garage", screens.currentScreen);

        offer.ignoreScreens.Clear();
        // The added car is removed so it can be added fresh. With the best car's rating at 0,
        // there is again no offer.
        Settings.Instance.profile.Cars.RemoveAll(c => c.Model == "golf_gti");
        Settings.Instance.profile.Cars[0].Rating = 0;
        Settings.Instance.AddCar("golf_gti", 1);
        EngineLoop.Frames(2);
        Assert.Equal("Garage", screens.currentScreen);
    }

    [Fact]
    public void J20_BonusScreenShowsTheWholeGoldOfItsRewardsAndClosesOnOk()
    {
        var screens = Garage(out _);
        var bonus = Build<GetBonusScreen>(screens, "GetBonusScreen");
        // Only the two premium-type rewards count: 1.5 + 1.2 = 2.7 is shown as "2". The Money
        // reward's premium of 5 would have raised the total to 7.7.
        var rewards = new System.Collections.Generic.List<Reward> { new Reward(Reward.Type.Premium), new Reward(Reward.Type.Premium), new Reward(Reward.Type.Money) };
        rewards[0].premium = 1.5f;
        rewards[1].premium = 1.2f;
        rewards[2].premium = 5f;

        Assert.Same(bonus, GetBonusScreen.ShowBonusScreen(rewards));
        Assert.Equal("2", bonus.premiumLabel.text);
        // The bonus screen opens above the garage, which stays active, and OK returns to it.
        Assert.True(screens.transform.Find("Garage").gameObject.activeSelf);
        Click(bonus.okButton);
        Assert.Equal("Garage", screens.currentScreen);
    }

    [Fact]
    public void J21_CarListShowsTheCarsByClassAndAClickSelectsOne()
    {
        StartSettings();
        var list = Build<CarList>(null, "CarList");
        // The grid child was created by Fill from CarList's grid field, and the centring component
        // is added to it here.
        var center = list.transform.Find("grid").gameObject.AddComponent<UICenterOnChild>();
        var proto = new GameObject("Car");
        proto.transform.SetParent(list.transform, false);
        proto.AddComponent<UIToggle>();
        proto.AddComponent<UICenterOnClick>();
        Fill(proto.AddComponent<CarListElement>(), 2);
        // The prototype element, shop item and centring component are private fields, wired by
        // reflection before the list is activated.
        Set(list, "childProto", proto);
        Set(list, "shopItem", new GameObject("Shop"));
        Set(list, "centerOnChild", center);
        int selected = 0, clicked = 0;
        list.selectedCarDelegates.Add(new EventDelegate(() => selected++));
        list.onClick += () => clicked++;
        list.gameObject.SetActive(true);

        // The cars are given out of order. The assertions below expect the icons sorted into the
        // shown order, with the shop item after the three cars as grid child 3.
        list.cars = new System.Collections.Generic.List<CarList.CarData> { new CarList.CarData("nissan_gtr", 1), new CarList.CarData("ford_focus_rs", 1), new CarList.CarData("golf_gti", 1) };
        EngineLoop.Frames(2);
        list.SelectCar("golf_gti");
        var icons = list.GetComponentsInChildren<CarListElement>();
        Assert.Equal(new[] { "ford_focus_rs", "golf_gti", "nissan_gtr" }, System.Array.ConvertAll(icons, i => i.carInfo.id));
        Assert.Equal(new[] { "Ford Focus RS", "Volkswagen Golf GTI", "Nissan GT-R" }, System.Array.ConvertAll(icons, i => i.carNameLabel.text));
        Assert.Equal("Shop", list.transform.Find("grid").GetChild(3).name);
        Assert.Equal("golf_gti", list.currentCar.name);
        Assert.True(icons[0].iconSelectShow);
        Assert.False(icons[2].iconSelectShow);
        Assert.Equal("0.00002", icons[2].carRaitingLabel.label.text);
        Assert.Equal("nissan_gtr_1", icons[2].icon.mainTexture.name);

        Click(icons[0]);
        Assert.Equal("ford_focus_rs", list.currentCar.name);
        // After the first click, selected reads 2 and clicked reads 1. A second click on the
        // already selected car leaves selected at 2.
        Assert.Equal(2, selected);
        Assert.Equal(1, clicked);
        Click(icons[0]);
        Assert.Equal(2, selected);
    }

    [Fact]
    public void J22_ShopShowsStockStatsAndTheRaceCarWithItsRaceMod()
    {
        StartSettings();
        var stock = Build<ShopCarParams>(null, "Stock");
        var race = Build<ShopCarParams>(null, "Race");
        // The race flag is set before activation, so the second panel starts as a race car.
        Set(race, "isRaceCar", true);
        stock.SetCar("golf_gti");
        race.SetCar("golf_gti");
        stock.gameObject.SetActive(true);
        race.gameObject.SetActive(true);
        EngineLoop.Frames(2);

        Assert.Equal("0.000012", ((CarRaitingLabel)Get(stock, "stockRaiting")).label.text);
        Assert.Equal("0.0000225", ((CarRaitingLabel)Get(stock, "maxRaiting")).label.text);
        Assert.Equal("0.000017", ((CarRaitingLabel)Get(race, "stockRaiting")).label.text);
        var view = (CarParamsView)Get(stock, "carParams");
        Assert.Equal("247", view.powerLabel.text);
        Assert.Equal("350", view.torqueLabel.text);
        Assert.Equal("1370", view.weightLabel.text);
        var raced = (CarParamsView)Get(race, "carParams");
        // The race panel shows its changed torque or weight with a " > " separator.
        Assert.Contains(" > ", raced.torqueLabel.text + raced.weightLabel.text);

        stock.SetCar("no_such_car");
        // An unknown car clears all three parameter labels.
        Assert.Equal("", view.torqueLabel.text + view.weightLabel.text + view.powerLabel.text);
    }

    /// <summary>
    /// Builds a crate pack of the given count priced in gold only.
    /// </summary>
    static BlackMarketPack Crate(int count, int gold) => new BlackMarketPack { count = count, price = new Money(0, gold), priceType = Money.Type.Premium };

    // The first chapter's mission lost in its race, then the garage scene: the offer manager with a
    // first-chapter upgrade lure (two race cards, money, a race mod) and the garage screen with the
    // lure's button.
    static OfferUpgradeCarLure Lure(out ScreenController screens, out UpgradeCarLureButton button)
    {
        StartSettings();
        var chapter = Make<LevelsSequence>("Chapter1");
        // DontDestroyOnLoad keeps the chapter and its mission alive through the Race and Garage
        // scene loads.
        Object.DontDestroyOnLoad(chapter.gameObject);
        var mission = Child<LevelData>(chapter, "Ladder1_1");
        mission.carClass = InfoCarData.CarClass.Chapter1;
        mission.opponentData.Add(new LevelData.OpponentCar("opponent1", "golf_gti", "Rival"));
        chapter.levelsSequence.Add(mission);
        ActionButton.LoadScene("Race", mission);
        Assert.True(LoadingDone());
        RaceTests.PlayRace(10f);
        SceneManager.LoadScene("Garage");
        var manager = new GameObject("OfferManager");
        // The manager stays inactive while its offers are wired, so OfferManager starts with the
        // lure already in place. It is activated at the end of the lure setup.
        manager.SetActive(false);
        var offers = Child<OfferUpgradeCar>(manager.AddComponent<OfferManager>(), "UpgradeCar");
        manager.GetComponent<OfferManager>().offerUpgradeCarLure = offers;
        var lure = Child<OfferUpgradeCarLure>(offers, "lure_chapter1");
        lure.mission = mission;
        lure.timeLimitation = 3600;
        lure.product = Child<ShopProduct>(lure, "Product");
        lure.product.productMarketId = "upgrade_lure";
        lure.product.defaultPrice = 4.99f;
        // The lure's money descriptions come from the loaded Garage scene and are matched by
        // object name.
        foreach (var d in Object.FindObjectsOfType<ShopDescription>())
            if (d.name == "CommonMoney")
                lure.commonMoney = d;
            else if (d.name == "PremiumMoney")
                lure.premiumMoney = d;
        // Two race-grade cards, for engine and tires, plus the race mod make up the upgrade part
        // of the bundle.
        lure.modsList.SetUpgrade(UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeGrade.Race, 0);
        lure.modsList.SetUpgrade(UpgradeData2.UpgradeCategory.Tires, UpgradeData2.UpgradeGrade.Race, 0);
        lure.modsList.raceMod = true;
        lure.addMoney = new Money(100000, 1000);
        lure.blackMarketPacks = Child<BlackMarketPacks>(lure, "Crates");
        lure.blackMarketPacks.ironX1 = Crate(1, 10);
        lure.blackMarketPacks.ironX10 = Crate(10, 80);
        lure.blackMarketPacks.platinumX1 = Crate(1, 50);
        lure.blackMarketPacks.platinumX10 = Crate(10, 400);
        manager.SetActive(true);

        screens = new GameObject("UI").AddComponent<ScreenController>();
        var garage = Child<IScreen>(screens, "Garage");
        garage.gameObject.SetActive(false);
        button = Build<UpgradeCarLureButton>(garage, "Lure");
        button.allowedScreens.Add("Garage");
        button.screensForShowPopup.Add("Garage");
        button.gameObject.SetActive(true);
        return lure;
    }

    [Fact]
    public void J48_LureStartsInTheGaragePopsUpOnceAndAPaidOfferGivesTheBundle()
    {
        var lure = Lure(out var screens, out var button);
        EngineLoop.Frame();
        // After one frame the lure has started for the current car. Its end minus its start, in
        // ticks divided by TicksPerSecond, equals the 3600-second time limit.
        var data = lure.GetOfferData();
        Assert.Equal("ford_focus_rs", data.CarName);
        Assert.Equal(3600, (data.EndDate - data.StartDate) / System.TimeSpan.TicksPerSecond);

        // Entering the garage pops up the offer the first time and marks the lure as shown.
        screens.PushScreen("Garage");
        var popup = (UpgradeCarLurePopup)screens.current;
        Assert.True(button.button.gameObject.activeSelf);
        Assert.Equal("100,000", popup.dollar.text);
        Assert.Equal("1,000", popup.gold.text);
        // "x2" matches the two race cards, and the timer starts at 00:59 because less than an hour
        // remains.
        Assert.Equal("x2", popup.upgradeNum.text);
        Assert.Equal(4, popup.rewardAnimator.integers["Chapter"]);
        Assert.Equal("4.99$", popup.priceRealLbl.text);
        Assert.Equal("27$", popup.savingLbl.text);
        Assert.StartsWith("00:59:", popup.timer.label.text);
        Assert.True(lure.wasShowed);

        // Closing the popup goes back to the garage and hides the lure button. One frame later the
        // button is back, with no second popup.
        Click(popup.getButton);
        Assert.Equal("Garage", screens.currentScreen);
        Assert.False(button.button.gameObject.activeSelf);
        EngineLoop.Frame();
        Assert.Equal(0, data.StartPurchase);
        Assert.True(button.button.gameObject.activeSelf);
        Assert.Equal("Garage", screens.currentScreen);

        // The button reopens the popup. Completing the store purchase then grants the race mod,
        // the two Chapter1 cards and exactly the bundle's money.
        Click(button.button);
        Click(popup.getButton);
        Assert.True(SoomlaStore.CompletePurchase("upgrade_lure"));
        var car = Settings.Instance.currentCar;
        Assert.True(data.Accept);
        Assert.True(car.Upgrades.RaceMod);
        Assert.Equal(2, Settings.Instance.profile.Inventory.UpgradeCardsByClass["Chapter1"].Count);
        Assert.Equal(new Money(100000, 1000), Money.Balance());
        // The bought product's balance is 0, the button is hidden and no lure is running any more.
        Assert.Equal(0, lure.product.GetItem().GetBalance());
        Assert.False(button.button.gameObject.activeSelf);
        Assert.Null(offers(lure).GetRunningLure());
    }

    [Fact]
    public void J48_LureNeedsThePlayedMissionInItsClassWithoutRaceCarsStartsOnceAndExpires()
    {
        var lure = Lure(out var screens, out var button);
        var profile = Settings.Instance.profile;
        // Check is false without the mission's stats, false for a class other than the mission's,
        // and false when the current car already has the race mod.
        profile.Stats.Clear();
        Assert.False(lure.Check());
        profile.Stats["Ladder1_1"] = new NetworkModel.LevelStats();
        lure.mission.carClass = InfoCarData.CarClass.Chapter2;
        Assert.False(lure.Check());
        lure.mission.carClass = InfoCarData.CarClass.Chapter1;
        Settings.Instance.currentCar.Upgrades.RaceMod = true;
        Assert.False(lure.Check());
        Settings.Instance.currentCar.Upgrades.RaceMod = false;
        Assert.True(lure.Check());

        EngineLoop.Frame();
        var data = lure.GetOfferData();
        // Making the end equal to the start expires the lure. CheckLures keeps the same offer data
        // object but no lure is running, so the garage shows neither the popup nor the button.
        data.EndDate = data.StartDate;
        offers(lure).CheckLures();
        Assert.Same(data, lure.GetOfferData());
        Assert.Null(offers(lure).GetRunningLure());
        screens.PushScreen("Garage");
        Assert.Equal("Garage", screens.currentScreen);
        Assert.False(button.button.gameObject.activeSelf);
    }

    [Fact]
    public void J48_PurchaseWhoseCallbackWasLostIsAppliedOnTheNextCheck()
    {
        var lure = Lure(out _, out _);
        EngineLoop.Frame();
        Assert.True(lure.TryBuyOffer());
        // Clearing the store listeners means CompletePurchase cannot reach the lure, so the offer
        // is not yet accepted.
        ShopDescription.ClearListeners();
        Assert.True(SoomlaStore.CompletePurchase("upgrade_lure"));
        Assert.False(lure.GetOfferData().Accept);

        // The test expects the next lure check to find the completed purchase and apply it: the
        // offer is accepted, the race mod is granted and the product balance drops to 0.
        Assert.Null(offers(lure).GetRunningLure());
        Assert.True(lure.GetOfferData().Accept);
        Assert.True(Settings.Instance.currentCar.Upgrades.RaceMod);
        Assert.Equal(0, lure.product.GetItem().GetBalance());
    }

    /// <summary>
    /// Finds the OfferUpgradeCar that the lure sits under in the offer manager's hierarchy.
    /// </summary>
    static OfferUpgradeCar offers(OfferUpgradeCarLure lure) => lure.GetComponentInParent<OfferUpgradeCar>();
}
