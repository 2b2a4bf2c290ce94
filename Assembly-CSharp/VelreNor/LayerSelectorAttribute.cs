using UnityEngine;

namespace VelreNor
{
    /// <summary>
    /// Marker attribute with no data, meant for choosing a layer in the inspector.
    /// </summary>
    public sealed class LayerSelectorAttribute : PropertyAttribute
    {
        public LayerSelectorAttribute()
        {
        }
    }
}
