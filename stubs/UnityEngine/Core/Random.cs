// Stand-in for Unity's UnityEngine.Random (engine stand-in, not Unity's code).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value => (float)rng.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();

        // The max is exclusive; with max < min Unity returns a value in (max, min].
        public static int Range(int min, int max) =>
            min == max ? min : min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
    }
}
