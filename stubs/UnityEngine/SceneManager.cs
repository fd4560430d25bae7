// Stand-in for the Unity engine's scene loading: a load drops every root object not kept by
// DontDestroyOnLoad, names the active scene, raises sceneLoaded (where the start builds a scene's
// objects) and sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Always true, unlike Unity, which gives false for a scene that is not loaded or not
        /// valid.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static readonly List<string> scenesInBuild = new List<string>();
        static Scene active = new Scene { name = "", buildIndex = 0 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCountInBuildSettings => scenesInBuild.Count;

        public static Scene GetActiveScene() => active;

        internal static void Reset() => active = new Scene { name = "", buildIndex = 0 };

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (EngineLoop.InFrame)
                EngineLoop.AtEndOfFrame(() => Load(sceneName, mode));
            else
                Load(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(scenesInBuild[sceneBuildIndex], mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { onActivate = () => Load(sceneName, mode) };
            EngineLoop.Track(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(scenesInBuild[sceneBuildIndex], mode);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in GameObject.live.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                    Object.DestroyImmediate(g);
                sceneUnloaded?.Invoke(old);
            }
            // An additive load also becomes the active scene here, unlike Unity, which keeps the
            // active scene.
            active = new Scene { name = sceneName, buildIndex = scenesInBuild.IndexOf(sceneName) };
            Time.LevelLoaded();
            sceneLoaded?.Invoke(active, mode);
            foreach (var mb in EngineLoop.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.Call("OnLevelWasLoaded", active.buildIndex);
        }
    }
}
