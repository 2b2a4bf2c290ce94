/*
 * List helpers: Shuffle performs an in-place random permutation, and RemoveFirst deletes the first
 * element matching a predicate.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace VelreNor
{
    public static class IListExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = 0, l = list.Count; i < l; i++)
            {
                // The integer Range excludes its upper bound, so j runs from i to Count - 1 and an
                // element may stay where it is; for Count 3 and i 0, j is 0, 1 or 2.
                int j = UnityEngine.Random.Range(i, list.Count);
                T value = list[i];
                list[i] = list[j];
                list[j] = value;
            }
        }

        public static bool RemoveFirst<T>(this IList<T> list, Predicate<T> match)
        {
            for (int i = 0, l = list.Count; i < l; i++)
            {
                if (match(list[i]))
                {
                    // Only the first match is removed. The method returns at once, so the loop
                    // never reads past the shortened list.
                    list.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}
