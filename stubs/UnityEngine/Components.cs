// A plain stand-in for the engine: the built-in components that the game's scripts use, written
// from how they rely on them. Plain 2D physics with no collision response; cameras, renderers,
// sound and particles keep their state only: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// One fixed step: bodies move, then colliders that start to overlap, one of them on a
        /// dynamic body, get OnTriggerEnter2D if either is a trigger, else OnCollisionEnter2D.
        /// </summary>
        internal static void Simulate(float step)
        {
            foreach (Rigidbody2D body in Host.components.OfType<Rigidbody2D>().Where(body => body.gameObject.activeInHierarchy).ToList())
            {
                body.Step(step);
            }
            List<Collider2D> colliders = Host.components.OfType<Collider2D>().Where(collider => collider.isActiveAndEnabled).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    bool dynamic = (bodyA != null && !bodyA.isKinematic) || (bodyB != null && !bodyB.isKinematic);
                    if (dynamic && !ReferenceEquals(bodyA, bodyB) && Overlap(a.bounds, b.bounds) && touching.Add((a, b)) && !_touching.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            _touching = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y;
        }

        private static void Enter(Collider2D collider, Collider2D other)
        {
            bool trigger = collider.isTrigger || other.isTrigger;
            string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            object argument = trigger ? other : new Collision2D(other);
            collider.gameObject.SendMessage(message, argument);
            Rigidbody2D body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject)
            {
                body.gameObject.SendMessage(message, argument);
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2? _target;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// The body moves there in the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            _target = position;
        }

        internal void Step(float step)
        {
            if (_target.HasValue)
            {
                position = _target.Value;
                _target = null;
            }
            else if (!isKinematic)
            {
                velocity += Physics2D.gravity * gravityScale * step;
                position += velocity * step;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>
        /// The body on this object or on the nearest parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform transform = this.transform; transform != null; transform = transform.parent)
                {
                    Rigidbody2D body = transform.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position + Vector3.Scale(offset, transform.lossyScale), Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => new Bounds(base.bounds.center, Vector3.Scale(size, transform.lossyScale));
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        /// <summary>
        /// The other collider.
        /// </summary>
        public Collider2D collider { get; }
    }

    /// <summary>
    /// An orthographic camera looking down the z axis.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 9f / 16f;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.components.OfType<Camera>().FirstOrDefault(camera => camera.isActiveAndEnabled && camera.CompareTag("MainCamera"));

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, center.y + (position.y - 0.5f) * 2 * orthographicSize, center.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3((position.x - center.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - center.y) / (2 * orthographicSize) + 0.5f, position.z - center.z);
        }
    }

    public class Renderer : Component
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Centred on the transform, the size the sprite carries.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale));
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>
    /// A blank placeholder with a size.
    /// </summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        public Vector2 size { get; }
    }

    /// <summary>
    /// A blank placeholder with a length in seconds.
    /// </summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _paused;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The clip last played by PlayOneShot, for the host to read.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _paused = false;
        }

        public void Stop()
        {
            isPlaying = _paused = false;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= _paused;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        private float _duration = 5;
        private bool _loop = true;
        private bool _playOnAwake = true;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem system in withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                system.Stop();
            }
        }

        /// <summary>
        /// Reads and writes the system's settings.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration { get => _system._duration; set => _system._duration = value; }
            public bool loop { get => _system._loop; set => _system._loop = value; }
            public bool playOnAwake { get => _system._playOnAwake; set => _system._playOnAwake = value; }
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear, StopEmitting
    }

    /// <summary>
    /// A store of parameters: nothing is animated.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// The trigger last set, for the host to read.
        /// </summary>
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && (bool)value;
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float, Int, Bool, Trigger
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
            this.header = header;
        }

        public string header { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public float min { get; }
        public float max { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            this.requiredComponent = requiredComponent;
        }

        public Type requiredComponent { get; }
    }

    /// <summary>
    /// Lower orders wake and update first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }
}
