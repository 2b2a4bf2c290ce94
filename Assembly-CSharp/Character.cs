using VelreNor;
using UnityEngine;

/// <summary>
/// Represents the playable character.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody2D))]
public sealed class Character : MonoBehaviour
{
	#region constants

	/// <summary>
	/// Extent of the Character.
	/// </summary>
	private const float Extent = 0.65f;

	/// <summary>
	/// Minimum screen percentage to be alive.
	/// </summary>
	private const float MinScreenPercent = 0.15f;

	/// <summary>
	/// Speed of the Character.
	/// </summary>
	private const float Speed = 15f;

	/// <summary>
	/// Impulse that starts the game.
	/// </summary>
	private const float StartImpulse = 10f;

	/// <summary>
	/// Speed of the Special Jumper.
	/// </summary>
	private const float SpecialSpeed = 15f;

	/// <summary>
	/// IsDying bool parameter in the Animator.
	/// </summary>
	private const string IsDyingBool = "IsDying";

	/// <summary>
	/// Speed float parameter in the Animator.
	/// </summary>
	private const string SpeedFloat = "Speed";

    #endregion

    #region exposed fields

    /// <summary>
    /// Audio played when the character collides with the floor.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _collisionSfx;

    #endregion

    #region fields

    /// <summary>
    /// Current score, based on height distance.
    /// </summary>
    int _score;

    /// <summary>
    /// Starting position of the character. Height (Y) also works as score offset.
    /// </summary>
    Vector3 _startPosition;

	/// <summary>
	/// Animator of the Character.
	/// </summary>
	private Animator _animator;

	/// <summary>
	/// Physics collider of the Character.
	/// </summary>
	private Collider2D _collider;

    /// <summary>
    /// Particle system of the Special FX that accompanies the character.
    /// </summary>
    private ParticleSystem _specialFX;

	/// <summary>
	/// Physics rigidbody of the Character.
	/// </summary>
	private Rigidbody2D _rigidbody;

    /// <summary>
    /// Sprite shown when the character starts.
    /// </summary>
    private Sprite _startSprite;

    /// <summary>
    /// SpriteRenderer of the child game object.
    /// </summary>
    private SpriteRenderer _spriteRenderer;

    #endregion

    #region MonoBehaviour lifecycle methods

    /// <summary>
    /// MonoBehaviour.Awake callback. For initialization purpose only.
    /// </summary>
    void Awake()
    {
        // NOTE: cache useful values.
		_animator = GetComponent<Animator>();
		// The collider sits on a child object, which is why layer changes below apply to the
		// collider's game object and not to this one.
		_collider = GetComponentInChildren<Collider2D>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _specialFX = GetComponentInChildren<ParticleSystem>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        _startPosition = transform.position;
        // Cached so a reset can restore the sprite the animator may have replaced.
        _startSprite = _spriteRenderer.sprite;
    }

    /// <summary>
    /// MonoBehaviour.Start callback. For initialization purpose only.
    /// </summary>
    void Start()
    {
        // NOTE: register to events.
        GameManager.instance.onGameOver += HandleGameOver;
        GameManager.instance.onPlay += HandlePlay;
        GameManager.instance.onReset += HandleReset;
        GameManager.instance.onSpecialFinish += HandleSpecialFinish;
        GameManager.instance.onSpecialStart += HandleSpecialStart;

        // The character stays frozen until the play event; gameplay updates run only while
        // enabled.
        enabled = false;
        _score = 0;

        _animator.enabled = false;
        _spriteRenderer.sprite = _startSprite;
    }

