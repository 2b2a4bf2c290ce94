/*
 * Helpers that search a sequence once. GetBest returns the element the comparer ranks highest,
 * optionally among only the elements passing a filter. GetFirst returns the first element passing
 * a filter. GetMatches lazily yields every element that passes. defaultValue is only returned when
 * nothing qualifies; it is never compared.
 */
using System;
using System.Collections.Generic;

namespace VelreNor
{
    public static class IEnumerableExtensions
    {
        public static T GetBest<T>(this IEnumerable<T> enumerable, Comparer<T> comparer, T defaultValue = default(T))
        {
            T best = defaultValue;
            // The first element is taken without comparing it against defaultValue, so an empty
            // sequence is the only case that returns the default.
            bool hasBest = false;
            foreach (T value in enumerable)
            {
                if (!hasBest)
                {
                    best = value;
                    hasBest = true;
                }
                else if (comparer.Compare(value, best) > 0)
                {
                    // A strictly greater result is needed to replace the current best, so among
                    // equal elements the earliest wins; for 3, 5, 5 the first 5 is kept.
                    best = value;
                }
            }
            return best;
        }

        public static T GetBest<T>(this IEnumerable<T> enumerable, Comparer<T> comparer, Predicate<T> filter, T defaultValue = default(T))
        {
            T best = defaultValue;
            bool hasBest = false;
            foreach (T value in enumerable)
            {
                // The filter runs on every element. If none passes, hasBest stays false and
                // defaultValue is returned.
                if (filter(value))
                {
                    if (!hasBest)
                    {
                        best = value;
                        hasBest = true;
                    }
                    else if (comparer.Compare(value, best) > 0)
                    {
                        best = value;
                    }
                }
            }
            return best;
        }

        public static T GetFirst<T>(this IEnumerable<T> enumerable, Predicate<T> filter, T defaultValue = default(T))
        {
            foreach (T value in enumerable)
            {
                if (filter(value))
                {
                    return value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The filter runs lazily, during enumeration; each new enumeration repeats the whole pass
        /// over the source.
        /// </summary>
        public static IEnumerable<T> GetMatches<T>(this IEnumerable<T> enumerable, Predicate<T> filter)
        {
            foreach (var value in enumerable)
            {
                if (filter(value))
                {
                    yield return value;
                }
            }
        }
    }
}
