using UnityEngine;

using VelreNor;

/// <summary>
/// The special level.
/// </summary>
public sealed class SpecialLevel : Level
{
    /// <summary>
    /// The left platform prefab.
    /// </summary>
    [SerializeField]
    private Transform _leftPlatformPrefab;

    /// <summary>
    /// The right platform prefab.
    /// </summary>
    [SerializeField]
    private Transform _rightPlatformPrefab;

    /// <summary>
    /// Spawn the nodes.
    /// </summary>
    public void Spawn()
    {
        for(int node = 0; node < transform.childCount; node++)
        {
            // Nodes that already hold a child are left alone. This matters when a level is reused
            // from the pool.
            if(transform.GetChild(node).childCount == 0)
            {
                // The side of the node decides the platform. A node at x = 0 gets the right
                // platform.
                PoolManager.Spawn(transform.GetChild(node).localPosition.x < 0f ? _leftPlatformPrefab : _rightPlatformPrefab, transform.GetChild(node), false);
            }
        }
    }
}
