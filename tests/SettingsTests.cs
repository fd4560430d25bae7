/*
 * Tests how the Settings component saves and reloads the player profile, and the screens that read
 * or change it, with each scenario driven through the test engine loop. Each test starts Settings
 * with StartSettings, sometimes writes bytes straight to Settings.fileName, then destroys the
 * component and starts a new one to check what a fresh run loads. Writes are observed to land on a
 * later frame, so tests advance EngineLoop after SaveProfile and before restarting. Other tests
 * click toggles and dialog buttons through SendMessage("OnClick"), and wire private screen fields
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetworkModel;
using Thrift.Transport;
using UnityEngine;
using Xunit;

public class SettingsTests : EngineTest
{
    /// <summary>
    /// Destroys the running component's object and starts a new Settings, so the result has loaded
    /// the profile from disk as a new run would. Callers must keep the returned instance, because
    /// the old reference points at a destroyed object.
    /// </summary>
    static Settings Restart(Settings running)
    {
        UnityEngine.Object.Destroy(running.gameObject);
        return StartSettings();
    }

    static string Saved => Settings.fileName;

    [Fact]
    public void J10_ProfileSavedOnTheNextFrameIsLoadedByTheNextRun()
    {
        var settings = StartSettings();
        // StartSettings alone writes no file. The profile file exists only after one engine frame
        // has run.
        Assert.False(File.Exists(Saved));
        EngineLoop.Frame();
        Assert.True(File.Exists(Saved));

        settings.profile.CareerData.Fame = 42;
        // SaveProfile is followed by a frame before the restart, as the first save needed. Without
        // that frame, the restart could load the earlier file without Fame 42.
        settings.SaveProfile();
        EngineLoop.Frame();
        settings = Restart(settings);

        Assert.Equal(42, settings.profile.CareerData.Fame);
        // This profile has now gone through two starts, and the "Session" info reads 2. A fresh
        // profile in the unreadable-save test reads 1.
        Assert.Equal(2, settings.profile.TryGetInfo("Session", 0));
        Assert.Equal("ford_focus_rs", settings.currentCar.Model);
    }

    [Fact]
    public void J10_SaveOfANewerSaverIsRefusedAndKept()
    {
        var settings = StartSettings();
        // The profile is marked with a SaverVersion one above the running saverVersion and written
        // with Thrift directly, bypassing SaveProfile.
        settings.profile.Version.SaverVersion = Settings.saverVersion + 1;
        settings.profile.CareerData.Fame = 7;
        Directory.CreateDirectory(Settings.dirName);
        File.WriteAllBytes(Saved, TMemoryBuffer.Serialize(settings.profile));
        UnityEngine.Object.Destroy(settings.gameObject);
        // Keeps the exact bytes so the test can check later that nothing overwrote the refused
        // file.
        var newer = File.ReadAllBytes(Saved);

        settings = StartSettings();
        // Two frames give any scheduled save a chance to run. The file must still match the
        // captured bytes afterwards.
        EngineLoop.Frames(2);

        Assert.True(Settings.UnsupportedSave);
        Assert.Equal(0, settings.profile.CareerData.Fame);
        Assert.Equal(newer, File.ReadAllBytes(Saved));
    }

    [Fact]
    public void J10_UnreadableSaveGivesANewProfileAndALeftoverBackupIsRestored()
    {
        var settings = StartSettings();
        settings.profile.CareerData.Fame = 5;
        var good = TMemoryBuffer.Serialize(settings.profile);
        UnityEngine.Object.Destroy(settings.gameObject);
        Directory.CreateDirectory(Settings.dirName);
        // Three bytes cannot be read as a profile, so the next start has to fall back to a new
        // profile.
        File.WriteAllBytes(Saved, new byte[] { 1, 2, 3 });

        settings = StartSettings();
        Assert.Equal(0, settings.profile.CareerData.Fame);
        Assert.Equal(1, settings.profile.TryGetInfo("Session", 0));

        UnityEngine.Object.Destroy(settings.gameObject);
        // A readable profile left beside the save as "<fileName>.backup" is expected to be loaded
        // on the next start, bringing back Fame 5, and then deleted.
        File.WriteAllBytes(Saved + ".backup", good);
        settings = StartSettings();
        Assert.Equal(5, settings.profile.CareerData.Fame);
        Assert.False(File.Exists(Saved + ".backup"));
    }

    [Fact]
    public void J10_LegacyProfileIsConverted()
    {
        var settings = StartSettings();
        var p = settings.profile;
        // Copies the current profile's parts into a ProfileLegacy, so the file on disk has the
        // legacy layout that the next start must convert.
        var legacy = new ProfileLegacy(p.Account, p.Cars, p.CurrentCar, p.Inventory, p.Options, p.Stats, p.CareerData, p.TimeStamp);
        legacy.CareerData.Fame = 9;
        UnityEngine.Object.Destroy(settings.gameObject);
        Directory.CreateDirectory(Settings.dirName);
        File.WriteAllBytes(Saved, TMemoryBuffer.Serialize(legacy));

        settings = StartSettings();

        Assert.True(settings.WasConverted);
        Assert.Equal(9, settings.profile.CareerData.Fame);
        Assert.Equal(Settings.saverVersion, settings.profile.Version.SaverVersion);
    }

    /// <summary>
    /// Gives each toggle an Animator and a BoxCollider on its own named child. The options test
    /// later reads the metric toggle's collider state and finds toggles by these names.
    /// </summary>
    static UIToggle Toggle(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider>();
        return go.AddComponent<UIToggle>();
    }

    /// <summary>
    /// Sets an instance field by name, public or not, to wire the screen the way a scene would. An
    /// unknown name makes GetField return null, and the call then throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    [Fact]
    public void J11_OptionsScreenChangesSettingsAndSavesThem()
    {
        // The vibration flag is set before the screen starts and reset in finally, so tests that
        // run later see 0 again.
        AndroidDevice.vibraState = 1;
        try
        {
            var settings = StartSettings();
            new GameObject("Desk").AddComponent<CarInfoDesk>();
            var ui = new GameObject("UI").AddComponent<ScreenController>();
            var root = new GameObject("OptionsScreen");
            // The root stays inactive while its fields are wired, so Unity does not run the
            // screen's Awake before the references are in place.
            root.SetActive(false);
            root.transform.SetParent(ui.transform);
            var screen = root.AddComponent<OptionsScreen>();
            foreach (var name in new[] { "sound", "music", "vibration", "metric", "imperial", "settings", "languages" })
                Set(screen, name, Toggle(root, name));
            ((UIToggle)typeof(OptionsScreen).GetField("vibration", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen)).gameObject.AddComponent<AnimatorState>();
            foreach (var name in new[] { "titleLabel", "version" })
                Set(screen, name, new GameObject(name).AddComponent<UILabel>());
            Set(screen, "moreGameButton", new GameObject("more").AddComponent<UIButton>());
            Set(screen, "settingsGroup", new GameObject("settingsGroup"));
            Set(screen, "languagesGroup", new GameObject("languagesGroup"));
            screen.langTouggles = new List<OptionsScreen.LangToggle>();
            ui.PushScreen("OptionsScreen");
            EngineLoop.Frame();

            // One click on each of the three toggles switches them off, then metric is chosen.
            foreach (var name in new[] { "sound", "music", "vibration" })
                root.transform.Find(name).SendMessage("OnClick");
            root.transform.Find("metric").SendMessage("OnClick");
            EngineLoop.Frames(2);

            Assert.False(settings.soundEnabled);
            Assert.False(settings.musicEnabled);
            Assert.False(settings.vibraEnabled);
            Assert.True(settings.metric);
            // Choosing metric clears the imperial toggle and disables the metric toggle's own
            // collider.
            Assert.False(root.transform.Find("imperial").GetComponent<UIToggle>().value);
            Assert.False(root.transform.Find("metric").GetComponent<BoxCollider>().enabled);
            // The sound choice also reaches PlayerPrefs. The default 1 is passed so that a missing
            // key would fail the check.
            Assert.Equal(0f, PlayerPrefs.GetFloat("Sound", 1f));
            // After the restart, both the runtime flags and profile.Options still hold the
            // choices, so they were saved to the profile.
            settings = Restart(settings);
            Assert.False(settings.soundEnabled || settings.musicEnabled || settings.vibraEnabled);
            Assert.True(settings.metric);
            Assert.False(settings.profile.Options.SoundEnabled);
            Assert.False(settings.profile.Options.MusicEnabled);
            Assert.False(settings.profile.Options.VibrationEnabled);
            Assert.True(settings.profile.Options.Metric);
        }
        finally
        {
            AndroidDevice.vibraState = 0;
        }
    }

    [Fact]
    public void J12_SaveConflictDialogHandsThePlayersChoiceToItsHandler()
    {
        StartSettings();
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        var choices = new List<bool>();
        // choices.Add is the handler, so each answer the player confirms is appended in order.
        SaveDataConflictScreen.Show(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), choices.Add);
        var screen = ui.GetScreen<SaveDataConflictScreen>();

        // "Yes" on the question moves to the restore confirmation state, which swaps the Question
        // panel for the FromCloud panel.
        screen.transform.Find("Question/Yes").SendMessage("OnClick");
        Assert.Equal(SaveDataConflictScreen.State.ConfirmationRestore, screen.state);
        Assert.True(screen.transform.Find("FromCloud").gameObject.activeSelf);
        Assert.False(screen.transform.Find("Question").gameObject.activeSelf);
        screen.transform.Find("FromCloud/Yes").SendMessage("OnClick");

        // Confirming from the cloud passes true and closes the screen, leaving no current screen.
        Assert.Equal(new[] { true }, choices);
        Assert.Null(ui.current);

        // The same screen object is reused. Answering "No" and then confirming on the FromDevice
        // panel passes false.
        SaveDataConflictScreen.Show(DateTime.UtcNow, choices.Add);
        screen.transform.Find("Question/No").SendMessage("OnClick");
        screen.transform.Find("FromDevice/Yes").SendMessage("OnClick");
        Assert.Equal(new[] { true, false }, choices);
    }

    [Fact]
    public void J13_RemovedCarIsRefundedInPremiumWithTheRefundDialog()
    {
        var settings = StartSettings();
        // Two extra cars are added, one made current, and the profile is saved and reloaded, so
        // ProcessDeletedCars sees them as a new run would.
        settings.profile.Cars.Add(settings.CreateCarNetworkModel("zonda", 1));
        settings.profile.Cars.Add(settings.CreateCarNetworkModel("agera", 1));
        settings.profile.CurrentCar = "agera";
        settings.SaveProfile();
        EngineLoop.Frame();
        settings = Restart(settings);
        var ui = new GameObject("UI").AddComponent<ScreenController>();
        var premium = settings.UpdateAndGetFund().premium;

        // It is called twice on purpose. Premium must rise only once, by 1295 + 1215 = 2510, which
        // is the total the refund dialog shows.
        settings.ProcessDeletedCars();
        settings.ProcessDeletedCars();

        Assert.Equal(new[] { "ford_focus_rs" }, settings.profile.Cars.ConvertAll(c => c.Model));
        Assert.Equal("ford_focus_rs", settings.profile.CurrentCar);
        Assert.Equal(premium + 1295 + 1215, settings.UpdateAndGetFund().premium);
        var dialog = (CongratDialog)ui.current;
        Assert.Equal("Refund", dialog.title.text);
        Assert.Contains("2510", dialog.label.text);
    }

    [Fact]
    public void J17_MoneyLabelFollowsTheFund()
    {
        StartSettings();
        var label = new GameObject("money").AddComponent<UILabel>();
        // Wires a money-type data label to one UILabel, and the first frame gives it its starting
        // text.
        Make<PlayerDataLabel>("fund", l => { l.type = PlayerDataLabel.Type.Money; l.labels.Add(label); });
        EngineLoop.Frame();
        var before = label.text;

        // Adds 1500 common money. After a frame the label must show fund.ToStringCommon(false), so
        // the label follows the fund.
        Money.AddIt(new Money(1500, 0));
        EngineLoop.Frame();

        Assert.NotEqual(before, label.text);
        Assert.Equal(Settings.Instance.fund.ToStringCommon(false), label.text);
        Assert.Contains("1", label.text);
    }
}
