// Stand-in for the Unity engine (UnityEngine.Random): plain, only what src/ calls.
namespace UnityEngine
{
    /// <summary>Engine-wide random numbers; InitState(seed) makes a run repeatable.</summary>
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (float)(s_Rng.Next() / (double)(int.MaxValue - 1));

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in [min, max): max is excluded; min when they are equal (e.g. Range(0, 0) is 0).</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            return min < max ? s_Rng.Next(min, max) : s_Rng.Next(max + 1, min + 1);
        }
    }
}