    /// <summary>
    /// MonoBehaviour.FixedUpdate callback.
    /// </summary>
    void FixedUpdate()
    {
        // NOTE: update the character score.
        _score = Mathf.Max(_score, Mathf.FloorToInt(transform.position.y + Extent - _startPosition.y));

        // NOTE: update the managers with current fields.
        LevelManager.instance.UpdateLevel(transform.position.y);
        GameManager.instance.UpdateScoreText(_score);

        _animator.SetFloat(SpeedFloat, _rigidbody.velocity.y);
        // The dying pose shows only while falling with the sprite's top in the lowest 15 percent
        // of the view.
        _animator.SetBool(IsDyingBool, _rigidbody.velocity.y < 0 && Camera.main.WorldToViewportPoint(_spriteRenderer.bounds.max).y <= MinScreenPercent);

        // The game ends once the top of the sprite drops below the bottom of the view, so the
        // whole sprite is off screen.
        if (Camera.main.WorldToViewportPoint(_spriteRenderer.bounds.max).y < 0)
            GameManager.instance.EndGame(_score);
    }

    /// <summary>
    /// MonoBehaviour.Update callback.
    /// </summary>
    void Update()
    {
        // While dying the player can no longer steer.
        if (_animator.GetBool(IsDyingBool))
            return;

        // Tilt sets horizontal speed directly and keeps vertical speed from physics; an x tilt of
        // 0.5 gives 7.5 units per second.
        _rigidbody.velocity = new Vector2(Speed * Input.acceleration.x, _rigidbody.velocity.y);
    }

    /// <summary>
    /// Called when the Character is in collision (physics).
    /// </summary>
    /// <param name="collision">Collision object.</param>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching a Finish object ends the run from here: the character stops and then falls
        // under gravity until FixedUpdate sees it leave the view.
        if (collision.collider.CompareTag(Generated.DictTags[TagType.Finish]))
        {
            // NOTE: move the character collider to the UI layer.
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.gravityScale = 1;
            // The UI layer takes the character out of gameplay collisions while it falls off
            // screen.
            _collider.gameObject.layer = (int)LayerType.UI;

            // NOTE: finish all game specific stuff.
            _animator.SetBool(IsDyingBool, true);
            _specialFX.Stop();
            _collisionSfx.Play();
        }
    }

    /// <summary>
    /// Called when the Character is in trigger (physics).
    /// </summary>
    /// <param name="other">Other object.</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        // NOTE: touching a trigger means the character is no longer dying.
        _animator.SetBool(IsDyingBool, false);
    }

    #endregion

    #region methods

    /// <summary>
    /// Handles game over event.
    /// </summary>
    private void HandleGameOver()
    {
        // Freezes steering, scoring and the end check so EndGame is not called again on later
        // frames.
        enabled = false;
    }

    /// <summary>
    /// Handles play event.
    /// </summary>
    void HandlePlay()
    {
        _score = 0;
        // Starting upward push, so the first jump happens without a pad.
        _rigidbody.velocity = Vector2.up * StartImpulse;
        // Undoes the layer change made on a Finish collision.
        _collider.gameObject.layer = (int)LayerType.Default;

        GameManager.instance.UpdateScoreText(_score);

        enabled = true;
        _animator.enabled = true;
    }

    /// <summary>
    /// Handles reset event.
    /// </summary>
    private void HandleReset()
    {
        // Restores every state that a run can change: position, physics, layer, animation and
        // effects.
        enabled = false;

        transform.position = _startPosition;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.gravityScale = 1;
        _collider.gameObject.layer = (int)LayerType.Default;

        _animator.SetFloat(SpeedFloat, 0);
        _animator.SetBool(IsDyingBool, false);
        _animator.enabled = false;
        _spriteRenderer.sprite = _startSprite;

        // Clearing the particles as well as stopping them keeps leftover particles from showing at
        // the start position.
        _specialFX.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    /// <summary>
    /// Handles special start event.
    /// </summary>
    void HandleSpecialStart()
    {
        // Zero gravity keeps this upward speed constant until the special finish event brings
        // gravity back.
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, SpecialSpeed);
        _rigidbody.gravityScale = 0;

        _specialFX.Play();
    }

    /// <summary>
    /// Handles special finish event.
    /// </summary>
    void HandleSpecialFinish()
    {
        _rigidbody.gravityScale = 1;

        _specialFX.Stop();
    }

    #endregion
}
