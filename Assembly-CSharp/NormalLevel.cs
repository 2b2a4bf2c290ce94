using UnityEngine;

using VelreNor;

/// <summary>
/// The normal level.
/// </summary>
public sealed class NormalLevel : Level
{
    /// <summary>
    /// The spawn rate of special levels.
    /// </summary>
    private const float SpecialRate = 0.02f;

    /// <summary>
    /// The normal jumper prefab.
    /// </summary>
    [SerializeField]
    private Jumper _jumperPrefab;

    /// <summary>
    /// The jumper special prefab.
    /// </summary>
    [SerializeField]
    private Jumper _specialJumperPrefab;

    /// <summary>
    /// Spawn the nodes.
    /// </summary>
    /// <param name="canSpawnSpecial">If the platform is allowed to spawn specials.</param>
    public void Spawn(bool canSpawnSpecial)
    {
        // A node that already holds a child is skipped, so a pooled level that is reused keeps its
        // old jumper.
        for(int node = 0; node < transform.childCount; node++)
        {
            if(transform.GetChild(node).childCount == 0)
            {
                // When allowed, each empty node has a 2% chance of getting the special jumper.
                PoolManager.Spawn((canSpawnSpecial && Random.value < SpecialRate) ? _specialJumperPrefab : _jumperPrefab, transform.GetChild(node), false);
            }
        }
    }
}
