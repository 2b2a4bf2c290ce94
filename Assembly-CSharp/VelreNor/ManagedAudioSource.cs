/*
 * Wraps the AudioSource on the same object. Awake registers the source with AudioManager so it
 * follows global mute and volume. Play picks a random clip from a list and, unless the source
 * loops forever, schedules Fade on a timer; Fade tweens the volume to silence and then calls Stop.
 * Stop can return the object to PoolManager. OnSpawn and OnDespawn raise inspector events, and
 * OnSpawn can also restart playback.
 */
using UnityEngine;

namespace VelreNor
{
    [RequireComponent(typeof(AudioSource))]
    public class ManagedAudioSource : ManagedComponent<AudioSource>
    {
        /// <summary>
        /// Play and PlayOneShot pick one clip at random from this array; a null or empty array
        /// makes them do nothing.
        /// </summary>
        [SerializeField] private AudioClip[] _audioClips;

        /// <summary>
        /// For a looping source, this is the number of extra clip lengths played before the fade is
        /// timed. Infinity means no fade is scheduled and playback runs until Stop.
        /// </summary>
        [SerializeField]
        [PositiveValue]
        [Header("Play Options")]
        private float _loops = Mathf.Infinity;

        /// <summary>
        /// The length of the linear fade in seconds; 0 makes Fade stop at once.
        /// </summary>
        [SerializeField]
        [PositiveValue]
        [Header("Fade Options")]
        private float _fadeLength;

        /// <summary>
        /// Passed to the fade tween to choose whether it follows the time scale.
        /// </summary>
        [SerializeField] private bool _useTimeScale = true;

        [SerializeField] [Header("Spawn Options")] private bool _playOnSpawn = true;

        /// <summary>
        /// When set, Stop hands the object back to PoolManager.
        /// </summary>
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

        /// <summary>
        /// Registration comes before any playback, so the source already carries the global mute
        /// and volume when Play runs.
        /// </summary>
        protected virtual void Awake()
        {
            AudioManager.Add(component);

            if (component.playOnAwake)
            {
                Play();
            }
        }

        public AudioClip[] audioClips
        {
            get
            {
                return _audioClips;
            }

            set
            {
                _audioClips = value;
            }
        }

        public virtual void PlayOneShot()
        {
            PlayOneShot(_audioClips);
        }

        public virtual void PlayOneShot(AudioClip[] audioClips)
        {
            if (audioClips != null && audioClips.Length != 0)
            {
                // The integer Range excludes the array length, so every index can be picked.
                component.PlayOneShot(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
            }
        }

        public virtual void Play()
        {
            Play(_audioClips);
        }

        public virtual void Play(AudioClip[] audioClips)
        {
            if (audioClips != null && audioClips.Length != 0)
            {
                component.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
                component.Play();
                // An endlessly looping source gets no timer, so it plays until Stop or Fade is
                // called from elsewhere.
                if (component.loop && _loops == Mathf.Infinity)
                {
                    return;
                }
                // The timer fires one fade length before the clip would end; for example, a 4 s
                // clip with a 1 s fade fades at 3 s.
                float fadeDelay = component.clip.length - _fadeLength;
                if (component.loop)
                {
                    // Example: a 4 s clip with a 1 s fade and _loops 2 gives 3 + 4*2 = 11 s, so the
                    // fade ends with the last loop.
                    fadeDelay += component.clip.length * _loops;
                }
                // When the timer fires, Fade runs, which either tweens to silence or stops at
                // once.
                Timer.CreateTimer(1, fadeDelay, () =>
                {
                    Fade();
                });
            }
        }

        public virtual void Fade()
        {
            if (_fadeLength > 0)
            {
                // The tween time moves the source volume from the global volume toward zero over
                // _fadeLength seconds.
                Tween.CreateTween(_fadeLength, Ease.GetTimeFunction(Ease.Type.Linear, Ease.Mode.InOut), Tween.Mode.Normal, 0, _useTimeScale, time =>
                {
                    component.volume = Mathf.Lerp(AudioManager.volume, 0.0f, time);
                }, () =>
                {
                    // The global volume is restored before stopping, so a pooled object that is
                    // reused does not start silent.
                    component.volume = AudioManager.volume;
                    Stop();
                });
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Stop is reached from Fade or called directly. Despawning depends only on _despawnOnStop.
        /// </summary>
        public virtual void Stop()
        {
            component.Stop();
            if (_despawnOnStop)
            {
                PoolManager.Despawn(gameObject);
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
