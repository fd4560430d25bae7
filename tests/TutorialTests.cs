/*
 * Plays the tutorial components through scene loads, race stages and menu screens. It checks which
 * tip screens appear, what input and buttons they allow, and how often each tip is recorded in the
 * profile's TipsShowed list. RaceScene and Garage build the scenes the tutorials work in. Kept
 * lets tutorial components and data outlive scene loads, so one test can run several races against
 * the same tip record. Dispose resets the dependency container, the current tournament and slow
 * motion, all held outside any scene.
 */
using System.Collections.Generic;
using dependency;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : EngineTest
{
    /// <summary>
    /// Reassigned by every RaceScene or Garage call, so after several scenes they refer to the last
    /// one built.
    /// </summary>
    ScreenController ui;
    HudParts hud;
    EventsProxy proxy;
    CarDragRace car;

    public override void Dispose()
    {
        DependencyInjectionExt.GetDefault().Clear();
        Tournament.current = null;
        SloMoManager.ResetAll();
        base.Dispose();
    }

    /// <summary>
    /// Read through Settings.Instance on every use, so it follows whichever profile the current
    /// Settings hold.
    /// </summary>
    static List<string> Tips => Settings.Instance.profile.CareerData.TipsShowed;

    /// <summary>
    /// Counts duplicates, so it gives how many times a tip was recorded, for example 3 after three
    /// races.
    /// </summary>
    static int Count(string tip) => Tips.FindAll(t => t == tip).Count;

    // A race scene as the race stages build it: the HUD on screen, the player's car, Welcome (with a
    // camera flyover), Countdown, RaceStage and RaceOver. The race starts on the next frame.
    Welcome RaceScene(LevelData.StartType start, float wheelTerm = 0f, float opponentFinish = 0f)
    {
        SceneManager.LoadScene("Race");
        // A Settings object left from an earlier scene is reused rather than replaced, so its tip
        // record carries from race to race.
        if (!Settings.Instance)
            StartSettings();
        Settings.Instance.levelData = Make<LevelData>("level", l =>
        {
            l.startType = start;
            // A positive opponentFinish adds the opponent to the level data and, further down, as
            // a car with its own starter.
            if (opponentFinish > 0f)
                l.opponentData.Add(new LevelData.OpponentCar("opponent1", "golf_gti", "Rival"));
        });
        ui = new GameObject("UI").AddComponent<ScreenController>();
        hud = new GameObject("HudParts").AddComponent<HudParts>();
        hud.transform.parent = ui.transform;
        hud.pauseButton = new GameObject("Pause");
        ui.PushScreen(hud, false, false);
        var desk = new GameObject("Desk").AddComponent<CarInfoDesk>();
        desk.backButton = new GameObject("Back").AddComponent<UIButton>();
        new GameObject("PostProcessor").AddComponent<PostProcessor>();
        car = Make<CarDragRace>("player", c =>
        {
            c.gameObject.AddComponent<PelvaLix.Car>();
            c.gameObject.AddComponent<CarRpmInterpolator>().optimal = 5000f;
            c.gameObject.AddComponent<FakeCarPhysic>().wheelTerm = wheelTerm;
            c.driverName = "player";
            c.isPlayerCar = true;
            c.finishDistance = 30f;
        });
        proxy = Make<EventsProxy>("input");
        var starters = new List<CarController> { Make<StarterController>("starter", c => { c.carName = "player"; c.raceController = true; }) };
        var opponent = opponentFinish > 0f ? RaceTests.Car("opponent1", false, opponentFinish) : null;
        if (opponent)
            starters.Add(Make<StarterController>("starter2", c => { c.carName = "opponent1"; c.raceController = true; }));
        // Stages are chained from the end: RaceOver follows RaceStage, which gets the starters,
        // and Countdown leads into RaceStage. Welcome then leads into Countdown, so
        // welcome.next.next is the RaceStage.
        var countdown = RaceTests.Stage<Countdown>(RaceTests.Stage<RaceStage>(RaceTests.Stage<RaceOver>(null), starters.ToArray()));
        countdown.counerInitialValue = 3;
        var welcome = RaceTests.Stage<Welcome>(countdown);
        welcome.FollowerAccessor.gameObject.AddComponent<CutSceneCameraFlyover>().duration = 0.5f;
        var cam = new GameObject("MainCamera").AddComponent<Camera>();
        Make<Race>("Race", r =>
        {
            r.MainCameras = new[] { cam };
            r.cars.Add(car);
            if (opponent)
                r.cars.Add(opponent);
            r.firstStage = welcome;
            r.gameObject.AddComponent<StagesManager>();
            r.gameObject.AddComponent<RaceStats>();
            r.gameObject.AddComponent<WinConditionalController>();
        });
        return welcome;
    }

    /// <summary>
    /// False while there is no StagesManager instance, so it can be polled before the race is set
    /// up.
    /// </summary>
    static bool Running(StageBase stage) => StagesManager.instance && StagesManager.CurrentStages().Contains(stage);

    /// <summary>
    /// Returns its argument, so a Make call can be wrapped in place.
    /// </summary>
    static T Kept<T>(T c) where T : Component
    {
        Object.DontDestroyOnLoad(c.gameObject);
        return c;
    }

    [Fact]
    public void J56_FirstRunLoadsTheTutorialLevelUntilWonThenStartGoesToTheGarage()
    {
        SceneManager.LoadScene("Start");
        StartSettings();
        // The tutorial level and TutorialFirst survive the load. From Start the first run is
        // expected to load the level's scene and make it the current level data.
        var level = Kept(Make<LevelData>("Tutorial_1", l => l.sceneName = "Tutorial"));
        Make<TutorialFirst>("TutorialFirst", t => { t.firstTutorial = level; Object.DontDestroyOnLoad(t.gameObject); });
        Assert.True(LoadingDone());
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Same(level, Settings.Instance.levelData);

        // A lost tutorial race leads back to the garage, and the tutorial is loaded again.
        ActionButton.LoadScene("Garage");
        // A move to the garage while the tutorial is not won sends the player back to the tutorial
        // within 300 frames.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Garage", 300));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial", 300) && LoadingDone());

        // Once the level's stats say it is won, a new Start scene goes to the garage within two
        // frames.
        Settings.Instance.profile.Stats[level.name] = new NetworkModel.LevelStats { IsWon = true };
        EngineLoop.Frame();

        SceneManager.LoadScene("Start");
        Make<TutorialFirst>("TutorialFirst", t => t.firstTutorial = level);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        EngineLoop.Frames(2);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J56_BurnoutTipSkipsTournamentsAndColdWheelsAndEndsAfterTheAdvisedRaces()
    {
        RaceScene(LevelData.StartType.Countdown);
        var burnout = Kept(Make<TutorialBurnout>("TutorialBurnout"));
        // While a tournament is current, 60 frames pass on the HUD and WheelHeating is never
        // recorded.
        Tournament.current = new Tournament { tournamentData = Kept(Make<TournamentData>("tournament")) };
        EngineLoop.Frames(60);
        Assert.Equal("HudParts", ui.currentScreen);
        Assert.DoesNotContain("WheelHeating", Tips);

        Tournament.current = null;
        // Each race outside a tournament shows WheelHeating with input accepted, and gas goes back
        // to the HUD. The race with wheelTerm 0.2 records no WheelBurned and each with 0.5 records
        // one, so the count reads 0, 1, 2 after races 0, 1, 2.
        for (int race = 0; race < 3; race++)
        {
            RaceScene(LevelData.StartType.Countdown, race == 0 ? 0.2f : 0.5f);
            Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_WheelHeating", 60));
            Assert.True(((MenuTips)ui.current).tips.Find("WheelHeating").gameObject.activeSelf);
            Assert.True(hud.input.inputAccept);
            proxy.Send(EventIds.GAS, true);
            Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "HudParts", 200));
            Assert.Equal(race, Count("WheelBurned"));
        }
        // After three WheelHeating showings the tip is over. A fourth race, even with wheelTerm 1,
        // stays on the HUD and both counts stay unchanged.
        RaceScene(LevelData.StartType.Countdown, 1f);
        EngineLoop.Frames(60);
        Assert.Equal("HudParts", ui.currentScreen);
        Assert.Equal(3, Count("WheelHeating"));
        Assert.Equal(2, Count("WheelBurned"));
    }

    [Fact]
    public void J57_LaunchRaceShowsStartCountdownAndPressTipsWhileTheHudWaits()
    {
        var welcome = RaceScene(LevelData.StartType.Launch);
        var gray = new PostProcessorParams { saturation = 0f };
        var colors = new List<Color> { Color.red, Color.yellow, Color.green };
        Make<TutorialLaunch>("TutorialLaunch", t => { t.blackWhitePostProcess = gray; t.launchArrowColors = colors; });
        // Within three frames the launch tutorial sets the underground launch flag and disables
        // every control, while the HUD stays up.
        EngineLoop.Frames(3);
        Assert.True(Race.Instance.TutorUndergroundLaunch);
        Assert.Empty(Race.Instance.enabledControls);
        Assert.Equal("HudParts", ui.currentScreen);

        // The start tip enables gas only, pushes the gray params, and hides pause and the desk's
        // back button.
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_LaunchButtonStart", 40));
        Assert.Equal(new[] { Race.Controls.GAS }, Race.Instance.enabledControls);
        Assert.Contains(gray, PostProcessor.instance.paramsStack);
        Assert.False(hud.pauseButton.activeSelf);
        Assert.False(CarInfoDesk.Instance.backButton.gameObject.activeSelf);

        // Gas moves on to the countdown tip and empties the params stack. A frame later the arrow
        // shows green, the last configured colour, and it turns yellow within 200 frames.
        proxy.Send(EventIds.GAS, true);
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_LaunchButtonCountDown", 5));
        Assert.Empty(PostProcessor.instance.paramsStack);
        var arrow = ui.current.transform.Find("Camera/All/LaunchButtonCountDown/Container/arrow_anim/arrow").GetComponent<AnimatedColor>();
        EngineLoop.Frame();
        Assert.Equal(Color.green, arrow.color);
        Assert.True(EngineLoop.RunUntil(() => arrow.color == Color.yellow, 200));

        // The press tip pushes the gray params again. Back on the HUD, time runs at scale 1, the
        // stack is empty, pause and back show again, and each launch tip is recorded once.
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_LaunchButtonPress", 200));
        Assert.Contains(gray, PostProcessor.instance.paramsStack);
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "HudParts", 40));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(PostProcessor.instance.paramsStack);
        Assert.True(hud.pauseButton.activeSelf);
        Assert.True(CarInfoDesk.Instance.backButton.gameObject.activeSelf);
        Assert.Equal(1, Count("LaunchButtonStart"));
        Assert.Equal(1, Count("LaunchButtonCountDown"));
        Assert.Equal(1, Count("LaunchButtonPress"));
    }

    // A race watched to its race stage: whether any tip showed on the way.
    bool TipsDuringRace(LevelData.StartType start)
    {
        // Waits up to 60 frames for a first tip and sends gas once to get past it. Then it watches
        // each frame, at most 300, until the RaceStage runs, and 40 more after that. The
        // non-short-circuit | keeps that last wait running even when a tip was already seen.
        var welcome = RaceScene(start);
        var shown = EngineLoop.RunUntil(() => ui.current is MenuTips, 60);
        proxy.Send(EventIds.GAS, true);
        for (int i = 0; i < 300 && !Running(welcome.next.next); i++)
        {
            EngineLoop.Frame();
            shown |= ui.current is MenuTips;
        }
        return shown | EngineLoop.RunUntil(() => ui.current is MenuTips, 40);
    }

    [Fact]
    public void J57_LaunchTipsComeOnlyInLaunchRacesAndEndAfterTwoShowings()
    {
        StartSettings();
        Kept(Make<TutorialLaunch>("TutorialLaunch", t => { t.blackWhitePostProcess = new PostProcessorParams(); t.launchArrowColors.Add(Color.red); }));
        // A countdown race shows no launch tip, leaves the flag off, and keeps all three controls
        // on.
        Assert.False(TipsDuringRace(LevelData.StartType.Countdown));
        Assert.False(Race.Instance.TutorUndergroundLaunch);
        Assert.Equal(3, Race.Instance.enabledControls.Count);

        // Each launch race records the three launch tips once more. After two races
        // TipNotCompleted is false and a third launch race shows none.
        for (int race = 1; race <= 2; race++)
        {
            Assert.True(TipsDuringRace(LevelData.StartType.Launch));
            Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "HudParts", 40));
            foreach (var tip in new[] { "LaunchButtonStart", "LaunchButtonCountDown", "LaunchButtonPress" })
                Assert.Equal(race, Count(tip));
        }
        Assert.False(TutorialLaunch.TipNotCompleted());
        Assert.False(TipsDuringRace(LevelData.StartType.Launch));
        Assert.False(Race.Instance.TutorUndergroundLaunch);
    }

    // The garage scene: its set-up, the screens and the money desk whose bank button opens the bank.
    CarInfoDesk Garage()
    {
        SceneManager.LoadScene("Garage");
        StartSettings();
        ui = new GameObject("UI").AddComponent<ScreenController>();
        new GameObject("GarageInitializer").AddComponent<GarageInitializer>();
        var desk = new GameObject("Desk").AddComponent<CarInfoDesk>();
        desk.bankButton = new GameObject("Bank").AddComponent<UIButton>();
        // AddMoney sits on the bank button, which the gift tour clicks to open the bank.
        desk.bankButton.gameObject.AddComponent<AddMoney>();
        desk.backButton = new GameObject("Back").AddComponent<UIButton>();
        return desk;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J59_GiftsTourGivesTheBankGiftToAPlayerWhoNeverOpenedTheBankThenLeadsOn(bool blackMarket)
    {
        var desk = Garage();
        // Both tutorial variants get the first level of the Slalom1 sequence as the completed
        // level, and it is marked won before the map opens.
        var slalom = Resources.Load<LevelsSequence>("Levels/Slalom1").levelsSequence[0];
        var gift = Make<MoneyPack>("Gift", p => { p.packName = "Gift"; p.currencyAmount = 1000; });
        var kit = Make<UpgradePack>("Kit", p => p.carClass = InfoCarData.CarClass.Chapter1);
        if (blackMarket)
            Make<TutorialPresentAfterFirstSlalomWithBlackMarket>("Tutorial", t => { t.completedLevel = slalom; t.moneyPresent = gift; });
        else
            Make<TutorialPresentAfterFirstSlalom>("Tutorial", t => { t.completedLevel = slalom; t.moneyPresent = gift; t.startUpgradePack = kit; });
        Settings.Instance.profile.Stats[slalom.name] = new NetworkModel.LevelStats { IsWon = true };
        // Common is read before the gift, so the 1000 can be checked as a difference.
        var common = Money.Balance().common;
        var map = ui.PushScreen<MapScreen>(true);

        // The bank tip comes first, and the bank button then shows the present tip. The small cash
        // button is labelled Gift and can be clicked. Buying it adds the pack's 1000 to common,
        // turns the label back to Cash 5 000, records bankPresent and animates the map's race
        // button.
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_Bank", 100));
        desk.bankButton.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_BankPresent", 10));
        var pack = ui.GetScreen<BankScreen>().transform.Find("Pages/Cash/cash_small").GetComponent<MoneyPackButton>();
        Assert.Equal("Gift", pack.nameLabel.text);
        Assert.True(pack.GetComponent<BoxCollider>().enabled);
        pack.SendMessage("OnClick");
        EngineLoop.Frames(3);
        Assert.Equal(common + 1000, Money.Balance().common);
        Assert.Equal("Cash 5 000", pack.nameLabel.text);
        Assert.Contains("bankPresent", Tips);
        Assert.True(map.raceButton.GetComponent<Animator>().GetBool("anim"));

        // The next tip points to the black market pin or to the upgrade shop. In the black market
        // variant the race button's collider is off, so only the pin leads on.
        var next = blackMarket ? "BlackMarketPin" : "UpgradeShop";
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_" + next, 10));
        EngineLoop.Frame();
        var pin = map.transform.Find("Maps/Chapter1/" + (blackMarket ? "BlackMarket" : "UpgradeShop"));
        Assert.True(pin.GetComponent<BoxCollider>().enabled);
        Assert.Equal(!blackMarket, map.raceButton.GetComponent<BoxCollider>().enabled);
        pin.SendMessage("OnClick");
        if (blackMarket)
        {
            BlackMarketTour();
            // The desk's Back (wired in the garage scene) leads from the upgrades to the map again.
            ui.PopScreen();
            var slalomPin = map.transform.Find("Maps/Chapter1/Slalom");
            Assert.True(slalomPin.GetComponent<BoxCollider>().enabled);
            slalomPin.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_Slalom2", 10));
            return;
        }

        // The upgrade shop is reached through the race button. Its first pack shows the kit given
        // to the tutorial, and the upgrades button ends on the upgrade screen with
        // upgradeShopPresent recorded.
        map.raceButton.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_UpgradeShopPresent", 10));
        var shop = ui.GetScreen<UpgradeShop>();
        shop.uiPacks[0].button.SendMessage("OnClick");
        var show = ui.GetScreen<UpgradeShopShow>();
        Assert.Same(kit, show.pack);
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_UpgradeShopGotoUpgrades", 200));
        Assert.Equal("Street", shop.packs.GetPackByClass(InfoCarData.CarClass.Chapter1)[0].name);
        show.gotoUpgradeButton.SendMessage("OnClick");
        Assert.Equal("UpgradeScreen", ui.currentScreen);
        Assert.Contains("upgradeShopPresent", Tips);
    }

    // The market opened from its pin: one crate bought, Again twice, then Complete to the upgrades.
    // The draw is seeded so that all three crates are blueprints, and the player reads each
    // blueprint popup for 1.5 s before closing it.
    void BlackMarketTour()
    {
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_BlackMarket", 10));
        var market = ui.GetScreen<BlackMarketScreen>();
        Assert.True(market.forTutor);
        var common = Money.Balance().common;
        UnityEngine.Random.InitState(8);
        market.ironX1Pack.button.SendMessage("OnClick");
        var reward = ui.GetScreen<BlackMarketRewardScreen>();
        Assert.Same(reward, ui.current);
        var bought = new List<Reward>(reward.rewards);
        // Again is only offered once its tip shows, and Complete is off meanwhile. Each Again must
        // give a reward not seen before.
        for (int again = 0; again < 2; again++)
        {
            Assert.True(Reveal(() => ui.currentScreen == "MenuTips_BlackMarketRewardAgain" && reward.btnAgain.isEnabled, 600, 1.5f));
            Assert.False(reward.btnComplete.isEnabled);
            reward.btnAgain.SendMessage("OnClick");
            Assert.DoesNotContain(reward.rewards[0], bought);
            bought.Add(reward.rewards[0]);
        }
        Assert.All(bought, r => Assert.Equal(Reward.Type.Blueprint, r.type));
        Assert.Contains("blackMarket", Tips);
        // The three crates cost 900 in all.
        Assert.Equal(common - 900, Money.Balance().common);

        // Complete ends on the upgrade screen, with the map as the previous screen. A frame later
        // both screens have left tutor mode and the bank button is enabled.
        Assert.True(Reveal(() => ui.currentScreen == "MenuTips_BlackMarketComplete" && reward.btnComplete.isEnabled, 600, 1.5f));
        Assert.False(reward.btnAgain.isEnabled);
        reward.btnComplete.SendMessage("OnClick");
        Assert.Equal("UpgradeScreen", ui.currentScreen);
        Assert.Equal("MapScreen", ui.previousScreen);
        EngineLoop.Frame();
        Assert.False(market.forTutor || reward.forTutor);
        Assert.True(CarInfoDesk.Instance.bankButtonEnable);
    }

    [Fact]
    public void J58_MapTipPointsAtItsModeAndAReopenedMapTurnsToTheNewChapter()
    {
        for (int visit = 0; visit < 2; visit++)
        {
            Garage();
            Make<TutorialGameMode>("TutorialGameMode", t => { t.tipType = MenuTips.TipType.Slalom; t.gameMode = MapPin.GameMode.Slalom; });
            Make<TutorialNextMap>("TutorialNextMap");
            var map = ui.PushScreen<MapScreen>(true);
            var maps = map.mapSelector;
            // On the first visit the Slalom tip shows, the current pin is a slalom pin with its
            // collider off, and the race button is on. Race1_1 is then marked won for the second
            // visit.
            if (visit == 0)
            {
                Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_Slalom", 10));
                EngineLoop.Frame();
                Assert.Equal(MapPin.GameMode.Slalom, maps.currentMap.currentPin.gameMode);
                Assert.False(maps.currentMap.currentPin.GetComponent<BoxCollider>().enabled);
                Assert.True(map.raceButton.GetComponent<BoxCollider>().enabled);
                Settings.Instance.profile.Stats["Race1_1"] = new NetworkModel.LevelStats { IsWon = true };
                continue;
            }
            // The reopened map swipes to the second map with initialSwipe set, and the Slalom tip
            // is not recorded again.
            Assert.True(EngineLoop.RunUntil(() => maps.currentMap == maps.maps[1], 100));
            Assert.True(MapScreen.initialSwipe);
            Assert.Equal("MapScreen", ui.currentScreen);
            Assert.Equal(1, Count("Slalom"));
        }
    }

    [Fact]
    public void J58_ResultTipsReactionAfterALaunchLostInATournamentAndUpgradeAfterAListedLevelWon()
    {
        StartSettings();
        var data = Kept(Make<TournamentData>("tournament", t => t.freeRestart = 1));
        Kept(Make<TutorialReactionTime>("TutorialReactionTime"));
        Kept(Make<TutorialKristineLevel>("TutorialKristineLevel", t => t.levels = new List<LevelData> { Kept(Make<LevelData>("Race1")) }));
        // Expected screens in race order: a plain result, the reaction time tip, then the upgrade
        // button tip.
        var shown = new[] { "ResultScreen", "MenuTips_ReactionTime", "MenuTips_ResultScreenUpgradeButton" };
        for (int race = 0; race < 3; race++)
        {
            // Race 1 alone has an opponent, finishing at 10, and is the only one lost. Race 0 is
            // named Race0, outside the listed levels, while races 1 and 2 are Race1, the listed
            // one.
            var welcome = RaceScene(LevelData.StartType.Launch, 0.5f, race == 1 ? 10f : 0f);
            Settings.Instance.levelData.name = race == 0 ? "Race0" : "Race1";
            Tournament.current = new Tournament { tournamentData = data };
            EngineLoop.Frame();
            // Gas is sent once, then LAUNCH ten frames after the RaceStage starts running.
            proxy.Send(EventIds.GAS, true);
            Assert.True(EngineLoop.RunUntil(() => Running(welcome.next.next), 300));
            EngineLoop.Frames(10);
            proxy.Send(EventIds.LAUNCH, true);
            Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == shown[race], 400));
            var result = ui.GetScreen<ResultScreen>();
            Assert.Equal(race != 1, result.raceResult);
            result.garageButton.SendMessage("OnClick");
        }
    }

    [Fact]
    public void J56_FirstRunWaitsForTheStartOrGarageAndIsSkippedForAnUnsupportedSave()
    {
        SceneManager.LoadScene("Intro");
        StartSettings();
        var level = Kept(Make<LevelData>("Tutorial_1", l => l.sceneName = "Tutorial"));
        var first = Make<TutorialFirst>("TutorialFirst", t => { t.firstTutorial = level; Object.DontDestroyOnLoad(t.gameObject); });
        // In the Intro scene the first run waits: three frames later the scene is unchanged. Only
        // the load of the Garage sends it on to the tutorial.
        EngineLoop.Frames(3);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Garage");
        EngineLoop.Frame();
        Assert.True(LoadingDone());
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);

        // A new run, whose save is unsupported.
        Object.DestroyImmediate(first.gameObject);
        SceneManager.LoadScene("Start");
        // With the save marked unsupported, Start goes straight to the garage and no stats entry
        // is made for the tutorial level.
        Settings.SetUnsupportedSave();
        Make<TutorialFirst>("TutorialFirst", t => t.firstTutorial = level);
        EngineLoop.Frames(2);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.False(Settings.Instance.profile.Stats.ContainsKey(level.name));
    }
}
