// Stand-in for Unity's UnityEngine.Random: Range (int excludes max, float includes both ends, min > max allowed), value, inside unit shapes.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Values come from System.Random, so sequences differ from Unity's generator.
        /// </summary>
        private static System.Random _random = new System.Random();

        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + (long)(_random.NextDouble() * ((long)max - min)));
            }
            return (int)(min - (long)(_random.NextDouble() * ((long)min - max)));
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
