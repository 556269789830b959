// Stand-in for UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>
        /// Seeding repeats this stub's own sequence, never Unity's numbers for that seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? rng.Next(minInclusive, maxExclusive)
            : minInclusive > maxExclusive ? rng.Next(maxExclusive + 1, minInclusive + 1) : minInclusive;

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)rng.NextDouble();
    }
}
