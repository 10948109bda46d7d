// Stand-in for Unity's UnityEngine: Random, over one reseedable System.Random.
namespace UnityEngine;

public static class Random
{
    static System.Random rng = new();

    /// <summary>
    /// A seed yields System.Random's sequence, unlike Unity's own generator.
    /// </summary>
    public static void InitState(int seed) => rng = new System.Random(seed);
    public static float value => rng.Next(0x1000001) / (float)0x1000000;
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
}
