/*
 * Integration tests for race flows, driven frame by frame through EngineLoop. Each test builds
 * components with Make, chains stages through their next field, starts a Race with StartRace and
 * then steps frames until a given stage is current. Car, Ctrl and Stage build cars, per-car
 * controllers and stages; stages start inactive with their controllers parented under them, so
 * only the race's StagesManager makes them run. Dispose clears static state such as the dependency
 * container, TimeLimit, SloMoManager, Tournament.current and a private MusicPlayer flag, so one
 * test cannot leak into the next. Tests that load a scene wait on LoadingDone before checking it.
 */
using System.Collections.Generic;
using dependency;
using UnityEngine;
using Xunit;

public class RaceTests : EngineTest
{
    public override void Dispose()
    {
        // These resets target state held in statics, which would otherwise outlive the test
        // object. The MusicPlayer field is private and static, so it is reset through reflection
        // with a null target.
        DependencyInjectionExt.GetDefault().Clear();
        TimeLimit.Clear();
        SloMoManager.ResetAll();
        Tournament.current = null;
        typeof(MusicPlayer).GetField("_exiting", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        base.Dispose();
    }

    /// <summary>
    /// Builds a CarDragRace with a PelvaLix.Car and a CarRpmInterpolator whose optimal of 5000 is
    /// the rpm J32 expects after a relay handover. finish is the distance at which the car
    /// finishes; the default of 30 keeps races short, and 1000 is used where a race must not end by
    /// distance.
    /// </summary>
    internal static CarDragRace Car(string driver, bool player = true, float finish = 30f)
    {
        return Make<CarDragRace>(driver, c =>
        {
            c.gameObject.AddComponent<PelvaLix.Car>();
            c.gameObject.AddComponent<CarRpmInterpolator>().optimal = 5000f;
            c.driverName = driver;
            c.isPlayerCar = player;
            c.finishDistance = finish;
        });
    }

    /// <summary>
    /// The GameObject is named after the controller type; carName selects the car to drive, and
    /// race false is used for the steering controller in the relay test.
    /// </summary>
    static T Ctrl<T>(string carName, bool race = true) where T : CarController
    {
        return Make<T>(typeof(T).Name, c => { c.carName = carName; c.raceController = race; });
    }

    /// <summary>
    /// Builds a stage that hands over to next (null makes it the last), with the given controllers,
    /// no generators and a new FollowerBase.
    /// </summary>
    internal static T Stage<T>(StageBase next, params CarController[] ctrls) where T : StageBase
    {
        var stage = Make<T>(typeof(T).Name, s =>
        {
            s.next = next;
            s.controllers = new List<CarController>(ctrls);
            s.generators = new List<ControllerGenerator>();
            s.FollowerAccessor = new GameObject("follower").AddComponent<FollowerBase>();
        });
        // Parenting ties each controller's GameObject to the stage, so a stage that is inactive
        // leaves its controllers inactive too.
        foreach (var c in ctrls)
            c.transform.parent = stage.transform;
        // Stages start inactive so none runs until the race activates it; J31 checks that a stage
        // is inactive again once left.
        stage.gameObject.SetActive(false);
        return stage;
    }

    /// <summary>
    /// Creates one camera as the race's only main camera, registers the cars in the given order and
    /// adds StagesManager, RaceStats and WinConditionalController to the Race object. J36 passes a
    /// null first stage to get a race with no stages.
    /// </summary>
    static Race StartRace(StageBase first, params CarDragRace[] cars)
    {
        var cam = new GameObject("MainCamera").AddComponent<Camera>();
        var race = Make<Race>("Race", r =>
        {
            r.MainCameras = new[] { cam };
            r.cars.AddRange(cars);
            r.firstStage = first;
            r.gameObject.AddComponent<StagesManager>();
            r.gameObject.AddComponent<RaceStats>();
            r.gameObject.AddComponent<WinConditionalController>();
        });
        // One frame lets the new components start; callers check Running(first) or the car holder
        // right after this returns.
        EngineLoop.Frame();
        return race;
    }

    static bool Running(StageBase stage)
    {
        // Depends on a StagesManager being present, so use it only after StartRace.
        return StagesManager.CurrentStages().Contains(stage);
    }

    // The level's race, played to its end against an opponent who finishes at the given distance
    // (the player at 30).
    internal static RaceOver PlayRace(float opponentFinish)
    {
        // The player finishes at 30, and both cars are built alike, so opponentFinish decides the
        // order: J14 expects a loss with 10 and a win with 50.
        var over = Stage<RaceOver>(null);
        var race = Stage<RaceStage>(over, Ctrl<StarterController>("player"), Ctrl<StarterController>("opponent1"));
        StartRace(race, Car("player"), Car("opponent1", false, opponentFinish));
        Assert.True(EngineLoop.RunUntil(() => Running(over), 400));
        return over;
    }

    static void Click(UIButton button)
    {
        // Sends the message the button handles on a click, so its handlers run without any input
        // events.
        button.SendMessage("OnClick");
    }

    [Fact]
    public void J31_StagesRunFromGasPressThroughCountdownAndRaceToTheResult()
    {
        StartSettings();
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        var car = Car("player");
        // Sending events through this proxy stands in for player input.
        var proxy = Make<EventsProxy>("input");
        var over = Stage<RaceOver>(null);
        var race = Stage<RaceStage>(over, Ctrl<StarterController>("player"));
        var countdown = Stage<Countdown>(race);
        countdown.counerInitialValue = 3;
        var welcome = Stage<Welcome>(countdown);
        StartRace(welcome, car);

        Assert.True(Running(welcome));
        // Gas on the welcome stage moves to the countdown within the call itself, before any frame
        // is stepped.
        proxy.Send(EventIds.GAS, true);
        Assert.True(Running(countdown));
        Assert.False(welcome.gameObject.activeSelf);
        // After 130 frames the countdown is still current, and it must hand over to the race
        // within 20 more.
        EngineLoop.Frames(130);
        Assert.True(Running(countdown));
        Assert.True(EngineLoop.RunUntil(() => Running(race), 20));
        // The car has not moved while the countdown ran.
        Assert.Equal(0f, car.distance);

        // RaceOver is reached only after the player passes its finish distance of 30.
        Assert.True(EngineLoop.RunUntil(() => Running(over), 400));
        Assert.True(car.distance >= 30f);
        var stats = RaceStats.Instance.GetCarStats("player");
        Assert.True(stats.success);
        var result = ui.GetScreen<ResultScreen>();
        Assert.Equal("ResultScreen", ui.currentScreen);
        Assert.True(result.raceResult);
        // No controls stay enabled once the race is over.
        Assert.Empty(Race.Instance.enabledControls);
    }

    // A quarter mile from the race scene with the player's current car: its time at the finish.
    static float QuarterMile()
    {
        // Reloading the scene gives each measured run a fresh race, so repeated runs differ only
        // in the car and upgrades. The 2000-frame bound allows for the longer distance.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Race");
        new GameObject("UI").AddComponent<ScreenController>();
        var car = Car("player", true, Opponents.Distance.Lengths[2]);
        var over = Stage<RaceOver>(null);
        StartRace(Stage<RaceStage>(over, Ctrl<StarterController>("player")), car);
        Assert.True(EngineLoop.RunUntil(() => Running(over), 2000));
        return RaceStats.Instance.GetCarStats("player").time;
    }

    [Fact]
    public void J31_AnUpgradeOrABetterCarRunsTheRaceFaster()
    {
        var settings = StartSettings();
        var stock = QuarterMile();
        var upgrades = new UpgradeData2.UpgradeList(settings.currentCar.Upgrades);
        // The engine upgrade goes through Settings before the second run, and the car switch
        // before the third; each run must be faster than the one before.
        upgrades.SetUpgrade(UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeGrade.Street, 0);
        settings.SetupUpgrades(settings.currentCar.Model, upgrades, Settings.TimeType.Basic);
        var upgraded = QuarterMile();
        // The added car is made current so the third run uses it.
        settings.AddCar("nissan_gtr", 1);
        settings.profile.CurrentCar = "nissan_gtr";
        var better = QuarterMile();

        Assert.True(upgraded < stock, upgraded + " < " + stock);
        Assert.True(better < upgraded, better + " < " + upgraded);
    }

    [Fact]
    public void J31_TimeRunningOutSkipsToRaceOverAsALoss()
    {
        var settings = StartSettings();
        // One opponent entry for opponent1, so the level has a rival to lose to.
        settings.levelData = Make<LevelData>("level", l => l.opponentData.Add(new LevelData.OpponentCar("opponent1", "golf_gti", "Rival")));
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        var start = Time.time;
        // The player's finish at 1000 cannot be reached before the 2-second limit, while the
        // opponent finishes at 10, so the race must end through the time limit.
        var car = Car("player", true, 1000f);
        var opponent = Car("opponent1", false, 10f);
        var over = Stage<RaceOver>(null);
        // The stage follower is moved to failFollower and FollowerAccessor is cleared; the loss
        // must then pick the fail follower, as the last checks show.
        over.failFollower = over.FollowerAccessor;
        over.FollowerAccessor = null;
        // An extra RaceStage sits between the race and RaceOver; the time-out must skip it.
        var after = Stage<RaceStage>(over);
        var race = Stage<RaceStage>(after, Ctrl<StarterController>("player"), Ctrl<StarterController>("opponent1"));
        var limit = race.gameObject.AddComponent<TimeLimit>();
        limit.data.timeout = 2f;
        limit.isMainTimeLimit = true;
        StartRace(race, car, opponent);
        // Toggling enabled after StartRace gives the TimeLimit a fresh enable with timeout 2 and
        // isMainTimeLimit already set.
        limit.enabled = false;
        limit.enabled = true;

        Assert.True(EngineLoop.RunUntil(() => Running(over), 200));
        Assert.False(Running(after));
        Assert.False(RaceStats.Instance.GetCarStats("player").success);
        Assert.True(RaceStats.Instance.GetCarStats("opponent1").success);
        Assert.False(ui.GetScreen<ResultScreen>().raceResult);
        Assert.Same(over.failFollower, over.StageFollower(0));
        // Less than 3 seconds of game time passed, so the race ended near the 2-second limit
        // rather than running on.
        Assert.True(Time.time - start < 3f);
    }

    [Fact]
    public void J31_PlayerCrashEndsInGameOverAfterHalfASecond()
    {
        StartSettings();
        new GameObject("UI").AddComponent<ScreenController>();
        var car = Car("player", true, 1000f);
        var opponent = Car("opponent1", false, 1000f);
        var over = Stage<RaceOver>(null);
        // The fail follower starts disabled, so the last check shows that the crash path enables
        // it.
        over.failFollower = new GameObject("failCamera").AddComponent<FollowerBase>();
        over.failFollower.enabled = false;
        var race = Stage<RaceStage>(over, Ctrl<StarterController>("player"), Ctrl<StarterController>("opponent1"));
        StartRace(race, car, opponent);

        // One crash event for the player's car marks the car crashed, sets roadCollision to -1 and
        // flags the stage, all within the call.
        StagesManager.ProcessEvent(StageBase.StageEvent.CarAcciedent, car);
        Assert.True(car.crashed);
        Assert.Equal(-1, car.roadCollision);
        Assert.True(race.playerCrashed);
        // The switch is delayed: the race still runs after 20 frames and must reach RaceOver
        // within 10 more.
        EngineLoop.Frames(20);
        Assert.True(Running(race));
        Assert.True(EngineLoop.RunUntil(() => Running(over), 10));
        Assert.False(RaceStats.Instance.GetCarStats("player").success);
        Assert.Same(over.failFollower, over.StageFollower(0));
        Assert.True(over.failFollower.enabled);
    }

    [Fact]
    public void J31_J14_OnlyARaceWonByTheWinRulesOpensTheNextLevel()
    {
        var settings = StartSettings();
        var chapter = Make<LevelsSequence>("Chapter1");
        // The chapter must survive the scene loads below, which replace the current scene.
        Object.DontDestroyOnLoad(chapter.gameObject);
        foreach (var name in new[] { "Ladder1_1", "Ladder1_2" })
        {
            var level = new GameObject(name).AddComponent<LevelData>();
            level.opponentData.Add(new LevelData.OpponentCar("opponent1", "golf_gti", "Rival"));
            level.transform.parent = chapter.transform;
            chapter.levelsSequence.Add(level);
        }

        // Loading with the first level makes Ladder1_1 the level being played.
        ActionButton.LoadScene("Race", chapter.levelsSequence[0]);
        Assert.True(LoadingDone());
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        // The opponent finishes at 10, before the player. The player still finishes, so its stats
        // show success, yet the result screen shows a loss and Ladder1_2 stays locked. Success
        // alone does not open the next level.
        PlayRace(10f);
        Assert.True(RaceStats.Instance.GetCarStats("player").success);
        Assert.False(ui.GetScreen<ResultScreen>().raceResult);
        Assert.False(settings.profile.Stats["Ladder1_1"].IsWon);
        Assert.False(chapter.LevelIsAvailable("Ladder1_2"));

        ActionButton.LoadScene("Race", chapter.levelsSequence[0]);
        Assert.True(LoadingDone());
        // With the opponent at 50 the player wins, which unlocks Ladder1_2.
        PlayRace(50f);
        Assert.True(chapter.LevelIsAvailable("Ladder1_2"));
    }

    [Fact]
    public void J32_RelayRaceHandsOverToTheNextCarOfTheSide()
    {
        StartSettings();
        new GameObject("UI").AddComponent<ScreenController>();
        // Two player-side cars and one opponent, passed to the race in that order.
        var first = Car("car1");
        var second = Car("car2");
        var opponent = Car("opp", false);
        var steering = Ctrl<TrackSteering>("player", false);
        var relay = Stage<RelayRaceStage>(null, steering, Ctrl<StarterController>("player"));
        StartRace(relay, first, second, opponent);

        // The holder maps "player" to the first car and "opponent1" to the non-player car, whose
        // driver name is opp. One spare car is left on the player side.
        Assert.Same(first, CarDragRace.holder.Resolve("player"));
        Assert.Same(opponent, CarDragRace.holder.Resolve("opponent1"));
        Assert.Equal(1, relay.NumOfSpareCar(true));
        Assert.Same(first, steering.Car);

        // StopCar removes the car from the holder, stops its engine and applies full brake. A
        // crash event for a stopped car then does not count as a player crash.
        relay.StopCar(first, true);
        Assert.Null(CarDragRace.holder.Resolve("player"));
        Assert.False(first.pelvaLix.engineRunning);
        Assert.Equal(1f, first.pelvaLix.brake);
        StagesManager.ProcessEvent(StageBase.StageEvent.CarAcciedent, first);
        Assert.False(relay.playerCrashed);

        // StartNextCar returns the spare car, registers it as player, points steering at it and
        // starts it in first gear at the interpolator's 5000 rpm. With no spare left it returns
        // null.
        Assert.Same(second, relay.StartNextCar(true, true));
        Assert.Same(second, CarDragRace.holder.Resolve("player"));
        Assert.Same(second, steering.Car);
        Assert.Equal(1, second.pelvaLix.gear);
        Assert.Equal(5000f, second.pelvaLix.rpm);
        Assert.Null(relay.StartNextCar(true));

        // Finished ends the relay after a delay: it still runs after 90 frames and is gone 30
        // frames later.
        relay.Finished(false);
        EngineLoop.Frames(90);
        Assert.True(Running(relay));
        EngineLoop.Frames(30);
        Assert.False(Running(relay));
    }

    /// <summary>
    /// Builds a fresh Race scene whose level uses the Launch start type: a countdown from 3, then a
    /// RaceStage, then RaceOver. It returns the countdown, with the UI, input proxy and final stage
    /// as out values. Existing Settings are reused, so repeated calls keep the same profile and
    /// money.
    /// </summary>
    static Countdown LaunchRace(out ScreenController ui, out EventsProxy proxy, out RaceOver over)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Race");
        var settings = Settings.Instance ? Settings.Instance : StartSettings();
        settings.levelData = Make<LevelData>("level", l => l.startType = LevelData.StartType.Launch);
        ui = new GameObject("UI").AddComponent<ScreenController>();
        new GameObject("Desk").AddComponent<CarInfoDesk>();
        var car = Car("player");
        proxy = Make<EventsProxy>("input");
        over = Stage<RaceOver>(null);
        var countdown = Stage<Countdown>(Stage<RaceStage>(over));
        countdown.counerInitialValue = 3;
        StartRace(countdown, car);
        return countdown;
    }

