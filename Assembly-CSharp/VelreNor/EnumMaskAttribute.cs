/*
 * Carries no data; it only tags a serialized field for whatever reads it.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class EnumMaskAttribute : PropertyAttribute
    {
        public EnumMaskAttribute()
        {
        }
    }
}
