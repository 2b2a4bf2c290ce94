/*
 * Wraps the ParticleSystem on the same object. Play starts it and, unless it loops forever, sets a
 * timer that calls Stop. Stop halts the system and can return the object to PoolManager,
 * optionally after a delay. OnSpawn and OnDespawn raise inspector events, and OnSpawn may also
 * replay.
 */
using UnityEngine;

namespace VelreNor
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ManagedParticleSystem : ManagedComponent<ParticleSystem>
    {
        /// <summary>
        /// For a looping system, this is the number of extra main durations it runs before Stop;
        /// Infinity leaves it running.
        /// </summary>
        [SerializeField]
        [PositiveValue]
        [Header("Play Options")]
        private float _loops = Mathf.Infinity;

        /// <summary>
        /// The seconds to wait after Stop before despawning; 0 despawns at once.
        /// </summary>
        [SerializeField]
        [PositiveValue]
        private float _despawnDelay;

        [SerializeField] [Header("Spawn Options")] private bool _playOnSpawn = true;

        [SerializeField] private bool _despawnOnStop = true;

        [SerializeField] private UnityEngine.Events.UnityEvent _onSpawn;

        [SerializeField] private UnityEngine.Events.UnityEvent _onDespawn;

        public UnityEngine.Events.UnityEvent onDespawn
        {
            get
            {
                return _onDespawn;
            }
        }

        public UnityEngine.Events.UnityEvent onSpawn
        {
            get
            {
                return _onSpawn;
            }
        }

        protected virtual void Awake()
        {
            if (component.main.playOnAwake)
            {
                Play();
            }
        }

        public virtual void Play()
        {
            component.Play();
            // An endlessly looping system gets no timer and keeps playing until Stop is called.
            if (component.main.loop && _loops == Mathf.Infinity)
            {
                return;
            }
            // A non-looping system stops after one duration. A looping one adds duration times
            // _loops; for example, duration 2 and _loops 3 give 2 + 6 = 8 s.
            float stopDelay = component.main.duration;
            if (component.main.loop)
            {
                stopDelay += stopDelay * _loops;
            }
            Timer.CreateTimer(1, stopDelay, () =>
            {
                Stop();
            });
        }

        public virtual void Stop()
        {
            component.Stop();
            if (_despawnOnStop)
            {
                // Stop by default only halts emission, so a positive delay keeps the object active
                // while the remaining particles finish.
                if (_despawnDelay > 0)
                {
                    Timer.CreateTimer(_despawnDelay, () =>
                    {
                        PoolManager.Despawn(gameObject);
                    });
                }
                else
                {
                    PoolManager.Despawn(gameObject);
                }
            }
        }

        protected virtual void OnDespawn()
        {
            if (_onDespawn != null)
            {
                _onDespawn.Invoke();
            }
        }

        protected virtual void OnSpawn()
        {
            if (_onSpawn != null)
            {
                _onSpawn.Invoke();
            }
            if (_playOnSpawn)
            {
                Play();
            }
        }
    }
}