    [Fact]
    public void J33_FalseStartIsForgivenByAFreeStartThenPaidForOrLost()
    {
        ScreenController ui;
        EventsProxy proxy;
        RaceOver over;
        var countdown = LaunchRace(out ui, out proxy, out over);
        // A tournament with one free false start. Its data survives the scene reloads below, and
        // Tournament.current is static, so both persist until Dispose.
        var data = Make<TournamentData>("tournament", t => t.freeFalseStart = 1);
        Object.DontDestroyOnLoad(data.gameObject);
        Tournament.current = new Tournament { tournamentData = data };

        // LAUNCH during the countdown is a false start: it opens FalseStartScreen and counts one
        // false start.
        proxy.Send(EventIds.LAUNCH, true);
        var screen = ui.GetScreen<FalseStartScreen>();
        Assert.Equal("FalseStartScreen", ui.currentScreen);
        Assert.Equal(1, Tournament.current.falseStartCount);
        // While the free start is unused, only the booster button shows and cancel is disabled.
        Assert.True(screen.useBooster.gameObject.activeSelf);
        Assert.False(screen.payAndRelaunch.gameObject.activeSelf);
        Assert.False(screen.cancel.isEnabled);
        Assert.Equal("USE 1/1", screen.buttonText.text);
        // While the screen is open the countdown stays current, even after 200 frames.
        EngineLoop.Frames(200);
        Assert.True(Running(countdown));
        // Using the free start reloads the Race scene; no race exists after loading until
        // LaunchRace builds one again.
        Click(screen.useBooster);
        Assert.True(LoadingDone());
        Assert.False(Race.IsRace());
        Assert.Equal("Race", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        countdown = LaunchRace(out ui, out proxy, out over);
        proxy.Send(EventIds.LAUNCH, true);
        screen = ui.GetScreen<FalseStartScreen>();
        // The free start is spent, so the screen offers paying, at a price of 3.
        Assert.False(screen.useBooster.gameObject.activeSelf);
        Assert.Equal("3", screen.priceText.text);
        EngineLoop.Frame();
        // Spend premium down to 2 so the price of 3 cannot be paid. For example, a balance of 10
        // spends 8 and leaves 2; a balance below 3 is left as it is.
        var premium = global::Money.Balance().premium;
        if (premium >= 3)
            new global::Money(0, premium - 2).SpendIt(global::Money.SpendType.Styling);
        // Without enough premium the click opens the bank screen and does not set LaunchRestart.
        Click(screen.payAndRelaunch);
        Assert.Equal(ScreenController.BankScreenName, ui.currentScreen);
        Assert.False(Tournament.current.LaunchRestart);

        ui.PopScreenTo<FalseStartScreen>();
        // With 3 more premium the payment succeeds: LaunchRestart is set and exactly 3 is taken,
        // for example 5 before and 2 after.
        global::Money.AddIt(new global::Money(0, 3));
        premium = global::Money.Balance().premium;
        Click(screen.payAndRelaunch);
        Assert.True(Tournament.current.LaunchRestart);
        Assert.Equal(premium - 3, global::Money.Balance().premium, 3);
        Assert.True(LoadingDone());
        Assert.False(Race.IsRace());

        countdown = LaunchRace(out ui, out proxy, out over);
        proxy.Send(EventIds.LAUNCH, true);
        EngineLoop.Frame();
        // Cancelling on the third false start ends the race at once and counts one tournament
        // defeat.
        Click(ui.GetScreen<FalseStartScreen>().cancel);
        Assert.True(Running(over));
        Assert.Equal(1, Tournament.current.defeatCount);
    }

    [Fact]
    public void J33_LaunchAfterZeroIsTheReactionTimeAndWithoutATournamentAFalseStartLoses()
    {
        ScreenController ui;
        EventsProxy proxy;
        RaceOver over;
        var countdown = LaunchRace(out ui, out proxy, out over);
        // The launch comes 10 frames after the countdown ends. The recorded reaction time must
        // equal 0.2 when both are rounded to one decimal place.
        Assert.True(EngineLoop.RunUntil(() => !Running(countdown), 200));
        EngineLoop.Frames(10);
        proxy.Send(EventIds.LAUNCH, true);
        Assert.Equal(0.2f, RaceStats.Instance.GetCarStats("player").reactionTime, 1);

        countdown = LaunchRace(out ui, out proxy, out over);
        // Tournament.current is null here, so a false start goes straight to RaceOver and no
        // FalseStartScreen is created.
        proxy.Send(EventIds.LAUNCH, true);
        Assert.True(Running(over));
        Assert.Null(ui.GetScreen<FalseStartScreen>());
    }

    [Fact]
    public void J34_PerCarControllersDriveLimitAndJump()
    {
        var car = Car("player");
        var starter = Ctrl<StarterController>("player");
        // On activation the starter is set to 1. After 11 frames it is released and the car holds
        // full throttle with rpm at the rev limiter.
        starter.SetActive(true);
        Assert.Equal(1f, car.pelvaLix.starter);
        EngineLoop.Frames(11);
        Assert.Equal(0f, car.pelvaLix.starter);
        Assert.Equal(1f, car.pelvaLix.accelerate);
        Assert.Equal(car.pelvaLix.engineRevLimiter, car.pelvaLix.rpm);
        // Toggling the controller before its 11 frames pass and clearing the throttle by hand
        // leaves the throttle at 0. A deactivated starter applies nothing later.
        starter.SetActive(false);
        starter.SetActive(true);
        car.pelvaLix.accelerate = 0f;
        starter.SetActive(false);
        EngineLoop.Frames(11);
        Assert.Equal(0f, car.pelvaLix.accelerate);

        var limiter = Ctrl<SpeedLimiter>("player");
        limiter.reducedAcc = 0.5f;
        limiter.reducedAccDuration = 1f;
        limiter.SetActive(true);
        // After OnRaceStart, throttle is held at reducedAcc 0.5 for about reducedAccDuration, then
        // back at 1 within 50 frames.
        limiter.OnRaceStart();
        EngineLoop.Frames(2);
        Assert.Equal(0.5f, car.pelvaLix.accelerate);
        EngineLoop.Frames(50);
        Assert.Equal(1f, car.pelvaLix.accelerate);
        // Speed is set in km/h from mph at 1.609344 km per mile. 50 mph (about 80.5 km/h) is above
        // the 20 mph limit and must give no throttle and full brake. 10 mph is below it and gives
        // full throttle and no brake.
        limiter.fixedSpeedMPH = 20f;
        car.pelvaLix.speedKMH = 50f * 1.609344f;
        EngineLoop.Frame();
        Assert.Equal(0f, car.pelvaLix.accelerate);
        Assert.Equal(1f, car.pelvaLix.brake);
        car.pelvaLix.speedKMH = 10f * 1.609344f;
        EngineLoop.Frame();
        Assert.Equal(0f, car.pelvaLix.brake);
        Assert.Equal(1f, car.pelvaLix.accelerate);
        limiter.SetActive(false);

        var proxy = Make<EventsProxy>("input");
        var jump = Ctrl<TurboJump>("player");
        // The single jump needs an accumulated power of 1 and has a flat force of 1; the balancer
        // and forward-impulse curves are zero. The listener records every charge value reported.
        jump.chargeSpeed = 2f;
        jump.jumps.Add(new TurboJump.JumpInfo { accumulatedPower = 1f, force = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)) });
        jump.balancer = new AnimationCurve(new Keyframe(0f, 0f));
        jump.forwardImpulse = new AnimationCurve(new Keyframe(0f, 0f));
        var charges = new List<float>();
        jump.Add(charges.Add);
        jump.SetActive(true);
        proxy.Send(EventIds.TURBO, true);
        Assert.True(car.IsTurboChargeActive);
        EngineLoop.Frames(40);
        // After 40 frames of held TURBO the last reported charge exceeds the jump's required power
        // of 1.
        Assert.True(charges[charges.Count - 1] > 1f);
        // The scene stores layer numbers: 8 is the project's RoadCollision layer, 9 its JumpTrigger.
        var road = new GameObject("road") { layer = 8 }.AddComponent<BoxCollider>();
        // A road collider leaves the charge untouched and gives no upward speed.
        car.SendMessage("OnTriggerEnter", road);
        EngineLoop.Frames(3);
        Assert.True(charges[charges.Count - 1] > 1f);
        Assert.Equal(0f, car.rigidbody.velocity.y);
        var ramp = new GameObject("ramp") { layer = 9 }.AddComponent<BoxCollider>();
        // A jump trigger spends the charge, reporting 0, and lifts the car.
        car.SendMessage("OnTriggerEnter", ramp);
        EngineLoop.Frames(3);
        Assert.Equal(0f, charges[charges.Count - 1]);
        Assert.True(car.rigidbody.velocity.y > 0f);

