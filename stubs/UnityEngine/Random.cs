// Stand-in for Unity's Random (UnityEngine): seedable through EngineHost.Seed.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random s_Rng = new System.Random();

        /// min inclusive, max exclusive (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            return (int)(max + 1 + (long)(s_Rng.NextDouble() * ((long)min - max)));
        }

        /// min and max inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => (float)s_Rng.NextDouble();
    }
}
