// Stand-in for UnityEngine's Random (no engine here): System.Random behind Unity's ranges (int max exclusive, float max inclusive).
namespace UnityEngine
{
    public sealed class Random
    {
        private static System.Random generator = new System.Random();

        // Starts the sequence anew from seed, so that a run can be repeated.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // A number in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            // Reversed bounds: Unity returns a value in (maxExclusive, minInclusive].
            return maxExclusive + 1 + generator.Next(minInclusive - maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
