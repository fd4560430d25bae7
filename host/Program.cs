// The start: does the engine's part. It builds the first scene's objects that nothing in the game
// creates, runs frames with EngineLoop and lets the game's log print to the console.
using System;
using dependency;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Scene loaded: " + scene.name);

        SceneManager.LoadScene("Start");
        var dispatcher = new ApplicationEventDispatcher();
        dispatcher.RegisterDependency();
        int updates = 0;
        dispatcher.OnUpdate += dt => updates++;

        EngineLoop.Frames(frames);
        EngineLoop.ApplicationQuit();
        Debug.Log("Ran " + updates + " frames, game time " + Time.time.ToString("0.00") + " s");
        return 0;
    }
}
