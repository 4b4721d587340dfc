// Stand-in for Unity's Random: only the members this game and the other stand-ins call, drawn from a System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random ourGenerator = new System.Random();

        public static void InitState(int seed)
        {
            ourGenerator = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (float)(ourGenerator.Next() / (double)(int.MaxValue - 1)); }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded; min when they are equal; (max, min] when max is below min, as in Unity.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + NextLong((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - NextLong((long)min - max));
            }
            return min;
        }

        private static long NextLong(long bound)
        {
            if (bound <= int.MaxValue)
            {
                return ourGenerator.Next((int)bound);
            }
            return (long)(ourGenerator.NextDouble() * bound);
        }
    }
}
