// The start: does the engine's part. It builds the first scene's objects that nothing in the game
// creates, runs frames with EngineLoop and lets the game's log print to the console (until Settings
// turns the game's logging off, as it does on every build; the start's own lines go to the console).
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using dependency;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);
        Servers.GameServer.Start();
        Servers.AnalyticsServer.Start();

        // The resource bundle comes from a local download server, sent slowly so the progress shows.
        using (var server = new ContentServer { chunks = 20, chunkDelayMs = 100 })
        {
            var bundle = new MemoryStream();
            ZipFile.CreateFromDirectory(Resources.root, bundle);
            server.files["/ResourcesBundle.zip"] = bundle.ToArray();
            ResourcesLoader.bundleUrl = server.Url("/ResourcesBundle.zip");

            SceneManager.LoadScene("Start");
            var progress = BuildODRLoader();
            int shown = -1;
            progress.onChange.Add(new EventDelegate(() =>
            {
                int percent = (int)(progress.value * 10f) * 10;
                if (percent != shown && progress.gameObject.activeInHierarchy)
                    Console.WriteLine("Download progress " + (shown = percent) + "%");
            }));
            bool saved = File.Exists(Path.Combine(Application.persistentDataPath, "data", "files", Settings.saveName + ".bin"));
            var settings = Settings.Instance;
            Console.WriteLine((saved ? "Profile loaded" : "New profile created") + ", session " + settings.profile.TryGetInfo("Session", 0)
                + ", car " + settings.currentCar.Model + ", saved in " + Settings.dirName);
            var dispatcher = new ApplicationEventDispatcher();
            dispatcher.RegisterDependency();
            int updates = 0;
            dispatcher.OnUpdate += dt => updates++;

            for (int i = 0; i < 3000 && SceneManager.GetActiveScene().name != "Intro"; i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(10);
            }

            EngineLoop.Frames(frames);
            EngineLoop.ApplicationQuit();
            Console.WriteLine("Ran " + updates + " frames, game time " + Time.time.ToString("0.00") + " s");
        }
        return 0;
    }

    // The first scene: ODRLoader with its launch image, and the downloading screen with the progress
    // bar, the no-internet label and the error popup with its Retry button.
    static UIProgressBar BuildODRLoader()
    {
        var root = new GameObject("ODRLoader");
        root.SetActive(false);
        var launch = Child(root, "LaunchImage");
        var downloading = Child(root, "Downloading");
        var bar = Child(downloading, "ProgressBar").AddComponent<UIProgressBar>();
        var error = Child(downloading, "ErrorPopup");
        var loader = root.AddComponent<ODRLoader>();
        Set(loader, "progressBar", bar);
        Set(loader, "errorRoot", error);
        Set(loader, "msgTxt", Child(error, "Message").AddComponent<UILabel>());
        Set(loader, "retryBtn", Child(error, "Retry").AddComponent<UIButton>());
        Set(loader, "downloadingScreen", downloading);
        Set(loader, "launchImageScreen", launch);
        Set(loader, "noInternetLabel", Child(downloading, "NoInternet").AddComponent<UILabel>());
        root.SetActive(true);
        return bar;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
