/*
 * Marker attribute with no state; its effect lies wholly with its reader.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class ReadOnlyAttribute : PropertyAttribute
    {
        public ReadOnlyAttribute()
        {
        }
    }
}
