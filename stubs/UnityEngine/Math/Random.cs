// Stand-in for Unity's engine (UnityEngine.Random): the shared pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // min inclusive, max exclusive; when max is not above min, min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (source)
            {
                return maxExclusive > minInclusive ? source.Next(minInclusive, maxExclusive) : minInclusive;
            }
        }
    }
}
