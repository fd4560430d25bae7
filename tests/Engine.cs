using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, with saves in a folder of its own.
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Servers.GameServer.Start();
        Servers.AnalyticsServer.Start();
        EngineLoop.Reset();
        typeof(MusicPlayer).GetField("_exiting", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }

    // The Settings object of the first scene, as the start builds it.
    // A new run of the game: the process-wide flags a run starts with are cleared first.
    protected static Settings StartSettings()
    {
        foreach (var flag in new[] { "_unsopportedSave", "_wasConverted", "_showLegacyWarning", "_exiting" })
            typeof(Settings).GetField(flag, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        return Settings.Instance;
    }

    // Runs frames until done, closing each blueprint popup of a crate's reveal as a player does:
    // closeAfter seconds after it shows, when its button takes touches. Done waits for it to close.
    protected static bool Reveal(Func<bool> done, int maxFrames, float closeAfter = 0)
    {
        var shownAt = float.NaN;
        return EngineLoop.RunUntil(() =>
        {
            var popup = ScreenController.instance.FindScreen("BlackMarketWinPopUp", false) as BlackMarketWinPopUp;
            if (!popup || !popup.isShowed)
                return done();
            if (float.IsNaN(shownAt))
                shownAt = Time.time;
            if (Time.time - shownAt >= closeAfter && popup.okButton.isEnabled)
            {
                popup.okButton.SendMessage("OnClick");
                shownAt = float.NaN;
            }
            return false;
        }, maxFrames);
    }

    // Runs frames until the loading screen that a scene change brought up is gone.
    protected static bool LoadingDone()
    {
        var screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        return screen && EngineLoop.RunUntil(() => !screen, 300);
    }

    protected static T Make<T>(string name = null, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }
}
