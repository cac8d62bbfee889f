/*
 * Collection helpers: a weighted random pick, an index check and adding or removing ranges.
 */
using System;
using System.Collections.Generic;

namespace WIUtils
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Picks an element with a chance proportional to its weight; default when the list is
        /// empty.
        /// </summary>
        public static T RandomElementWeighted<T>(this IReadOnlyList<T> source, Func<T, float> weight)
        {
            float total = 0f;
            for (int i = 0; i < source.Count; i++)
                total += weight(source[i]);

            float roll = UnityEngine.Random.value * total;
            for (int i = 0; i < source.Count; i++)
            {
                roll -= weight(source[i]);
                if (roll <= 0f)
                    return source[i];
            }

            return source.Count == 0 ? default : source[source.Count - 1];
        }

        public static bool IndexWithinRange<T>(this IReadOnlyList<T> list, int index) => index >= 0 && index < list.Count;

        /// <summary>
        /// Adds only the items the list does not contain yet.
        /// </summary>
        public static void AddRangeDistinct<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                if (!list.Contains(item))
                    list.Add(item);
            }
        }

        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items) => set.UnionWith(items);

        public static void RemoveRange<T>(this HashSet<T> set, IEnumerable<T> items) => set.ExceptWith(items);
    }
}
