// Stand-in for the Unity engine's Application: an Android player; persistentDataPath is the setting
// UNITY_PERSISTENT_DATA_PATH (default: a folder "persistent" under the working directory).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback legacyCallback;
        public static event LogCallback logMessageReceived;

        public static void RegisterLogCallback(LogCallback handler)
        {
            legacyCallback = handler;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            legacyCallback?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string bundleIdentifier => "com.game.dragracing";
        public static string identifier => bundleIdentifier;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Gives the same folder as persistentDataPath, while Unity gives a separate cache folder.
        /// </summary>
        public static string temporaryCachePath => persistentDataPath;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Empty here, so nothing stops; in Unity, Quit ends the running player.
        /// </summary>
        public static void Quit()
        {
        }

        /// <summary>
        /// Only logs the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Chinese = 6,
        Unknown = 42
    }
}
