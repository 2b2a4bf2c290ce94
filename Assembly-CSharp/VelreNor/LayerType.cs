/*
 * Maps layer names to numeric indices; the explicit Water value leaves 3 unused.
 */
namespace VelreNor
{
    // Add here all your layers
    public enum LayerType
    {
        Default = 0,                // 0
        TransparentFX,              // 1
        IgnoreRaycast,              // 2
        Water = 4,                  // 4
        UI                          // 5
    }
}
