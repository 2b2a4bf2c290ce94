/*
 * Lists tag names as enum members whose values follow declaration order, so reordering changes
 * every later value.
 */
namespace VelreNor
{
    // Add here all your tags
    public enum TagType
    {
        Untagged,                   // 0
        Respawn,                    // 1
        Finish,                     // 2
        EditorOnly,                 // 3
        MainCamera,                 // 4
        Player,                     // 5
        GameController              // 6
    }
}
