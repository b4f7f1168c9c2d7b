// Stand-in for UnityEngine's Random (Unity engine): a static System.Random with Unity's range rules.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            // System.Random is a different generator from Unity's, so a seed repeats a run of this
            // stub but gives other numbers than the same seed gives in Unity.
            s_Random = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => s_Random.Next(0, 0x1000001) / (float)0x1000000;

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return (int)(minInclusive + (long)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive)));
            }
            if (maxExclusive < minInclusive)
            {
                return (int)(minInclusive - (long)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Random.NextDouble() * 2.0 - 1.0;
                double angle = s_Random.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                return onUnitSphere * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0);
            }
        }
    }
}
