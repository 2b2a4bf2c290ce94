using VelreNor;
using UnityEngine;

/// <summary>
/// Pad that gives the character a fixed upward speed when touched and then returns itself to the
/// pool.
/// </summary>
public class Jumper : MonoBehaviour
{
    #region constants

    /// <summary>
    /// module of the Impulse velocity when jumping.
    /// </summary>
    protected const float Impulse = 10f;

    #endregion

    #region protected static fields

    /// <summary>
    /// Current index of the background sound played so far.
    /// </summary>
    protected static int _backgroundSfxIndex = 0;

    #endregion

    #region editor fields

    /// <summary>
    /// Particle System effect spawned when this object collides.
    /// </summary>
    [SerializeField]
    protected ManagedParticleSystem _fxPrefab;

    /// <summary>
    /// Audio Source effect spawned when this object collides.
    /// </summary>
    [SerializeField]
    protected ManagedAudioSource _sfxPrefab;

    /// <summary>
    /// Background sound played when this object collides.
    /// </summary>
    [SerializeField]
    protected ManagedAudioSource[] _backgroundSfxPrefabs;

    #endregion

    #region methods

    /// <summary>
    /// Called upon collision (physics). Does nothing if collider is not tagged Player.
    /// </summary>
    /// <param name="other">Another collider.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // NOTE: only Characters should be affected by the Jumper.
        if (!other.attachedRigidbody.CompareTag(Generated.DictTags[TagType.Player]) || other.attachedRigidbody.velocity.y > Impulse)
            return;

        HandleTriggerEnter2D(other);
    }

    /// <summary>
    /// Handler that works from OntriggerEnter2D that will do something when theres a collision (physics).
    /// </summary>
    /// <param name="other"></param>
    protected virtual void HandleTriggerEnter2D(Collider2D other)
    {
        // Sets vertical speed rather than adding to it, so each bounce gives the same height
        // whatever the fall speed.
        other.attachedRigidbody.velocity = new Vector2(other.attachedRigidbody.velocity.x, Impulse);

        PoolManager.Spawn(_fxPrefab, transform.position, Quaternion.identity).Play();
        PoolManager.Spawn(_sfxPrefab).Play();
        // The index is shared by all jumpers, so each bounce plays the next background sound in
        // sequence.
        PoolManager.Spawn(_backgroundSfxPrefabs[_backgroundSfxIndex]).Play();

        _backgroundSfxIndex++;
        // Wraps back to the first sound; with 3 sounds the index goes 0, 1, 2, 0.
        _backgroundSfxIndex = _backgroundSfxIndex < _backgroundSfxPrefabs.Length ? _backgroundSfxIndex : 0;

        // Returned to the pool, so each pad bounces the character only once.
        PoolManager.Despawn(gameObject);
    }

    #endregion
}
