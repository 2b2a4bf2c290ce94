/*
 * Marker attribute for serialized fields; it holds no values of its own.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class NegativeValueAttribute : PropertyAttribute
    {
        public NegativeValueAttribute()
        {
        }
    }
}
