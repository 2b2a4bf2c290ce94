/*
 * Marker attribute without data, placed on float fields such as fade lengths.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class PositiveValueAttribute : PropertyAttribute
    {
        public PositiveValueAttribute()
        {
        }
    }
}
