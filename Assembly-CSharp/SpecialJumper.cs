using UnityEngine;

using VelreNor;

/// <summary>
/// The special jumper.
/// </summary>
public class SpecialJumper : Jumper
{
    /// <summary>
    /// Handles the trigger enter2d event.
    /// </summary>
    /// <param name="other">Other.</param>
    protected override void HandleTriggerEnter2D(Collider2D other)
    {
        // Starts the special mode
        GameManager.instance.StartSpecial();

        // FX and SFX
        PoolManager.Spawn(_fxPrefab, transform.position).Play();
        PoolManager.Spawn(_sfxPrefab).Play();
        // The background sounds cycle in order. The index wraps to 0 after the last one.
        PoolManager.Spawn(_backgroundSfxPrefabs[_backgroundSfxIndex]).Play();
        _backgroundSfxIndex++;
        _backgroundSfxIndex = _backgroundSfxIndex < _backgroundSfxPrefabs.Length ? _backgroundSfxIndex : 0;

        // Despawned last, after everything that reads its position.
        PoolManager.Despawn(gameObject);
    }
}
