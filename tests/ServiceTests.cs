/*
 * Exercises the game's services under the engine loop: the coroutine runner, the unbiased clock,
 * social sign-in, click sounds, the offer countdown, the game and analytics servers, support
 * requests and haptics. Tests that talk to a server call StartSettings, start a local server, and
 * then poll with Wait. Wait steps frames for up to ten seconds and returns the final check. The
 * support test spans two sessions. SolutionInTheNextSessionsGarage restarts Settings, waits for
 * the solution to be fetched, and then builds a garage where the solution is confirmed or applied.
 * Reachability and the vibration state are restored in finally blocks.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using Servers;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServiceTests : EngineTest
{
    static bool Wait(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The condition is checked once more after the loop, so a result that arrives on the last
        // frame still counts.
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        return done();
    }

    /// <summary>
    /// Counts one step per frame without end. The array lets the test read the count while the
    /// iterator keeps running.
    /// </summary>
    static IEnumerator Count(int[] steps)
    {
        while (true)
        {
            steps[0]++;
            yield return null;
        }
    }

    [Fact]
    public void CoroutineStarterRunsRequestsAcrossSceneLoads()
    {
        var steps = new int[1];
        CoroutineStarter.StartCoroutine(Count(steps));
        EngineLoop.Frame();
        SceneManager.LoadScene("Garage");
        EngineLoop.Frames(2);

        // Four steps: one when the coroutine starts and runs to its first yield, one for the
        // single frame, and two for the frames after the scene load. This shows the coroutine
        // survived the load.
        Assert.Equal(4, steps[0]);
    }

    [Fact]
    public void SupportTimeoutClockFollowsTheUnbiasedOffset()
    {
        var before = UnbiasedTime.Instance.Now();
        // An offset of -3600 moves Now an hour ahead of the earlier reading, so the difference is
        // about 60 minutes.
        UnbiasedTime.Instance.timeOffset = -3600;

        var minutes = UnbiasedTime.Instance.Now().Subtract(before).TotalMinutes;
        Assert.InRange(minutes, 59.9, 60.5);
    }

    [Fact]
    public void GameNetworkSignInFailsAndLeavesNoSocialId()
    {
        var social = Make<SocialHelper>();
        // With no game network sign-in available, association ends within one frame with no user
        // id, while the device id is still filled in.
        social.AssociateWithGameNetwork();
        EngineLoop.Frame();

        Assert.Same(social, SocialHelper.instance);
        Assert.False(social.busy);
        Assert.False(social.isSignIn);
        Assert.Null(social.userId);
        Assert.False(string.IsNullOrEmpty(social.deviceId));

        // Destroying the object clears the static instance.
        UnityEngine.Object.Destroy(social.gameObject);
        Assert.Null(SocialHelper.instance);
    }

    [Fact]
    public void ClickSoundPlaysOnlyWhileSoundIsOn()
    {
        var click = Make<PlaySound2>(setup: p => p.audioClip = new AudioClip());
        PlaySound2.disableSound = true;
        // With sound disabled, a press must not even add an AudioSource.
        click.OnPress(true);
        Assert.Null(click.GetComponent<AudioSource>());

        PlaySound2.disableSound = false;
        // A release comes before the second press. The clip must then appear exactly once in
        // oneShots.
        click.OnPress(false);
        click.OnPress(true);
        Assert.Equal(new[] { click.audioClip }, click.GetComponent<AudioSource>().oneShots);
    }

    [Fact]
    public void CountdownShowsHoursAndStopsWhenTheOfferEnds()
    {
        var timer = Make<TimerContainer>(setup: t => t.label = t.gameObject.AddComponent<UILabel>());
        // 90061 seconds is 25 h 1 min 1 s. Hours past 24 are shown as 25:01:01 rather than being
        // wrapped into days.
        int left = 90061;
        timer.StartTimer(() =>
        {
            if (left <= 0)
                timer.StopAllCoroutines();
            return left;
        });
        Assert.Equal("25:01:01", timer.label.text);

        // The callback stops the timer's coroutines once the value is zero or less. So -5 shows as
        // 00:00:00, and the later value 30 is never shown.
        left = -5;
        EngineLoop.Frames(51);
        Assert.Equal("00:00:00", timer.label.text);
        left = 30;
        EngineLoop.Frames(51);
        Assert.Equal("00:00:00", timer.label.text);
    }

    [Fact]
    public void J51_AdvertisingIdIsRegisteredAtSessionStart()
    {
        StartSettings();
        GameServer.Start();
        var service = Settings.Instance.profile.ServiceData;

        // The advertising id is registered once the game server session starts, with no request
        // made by the test.
        Assert.True(Wait(() => service.AdIdRegistred));
        Assert.Equal(AndroidDevice.advertisingId, service.AdInfo.Id);
    }

    [Fact]
    public void J50_SupportCodeArrivesAStaleSolutionClearsItAndTheNextSessionsGarageOffersOrAppliesIt()
    {
        StartSettings();
        var server = GameServer.Start();
        var service = Settings.Instance.profile.ServiceData;
        // The first request gets a solution whose RequestUid names another request.
        // CheckForSolution discards it and clears RequestId without applying anything.
        SupportRequest.OnSendRequestNoParams();
        Assert.True(Wait(() => service.RequestId != null));

        var solution = new NetworkModel.Support.Solution();
        solution.RequestUid = "another";
        server.Solutions[service.RequestId] = TMemoryBuffer.SerializeCompact(solution);
        SupportRequest.CheckForSolution();
        Assert.True(Wait(() => service.RequestId == null));

        Money.AddIt(new Money(1200, 0));
        // This balance is the reference. A shown solution changes nothing until Ok is clicked and
        // then takes 300. A forced solution takes another 300 with no screen.
        var common = Money.Balance().common;
        solution.Message = "Taken back";
        solution.Actions = new System.Collections.Generic.List<NetworkModel.Support.SolutionAction> { new NetworkModel.Support.SolutionAction { CommonDelta = -300 } };
        var screens = SolutionInTheNextSessionsGarage(server, solution);
        Assert.IsType<ConfirmSolutionScreen>(screens.current);
        Assert.Equal("Taken back", screens.current.GetComponentInChildren<UILabel>().text);
        Assert.Equal(common, Money.Balance().common);
        screens.current.transform.Find("Ok").SendMessage("OnClick");
        Assert.Null(screens.current);
        Assert.Equal(common - 300, Money.Balance().common);
        Assert.Null(Settings.Instance.profile.ServiceData.RequestId);

        // A forced solution is applied directly in the garage, so no screen is current afterward
        // and the balance ends at common - 600.
        solution.Forced = true;
        screens = SolutionInTheNextSessionsGarage(server, solution);
        Assert.Null(screens.current);
        Assert.Equal(common - 600, Money.Balance().common);
        Assert.Null(Settings.Instance.profile.ServiceData.RequestId);
    }

    // A support request answered by the solution, then the next session: Settings asks for the
    // solution at its start, before any garage, and the garage scene follows.
    static ScreenController SolutionInTheNextSessionsGarage(GameServer server, NetworkModel.Support.Solution solution)
    {
        var service = Settings.Instance.profile.ServiceData;
        SupportRequest.OnSendRequestNoParams();
        Assert.True(Wait(() => service.RequestId != null));
        solution.RequestUid = service.RequestId;
        server.Solutions[service.RequestId] = TMemoryBuffer.SerializeCompact(solution);
        EngineLoop.Frame();
        SceneManager.LoadScene("Start");
        // Destroying Settings and starting it again gives a new session. The solution is fetched
        // at start and kept in the private static field solutionReceived, which is read here by
        // reflection.
        UnityEngine.Object.Destroy(Settings.Instance.gameObject);
        StartSettings();
        var received = typeof(SupportRequest).GetField("solutionReceived", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        Assert.True(Wait(() => received.GetValue(null) != null));

        SceneManager.LoadScene("Garage");
        // The garage gets a ScreenController before GarageInitializer runs on the next frame.
        // GarageInitializer then shows the pending solution or applies it.
        var screens = new GameObject("UI").AddComponent<ScreenController>();
        new GameObject("GarageInitializer").AddComponent<GarageInitializer>();
        EngineLoop.Frame();
        return screens;
    }

    [Fact]
    public void J50_RequestEndsWhenTheServerClosesBeforeTheWholeAnswer()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                // The server reads the seven bytes sent for the three-byte payload. It then
                // announces 100 bytes with a four-byte big-endian length, sends only 3, and
                // closes.
                for (int read = 0; read < 7; )
                    read += stream.Read(new byte[7], 0, 7 - read);
                stream.Write(new byte[] { 0, 0, 0, 100, 1, 2, 3 });
            }
        }) { IsBackground = true }.Start();
        bool answered = false;
        byte[] response = new byte[0];
        var request = new TcpRequest("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
        CoroutineStarter.StartCoroutine(request.DoRequest(new byte[] { 1, 2, 3 }, true, false, r => { answered = true; response = r; }));

        Assert.True(Wait(() => answered));
        // A short answer must still call the callback, and it passes null rather than leaving the
        // request waiting.
        Assert.Null(response);
        listener.Stop();
    }

    [Fact]
    public void J52_PushedEventIsCountedAndReachesTheAnalyticsServer()
    {
        StartSettings();
        var server = AnalyticsServer.Start();
        var profile = Settings.Instance.profile;
        // Messages are read as dynamic because their shapes differ. Starting Settings sends one
        // carrying the profile, which is matched here by StrId.
        Assert.True(Wait(() => server.Received.Any(m => ((dynamic)m).Profile?.StrId == profile.Version.StrId)));

        GameEvents.Push(GameEvents.Event.BuyCar, "car", "ford_focus_rs");
        Assert.True(Wait(() => server.Received.Any(m => ((dynamic)m).Action?.Action == (int)GameEvents.Event.BuyCar)));
        // Pushing the event also counts it in the profile's Tutorial progress under the event's
        // number.
        Assert.Equal(1, profile.ProgressEvents.Tutorial[(int)GameEvents.Event.BuyCar]);
    }

    [Fact]
    public void J52_OfflineMoneyEventKeepsTheLastAction()
    {
        StartSettings();
        AnalyticsServer.Start();
        var storage = Settings.Instance.profile.Analytics;
        // With no network, events are kept in the profile's Analytics storage: the last ordinary
        // action and the list of money actions.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            EngineLoop.Frames(3);
            JAnalytics.SendEvent(GameEvents.Event.HardwareInfo);
            JAnalytics.SendEvent(GameEvents.Event.SpendGold);

            Assert.Equal((int)GameEvents.Event.HardwareInfo, storage.LastAction.Action);
            Assert.Equal((int)GameEvents.Event.SpendGold, storage.MonetizationAction.Last().Action);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
    [Fact]
    public void J30_RaceVibrationOnlyWhileVibrationIsEnabled()
    {
        // A phone without a vibration motor: a pause stops nothing. Then a run on a phone with one.
        var exceptions = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
        StartSettings();
        Debug.unityLogger.logEnabled = true;
        Application.logMessageReceived += log;
        // The pause and resume run with logging on and must not log any exception.
        EngineLoop.ApplicationPause(true);
        EngineLoop.ApplicationPause(false);
        Application.logMessageReceived -= log;
        Assert.Empty(exceptions);
        EngineLoop.Frames(10);
        // After Reset, vibraState 2 makes the phone one with a motor, and the recorded calls are
        // cleared.
        EngineLoop.Reset();
        AndroidDevice.vibraState = 2;
        AndroidDevice.vibrations.Clear();
        try
        {
            Make<HapticIntegration>("haptics", h => h.vibraMode = HapticIntegration.VibraMode.Patterns);
            var settings = StartSettings();
            var api = new HapticIntegration.VehicleVibrationApi();
            settings.vibraEnabled = true;
            // Only the vibration made while vibraEnabled is true is recorded. The one after
            // disabling and the upgrade effect add nothing.
            api.vibrate(15);
            EngineLoop.Frame();
            settings.vibraEnabled = false;
            api.vibrate(20);
            HapticIntegration.PlayUpgradeEffect();
            EngineLoop.Frames(2);

            Assert.Equal(new[] { "vibrate 15" }, AndroidDevice.vibrations);
            settings.vibraEnabled = true;
            // After vibration is re-enabled and race effects are restored, a collision yields a
            // stopVibrate within forty frames, and a slip starts a pattern in Patterns mode.
            HapticIntegration.RestoreRaceEffects();
            HapticIntegration.SetEvent(HapticIntegration.GameEvent.Collision, true);
            EngineLoop.Frames(40);
            Assert.Equal(new[] { "vibrate 15", "stopVibrate" }, AndroidDevice.vibrations);
            HapticIntegration.SetEvent(HapticIntegration.GameEvent.Slip, true);
            EngineLoop.Frame();
            Assert.Equal("vibratePattern 0,[1,40,1,140]", AndroidDevice.vibrations.Last());
        }
        finally
        {
            // vibraState is static, so it is set back to 0 and later tests again see a phone
            // without a motor.
            AndroidDevice.vibraState = 0;
        }
    }
}
