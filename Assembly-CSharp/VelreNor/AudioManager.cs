/*
 * Keeps one global mute flag and volume in PlayerPrefs and pushes them to every registered
 * AudioSource. Add registers a source and copies the current settings onto it. Setting isMute or
 * volume saves the value and then applies it through ForEachAudioSource. That method walks the
 * list from the end and drops destroyed entries as it goes. The list is only created in
 * Initialize, so the static members need that to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace VelreNor
{
    public sealed class AudioManager : PersistentSingleton<AudioManager>
    {
        private const string IsMuteKey = "AudioManager.IsMute";

        private const string VolumeKey = "AudioManager.Volume";

        private List<AudioSource> _listAudioSource;

        public static bool isMute
        {
            get
            {
                // The flag is stored as an int, so any nonzero value reads as muted and a missing
                // key reads as unmuted.
                return PlayerPrefs.GetInt(IsMuteKey, 0) != 0;
            }

            set
            {
                // The value is saved first and then applied to every live registered source, so
                // sources added later also get it through Add.
                PlayerPrefs.SetInt(IsMuteKey, value ? 1 : 0);
                ForEachAudioSource(delegate (AudioSource audioSource)
                {
                    audioSource.mute = value;
                });
            }
        }

        public static float volume
        {
            get
            {
                return PlayerPrefs.GetFloat(VolumeKey, 1.0f);
            }

            set
            {
                // Out-of-range input is clamped before it is stored; for example, 1.5 is saved and
                // applied as 1 and -0.2 as 0.
                float tempVolume = Mathf.Clamp01(value);
                PlayerPrefs.SetFloat(VolumeKey, tempVolume);
                ForEachAudioSource(delegate (AudioSource audioSource)
                {
                    audioSource.volume = tempVolume;
                });
            }
        }

        public static void ForEachAudioSource(Action<AudioSource> callback)
        {
            if (callback != null)
            {
                // The walk goes from last to first so that removing a dead entry during the loop
                // does not shift entries that are still to be visited.
                for (int i = instance._listAudioSource.Count - 1; i >= 0; i--)
                {
                    // A destroyed AudioSource compares equal to null, so it gets no callback and
                    // is dropped from the list instead.
                    if (instance._listAudioSource[i] != null)
                    {
                        callback(instance._listAudioSource[i]);
                    }
                    else
                    {
                        Remove(instance._listAudioSource[i]);
                    }
                }
            }
        }

        internal static void Add(AudioSource audioSource)
        {
            // A source that is already registered is skipped, so it is stored only once and its
            // settings are not applied again.
            if (instance._listAudioSource.Contains(audioSource))
            {
                return;
            }
            // A new source takes the current global mute and volume before it joins the list.
            audioSource.mute = isMute;
            audioSource.volume = volume;
            instance._listAudioSource.Add(audioSource);
        }

        internal static void Remove(AudioSource audioSource)
        {
            if (instance._listAudioSource.Contains(audioSource))
            {
                instance._listAudioSource.Remove(audioSource);
            }
        }

        protected override void Initialize()
        {
            _listAudioSource = new List<AudioSource>();
        }
    }
}
