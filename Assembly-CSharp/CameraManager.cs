using VelreNor;
using UnityEngine;

/// <summary>
/// Manages the Camera based on game events.
/// </summary>
public class CameraManager : MonoBehaviour
{
    #region constants

    /// <summary>
    /// Duration of the Camera position tween.
    /// </summary>
    public const float CameraTweenDuration = 1f;

    #endregion

    #region Editor fields

    /// <summary>
    /// Collider at the left border of the Camera.
    /// </summary>
    [SerializeField]
    private Transform _leftBorder;

    /// <summary>
    /// Collider at the right border of the Camera.
    /// </summary>
    [SerializeField]
    private Transform _rightBorder;

    /// <summary>
    /// Character transform used to check offset when going up.
    /// </summary>
    [SerializeField]
    private Transform _characterTransform;

    /// <summary>
    /// Offset used to move the Camera only when the Character is going up.
    /// </summary>
    [SerializeField]
    private float _characterOffset;

    #endregion

    #region fields

    /// <summary>
    /// Last position of the Camera used to adjust relative position of the Parallax.
    /// </summary>
    Vector3 _lastPosition;

    /// <summary>
    /// Starting position of the Camera. Its y value also works as Score offset.
    /// </summary>
    Vector3 _startPosition;

    /// <summary>
    /// Tween object used to control the position tween that happens when the game is reset.
    /// </summary>
    Tween _resetTween;

    #endregion

    #region properties

    /// <summary>
    /// Position of the Camera in world space.
    /// </summary>
    Vector3 position
    {
        get { return transform.position; }
        set
        {
            transform.position = value;

            // The parallax receives only the delta since the last set, so every camera move must
            // go through this setter or the parallax drifts out of step.
            ParallaxController.instance.HandleCameraMovement(transform.position - _lastPosition);

            // Read back from the transform rather than value so the next delta starts from the
            // position actually applied.
            _lastPosition = transform.position;
        }
    }

    #endregion

    #region MonoBehaviour lifecycle methods

    /// <summary>
    /// MonoBehaviour.Awake callback. For initialization purpose only.
    /// </summary>
    private void Awake()
    {
        // NOTE: cache useful values.
        _startPosition = transform.position;

        // NOTE: adjust colliders position based on viewport, so they are in the borders to the screen borders.
        Vector3 position = _leftBorder.position;
        // Viewport (0,0) is the bottom-left corner, so its x is the left edge of the view in world
        // space.
        position.x = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
        _leftBorder.position = position;

        position = _rightBorder.position;
        // Viewport (1,1) is the top-right corner, giving the right edge of the view.
        position.x = Camera.main.ViewportToWorldPoint(Vector3.one).x;
        _rightBorder.position = position;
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

        // The camera stays still until the play event enables it.
        enabled = false;
    }

    /// <summary>
    /// MonoBehaviour.FixedUpdate callback.
    /// </summary>
    void FixedUpdate()
    {
        Vector3 position = this.position;
        // The camera only ever rises: it follows the character upward but never drops when the
        // character falls, so falling below the view ends the game.
        position.y = Mathf.Max(position.y, _characterTransform.position.y + _characterOffset);
        this.position = position;
    }

    #endregion

    #region methods

    /// <summary>
    /// Handles game over event.
    /// </summary>
    private void HandleGameOver()
    {
        enabled = false;
    }

    /// <summary>
    /// Handles play event.
    /// </summary>
    private void HandlePlay()
    {
        // Jumps a running reset tween to its end, so the camera starts play from its start
        // position instead of being moved by the tween and FixedUpdate at once.
        if (_resetTween != null)
            _resetTween.Anticipate();

        enabled = true;
    }

    /// <summary>
    /// Handles reset event.
    /// </summary>
    void HandleReset()
    {
        // Disabled first so FixedUpdate does not pull the camera back toward the character while
        // the tween returns it.
        enabled = false;

        // Only one reset tween may drive the camera; a second one would fight the first over the
        // position.
        if (_resetTween != null)
            _resetTween.Cancel();

        // Goes through the position property so the parallax follows the camera back down as well.
        _resetTween = Tween.CreateTween(
            CameraTweenDuration,
            Ease.GetTimeFunction(Ease.Type.Quintic, Ease.Mode.InOut),
            Tween.Mode.Normal,

            0,
            false,

            Tween.Vector3Action(position, _startPosition, value => position = value)
        );
    }

    #endregion
}