        // Two lanes at x 0 and x 5. The rival at x 5 must be aligned to lane 1 with zero steering,
        // to three decimals.
        Make<TrackControl>("Track", t => t.tracks = new[] { Lane("left", 0), Lane("right", 5) });
        var rival = Car("opponent1", false);
        rival.transform.position = new Vector3(5, 0, 10);
        EngineLoop.Frame();
        var aligner = Ctrl<TrackAligner>("opponent1");
        aligner.asCarObstacle = true;
        aligner.SetActive(true);
        aligner.OnRaceStart();
        EngineLoop.Frame();
        Assert.Equal(1, rival.desiredTrack.trackId);
        Assert.Equal(0f, rival.pelvaLix.steer, 3);
    }

    [Fact]
    public void J35_QuickTimeEventsSucceedFailAndReportThroughCallbacks()
    {
        // The callbacks record every started action and every result; successEventDelay holds back
        // the success report.
        var callbacks = Make<QteCallbacks>("qte", c => c.successEventDelay = 0.5f);
        var started = new List<QteAction>();
        var results = new List<bool>();
        callbacks.onStart = started.Add;
        callbacks.onFinish = (a, ok, progress) => results.Add(ok);
        var actor = new GameObject("actor").AddComponent<BoxCollider>();

        // Only a press of a listed control counts. LAUNCH leaves the action active, while GAS
        // succeeds at once.
        var press = new QteAction { duration = 2f, callback = callbacks };
        press.controls.Add(Race.Controls.GAS);
        press.Start(actor);
        Assert.Single(started);
        Assert.Equal(QteAction.State.Active, press.Update(0.5f));
        Assert.Equal(QteAction.State.Active, press.ProcessPress(Race.Controls.LAUNCH, true, 1f));
        Assert.Equal(QteAction.State.Success, press.ProcessPress(Race.Controls.GAS, true, 1f));
        // The success is not reported when it happens; it arrives only after frames have passed.
        Assert.Empty(results);
        EngineLoop.Frames(30);
        Assert.Equal(new[] { true }, results);

        var repeat = new QteAction { mode = QteAction.Mode.Repeat, duration = 9f, callback = callbacks };
        repeat.repeatInfo = new List<QteAction.RepeatInfo> { new QteAction.RepeatInfo { firstPressIn = 0.5f, duration = 1f, frequency = 4f } };
        // Start replaces the action's duration of 9 with the phase duration of 1.
        repeat.Start(actor);
        Assert.Equal(1f, repeat.duration);
        // Trace: one press at 0.4, active at 0.6, failed at 0.7 with no further presses. The
        // failure is reported right away, after the earlier success.
        Assert.Equal(QteAction.State.Active, repeat.Update(0.4f));
        repeat.ProcessPress(Race.Controls.GAS, true, 1f);
        Assert.Equal(QteAction.State.Active, repeat.Update(0.2f));
        Assert.Equal(QteAction.State.Fail, repeat.Update(0.1f));
        Assert.Equal(new[] { true, false }, results);

        var phases = new QteAction { mode = QteAction.Mode.Repeat };
        phases.repeatInfo = new List<QteAction.RepeatInfo> { new QteAction.RepeatInfo { firstPressIn = 0.5f, duration = 1f, frequency = 2f }, new QteAction.RepeatInfo { duration = 1f, frequency = 8f } };
        phases.Start(actor);
        var state = QteAction.State.Active;
        // Steps 0.3 at a time with one press per step until the state leaves Active; the test
        // expects that state to be Fail.
        while (state == QteAction.State.Active)
        {
            state = phases.Update(0.3f);
            phases.ProcessPress(Race.Controls.GAS, true, 1f);
        }
        Assert.Equal(QteAction.State.Fail, state);

        // Built from a template action. Trace: 1.5 idle, 0.5 held, released for 0.6, then held
        // again. The action is still active after 0.5 of the second hold and succeeds after 1.1,
        // within the 5-second duration.
        var hold = new QteAction(new QteAction { mode = QteAction.Mode.LongPress, duration = 5f, longPressureTime = 1f });
        hold.Start(actor);
        Assert.Equal(QteAction.State.Active, hold.Update(1.5f));
        hold.ProcessPress(Race.Controls.GAS, true, 1f);
        Assert.Equal(QteAction.State.Active, hold.Update(0.5f));
        hold.ProcessPress(Race.Controls.GAS, false, 0f);
        Assert.Equal(QteAction.State.Active, hold.Update(0.6f));
        hold.ProcessPress(Race.Controls.GAS, true, 1f);
        Assert.Equal(QteAction.State.Active, hold.Update(0.5f));
        Assert.Equal(QteAction.State.Success, hold.Update(0.6f));
        var idle = new QteAction { mode = QteAction.Mode.LongPress, duration = 1f, longPressureTime = 0.5f };
        idle.Start(actor);
        // Without presses, a long-press action fails once its duration passes, and so does a plain
        // action.
        Assert.Equal(QteAction.State.Fail, idle.Update(1.5f));
        var timed = new QteAction { duration = 1f };
        timed.Start(actor);
        Assert.Equal(QteAction.State.Fail, timed.Update(1.5f));
    }

    [Fact]
    public void J36_CameraStackAndScriptedLaneChange()
    {
        SloMoManager.ForceDeactivate(false);
        Make<PostProcessor>("post");
        var car = Car("player", true, 1000f);
        // A race with no stages, used only for its main camera.
        var race = StartRace(null, car);
        var main = race.MainCameras[0];
        var qte = Make<Camera>("qteCam", c => c.transform.position = new Vector3(1, 2, 3));
        int on = 0, off = 0;
        // Push takes effect after a frame. Before it the main camera is on top; after it the qte
        // camera is on top, the on callback has run once, and the main camera sits at the qte
        // camera's position.
        var state = CamerasStack.Push(qte, 0, () => on++, () => off++);
        Assert.Same(main, CamerasStack.Top(0));
        EngineLoop.Frame();
        Assert.Same(qte, CamerasStack.Top(0));
        Assert.True(state.virtualState);
        Assert.Equal(1, on);
        Assert.Equal(new Vector3(1, 2, 3), main.transform.position);
        // Pop likewise takes effect after a frame and runs the off callback once.
        CamerasStack.Pop(qte, 0);
        EngineLoop.Frame();
        Assert.Same(main, CamerasStack.Top(0));
        Assert.False(state.virtualState);
        Assert.Equal(1, off);

        Make<SplinesCollision>("road");
        car.rigidbody.velocity = new Vector3(0, 0, 10);
        var mover = car.gameObject.AddComponent<RearrangeController>();
        bool done = false;
        // While the move runs, the controller is the car's rearrange, Time.timeScale is 0.5 and
        // the rear-left wheel has no friction.
        mover.Activate(car, new Vector3(4, 0, 20), Vector3.forward, 0.3f, 0.3f, 0.5f, null, null, null, 45, () => done = true);
        Assert.Same(mover, car.rearrange);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0f, car.pelvaLix.GetWheel(PelvaLix.WheelIndex.RL).frictionMultiplier);
        // On completion the callback has run, the car is within 0.5 of the target, time scale and
        // friction are back to 1, and the speed of 10 is kept.
        Assert.True(EngineLoop.RunUntil(() => done, 300));
        Assert.True((car.transform.position - new Vector3(4, 0, 20)).magnitude < 0.5f);
        Assert.Null(car.rearrange);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, car.pelvaLix.GetWheel(PelvaLix.WheelIndex.RL).frictionMultiplier);
        Assert.Equal(10f, car.rigidbody.velocity.magnitude, 1);
    }

    /// <summary>
    /// A straight lane 100 long along z at the given x.
    /// </summary>
    static CachedSpline Lane(string name, float x) => TrackTests.Lane(name, new Vector3(x, 0, 0), new Vector3(x, 0, 100));

    [Fact]
    public void J42_AlternativeFinishMarksSuccessAndFailBranches()
    {
        var left = Lane("left", 0);
        var right = Lane("right", 5);
        var stray = Lane("stray", 10);
        // Only left and right are registered tracks; stray appears in the ok list but not in
        // TrackControl.
        Make<TrackControl>("Track", t => t.tracks = new[] { left, right });
        var marker = new GameObject("finish").transform;
        marker.position = new Vector3(2, 0, 80);
        // One marker at z 80 on lanes 100 long. left is in both the ok and fail lists.
        var finish = Make<AlternativeFinish>("alt", a => a.finishes = new List<AlternativeFinish.FinishInfo>
        {
            new AlternativeFinish.FinishInfo { finish = marker, okFinish = new List<CachedSpline> { left, stray }, failFinish = new List<CachedSpline> { right, left } }
        });
        EngineLoop.Frame();

        bool ok;
        float dist;
        // Track 0 is left. At 0.9 it is past the marker and counts as ok despite also being in the
        // fail list. At 0.5 it has not finished.
        Assert.True(finish.Finished(0, 0.9f, out ok));
        Assert.True(ok);
        Assert.False(finish.Finished(0, 0.5f, out ok));
        // Track 1 is right, finished at 0.85 on a fail branch. Index -1 never finishes.
        Assert.True(finish.Finished(1, 0.85f, out ok));
        Assert.False(ok);
        Assert.False(finish.Finished(-1, 0.9f, out ok));
        // From 0.5 the marker at 0.8 is predicted 0.8 - 0.5 = 0.3 ahead.
        Assert.True(finish.PredictFinish(0, 0.5f, out ok, out dist));
        Assert.Equal(0.3f, dist, 3);
    }

    [Fact]
    public void J43_SplitRaceStartsWithTwoProfileCars()
    {
        var settings = StartSettings();
        // The 2 passed here comes back as the second player's PresetId.
        settings.AddCar("nissan_gtr", 2);
        var gtr = settings.GetMyCar("nissan_gtr");
        // The car's rating is filled in over the next frames. The loop waits until it is positive
        // so the last check compares a real value.
        Assert.True(EngineLoop.RunUntil(() => gtr.Rating > 0, 10));
        var level = Make<LevelData>("level", l => l.sceneName = "SplitRace");
        // The starter begins loading the level's scene within one frame.
        Make<SplitRaceStarter>("starter", s => { s.car1 = "ford_focus_rs"; s.car2 = "nissan_gtr"; s.levelData = level; });
        EngineLoop.Frame();
        Assert.True(LoadingDone());

        Assert.Equal("SplitRace", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The level data in use is a new object rather than the one passed in. It runs in split
        // screen as player1 and player2, with the second player on the added car, its preset and
        // its rating.
        var split = Settings.Instance.levelData;
        Assert.NotSame(level, split);
        Assert.True(split);
        Assert.True(Settings.SplitScreen);
        Assert.Equal(new[] { "player1", "player2" }, split.playerData.ConvertAll(p => p.playerName));
        Assert.Equal("nissan_gtr", split.playerData[1].carName);
        Assert.Equal(2, split.playerData[1].PresetId);
        Assert.Equal(gtr.Rating, split.playerData[1].RuntimeRating);
    }
}
