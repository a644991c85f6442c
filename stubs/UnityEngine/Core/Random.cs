// Stand-in for the Unity engine: UnityEngine.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Random = new System.Random(s_Seed);

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Random = new System.Random(value);
            }
        }

        /// <summary>
        /// Never returns 1 here, as NextDouble excludes it, unlike Unity, whose value includes both
        /// 0 and 1.
        /// </summary>
        public static float value => (float)s_Random.NextDouble();

        public static int Range(int min, int max) => min >= max ? min : s_Random.Next(min, max);

        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
