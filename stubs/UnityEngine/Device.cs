// Stand-in for the Unity engine's device queries: a phone with no joystick and 2 GB of memory.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// Always empty here, so no joystick is ever seen; Unity lists the connected ones.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];
    }

    public enum KeyCode
    {
        None = 0,
        JoystickButton0 = 330
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 320f;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 2048;
        public static int graphicsMemorySize => 512;
        public static string graphicsDeviceName => "Stand-in GPU";
        public static string processorType => "ARMv7";
        public static string deviceUniqueIdentifier => "stand-in-device";
        public static string deviceModel => "Stand-in phone";
        public static string operatingSystem => "Android OS 9";
    }
}
