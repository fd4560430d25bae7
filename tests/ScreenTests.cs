/*
 * Drives UI components through the engine loop. It covers the screen stack with message boxes and
 * dialogs, web textures loaded from a local content server, the download screen that fetches and
 * unpacks the resource bundle, and a tip that anchors to a map pin. The helpers build child
 * objects, set private fields by reflection and click buttons by sending OnClick. RunUntil waits
 * on asynchronous work by stepping frames until a condition holds or ten seconds pass. Each test
 * gets its own ContentServer, which Dispose shuts down before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests : EngineTest
{
    /// <summary>
    /// A small PNG served by the content server. The texture tests expect it to produce a texture 5
    /// wide and 3 high.
    /// </summary>
    static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAUAAAADCAIAAADUVFKvAAAAEElEQVR4nGP4z8CAjBgI8AF1yA7yBqYM2wAAAABJRU5ErkJggg==");
    readonly ContentServer server = new ContentServer();

    public override void Dispose()
    {
        server.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// Returns false instead of throwing when ten seconds pass, so callers wrap it in Assert.True.
    /// Each pass runs one engine frame and sleeps a millisecond so server threads get time to
    /// progress.
    /// </summary>
    static bool RunUntil(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.ElapsedMilliseconds > 10000)
                return false;
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        // The child is parented with worldPositionStays set to false, so it keeps its default
        // local transform under the parent.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void Set(object target, string field, object value)
    {
        // Only private instance fields are found. A wrong name makes GetField return null, and
        // SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Click(Component button) => button.gameObject.SendMessage("OnClick");

    static IScreen Screen(ScreenController screens, string name)
    {
        var screen = Child<IScreen>(screens, name);
        // Screens start inactive, so PushScreen decides which one is shown.
        screen.gameObject.SetActive(false);
        return screen;
    }

    [Fact]
    public void J20_MessageBoxPoppedOnOkThenRunsItsCallback()
    {
        var screens = Make<ScreenController>("Screens");
        var garage = Screen(screens, "Garage");
        screens.PushScreen("Garage");
        var seen = new List<string>();
        MsgBox box = null;

        // Two rounds show that the message box is reused. After the loop only one MsgBox exists
        // under the controller. Each callback runs after its box is popped, when Garage is current
        // again.
        for (int i = 0; i < 2; i++)
        {
            box = (MsgBox)MsgBox.ShowMsgBox("Saved " + i, new EventDelegate(() => seen.Add(screens.currentScreen)));
            Assert.Same(box, screens.current);
            Assert.Equal("Saved " + i, box.label.text);
            // A message box hides the screen below it. The congratulation dialog in the next test
            // does not.
            Assert.False(garage.gameObject.activeSelf);
            Click(box.button);
        }

        Assert.Equal(new[] { "Garage", "Garage" }, seen);
        Assert.Single(screens.GetComponentsInChildren<MsgBox>(true));
        Assert.False(box.gameObject.activeSelf);
        Assert.True(garage.gameObject.activeSelf);
    }

    [Fact]
    public void J20_CongratDialogLoadsByNameAndStaysOverTheScreenBelow()
    {
        var screens = Make<ScreenController>("Screens");
        var map = Screen(screens, "Map");
        screens.PushScreen("Map");
        bool ok = false;

        CongratDialog.ShowDialog("You won", () => ok = true);
        // The dialog is looked up by type. It must be on top of the stack while Map stays active
        // beneath it.
        var dialog = screens.GetScreen<CongratDialog>();

        Assert.Same(dialog, screens.current);
        Assert.Equal("You won", dialog.label.text);
        Assert.Equal("Congratulations!", dialog.title.text);
        Assert.True(map.gameObject.activeSelf);
        Click(dialog.button);
        Assert.True(ok);
        Assert.Same(map, screens.current);
    }

    [Fact]
    public void J26_WebTextureShowsAServedImageAndItsSize()
    {
        // Paths missing from files are answered with 404, which the next test relies on.
        server.files["/avatar.png"] = png;
        var label = Make<UILabel>("Loading");
        label.gameObject.SetActive(false);
        var texture = Make<UITexture>("Avatar");
        var web = texture.gameObject.AddComponent<UIWebTexture>();
        // The loading label starts hidden and must still be hidden once the image has loaded.
        Set(web, "loadingLabel", label);

        web.Load(server.Url("/avatar.png"));

        Assert.True(RunUntil(() => texture.mainTexture != null));
        Assert.Equal(5, texture.width);
        Assert.Equal(3, texture.height);
        // The texture's imageData is compared with the served bytes, so the download must pass
        // them on unchanged.
        Assert.Equal(png, ((Texture2D)texture.mainTexture).imageData);
        Assert.False(label.gameObject.activeSelf);
    }

    [Fact]
    public void J26_WebTextureFetchesAFailedUrlAgain()
    {
        var texture = Make<UITexture>("Avatar");
        var web = texture.gameObject.AddComponent<UIWebTexture>();
        var errors = new List<string>();
        // The handler is added to the static logMessageReceived and keeps only the condition text
        // of errors. For a missing file that text is the HTTP status line.
        Application.logMessageReceived += (c, s, t) => { if (t == LogType.Error) errors.Add(c); };

        web.Load(server.Url("/late.png"));
        Assert.True(RunUntil(() => errors.Count > 0));
        Assert.Equal("404 Not Found", errors[0]);
        Assert.Null(texture.mainTexture);

        // Serving the file after the failure shows that a failed URL is not remembered: Load
        // fetches it again.
        server.files["/late.png"] = png;
        web.Load(server.Url("/late.png"));
        Assert.True(RunUntil(() => texture.mainTexture != null));
        Assert.Equal(5, texture.width);
    }

    ODRLoader MakeODRLoader()
    {
        // Start is loaded first because a successful download switches the active scene to Intro,
        // while the failure test checks that the scene stays on Start.
        SceneManager.LoadScene("Start");
        // The setup callback wires the private fields the loader reads. The hierarchy is a
        // downloading screen holding a progress bar, a no-internet label and an error popup with
        // its message and retry button, plus a separate launch image.
        return Make<ODRLoader>("ODRLoader", loader =>
        {
            var downloading = Child<Transform>(loader, "Downloading");
            var error = Child<Transform>(downloading, "ErrorPopup").gameObject;
            Set(loader, "progressBar", Child<UIProgressBar>(downloading, "Progress"));
            Set(loader, "errorRoot", error);
            Set(loader, "msgTxt", Child<UILabel>(error.transform, "Message"));
            Set(loader, "retryBtn", Child<UIButton>(error.transform, "Retry"));
            Set(loader, "downloadingScreen", downloading.gameObject);
            Set(loader, "launchImageScreen", Child<Transform>(loader, "LaunchImage").gameObject);
            Set(loader, "noInternetLabel", Child<UILabel>(downloading, "NoInternet"));
        });
    }

    static T Field<T>(ODRLoader loader, string name)
    {
        return (T)typeof(ODRLoader).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(loader);
    }

    static byte[] Bundle(string name, string text)
    {
        var data = new MemoryStream();
        // The archive is opened with leaveOpen set to true, so disposing it writes the central
        // directory without closing the MemoryStream. The writer is disposed first and closes the
        // entry, and ToArray then reads the finished archive.
        using (var zip = new ZipArchive(data, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
            writer.Write(text);
        return data.ToArray();
    }

    [Fact]
    public void J28_DownloadReportsProgressThenLoadsIntro()
    {
        // About four thousand extra characters, eight chunks and a 30 ms delay between chunks
        // spread the download over several frames. This lets the bar report values strictly
        // between 0 and 1.
        server.files["/bundle.zip"] = Bundle("Greeting.txt", "hello from the bundle " + new string('.', 4000));
        server.chunks = 8;
        server.chunkDelayMs = 30;
        ResourcesLoader.bundleUrl = server.Url("/bundle.zip");
        var loader = MakeODRLoader();
        var bar = Field<UIProgressBar>(loader, "progressBar");
        var values = new List<float>();
        bar.onChange.Add(new EventDelegate(() => values.Add(bar.value)));

        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Intro"));

        Assert.Contains(values, v => v > 0f && v < 1f);
        Assert.Equal(1f, bar.value);
        // The downloading screen is still active at the moment Intro becomes the active scene.
        Assert.True(Field<GameObject>(loader, "downloadingScreen").activeSelf);
        Assert.StartsWith("hello from the bundle", ResourcesLoader.Load<TextAsset>("Greeting", true).text);
    }

    [Fact]
    public void J28_FailedDownloadShowsTheErrorAndRetries()
    {
        ResourcesLoader.bundleUrl = server.Url("/bundle.zip");
        var loader = MakeODRLoader();
        var error = Field<GameObject>(loader, "errorRoot");
        // After one frame no error popup is shown yet.
        EngineLoop.Frame();
        Assert.False(error.activeSelf);

        Assert.True(RunUntil(() => error.activeSelf));
        Assert.Equal("404 Not Found", Field<UILabel>(loader, "msgTxt").text);
        Assert.True(Field<GameObject>(loader, "downloadingScreen").activeSelf);
        // Five more frames leave the scene on Start, showing that a failure does not move on to
        // Intro.
        EngineLoop.Frames(5);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);

        // Bytes that are not a zip pass the HTTP request but fail when unpacked, which gives a
        // different message.
        server.files["/bundle.zip"] = Encoding("not a zip");
        Click(Field<UIButton>(loader, "retryBtn"));
        // Retry hides the popup at once, before the new request ends.
        Assert.False(error.activeSelf);
        Assert.True(RunUntil(() => error.activeSelf));
        Assert.Equal("Resources bundle is damaged", Field<UILabel>(loader, "msgTxt").text);

        server.files["/bundle.zip"] = Bundle("Greeting.txt", "hello");
        Click(Field<UIButton>(loader, "retryBtn"));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Intro"));
    }

    static byte[] Encoding(string text) => System.Text.Encoding.ASCII.GetBytes(text);

    [Fact]
    public void J26_TipAnchorsToThePinOfItsModeOnceItIsCurrent()
    {
        var controller = new GameObject("UI").AddComponent<ScreenController>();
        var tip = new GameObject("tip");
        var widget = tip.AddComponent<UIWidget>();
        tip.AddComponent<TipLocator>().gameMode = MapPin.GameMode.Slalom;

        // No map pin is current during these ten frames, so the tip's widget stays unanchored.
        EngineLoop.Frames(10);
        Assert.Null(widget.leftAnchor.target);

        // Selecting the Slalom pin makes it current. After that the tip anchors its widget's left
        // and top to that pin's locator and sizes it 50 by 50.
        var map = controller.GetScreen<MapScreen>().mapSelector.currentMap;
        map.SelectPinByMode(MapPin.GameMode.Slalom);
        EngineLoop.Frames(10);
        Assert.Equal("Slalom", map.currentPin.name);
        Assert.Same(map.currentPin.locator, widget.leftAnchor.target);
        Assert.Same(map.currentPin.locator, widget.topAnchor.target);
        Assert.Equal(50, widget.width);
        Assert.Equal(50, widget.height);
    }
}
