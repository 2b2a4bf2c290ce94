/*
 * An argument-free attribute that only tags a serialized field.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class SortingLayerIDAttribute : PropertyAttribute
    {
        public SortingLayerIDAttribute()
        {
        }
    }
}
