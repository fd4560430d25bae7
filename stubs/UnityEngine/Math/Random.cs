// Stand-in for the Unity engine type UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _generator = new System.Random();

        /// <summary>
        /// A seed here gives System.Random's sequence, not the numbers Unity gives for that seed.
        /// </summary>
        public static void InitState(int seed) => _generator = new System.Random(seed);

        public static float value => (float)(_generator.NextInt64(0, 1L << 32) / (double)uint.MaxValue);

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? _generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
