// Stand-in for the Unity engine: Time (frame clock) and Random (seeded number source).
namespace UnityEngine
{
    public static class Time
    {
        private static double s_time;

        public static float time => (float)s_time;

        internal static double timeAsDouble => s_time;

        public static float deltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float unscaledDeltaTime)
        {
            deltaTime = unscaledDeltaTime * timeScale;
            s_time += deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Random
    {
        internal const int DefaultSeed = 0;

        private static System.Random s_random = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        // Integer range: max is excluded; returns min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? s_random.Next(min, max) : min;
        }

        // Float range: both ends included.
        public static float Range(float min, float max)
        {
            const int steps = 1 << 24;
            double t = s_random.Next(0, steps + 1) / (double)steps;
            return (float)(min + (max - min) * t);
        }
    }
}
