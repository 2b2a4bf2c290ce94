using VelreNor;
using UnityEngine;

/// <summary>
/// Describes a level composed of a sequence of slots.
/// </summary>
public class Level : MonoBehaviour
{
    #region constants

    /// <summary>
    ///  Max reachable X from a prefab center.
    /// </summary>
    public const float MaxX = 2.25f;

    /// <summary>
    /// Max reachable Y from a prefab center.
    /// </summary>
    public const float MaxY = 4.25f;

    /// <summary>
    /// Min reachable X from a prefab center.
    /// </summary>
    public const float MinX = -2.25f;

    /// <summary>
    /// Min reachable Y from a prefab center.
    /// </summary>
    public const float MinY = -4.25f;

    /// <summary>
    /// Hit box radius for a child GameObject inside this prefab, in Unity units.
    /// </summary>
    public const float ObjectRadius = 0.25f;

    #endregion

    #region editor fields

    /// <summary>
    /// Add a child spawn point.
    /// </summary>
    [SerializeField]
    private bool _addChild;

    #endregion

    #region MonoBehaviour lifecycle

    /// <summary>
    /// An editor checkbox used as a button: ticking it adds a child slot and clears itself at once.
    /// </summary>
    private void OnValidate()
    {
        if (_addChild)
        {
            _addChild = false;

            GameObject child = new GameObject("Slot");
            child.transform.parent = transform;
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Callback for PoolManager.
    /// </summary>
    void OnDespawn()
    {
        // Each slot may hold one spawned object as its first child; those are returned to the pool
        // together with the level.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).childCount > 0)
                PoolManager.Despawn(transform.GetChild(i).GetChild(0));
        }
    }

    #endregion
}
