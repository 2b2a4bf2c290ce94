/*
 * Removes, in a single pass, every node whose value matches the predicate.
 */
using System.Collections.Generic;
using System;

namespace VelreNor
{
    public static class LinkedListExtensions
    {
        public static void RemoveAll<T>(this LinkedList<T> linkedList, Predicate<T> predicate)
        {
            var node = linkedList.First;
            while (node != null)
            {
                // Next is read before removal because LinkedList.Remove detaches the node and
                // clears its links.
                var next = node.Next;
                if (predicate(node.Value))
                {
                    linkedList.Remove(node);
                }

                node = next;
            }
        }
    }
}
