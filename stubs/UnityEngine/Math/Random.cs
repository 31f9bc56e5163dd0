// Stand-in for the Unity engine: Random, the global random number generator (backed by System.Random).
namespace UnityEngine
{
    public sealed class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Generator = new System.Random(s_Seed);

        // Unity's value is in [0, 1] inclusive.
        public static float value { get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // The upper bound is excluded; with max < min the values run from min down to max + 1.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return (int)(min + (long)(s_Generator.NextDouble() * ((long)max - min)));
            return (int)(min - (long)(s_Generator.NextDouble() * ((long)min - max)));
        }
    }
}
