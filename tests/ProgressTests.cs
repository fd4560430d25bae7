/*
 * Tests progress and rewards: prize cards after a race, black-market crates drawn from seeded
 * randomness, blueprints, upgrade parts limited by the opened maps, tournament card pools and
 * prices, resuming an interrupted tournament, and the online ladder against a local game server.
 * Screens are built by hand from inactive children of a ScreenController or taken from the shipped
 * map, and buttons are pressed by sending OnClick. Market and BuyCrate lead to the market's reward
 * screen, and LadderPin picks the map's ladder pin. Wait steps frames and sleeps so replies from
 * the server thread can arrive. Dispose clears the test sign-in flag that the ladder tests set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Thrift.Transport;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
    /// <summary>
    /// The Unity bool check lets callers pass a null parent, leaving the object at the scene root;
    /// the active flag is set before the component is added.
    /// </summary>
    static T Child<T>(Component parent, string name, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent)
            go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void Click(Component c) => c.gameObject.SendMessage("OnClick");

    /// <summary>
    /// Screens start inactive so pushing them by name is what shows them.
    /// </summary>
    static IScreen Screen(ScreenController screens, string name) => Child<IScreen>(screens, name, false);

    static ScreenController Screens() => new GameObject("UI").AddComponent<ScreenController>();

    static Reward Money(float common) => new Reward(Reward.Type.Money) { money = common };

    /// <summary>
    /// The BoxCollider is added alongside the button on every button made here.
    /// </summary>
    static UIButton Button(Component parent, string name)
    {
        var button = Child<UIButton>(parent, name);
        button.gameObject.AddComponent<BoxCollider>();
        return button;
    }

    /// <summary>
    /// Replaces any stats for the level with a won record.
    /// </summary>
    static void Win(Settings settings, string level) => settings.profile.Stats[level] = new NetworkModel.LevelStats { IsWon = true };

    [Fact]
    public void J45_TwoPickedPrizeCardsPayTheirRewardsAndCloseTwoScreens()
    {
        var settings = StartSettings();
        var screens = Screens();
        Screen(screens, "Garage");
        Screen(screens, "RaceResult");
        // The card screen is built inactive with a title, a Next button and three cards, paying
        // 100 common, 5 premium and 1000 common.
        var screen = Child<PrizeCardScreen>(screens, "PrizeCardScreen", false);
        screen.title = Child<UILabel>(screen, "Title");
        screen.nextBtn = Button(screen, "Next");
        var prizes = new[] { Money(100), new Reward(Reward.Type.Premium) { premium = 5 }, Money(1000) };
        foreach (var prize in prizes)
        {
            var card = Child<PrizeCard>(screen, "Card", false);
            card.cover = Button(card, "Cover");
            card.label = Child<UILabel>(card, "Label");
            card.rewards = new List<Reward> { prize };
            card.gameObject.AddComponent<Animation>();
            card.gameObject.SetActive(true);
            screen.prizeCards.Add(card);
        }
        // Garage, RaceResult and the card screen are stacked so the test can check how far closing
        // goes back.
        screens.PushScreen("Garage");
        screens.PushScreen("RaceResult");
        screens.PushScreen("PrizeCardScreen");
        var before = global::Money.Balance();

        Assert.Equal("Premium 5\n", screen.prizeCards[1].label.text);
        // The prompt counts down the cards still to pick: two, then one.
        Assert.Equal("Please, select 2 cards...", screen.title.text);
        Click(screen.prizeCards[0].cover);
        EngineLoop.Frame();
        Assert.Equal("Please, select 1 card...", screen.title.text);
        Assert.False(screen.nextBtn.gameObject.activeSelf);
        Click(screen.prizeCards[1].cover);
        EngineLoop.Frame();
        // The third click comes after two picks and is ignored: the card stays unselected while
        // the first card's animation plays.
        Click(screen.prizeCards[2].cover);
        Assert.True(screen.prizeCards[0].GetComponent<Animation>().isPlaying);
        Assert.False(screen.prizeCards[2].seleted);
        Assert.True(screen.nextBtn.gameObject.activeSelf);
        Click(screen.nextBtn);

        // Only the first two cards pay, 100 common and 5 premium, and Next closes two screens back
        // to Garage.
        Assert.Equal(before + new global::Money(100, 5), global::Money.Balance());
        Assert.Equal("Garage", screens.currentScreen);
    }

    // The garage with the shipped map on screen, whose black-market pin opens the shipped market.
    static BlackMarketScreen Market(ScreenController screens)
    {
        // The initializer and the info desk with a back button are set up before the map is
        // pushed.
        new GameObject("Garage").AddComponent<GarageInitializer>();
        new GameObject("Desk").AddComponent<CarInfoDesk>().backButton = new GameObject("Back").AddComponent<UIButton>();
        var map = screens.PushScreen<MapScreen>(true);
        EngineLoop.Frame();
        Click(map.blackMarketPin);
        EngineLoop.Frame();
        return (BlackMarketScreen)screens.current;
    }

    // A crate bought on the shipped market; the draw is seeded so that the pool gives a known reward.
    static BlackMarketRewardScreen BuyCrate(BlackMarketScreen market, int seed)
    {
        // Seeding Unity's shared random state before the click fixes which reward the crate draws.
        UnityEngine.Random.InitState(seed);
        market.ironX1Pack.button.SendMessage("OnClick");
        // Returns null when the purchase opens another screen, such as the bank.
        return ScreenController.instance.current as BlackMarketRewardScreen;
    }

    [Fact]
    public void J46_CrateIsPaidDrawnFromThePoolRevealedBoughtAgainAndCompletedToTheUpgrades()
    {
        var settings = StartSettings();
        var screens = Screens();
        var market = Market(screens);
        // With too little common money the crate opens the common-money bank, and no reward screen
        // appears.
        Assert.Null(BuyCrate(market, 14));
        Assert.IsType<BankScreen>(screens.current);
        Assert.Equal(global::Money.Type.Common, ((BankScreen)screens.current).moneyType);
        screens.PopScreen();

        global::Money.AddIt(new global::Money(1000, 0));
        var screen = BuyCrate(market, 14);
        var money = screen.rewards.Single();
        Assert.Equal((Reward.Type.Money, 250f), (money.type, (float)money.money));
        // The price shown later is 300, so 1000 - 300 + 250 = 950; the second crate takes it to
        // 950 - 300 = 650.
        Assert.Equal(950, global::Money.Balance().common);
        // Buying again stays disabled while the reveal plays.
        Assert.False(screen.btnAgain.isEnabled);
        Assert.True(EngineLoop.RunUntil(() => !screen.isPlaying, 2000));
        var box = screen.rewardList[0].boxList[0];
        Assert.True(box.opened && box.animator.GetBool("opened"));
        Assert.Equal("$250", box.moneyLabel.text);
        Assert.Equal(new[] { "300", "x1", "x1" }, new[] { screen.moneyTxt.text, screen.countAgainTxt.text, screen.countBoxTxt.text });

        UnityEngine.Random.InitState(2);
        Click(screen.btnAgain);
        var part = screen.rewards.Single();
        Assert.Equal(Reward.Type.UpgradePart, part.type);
        Assert.Equal(650, global::Money.Balance().common);
        Assert.Single(settings.profile.Inventory.UpgradeCardsByClass["Chapter1"]);
        Assert.True(EngineLoop.RunUntil(() => !screen.isPlaying, 2000));
        // The same box is reused for the second crate and shows the part's class, grade and
        // category.
        Assert.Equal("Chapter1 " + part.upgradeGrade + " " + part.upgradeCategory, box.upgradePart.label.text);

        // Complete goes to the upgrade screen with the map as the screen behind it.
        Click(screen.btnComplete);
        Assert.Equal("UpgradeScreen", screens.currentScreen);
        Assert.Equal("MapScreen", screens.previousScreen);
    }

    [Fact]
    public void J46_TenPlatinumCratesArePaidInPremiumAndRevealedInTwoRows()
    {
        var settings = StartSettings();
        var screens = Screens();
        var market = Market(screens);
        // With no premium money the ten-crate pack opens the premium bank.
        market.platinumX10Pack.button.SendMessage("OnClick");
        Assert.Equal(global::Money.Type.Premium, Assert.IsType<BankScreen>(screens.current).moneyType);
        screens.PopScreen();

        global::Money.AddIt(new global::Money(0, 100));
        var before = global::Money.Balance();
        UnityEngine.Random.InitState(7);
        market.platinumX10Pack.button.SendMessage("OnClick");
        var screen = Assert.IsType<BlackMarketRewardScreen>(screens.current);
        var rewards = screen.rewards;
        Assert.Equal(10, rewards.Count);
        int Drawn(Reward.Type type) => rewards.Count(r => r.type == type);
        // The pack costs 90 premium, shown in moneyTxtGold, and every money reward adds 250
        // common.
        Assert.Equal(before + new global::Money(250 * Drawn(Reward.Type.Money), Drawn(Reward.Type.Premium) - 90), global::Money.Balance());
        // Every drawn upgrade part lands in the inventory, and every blueprint adds to the count
        // for its car.
        Assert.Equal(Drawn(Reward.Type.UpgradePart), settings.profile.Inventory.UpgradeCardsByClass.Values.Sum(cards => cards.Count));
        Assert.Equal(Drawn(Reward.Type.Blueprint), rewards.Where(r => r.type == Reward.Type.Blueprint).Select(r => r.carName).Distinct().Sum(CarBlueprints.GetBlueprintPartsCollected));

        var boxes = screen.rewardList[1].boxList;
        // Ten crates use the second row layout and hide the first.
        Assert.True(screen.rewardList[1].root.activeSelf && !screen.rewardList[0].root.activeSelf);
        // Box i of the upper row opens with box i+5 of the lower one.
        Assert.True(Reveal(() => boxes[5].opened, 2000));
        Assert.True(boxes[0].opened && !boxes[1].opened);
        Assert.True(Reveal(() => !screen.isPlaying, 2000));
        Assert.All(boxes, box => Assert.True(box.opened));
        // A premium price shows in the gold label and hides the common one.
        Assert.True(screen.moneyTxtGold.gameObject.activeSelf && !screen.moneyTxt.gameObject.activeSelf);
        Assert.Equal(new[] { "90", "x10" }, new[] { screen.moneyTxtGold.text, screen.countBoxTxt.text });
        Assert.Equal(BlackMarketScreen.PackType.PlatinumPack, BlackMarketScreen.selectPackOnStart);
    }

    [Fact]
    public void J46_BlueprintIsShownInItsPopupAndTurnsGoldForAnOwnedCar()
    {
        var settings = StartSettings();
        var screens = Screens();
        var market = Market(screens);
        global::Money.AddIt(new global::Money(300, 0));
        var screen = BuyCrate(market, 4);
        var blueprint = screen.rewards.Single();
        // Seed 4 gives a golf_gti blueprint, the first collected and silver because the car is not
        // owned.
        Assert.Equal(("golf_gti", 1, false), (blueprint.carName, blueprint.bluePrintsCollectedCount, blueprint.isGoldBluePrint));

        Assert.True(EngineLoop.RunUntil(() => screens.current is BlackMarketWinPopUp, 2000));
        var popup = (BlackMarketWinPopUp)screens.current;
        Assert.Equal("golf_gti", popup.carName.text);
        // The win popup holds the reveal: 100 frames later it is still playing, until OK is
        // pressed.
        EngineLoop.Frames(100);
        Assert.True(screen.isPlaying);
        Click(popup.okButton);
        Assert.True(EngineLoop.RunUntil(() => !screen.isPlaying, 2000));
        Assert.True(screen.rewardList[0].boxList[0].animator.GetBool("blueprint_silver"));

        // Once the car is owned, a new blueprint reward is gold and belongs to the Chapter1 class.
        settings.AddCar("golf_gti", 1);
        var part = new Reward(Reward.Type.Blueprint);
        part.Apply();
        Assert.Equal(("golf_gti", 1, true), (part.carName, part.bluePrintsCollectedCount, part.isGoldBluePrint));
        Assert.Equal(InfoCarData.CarClass.Chapter1, part.carClass);
    }

    [Fact]
    public void J46_UpgradePartsGoOnlyToClassesOfOpenedMaps()
    {
        var settings = StartSettings();
        var screens = Screens();
        var map = screens.PushScreen<MapScreen>(true).mapSelector;

        // With no map opened past the first, Chapter2 weighs 0, and 20 draws all land in Chapter1.
        Assert.Equal(0, map.maxAvailableMap);
        Assert.Equal(0, BlackMarketInfo.GetWeightForCarClassUpgradeParts(InfoCarData.CarClass.Chapter2));
        for (int i = 0; i < 20; i++)
        {
            var part = new Reward(Reward.Type.UpgradePart) { upgradeGrade = UpgradeData2.UpgradeGrade.Common };
            part.Apply();
            Assert.Equal(InfoCarData.CarClass.Chapter1, part.carClass);
        }

        // Winning Race1_1 opens map 1 and gives Chapter2 upgrade parts a weight of 60.
        Win(settings, "Race1_1");
        Assert.Equal(1, map.maxAvailableMap);
        Assert.Equal(InfoCarData.CarClass.Chapter2, BlackMarketInfo.maxAvailableCarClass);
        Assert.Equal(60, BlackMarketInfo.GetWeightForCarClassUpgradeParts(InfoCarData.CarClass.Chapter2));
    }

    [Fact]
    public void J47_TournamentCardPoolKeepsEachEntrysPriorityAndDrawsWithoutRepeats()
    {
        var settings = StartSettings();
        var data = new GameObject("Tournament").AddComponent<TournamentData>();
        // Two categories and two grades but only one priority, so the second special card is
        // expected to get priority 0.
        data.cardRewardSpecial = new TournamentData.UpgradeSpecialCaseRewrads
        {
            category = new List<UpgradeData2.UpgradeCategory> { UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeCategory.Nitro },
            grade = new List<UpgradeData2.UpgradeGrade> { UpgradeData2.UpgradeGrade.Pro, UpgradeData2.UpgradeGrade.Race },
            priority = new List<int> { 7 },
            carClass = InfoCarData.CarClass.Chapter2
        };
        data.cardRewards.Add(new TournamentData.CardReward { reward = new Reward(Reward.Type.UpgradeCardRandom) { carClass = InfoCarData.CarClass.Chapter1 }, priority = 3, weight = 2 });
        data.cardRewards.Add(new TournamentData.CardReward
        {
            reward = new Reward(Reward.Type.UpgradeCardRandomCategory) { carClass = InfoCarData.CarClass.Chapter3, upgradeGrade = UpgradeData2.UpgradeGrade.Street },
            priority = 4,
            weight = 7
        });
        data.cardRewards.Add(new TournamentData.CardReward { reward = Money(100), priority = 1 });

        // Twelve cards: 2 special, 2 random cards from weight 2, 7 random-category cards from
        // weight 7 and 1 money card.
        var all = data.GetRandomCardRewards(12);
        var special = all.Where(r => r.carClass == InfoCarData.CarClass.Chapter2).OrderByDescending(r => r.priority).ToList();
        Assert.Equal(new[] { 7, 0 }, special.Select(r => r.priority));
        Assert.Equal(new[] { UpgradeData2.UpgradeGrade.Pro, UpgradeData2.UpgradeGrade.Race }, special.Select(r => r.upgradeGrade));
        var random = all.Where(r => r.carClass == InfoCarData.CarClass.Chapter1).ToList();
        Assert.Equal(2, random.Count);
        // The random entry turns into plain UpgradeCard rewards that keep priority 3.
        Assert.All(random, r => Assert.Equal((Reward.Type.UpgradeCard, 3), (r.type, r.priority)));
        var categories = all.Where(r => r.carClass == InfoCarData.CarClass.Chapter3).ToList();
        // The seven category cards all differ, so categories are drawn without repeats.
        Assert.Equal(7, categories.Select(r => r.upgradeCategory).Distinct().Count());
        Assert.All(categories, r => Assert.Equal((UpgradeData2.UpgradeGrade.Street, 4), (r.upgradeGrade, r.priority)));
        Assert.Equal(1, all.Single(r => r.type == Reward.Type.Money).priority);
        // A smaller draw of 3 also gives no duplicates.
        Assert.Equal(3, data.GetRandomCardRewards(3).Distinct().Count());

        settings.currentCar.Rating = 350;
        data.costCoef = 1.5f;
        // The expected 525 common is the rating of 350 times the cost coefficient of 1.5.
        Assert.Equal(new global::Money(525, 0), data.GetTournamentPrice());
    }

    static RestoreFromInterupted RestoreScreen(ScreenController screens)
    {
        // Built inactive under the controller so it can be pushed by name; its music child also
        // starts inactive.
        var screen = Child<RestoreFromInterupted>(screens, "RestoreFromInterupted", false);
        screen.ok = Button(screen, "Ok");
        screen.leave = Button(screen, "Leave");
        screen.priceLabel = Child<UILabel>(screen, "Price");
        screen.data = Child<TournamentData>(screen, "Tournament");
        screen.tournamentMusic = Child<MusicController>(screen, "Music", false);
        return screen;
    }

    [Fact]
    public void J47_InterruptedTournamentResumesForItsPriceOrIsDiscarded()
    {
        var settings = StartSettings();
        var screens = Screens();
        new GameObject("Garage").AddComponent<GarageInitializer>();
        new GameObject("Desk").AddComponent<CarInfoDesk>();
        var screen = RestoreScreen(screens);
        // One frame before the map is pushed lets the new objects start.
        EngineLoop.Frame();
        screens.PushScreen<MapScreen>(true);
        settings.profile.CurrentTournament = new NetworkModel.TournamentProgress();
        var premium = global::Money.Balance().premium;

        screens.PushScreen("RestoreFromInterupted");
        Assert.Equal("5", screen.priceLabel.text);
        // Spending premium - 4 leaves exactly 4, one short of the price of 5; with less than 5
        // already, nothing is spent.
        if (premium >= 5)
            new global::Money(0, premium - 4).SpendIt(global::Money.SpendType.Styling);
        Click(screen.ok);
        // Short of premium, OK opens a bank screen and does not resume the tournament.
        Assert.Null(Tournament.current);
        Assert.Contains(ScreenController.BankScreenName, screens.currentScreen);

        screens.PopScreenTo<MapScreen>();
        global::Money.AddIt(new global::Money(0, 5));
        premium = global::Money.Balance().premium;
        screens.PushScreen("RestoreFromInterupted");
        Click(screen.ok);
        // Paying resumes on the underground screen with this screen's tournament data and turns on
        // its music.
        Assert.Equal("UndergroundScreen", screens.currentScreen);
        Assert.Same(screen.data, Tournament.current.tournamentData);
        Assert.True(screen.tournamentMusic.gameObject.activeSelf);
        // Compared to 3 decimal places, because the premium balance is fractional.
        Assert.Equal(premium - 5, global::Money.Balance().premium, 3);

        screens.PushScreen("RestoreFromInterupted");
        // Leave drops the saved tournament and keeps the underground screen showing.
        Click(screen.leave);
        Assert.Null(settings.profile.CurrentTournament);
        Assert.Equal("UndergroundScreen", screens.currentScreen);
    }

    // The shipped map with its ladder pin chosen; Race asks the server for the ladder.
    static MapScreen LadderPin(ScreenController screens)
    {
        new GameObject("Social").AddComponent<SocialHelper>();
        var map = screens.PushScreen<MapScreen>(true);
        EngineLoop.Frame();
        // Only picks the ladder pin; the caller presses Race.
        map.transform.Find("Maps/Chapter1/OnlineLadder").SendMessage("OnClick");
        return map;
    }

    static bool Wait(Func<bool> done)
    {
        // Gives up after 2000 frames; the 2 ms sleep gives the server thread time to answer
        // between frames.
        for (int i = 0; i < 2000 && !done(); i++)
        {
            EngineLoop.Frame();
            Thread.Sleep(2);
        }
        return done();
    }

    public override void Dispose()
    {
        // Cleared before the base teardown so a ladder test cannot leave the player signed in.
        Social.signedInForTest = false;
        base.Dispose();
    }

    [Fact]
    public void J49_LadderShowsTheServersContextSellsAttemptsAndRacesItsOpponents()
    {
        var settings = StartSettings();
        Social.signedInForTest = true;
        var server = Servers.GameServer.Start();
        // The server's opponent list is locked because the server thread reads it too.
        lock (server.LadderOpponents)
        {
            server.LadderOpponents.Clear();
            // One opponent with a time value of 12345, which the level later shows as 12.345.
            server.LadderOpponents.Add((TMemoryBuffer.SerializeCompact(new NetworkModel.OnlineOpponentInfo("Rival", settings.currentCar, "", "")), 12345));
        }
        var screens = Screens();
        var map = LadderPin(screens);
        // The player's rank on the server, read before Race, is what the screen should show.
        var rank = (int)server.LadderPlayer(settings.profile.Version.OnlineUid).Rank;

        Click(map.raceButton);
        Assert.True(Wait(() => screens.current is LadderInit));
        var ladder = (LadderInit)screens.current;
        Assert.Equal("MapScreen", screens.previousScreen);
        Assert.Equal(rank.ToString(), ladder.place.text);
        // The single opponent is placed one rank above the player, and the second opponent slot is
        // hidden.
        Assert.Equal(("Rival", (rank - 1).ToString()), (ladder.opponents[0].playerName.text, ladder.opponents[0].place.text));
        Assert.False(ladder.opponents[1].gameObject.activeSelf);
        Assert.Equal("3", ladder.attemptsLeftLabel.text);
        var info = settings.profile.ProgressEvents.OnlineLadder;
        Assert.Equal(rank, info.Selected.Player.Rank);

        global::Money.AddIt(new global::Money(0, 50));
        var premium = global::Money.Balance().premium;
        // An attempt pack costs 50 premium and raises the day's attempts from 3 to 6, one purchase
        // recorded on the server.
        Click(ladder.buyPack);
        Assert.True(Wait(() => info.Selected.Player.AttemptsLeftThisDay == 6));
        Assert.Equal(premium - 50, global::Money.Balance().premium, 3);
        Assert.Equal(1, (int)server.LadderPlayer(settings.profile.Version.OnlineUid).AttemptsPurchasesThisDay);
        Assert.Equal("LadderInit", screens.currentScreen);

        var context = info.Selected;
        // With no gas, Race shows the gas popup and keeps the selected ladder context.
        settings.profile.Inventory.Gas = 0;
        Click(ladder.raceButton);
        Assert.IsType<GasPopup>(screens.current);
        Assert.Same(context, info.Selected);
        // After a refill and one frame the race starts, the selection moves to
        // OnlineLadderController.ladderInfo, and the gas reads 9.
        InfoCarData.instance.gasData.RefillGas();
        EngineLoop.Frame();
        Assert.Null(info.Selected);
        Assert.Equal(9, settings.profile.Inventory.Gas);
        Assert.Same(context, OnlineLadderController.ladderInfo);
        Assert.Equal("Ladder1_1", settings.levelData.name);
        var opponent = settings.levelData.opponentData.Single();
        // The opponent data comes from the server's entry, with the name Rival and its time scaled
        // to 12.345.
        Assert.Equal(("opponent1", "Rival", 12.345f), (opponent.id, opponent.playerName, opponent.Time));
        Assert.True(LoadingDone());
        Assert.Equal("Ladder", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J49_LadderIsRefusedToModifiedProfilesAndWithoutSignIn()
    {
        var settings = StartSettings();
        var server = Servers.GameServer.Start();
        var screens = Screens();
        var map = LadderPin(screens);

        // Not signed in, the ladder is refused with the screen's errorText.
        Click(map.raceButton);
        Assert.True(Wait(() => screens.current is MsgBox));
        var box = (MsgBox)screens.current;
        var ladder = screens.GetScreen<LadderInit>();
        Assert.Equal(ladder.errorText, box.label.text);
        Click(box.button);

        Social.signedInForTest = true;
        // Marking the player as a cheater on the server gives the modified-save message, and no
        // ladder context is kept.
        server.LadderPlayer(settings.profile.Version.OnlineUid).Cheater = true;
        Click(map.raceButton);
        Assert.True(Wait(() => screens.current == box));
        Assert.Equal(ladder.modifiedSaveText, box.label.text);
        Assert.Null(settings.profile.ProgressEvents.OnlineLadder.Selected);
        Click(box.button);
        Assert.Equal("MapScreen", screens.currentScreen);
    }
}
