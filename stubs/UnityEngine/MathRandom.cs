// Stand-in for Unity's Random: a seeded System.Random with Unity's ranges (int max exclusive, float max inclusive).
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;
        static readonly object gate = new object();

        public static void InitState(int seed)
        {
            lock (gate)
            {
                currentSeed = seed;
                // The same seed gives System.Random's sequence here, not the numbers Unity's own
                // generator gives for that seed.
                rng = new System.Random(seed);
            }
        }

        public static int seed
        {
            get { return currentSeed; }
            set { InitState(value); }
        }

        static double NextDouble()
        {
            lock (gate) return rng.NextDouble();
        }

        // 0..1 inclusive
        public static float value { get { return (float)Math.Min(1.0, NextDouble() * (1.0 + 1e-7)); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min)
            {
                lock (gate) return rng.Next(min, max);
            }
            // Unity: max < min gives a value in (max, min]
            lock (gate) return min - rng.Next(0, min - max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(NextDouble());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = NextDouble() * 2.0 - 1.0;
                double angle = NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(NextDouble(), 1.0 / 3.0); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }

        public static Color ColorHSV()
        {
            return Color.HSVToRGB(value, value, value);
        }
    }
}
