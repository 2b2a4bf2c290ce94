/*
 * Reads a key from any IDictionary without throwing on a miss, returning the caller's default or
 * the type's default instead.
 */
using System.Collections.Generic;

namespace VelreNor
{
    public static class IDictionaryExtensions
    {
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
