/*
 * Removes duplicates in place and keeps the first occurrence of each value in its original order,
 * using the default equality of Contains.
 */
using System.Collections.Generic;

namespace VelreNor
{
    public static class ListExtensions
    {
        public static void RemoveDuplicates<T>(this List<T> list)
        {
            List<T> temporaryList = new List<T>();
            for (int i = 0, l = list.Count; i < l; i++)
            {
                if (!temporaryList.Contains(list[i]))
                {
                    temporaryList.Add(list[i]);
                }
            }
            // Clearing and refilling keeps the same list instance, so other holders of the
            // reference see the result.
            list.Clear();
            list.AddRange(temporaryList);
        }
    }
}
