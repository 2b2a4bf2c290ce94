/*
 * Enumerates input axis and button names as members valued 0 through 10, in declared order.
 */
namespace VelreNor
{
    // All inputs from Unity
    public enum InputType
    {
        Horizontal,
        Vertical,
        Fire1,
        Fire2,
        Fire3,
        Jump,
        MouseX,
        MouseY,
        MouseScrollWheel,
        Submit,
        Cancel,
    }
}
