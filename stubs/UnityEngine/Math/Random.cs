// Stand-in for Unity's Random: only the members this game and the other stand-ins call, drawn from a System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random ourGenerator = new System.Random();

        public static void InitState(int seed)
        {
            ourGenerator = new System.Random(seed);
        }

        [Obsolete("Deprecated. Use InitState() function instead.")]
        public static int seed
        {
            set { InitState(value); }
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

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    float x = Range(-1F, 1F);
                    float y = Range(-1F, 1F);
                    if (x * x + y * y <= 1F)
                    {
                        return new Vector2(x, y);
                    }
                }
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    float x = Range(-1F, 1F);
                    float y = Range(-1F, 1F);
                    float z = Range(-1F, 1F);
                    if (x * x + y * y + z * z <= 1F)
                    {
                        return new Vector3(x, y, z);
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float sq = v.sqrMagnitude;
                    if (sq > 1e-6F)
                    {
                        return v / (float)Math.Sqrt(sq);
                    }
                }
            }
        }

        public static Quaternion rotation
        {
            get
            {
                double u1 = ourGenerator.NextDouble();
                double u2 = ourGenerator.NextDouble() * 2.0 * Math.PI;
                double u3 = ourGenerator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
