/*
 * Holds no data; it only tags a serialized field for a reader.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class TagSelectorAttribute : PropertyAttribute
    {
        public TagSelectorAttribute()
        {
        }
    }
}
