using UnityEngine;

/// <summary>
/// The ping pong.
/// </summary>
public class PingPong : MonoBehaviour
{
    /// <summary>
    /// Short-hand for Vector2.right.
    /// </summary>
    private static readonly Vector2 Right = Vector2.right;

    /// <summary>
    /// The moving speed.
    /// </summary>
    [SerializeField]
    private float _speed = 2f;

    /// <summary>
    /// The rigidbody.
    /// </summary>
    private Rigidbody2D _rigidbody;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        if(_rigidbody == null)
        {
            _rigidbody = gameObject.AddComponent<Rigidbody2D>();
        }
        // Made kinematic, so MovePosition drives the body and gravity and collisions do not push
        // it.
        _rigidbody.isKinematic = true;
    }

    /// <summary>
    /// Fixed update this instance.
    /// </summary>
    private void FixedUpdate()
    {
        // Movement
        _rigidbody.MovePosition(_rigidbody.position + Right * _speed * Time.deltaTime);

        // The direction flips only after the body reaches ±2. It can pass the bound by up to one
        // step.
        if(_rigidbody.position.x >= 2f)
        {
            // Abs keeps the speed magnitude set in the Inspector, so only the sign changes.
            _speed = -Mathf.Abs(_speed);
        }
        else if(_rigidbody.position.x <= -2f)
        {
            _speed = Mathf.Abs(_speed);
        }
    }
}
