/*
 * Tests media and ad features: the music player's controller stack and cross-fades, music chosen
 * per race type, traffic horns, rewarded videos, banners and Ogury, the sign-in error box, and
 * loading screens with comics, phrases and queued scenes. MusicPlayer keeps its stack in static
 * state that outlives a test, so the constructor and Dispose both reset it through reflection
 * before and after each test. Music builds a controller with a priority and a short switch time,
 * Heard reports which clip can be heard, and Logs records everything logged while an action runs.
 * Most tests step EngineLoop a set number of frames so fades and scene loads can finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MediaTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test as well as in
    /// Dispose.
    /// </summary>
    public MediaTests() => ResetMusicPlayer();

    public override void Dispose()
    {
        base.Dispose();
        ResetMusicPlayer();
    }

    // The player lives for the whole run of the game; a test's teardown must not end it for the next test.
    static void ResetMusicPlayer()
    {
        // Reads the private static fields by name; if either is renamed, GetField returns null and
        // the call throws.
        typeof(MusicPlayer).GetField("_exiting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        ((List<MusicController>)typeof(MusicPlayer).GetField("stack", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>
    /// Every controller made here switches music over 0.2 seconds; a call with no clips gives a
    /// controller that plays nothing.
    /// </summary>
    static MusicController Music(string name, int priority, params AudioClip[] clips) => Make<MusicController>(name, c =>
    {
        c.priority = priority;
        c.musicSwitchTime = 0.2f;
        c.musicClips = clips.ToList();
    });

    /// <summary>
    /// The default length of 0 gives a clip that never needs to turn over to the next track.
    /// </summary>
    static AudioClip Clip(string name, float length = 0f) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Returns the loudest music source that is playing at a volume above zero, or null if none is,
    /// so during a cross-fade the stronger side counts.
    /// </summary>
    static AudioSource Heard() => MusicPlayer.Instance.GetComponentsInChildren<AudioSource>().Where(t => t.isPlaying && t.volume > 0f).OrderByDescending(t => t.volume).FirstOrDefault();

    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The handler is removed in finally so a failing action does not leave it attached to later
    /// tests.
    /// </summary>
    static List<string> Logs(Action run)
    {
        var logs = new List<string>();
        Application.LogCallback log = (c, s, t) => logs.Add(c);
        Application.logMessageReceived += log;
        try
        {
            run();
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        return logs;
    }

    [Fact]
    public void J53_RewardedVideoWithNoVideoAvailableReportsTimeOut()
    {
        var results = new List<bool>();
        // The first request stays unanswered for 10 frames.
        RewardedVideoManager.Show(results.Add, false);
        EngineLoop.Frames(10);
        Assert.Empty(results);

        // A second request while the first is pending is answered false at once.
        RewardedVideoManager.Show(results.Add, false);
        Assert.Equal(new[] { false }, results);

        // The first request's answer, true, arrives only after more frames, and both ad services
        // are set up by then.
        EngineLoop.Frames(20);
        Assert.Equal(new[] { false, true }, results);
        Assert.True(AdColony.configured);
        Assert.True(UnityEngine.Advertisements.Advertisement.isInitialized);
    }

    [Theory]
    [InlineData(true, NetworkReachability.ReachableViaLocalAreaNetwork, false)]
    [InlineData(false, NetworkReachability.NotReachable, true)]
    [InlineData(true, NetworkReachability.NotReachable, false)]
    public void RewardedVideoGivesTheRewardOnFailureOnlyWhenFullAdsAreNotRequired(bool requireFullAds, NetworkReachability net, bool rewarded)
    {
        // Reachability is restored in finally because it is global and other tests expect the
        // local network.
        Application.internetReachability = net;
        try
        {
            var results = new List<bool>();
            RewardedVideoManager.Show(results.Add, requireFullAds);
            // Waits up to 100 frames for the single answer; the three cases show a failed video
            // still rewards only when full ads are not required.
            EngineLoop.RunUntil(() => results.Count > 0, 100);
            Assert.Equal(new[] { rewarded }, results);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void RewardedVideoProvidersReportTheirFailures()
    {
        var seen = new List<RewardedVideoShowResult>();
        // The AdColony provider refuses to show and reports nothing.
        Assert.False(RewardedVideoProvider<AdColonyProvider>.instance.ShowVideo(seen.Add));
        Assert.Empty(seen);

        // The Unity Ads provider accepts the request and then reports Failed.
        Assert.True(RewardedVideoProvider<UnityAdsProvider>.instance.ShowVideo(seen.Add));
        Assert.Equal(new[] { RewardedVideoShowResult.Failed }, seen);
    }

    [Fact]
    public void J54_BannersFailToLoadAndHideAndOguryRunsOnce()
    {
        var shown = new List<string>();
        Action<bool> admob = ok => shown.Add("admob " + ok);
        Action<bool> fb = ok => shown.Add("fb " + ok);
        AdMobManager.onShow += admob;
        AudienceNetworkBanner.onShow += fb;
        try
        {
            AdMobManager.ShowBanner();
            // Showing twice gives one AdMob callback and leaves a single manager, so repeated
            // calls reuse the shown banner.
            AdMobManager.ShowBanner();
            AudienceNetworkBanner.ShowBanner();
            Assert.Equal(new[] { "admob False", "fb False" }, shown);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AdMobManager>());

            // Hiding removes both banner objects from the scene.
            AdMobManager.HideBanner();
            AudienceNetworkBanner.HideBanner();
            Assert.Null(GameObject.Find("AdMobManager"));
            Assert.Null(GameObject.Find("AudienceNetworkBanner"));
        }
        finally
        {
            AdMobManager.onShow -= admob;
            AudienceNetworkBanner.onShow -= fb;
        }

        var logs = Logs(() =>
        {
            var first = new GameObject("Ogury").AddComponent<Ogury>();
            var second = new GameObject("Ogury2").AddComponent<Ogury>();
            EngineLoop.Frame();
            Assert.Same(first, Ogury.instance);
            // The second Ogury is destroyed, so its Unity null check is false, while the first
            // stays the instance.
            Assert.False(second);
        });
        // The Ogury lines are expected in this order, with nothing else logged meanwhile.
        Assert.Equal(new[] { "Ogury inited!", "Ogury show ads", "Ogury onAdNotFound" }, logs);
    }

    [Fact]
    public void J55_SignInFailureShowsTheErrorBox()
    {
        new GameObject("Social").AddComponent<SocialHelper>();
        var screens = new GameObject("UI").AddComponent<ScreenController>();
        // Garage is pushed first so there is a screen to return to after the error box closes.
        screens.PushScreen(Child<IScreen>(screens, "Garage"), false, false);
        var button = new GameObject("Connect").AddComponent<UIButton>();
        var connect = Make<ConnectToSocial>("ConnectToSocial", c =>
        {
            // On Android the connect button stays visible.
            c.platform = RuntimePlatform.Android;
            c.button = button;
            c.errorText = "Could not sign in";
        });
        EngineLoop.Frame();
        Assert.True(button.gameObject.activeSelf);

        button.SendMessage("OnClick");
        // Two frames let the sign-in attempt fail and the error box appear.
        EngineLoop.Frames(2);

        var box = Assert.IsType<MsgBox>(screens.current);
        Assert.Equal("Could not sign in", box.label.text);
        // The progress popup is gone once the error shows, and the button remains for another try.
        Assert.False(screens.ScreenInStack<ProgressPopup>());
        Assert.True(button.gameObject.activeSelf);
        box.button.SendMessage("OnClick");
        Assert.Equal("Garage", screens.currentScreen);

        var other = Make<ConnectToSocial>("Other", c =>
        {
            // A ConnectToSocial set up for iPhone is expected to switch its own object off.
            c.platform = RuntimePlatform.IPhonePlayer;
            c.button = new GameObject("b").AddComponent<UIButton>();
        });
        Assert.False(other.gameObject.activeSelf);
    }

    [Fact]
    public void J29_MusicFollowsTheTopControllerWithCrossFades()
    {
        var settings = StartSettings();
        var menu = Music("Menu", 100, Clip("menu"));
        // Fifteen frames give each switch time to fade fully in.
        EngineLoop.Frames(15);
        Assert.Equal("menu", Heard().clip.name);
        Assert.Equal(1f, Heard().volume);

        // The higher priority, 200, takes over from the menu's 100.
        var race = Music("Race", 200, Clip("race"));
        EngineLoop.Frames(15);
        Assert.Equal("race", Heard().clip.name);
        Assert.Equal("Race", MusicPlayer.Instance.CurrentController);

        // Lobby's priority of 50 is below the menu's 100, so removing Race brings back the menu
        // and not the latest controller.
        Music("Lobby", 50, Clip("lobby"));
        race.enabled = false;
        EngineLoop.Frames(15);
        Assert.Equal("menu", Heard().clip.name);

        // Turning music off in settings is expected to silence every source in one frame.
        settings.musicEnabled = false;
        EngineLoop.Frame();
        Assert.Null(Heard());
    }

    [Fact]
    public void MusicTurnsTracksOverAndKeepsStackRules()
    {
        StartSettings();
        var first = Music("First", 100, Clip("a", 1f), Clip("b", 1f));
        // Its id is set after creation; the SameId controller below reuses it.
        first.id = 3;
        EngineLoop.Frames(15);
        var start = Heard().clip.name;
        // The clips are one second long, so after 35 more frames the other clip is expected to be
        // playing.
        EngineLoop.Frames(35);
        Assert.Equal(start == "a" ? "b" : "a", Heard().clip.name);

        // A controller with the same id and priority 500 is expected not to take over: after
        // Silence goes, First is current and not SameId.
        Make<MusicController>("SameId", c => { c.id = 3; c.priority = 500; c.musicClips = new List<AudioClip> { Clip("x") }; });
        // A clip-less controller at priority 300 silences everything below it.
        var silence = Music("Silence", 300);
        EngineLoop.Frames(15);
        Assert.Null(Heard());

        silence.enabled = false;
        EngineLoop.Frames(15);
        Assert.Contains(Heard().clip.name, new[] { "a", "b" });
        Assert.Equal("First", MusicPlayer.Instance.CurrentController);
    }

    [Fact]
    public void MusicSelectorLoadsTheRaceTypesMusicOrEnablesItsOwn()
    {
        var settings = StartSettings();
        settings.levelData = new GameObject("Level").AddComponent<LevelData>();
        settings.levelData.raceType = LevelData.RaceType.Slalom;
        // Race-type music prefab; the selector is expected to load it when the race type matches.
        var slalom = Prefab.Read("{\"name\": \"SlalomMusic\", \"components\": [{\"type\": \"MusicController\"}]}");
        slalom.GetComponent<MusicController>().musicClips = new List<AudioClip> { Clip("slalom") };
        // Each selector also carries its own disabled controller with a default clip, for race
        // types with no matching prefab.
        MusicSelector Selector() => Make<MusicSelector>("Selector", s =>
        {
            s.gameObject.AddComponent<MusicController>().musicClips = new List<AudioClip> { Clip("default") };
            s.GetComponent<MusicController>().enabled = false;
            s.prefabs = new List<MusicSelector.MusicPrefab> { new MusicSelector.MusicPrefab { raceLevel = LevelData.RaceType.Slalom, musicToLoad = slalom } };
        });

        Selector();
        EngineLoop.Frames(15);
        Assert.Equal("slalom", Heard().clip.name);

        // Drag has no entry in prefabs, so the selector's own controller is enabled and its
        // default clip plays.
        settings.levelData.raceType = LevelData.RaceType.Drag;
        Selector();
        EngineLoop.Frames(15);
        Assert.Equal("default", Heard().clip.name);
    }

    [Fact]
    public void TrafficSoundsHonkAtCloseOncomingObstaclesOnly()
    {
        var settings = StartSettings();
        var car = Make<TrafficSounds>("Traffic", t =>
        {
            // One horn clip of 0.5 seconds, one same-direction pass sound and no
            // opposite-direction ones.
            t.klaxonSounds = new List<CarSound.AudioClipExt> { new CarSound.AudioClipExt { clip = Clip("horn", 0.5f) } };
            t.soundsPassSame = new List<CarSound.AudioClipExt> { new CarSound.AudioClipExt() };
            t.soundsPassOpposite = new List<CarSound.AudioClipExt>();
        });
        var opponent = new GameObject("Opponent").transform;
        Assert.Same(car.soundsPassSame, car.GetPassSound(opponent));
        // Turned 180 degrees, the opponent asks for the empty opposite list, and the test expects
        // null rather than an empty list.
        opponent.rotation = Quaternion.Euler(0f, 180f, 0f);
        Assert.Null(car.GetPassSound(opponent));

        // With sound off even an oncoming obstacle adds no AudioSource.
        settings.soundEnabled = false;
        car.CheckKlaxon(Tuple.Create(1f, Obstacles.ObstacleDirection.Oncoming, (IObstacle)null, false), 1f);
        Assert.Null(car.GetComponent<AudioSource>());

        settings.soundEnabled = true;
        // Each of these misses one condition: a same-direction obstacle, a first value of 3
        // instead of 1, and a second argument of 0.05; none of them honks.
        car.CheckKlaxon(Tuple.Create(1f, Obstacles.ObstacleDirection.Same, (IObstacle)null, false), 1f);
        car.CheckKlaxon(Tuple.Create(3f, Obstacles.ObstacleDirection.Oncoming, (IObstacle)null, false), 1f);
        car.CheckKlaxon(Tuple.Create(1f, Obstacles.ObstacleDirection.Oncoming, (IObstacle)null, false), 0.05f);
        Assert.Null(car.GetComponent<AudioSource>());

        // Only an oncoming obstacle with the first value 1 and a second argument of 0.5 plays the
        // horn, on a newly added source with linear rolloff.
        car.CheckKlaxon(Tuple.Create(1f, Obstacles.ObstacleDirection.Oncoming, (IObstacle)null, false), 0.5f);
        var horn = car.GetComponent<AudioSource>();
        Assert.True(horn.isPlaying);
        Assert.Equal("horn", horn.clip.name);
        Assert.Equal(AudioRolloffMode.Linear, horn.rolloffMode);
    }

    static LevelData.Comics.Phrase Phrase(string text) => new LevelData.Comics.Phrase { person = LevelData.Comics.PersonList.Monty, text = text };

    /// <summary>
    /// Loading-screen parts sit under a child named Camera.
    /// </summary>
    static Transform Part(LoadingScreen screen, string name) => screen.transform.Find("Camera/" + name);

    [Fact]
    public void J27_LevelLoadTellsItsComicsAndAPlainLoadAPhraseFromTheTable()
    {
        StartSettings();
        SceneManager.LoadScene("Garage");
        int finished = 0;
        // Counts how often the load-finish callback runs; one level load should run it once.
        LoadingScreen.onLoadFinish = () => finished++;
        // The level's comic has two phrases and sets showLastButton, so its last page replaces
        // Next with the race button.
        var level = Make<LevelData>("Level", l => l.comics = new LevelData.Comics { showLastButton = true, phrases = { Phrase("Hi"), Phrase("Race me") } });
        ActionButton.LoadScene("Track1", level);
        var screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        EngineLoop.Frames(30);

        Assert.True(LoadingScreen.loadingInProgress);
        Assert.Equal("Hi", Part(screen, "Text").GetComponent<UILabel>().text);
        Assert.Equal("Monty", Part(screen, "Name").GetComponent<UILabel>().text);
        // The phrase's person picks the name label, the character texture and the default dialog
        // background.
        Assert.Equal("Char_Monty", Part(screen, "Person").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("GUI_dialog_bkg_default", Part(screen, "Background").GetComponent<UITexture>().mainTexture.name);
        Assert.False(Part(screen, "RaceButton").gameObject.activeSelf);
        Part(screen, "Next").SendMessage("OnClick");
        EngineLoop.Frame();
        Assert.Equal("Race me", Part(screen, "Text").GetComponent<UILabel>().text);
        Assert.False(Part(screen, "Next").gameObject.activeSelf);
        Assert.True(Part(screen, "RaceButton").gameObject.activeSelf);
        Assert.Equal("RACE", Part(screen, "RaceButton/Label").GetComponent<UILabel>().text);
        // While the comic is still open, the active scene stays Loading.
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);

        Part(screen, "RaceButton").SendMessage("OnClick");
        // Five frames after Race the track is active but the loading screen still exists; it is
        // gone after ten more.
        EngineLoop.Frames(5);
        Assert.Equal("Track1", SceneManager.GetActiveScene().name);
        Assert.True(screen);
        EngineLoop.Frames(10);
        Assert.False(screen);
        Assert.False(LoadingScreen.loadingInProgress);
        Assert.Equal(1, finished);

        // A load without a level shows a phrase from a table keyed by the person's name, so
        // whichever person appears, its text must match.
        ActionButton.LoadScene("Garage");
        screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        var phrases = new Dictionary<string, string> { ["Fetty Wap"] = "Shift in the green and the race is yours.", ["Monty"] = "Better tyres win the launch.", ["Underground"] = "Down here nobody waits for the lights." };
        Assert.Equal(phrases[screen.nameLabel.text], screen.textLabel.text);
        Assert.NotNull(screen.personTex.mainTexture);
        Assert.Equal("GUI_dialog_bkg_lvl_01", screen.bkgTex.mainTexture.name);
        Assert.True(EngineLoop.RunUntil(() => !screen, 200));
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J27_StoryPinsRaceShowsItsChapterWhileLoadingTheLevelsSceneWithItsOpponent()
    {
        StartSettings();
        SceneManager.LoadScene("Garage");
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        var map = ui.PushScreen<MapScreen>(true);
        EngineLoop.Frame();
        // Slalom is clicked before Story, so the story pin is the one finally chosen.
        map.transform.Find("Maps/Chapter1/Slalom").SendMessage("OnClick");
        map.transform.Find("Maps/Chapter1/Story").SendMessage("OnClick");
        map.raceButton.SendMessage("OnClick");
        var screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        EngineLoop.Frame();

        Assert.Equal("Chapter 1", Part(screen, "Chapter").GetComponent<UILabel>().text);
        Assert.True(LoadingDone());
        Assert.Equal("Race", SceneManager.GetActiveScene().name);
        Assert.Equal("Race1_1", Settings.Instance.levelData.name);
        // The story race loads the Race scene with level Race1_1 and its single opponent.
        Assert.Equal(("opponent1", "golf_gti"), (Settings.Instance.opponents[0].id, Settings.Instance.opponents[0].carName));
    }

    [Fact]
    public void LoadingScreenWorksThroughQueuedScenesAndStartsRacesWithoutComicsAtOnce()
    {
        StartSettings();
        SceneManager.LoadScene("Start");
        var loaded = new List<string>();
        SceneManager.sceneLoaded += Loaded;
        void Loaded(Scene scene, LoadSceneMode mode) => loaded.Add(scene.name);
        try
        {
            // Two loads are requested back to back; the second waits behind the first.
            LoadingScreen.StartLoading("Garage", "LoadingScreen");
            LoadingScreen.StartLoading("Track2", "LoadingScreen");
            EngineLoop.Frames(2);
            var screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
            // Between queued scenes the race button reads NEXT.
            Assert.Equal("NEXT", Part(screen, "RaceButton/Label").GetComponent<UILabel>().text);
            EngineLoop.RunUntil(() => !screen, 200);

            // The sceneLoaded events show the order Garage, then Loading, then Track2; afterwards
            // one Settings remains and no loading screen is left.
            Assert.Equal(new[] { "Garage", "Loading", "Track2" }, loaded);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>());
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadingScreen>());
            Assert.False(LoadingScreen.loadingInProgress);
        }
        finally
        {
            SceneManager.sceneLoaded -= Loaded;
        }
    }

    [Fact]
    public void LoadingMessageShowsOnceUnlessPersistent()
    {
        // Each LoadingMessage starts with its message root hidden, so the test can see which
        // screens showed it.
        LoadingMessage Screen() => Make<LoadingMessage>("Loading", m =>
        {
            m.message = new GameObject("Text").AddComponent<UILabel>();
            m.messageRoot = m.message.gameObject;
            m.messageRoot.SetActive(false);
        });
        // A plain message pushed before any screen exists is shown by the first screen that
        // activates, and the second screen keeps its root hidden.
        LoadingMessage.PushMessage("Old GPU");
        var first = Screen();
        first.Activate();
        var second = Screen();
        second.Activate();
        Assert.Equal("Old GPU", first.message.text);
        Assert.False(second.messageRoot.activeSelf);

        // A persistent message goes to the active screen at once.
        LoadingMessage.PushMessage("Slow storage", true);
        Assert.Equal("Slow storage", second.message.text);
        second.OnDeactivate();
        LoadingMessage.PushMessage("Low memory", true);
        // After OnDeactivate, a newly pushed persistent message does not reach the screen until it
        // is activated again.
        Assert.Equal("Slow storage", second.message.text);
        first.Activate();
        second.Activate();
        // A persistent message is shown on every activation, not only the first.
        Assert.Equal("Low memory", first.message.text);
        Assert.Equal("Low memory", second.message.text);
        LoadingMessage.PushMessage(null);
    }
}
