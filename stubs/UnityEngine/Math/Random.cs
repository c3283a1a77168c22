// Stand-in for Unity's engine (UnityEngine.Random): the shared pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // min inclusive, max exclusive; equal ends give min, and reversed ends a value in (max, min], as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (source)
            {
                if (maxExclusive > minInclusive) return source.Next(minInclusive, maxExclusive);
                if (maxExclusive == minInclusive) return minInclusive;
                return source.Next(maxExclusive + 1, minInclusive + 1);
            }
        }
    }
}
