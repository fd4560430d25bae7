// Stand-in for the Unity engine's Time: advances by EngineLoop.step each frame, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled, levelStart;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity smooths this value; here it is the last step.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedTime => time;
        public static float time => (float)scaled;
        public static double timeAsDouble => scaled;
        public static float unscaledTime => (float)unscaled;
        /// <summary>
        /// Counts the fixed steps, not the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static float timeSinceLevelLoad => (float)(scaled - levelStart);

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaled += step;
            scaled += deltaTime;
        }

        internal static void LevelLoaded()
        {
            levelStart = scaled;
        }
    }
}
