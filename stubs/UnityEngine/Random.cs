// Stand-in for Unity's UnityEngine.Random: seeded pseudo-random numbers, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value => (float)generator.NextDouble();

        // min inclusive, max exclusive; min when the range is empty.
        public static int Range(int min, int max) => max > min ? min + generator.Next(max - min) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
