/*
 * A serialized-field marker that stores nothing and takes no arguments.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class SceneSelectorAttribute : PropertyAttribute
    {
        public SceneSelectorAttribute()
        {
        }
    }
}
