using System.Collections.Generic;
using dependency;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : EngineTest
{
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

    static List<string> Tips => Settings.Instance.profile.CareerData.TipsShowed;

    static int Count(string tip) => Tips.FindAll(t => t == tip).Count;

    // A race scene as the race stages build it: the HUD on screen, the player's car, Welcome (with a
    // camera flyover), Countdown, RaceStage and RaceOver. The race starts on the next frame.
    Welcome RaceScene(LevelData.StartType start, float wheelTerm = 0f)
    {
        SceneManager.LoadScene("Race");
        if (!Settings.Instance)
            StartSettings();
        Settings.Instance.levelData = Make<LevelData>("level", l => l.startType = start);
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
        var starter = Make<StarterController>("starter", c => { c.carName = "player"; c.raceController = true; });
        var countdown = RaceTests.Stage<Countdown>(RaceTests.Stage<RaceStage>(RaceTests.Stage<RaceOver>(null), starter));
        countdown.counerInitialValue = 3;
        var welcome = RaceTests.Stage<Welcome>(countdown);
        welcome.FollowerAccessor.gameObject.AddComponent<CutSceneCameraFlyover>().duration = 0.5f;
        var cam = new GameObject("MainCamera").AddComponent<Camera>();
        Make<Race>("Race", r =>
        {
            r.MainCameras = new[] { cam };
            r.cars.Add(car);
            r.firstStage = welcome;
            r.gameObject.AddComponent<StagesManager>();
            r.gameObject.AddComponent<RaceStats>();
            r.gameObject.AddComponent<WinConditionalController>();
        });
        return welcome;
    }

    static bool Running(StageBase stage) => StagesManager.instance && StagesManager.CurrentStages().Contains(stage);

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
        var level = Kept(Make<LevelData>("Tutorial_1", l => l.sceneName = "Tutorial"));
        Make<TutorialFirst>("TutorialFirst", t => { t.firstTutorial = level; Object.DontDestroyOnLoad(t.gameObject); });
        Assert.True(LoadingDone());
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Same(level, Settings.Instance.levelData);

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
        Tournament.current = new Tournament { tournamentData = Kept(Make<TournamentData>("tournament")) };
        EngineLoop.Frames(60);
        Assert.Equal("HudParts", ui.currentScreen);
        Assert.DoesNotContain("WheelHeating", Tips);

        Tournament.current = null;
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
        EngineLoop.Frames(3);
        Assert.True(Race.Instance.TutorUndergroundLaunch);
        Assert.Empty(Race.Instance.enabledControls);
        Assert.Equal("HudParts", ui.currentScreen);

        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_LaunchButtonStart", 40));
        Assert.Equal(new[] { Race.Controls.GAS }, Race.Instance.enabledControls);
        Assert.Contains(gray, PostProcessor.instance.paramsStack);
        Assert.False(hud.pauseButton.activeSelf);
        Assert.False(CarInfoDesk.Instance.backButton.gameObject.activeSelf);

        proxy.Send(EventIds.GAS, true);
        Assert.True(EngineLoop.RunUntil(() => ui.currentScreen == "MenuTips_LaunchButtonCountDown", 5));
        Assert.Empty(PostProcessor.instance.paramsStack);
        var arrow = ui.current.transform.Find("Camera/All/LaunchButtonCountDown/Container/arrow_anim/arrow").GetComponent<AnimatedColor>();
        EngineLoop.Frame();
        Assert.Equal(Color.green, arrow.color);
        Assert.True(EngineLoop.RunUntil(() => arrow.color == Color.yellow, 200));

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
        Kept(Make<TutorialLaunch>("TutorialLaunch", t => t.blackWhitePostProcess = new PostProcessorParams()));
        Assert.False(TipsDuringRace(LevelData.StartType.Countdown));
        Assert.False(Race.Instance.TutorUndergroundLaunch);
        Assert.Equal(3, Race.Instance.enabledControls.Count);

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

    [Fact]
    public void J56_FirstRunWaitsForTheStartOrGarageAndIsSkippedForAnUnsupportedSave()
    {
        SceneManager.LoadScene("Intro");
        StartSettings();
        var level = Kept(Make<LevelData>("Tutorial_1", l => l.sceneName = "Tutorial"));
        Make<TutorialFirst>("TutorialFirst", t => { t.firstTutorial = level; Object.DontDestroyOnLoad(t.gameObject); });
        EngineLoop.Frames(3);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Garage");
        EngineLoop.Frame();
        Assert.True(LoadingDone());
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("Start");
        Settings.SetUnsupportedSave();
        Make<TutorialFirst>("TutorialFirst", t => t.firstTutorial = level);
        EngineLoop.Frames(2);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.False(Settings.Instance.profile.Stats.ContainsKey(level.name));
    }
}
