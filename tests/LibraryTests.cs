/*
 * Checks the audio, particle, pool and singleton helpers by building objects in the simulated
 * engine and advancing its clock with Host.Run. Each class derives from World, so every fact
 * starts from a reset host with its own prefs file. Prefab keeps a copy under an inactive holder
 * so its fields are set before it wakes, while Make builds a live one. Timing asserts sit just
 * before and just after each expected change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using VelreNor;
using Xunit;
using static Example.Scenes;

public class AudioTests : World
{
    /// <summary>
    /// Two clips shared by the audio tests; the timing asserts below treat each as lasting 1
    /// second.
    /// </summary>
    private static readonly AudioClip[] Clips = { new AudioClip("a", 1), new AudioClip("b", 1) };

    [Fact]
    public void MuteAndVolumeAreSavedClampedAndPushedToEverySource()
    {
        AudioSource before = Make<ManagedAudioSource>().component;
        // 1.5 is clamped to 1 and -0.2 to 0, and each change is expected to reach the source made
        // before it.
        AudioManager.volume = 1.5f;
        Assert.Equal((1f, 1f), (AudioManager.volume, before.volume));
        AudioManager.volume = -0.2f;
        Assert.Equal((0f, 0f), (AudioManager.volume, before.volume));
        AudioManager.volume = 0.4f;
        AudioManager.isMute = true;
        Assert.True(before.mute);
        Object.Destroy(before.gameObject);
        // A source made after the changes starts with mute on and volume 0.4, the values set
        // before it existed.
        AudioSource after = Make<ManagedAudioSource>().component;
        Assert.Equal((true, 0.4f), (after.mute, after.volume));
        AudioManager.volume = 0.5f;
        Assert.Equal(0.5f, after.volume);
        // Setting the path to itself is expected to leave mute on and volume 0.5, the values saved
        // before.
        PlayerPrefs.filePath = PlayerPrefs.filePath;
        Assert.Equal((true, 0.5f), (AudioManager.isMute, AudioManager.volume));
    }

    [Fact]
    public void APooledSoundPlaysARandomClipFadesOverTheLastFadeLengthThenGoesBackToItsPool()
    {
        ManagedAudioSource prefab = Prefab<ManagedAudioSource>(sound =>
        {
            Set(sound, "_audioClips", Clips);
            Set(sound, "_fadeLength", 0.25f);
            sound.component.playOnAwake = false;
        });
        // With 1-second clips and a 0.25-second fade, volume stays 1 until 0.75 s and reaches 0 at
        // 1 s, so the checks at 0.6 s, 0.9 s and 1.2 s land before, inside and after the fade.
        ManagedAudioSource copy = PoolManager.Spawn(prefab);
        Assert.True(copy.component.isPlaying);
        Assert.Contains(copy.component.clip, Clips);
        Host.Run(0.6f);
        Assert.Equal(1f, copy.component.volume);
        Host.Run(0.3f);
        Assert.InRange(copy.component.volume, 0.1f, 0.9f);
        Host.Run(0.3f);
        // Once the clip ends the copy is stopped, back at volume 1, inactive and parented under
        // the pool manager again.
        Assert.Equal((false, 1f, false), (copy.component.isPlaying, copy.component.volume, copy.gameObject.activeSelf));
        Assert.Same(PoolManager.instance.transform, copy.transform.parent);
    }

    [Fact]
    public void LoopingSoundsStopAfterTheirLoopsOrPlayOnAndOneShotsPickAClip()
    {
        ManagedAudioSource counted = Make<ManagedAudioSource>(), endless = Make<ManagedAudioSource>();
        foreach (ManagedAudioSource sound in new[] { counted, endless })
        {
            sound.audioClips = Clips;
            sound.component.loop = true;
            sound.Play();
        }
        // Two loops after the first play make 1 × (1 + 2) = 3 seconds, so counted still plays at
        // 2.9 s and has stopped by 3.1 s; the 0.5-second fade does not move that end.
        Set(counted, "_loops", 2f);
        Set(counted, "_fadeLength", 0.5f);
        counted.Play();
        Host.Run(2.9f);
        Assert.True(counted.component.isPlaying);
        Host.Run(0.2f);
        Assert.Equal((false, true), (counted.component.isPlaying, endless.component.isPlaying));
        endless.PlayOneShot();
        Assert.Contains(endless.component.lastOneShot, Clips);
    }

    [Fact]
    public void ParticlesStopAfterDurationTimesOnePlusLoopsAndDespawnAfterTheDelay()
    {
        ManagedParticleSystem effect = Make<ManagedParticleSystem>();
        Set(effect, "_loops", 2f);
        Set(effect, "_despawnDelay", 0.3f);
        ParticleSystem.MainModule main = effect.component.main;
        // Duration 0.2 with 2 loops gives 0.2 × (1 + 2) = 0.6 s of play, and the 0.3-second delay
        // hides the object at 0.9 s; the runs to 0.55, 0.7 and 1.05 s fall on either side.
        main.duration = 0.2f;
        effect.Play();
        Host.Run(0.55f);
        Assert.True(effect.component.isPlaying);
        Host.Run(0.15f);
        Assert.Equal((false, true), (effect.component.isPlaying, effect.gameObject.activeSelf));
        Host.Run(0.35f);
        Assert.False(effect.gameObject.activeSelf);
    }
}

public class PoolAndSingletonTests : World
{
    private sealed class Listener : MonoBehaviour, ISpawnable, IDespawnable
    {
        public int spawned, despawned;

        public void OnSpawn()
        {
            spawned++;
        }

        public void OnDespawn()
        {
            despawned++;
        }
    }

    private sealed class Temporary : TemporarySingleton<Temporary>
    {
    }

    private sealed class Persistent : PersistentSingleton<Persistent>
    {
        public int initialized;

        protected override void Initialize()
        {
            initialized++;
        }
    }

    [Fact]
    public void SpawnReusesAPutAwayCopyAndDespawnEmptiesItsSlot()
    {
        Listener prefab = Prefab<Listener>();
        Transform slot = new GameObject("Slot").transform;
        slot.position = new Vector3(3, 0);
        Listener first = PoolManager.Spawn(prefab, slot, false);
        Assert.Equal((1, true, 3f), (slot.childCount, first.gameObject.activeInHierarchy, first.transform.position.x));
        PoolManager.Despawn(first);
        Assert.Equal((0, false), (slot.childCount, first.gameObject.activeSelf));
        Assert.Same(first, PoolManager.Spawn(prefab, new Vector3(1, 2)));
        Assert.Equal(new Vector3(1, 2), first.transform.position);
        Assert.NotSame(first, PoolManager.Spawn(prefab));
    }

    [Fact]
    public void MessagesFollowTheMessageTypeAndADoubleDespawnIsIgnored()
    {
        Listener sending = Prefab<Listener>(), silent = Prefab<Listener>();
        // silent's pool is made up front with MessageType.None, so its copies get neither OnSpawn
        // nor OnDespawn, while sending's copies do.
        PoolManager.Create(new PoolManager.PoolData(silent.gameObject, 2, 1, PoolManager.MessageType.None));
        Listener a = PoolManager.Spawn(sending), b = PoolManager.Spawn(silent);
        PoolManager.Despawn(a);
        // The second despawn of a is ignored, so despawned stays 1.
        PoolManager.Despawn(a);
        PoolManager.Despawn(b);
        Assert.Equal((1, 1, 0, 0), (a.spawned, a.despawned, b.spawned, b.despawned));
        Assert.Same(a, PoolManager.Spawn(sending));
        Assert.NotSame(a, PoolManager.Spawn(sending));
        Listener stray = Make<Listener>();
        PoolManager.Despawn(stray);
        Assert.Equal((false, 0), (stray.gameObject.activeSelf, stray.despawned));
    }

    [Fact]
    public void PersistentSingletonsAreMadeOnFirstUseAndKeptAcrossALoadTemporaryOnesGoWithTheirScene()
    {
        Host.RegisterScene("Test", () => new GameObject("Scene").AddComponent<Temporary>());
        SceneManager.LoadScene("Test");
        Temporary first = Temporary.instance;
        Persistent persistent = Persistent.instance;
        Assert.Equal((true, "Persistent", 1), (first != null, persistent.name, persistent.initialized));
        // A second Persistent is destroyed as it is added; Unity's == reports a destroyed object
        // as null.
        Assert.True(new GameObject("Second").AddComponent<Persistent>() == null);
        SceneManager.LoadScene("Test");
        // Reloading destroys the first Temporary and the scene builder makes a new one, while the
        // Persistent object and its single Initialize carry over.
        Assert.True(first == null);
        Assert.True(Temporary.instance != null);
        Assert.Same(persistent, Persistent.instance);
        Assert.Equal((true, 1), (persistent != null, persistent.initialized));
    }
}
