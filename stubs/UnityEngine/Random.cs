// Stand-in for UnityEngine.Random (Unity is not here): a System.Random the host can reseed (seed 0 at start).
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed;
        static System.Random s_rng = new System.Random(0);

        /// <summary>Setting the seed restarts the sequence.</summary>
        public static int seed
        {
            get => s_seed;
            set { s_seed = value; s_rng = new System.Random(value); }
        }

        /// <summary>A float in [0, 1).</summary>
        public static float value
        {
            get
            {
                float f = (float)s_rng.NextDouble();
                return f < 1f ? f : 0.99999994f;
            }
        }

        /// <summary>An int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max > min ? s_rng.Next(min, max) : min;
    }
}
