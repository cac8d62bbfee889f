/*
 * Random picks from collections, on the engine's random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class RandomExtensions
{
    /// <summary>
    /// Default when the list is empty.
    /// </summary>
    public static T RandomElement<T>(this IReadOnlyList<T> source)
    {
        return source.Count == 0 ? default : source[UnityEngine.Random.Range(0, source.Count)];
    }

    /// <summary>
    /// A random element among those matching the predicate; default when none does.
    /// </summary>
    public static T RandomElement<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        return source.Where(predicate).ToList().RandomElement();
    }
}
