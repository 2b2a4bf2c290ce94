using UnityEngine;

using VelreNor;

/// <summary>
/// The level manager.
/// </summary>
public class LevelManager : TemporarySingleton<LevelManager>
{
    /// <summary>
    /// The type of spawn done.
    /// </summary>
    private enum SpawnMode
    {
        /// <summary>
        /// No spawn is done. Can be used to add delay before spawning special levels.
        /// </summary>
        None,  

        /// <summary>
        /// Spawns the normal levels.
        /// </summary>
        Normal,

        /// <summary>
        /// Spawns the special levels.
        /// </summary>
        Special
    }

    /// <summary>
    /// The initial count of levels at the beginning of the game.
    /// </summary>
    private const int InitialLevelsCount = 26;

    /// <summary>
    /// The minimum spawn count for when special levels may be spawned.
    /// </summary>
    private const int MinSpawnCountToSpecial = 10;

    /// <summary>
    /// The count of spawned levels.
    /// </summary>
    private const int TotalSpawnCount = 3;

    /// <summary>
    /// The highest position where clouds may spawn.
    /// </summary>
    private const float MaxCloudPosition = 2.5f;

    /// <summary>
    /// The lowest position where clouds may spawn.
    /// </summary>
    private const float MinCloudPosition = -2.5f;

    /// <summary>
    /// The distance between spawns.
    /// </summary>
    private const float SpawnDistance = 10f;

    /// <summary>
    /// The delay before a special level is built after the warning is shown.
    /// </summary>
    private const float SpecialSpawnDelay = 2f;

    /// <summary>
    /// The toasty trigger.
    /// </summary>
    private const string ToastyShowTrigger = "Show";

    /// <summary>
    /// Short-hand for Vector3.up.
    /// </summary>
    private static readonly Vector3 Up = Vector3.up;

    /// <summary>
    /// The normal level prefabs.
    /// </summary>
    [SerializeField]
    private NormalLevel[] _levelPrefabs;

    /// <summary>
    /// The special level prefabs.
    /// </summary>
    [SerializeField]
    private SpecialLevel[] _specialPrefabs;

    /// <summary>
    /// The cloud prefabs.
    /// </summary>
    [SerializeField]
    private Transform[] _cloudPrefabs;

    /// <summary>
    /// The toasty animator.
    /// </summary>
    [Header("Toasty")]
    [SerializeField]
    private Animator _toastyAnimator;

    /// <summary>
    /// The highscore line.
    /// </summary>
    [SerializeField]
    private Transform _highscoreLine;

    /// <summary>
    /// The beaten highscore line.
    /// </summary>
    [SerializeField]
    private Transform _beatenHighscoreLine;

    /// <summary>
    /// The toasty sfx.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _toastySfx;

    /// <summary>
    /// If the toasty was already played or not.
    /// </summary>
    private bool _playedToasty;

    /// <summary>
    /// The saved highscore.
    /// </summary>
    private int _savedHighscore;

    /// <summary>
    /// The spawn count.
    /// </summary>
    private int _spawnCount;

    /// <summary>
    /// The count of special platforms remaining to spawn.
    /// </summary>
    private int _specialRemaining;

    /// <summary>
    /// The times the special platforms were activated on the current run.
    /// </summary>
    private int _specialTriggerCount;

    /// <summary>
    /// The next position from where levels may spawn.
    /// </summary>
    private float _nextSpawnHeight;

    /// <summary>
    /// The spawn mode.
    /// </summary>
    private SpawnMode _spawnMode;

    /// <summary>
    /// The delay timer for showing the special level.
    /// </summary>
    private Timer _specialSpawnTimer;

    /// <summary>
    /// The spawned levels.
    /// </summary>
    private Level[] _spawnedLevels;

    /// <summary>
    /// The spawned cloud decorations.
    /// </summary>
    private Transform[] _spawnedClouds;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Subscribing
        GameManager.instance.onPlay += HandlePlay;
        // Every subscription here stays for the life of this object, so each handler runs once per
        // event for as long as it exists.
        GameManager.instance.onReset += HandleReset;
        GameManager.instance.onSpecialFinish += HandleSpecialFinish;
        GameManager.instance.onSpecialStart += HandleSpecialStart;

        // Creating pools
        for(int index = 0; index < _levelPrefabs.Length; index++)
        {
            // One pool per normal prefab, so later Spawn calls for any entry of the array find a
            // pool to draw from.
            PoolManager.Create(new PoolManager.PoolData(_levelPrefabs[index].gameObject, 1, 1, PoolManager.MessageType.None));
        }
    }

    /// <summary>
    /// Updates the level count and spawns if needed.
    /// </summary>
    /// <param name="height">Height.</param>
    public void UpdateLevel(float height)
    {
        // Toasty
        if(!_playedToasty && height > _savedHighscore)
        {
            // Set before the effects so the show happens at most once per run; HandlePlay sets it
            // back.
            _playedToasty = true;
            _toastySfx.Play();
            _beatenHighscoreLine.gameObject.SetActive(true);
            _highscoreLine.gameObject.SetActive(false);
            _toastyAnimator.SetTrigger(ToastyShowTrigger);
        }

        // If its higher than spawn high
        if(height >= _nextSpawnHeight)
        {
            // Advanced first, so the cloud below is placed relative to the new height, one spawn
            // distance above the last trigger.
            _nextSpawnHeight += SpawnDistance;

            // Despawing the last and shifting the array
            if(_spawnedClouds[0] != null)
            {
                // Only slot 0 is released; the shift below moves the other two down and frees the
                // last slot for the new spawn.
                PoolManager.Despawn(_spawnedClouds[0]);
            }
            
            if(_spawnedLevels[0] != null)
            {
                PoolManager.Despawn(_spawnedLevels[0]);
            }

            // The last level slot is emptied after the shift, so a mode that builds nothing here
            // leaves no level in two slots.
            for(int index = 1; index < TotalSpawnCount; index++)
            {
                _spawnedClouds[index - 1] = _spawnedClouds[index];
                _spawnedLevels[index - 1] = _spawnedLevels[index];
            }
            _spawnedLevels[TotalSpawnCount - 1] = null;

            // The cloud sits between 0 and 4.25 units above the new spawn height, and between -2.5
            // and 2.5 on x.
            _spawnedClouds[TotalSpawnCount - 1] = PoolManager.Spawn(_cloudPrefabs[Random.Range(0, _cloudPrefabs.Length)], new Vector3(Random.Range(MinCloudPosition, MaxCloudPosition), _nextSpawnHeight + Random.Range(0f, 4.25f)));

            // Spawning on the spawn mode
            switch(_spawnMode)
            {
                // No spawn at all
                case SpawnMode.None:
                    // Nothing is built, but the count still grows, so the next level is placed one
                    // spawn distance higher and leaves a gap.
                    _spawnCount++;
                    break;

                // Spawns the normal one and allows special spawning
                case SpawnMode.Normal:
                    // The level is placed by GetSpawnPosition, which also increases the spawn
                    // count.
                    _spawnedLevels[TotalSpawnCount - 1] = PoolManager.Spawn(_levelPrefabs[Random.Range(0, _levelPrefabs.Length)], GetSpawnPosition());
                    (_spawnedLevels[TotalSpawnCount - 1] as NormalLevel).Spawn(_spawnCount > MinSpawnCountToSpecial);
                    break;

                // Spawns a special one
                case SpawnMode.Special:
                    // Each special level costs one from the budget set in HandleSpecialStart. The
                    // first trigger after it runs out hands control back to the game manager.
                    if(_specialRemaining > 0)
                    {
                        _specialRemaining--;

                        _spawnedLevels[TotalSpawnCount - 1] = PoolManager.Spawn(_specialPrefabs[Random.Range(0, _specialPrefabs.Length)], GetSpawnPosition());
                        (_spawnedLevels[TotalSpawnCount - 1] as SpecialLevel).Spawn();
                    }
                    else
                    {
                        // Through the game manager this ends in HandleSpecialFinish, which builds
                        // the next normal level.
                        GameManager.instance.FinishSpecial();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Gets the count of spawns for specials triggered.
    /// </summary>
    /// <returns>The special spawn count.</returns>
    private int GetSpecialSpawnCount()
    {
        // Budget by trigger count: 1 to 2 gives 3, 3 to 4 gives 4, 5 to 7 gives 5, and 8 or more
        // gives 6.
        return _specialTriggerCount < 3 ? 3 : _specialTriggerCount < 5 ? 4 : _specialTriggerCount < 8 ? 5 : 6;
    }

    /// <summary>
    /// Gets the spawn position.
    /// </summary>
    /// <returns>The spawn position.</returns>
    private Vector3 GetSpawnPosition()
    {
        // Post-increment, so every call moves the count forward. Counts 0, 1 and 2 give heights 5,
        // 15 and 25.
        return Up * (_spawnCount++ * SpawnDistance + 5f);
    }

    /// <summary>
    /// Handles the play event.
    /// </summary>
    private void HandlePlay()
    {
        // Read once at the start of a run, so reaching a new best height during the run does not
        // move the line.
        _savedHighscore = DataManager.highscore;

        // Toasty
        _beatenHighscoreLine.gameObject.SetActive(false);
        // The line shows only when a positive highscore exists.
        _highscoreLine.gameObject.SetActive(_savedHighscore > 0);
        
        // With no highscore the show counts as already played, so it never fires on a first run.
        _playedToasty = _savedHighscore <= 0;

        if(!_playedToasty)
        {
            _beatenHighscoreLine.position = Vector2.up * _savedHighscore;
            _highscoreLine.position = Vector2.up * _savedHighscore;
        }

        // Every field that a run reads is reset here, because the same instance serves each new
        // run.
        _spawnMode = SpawnMode.Normal;
        _spawnCount = 0;
        _specialTriggerCount = 0;

        _spawnedClouds = new Transform[TotalSpawnCount];
        _spawnedLevels = new Level[TotalSpawnCount];

        // The first three levels sit at 5, 15 and 25, so the first shift happens at height 20.
        _nextSpawnHeight = 20f;

        // Initial spawn
        for(int index = 0; index < _spawnedLevels.Length; index++)
        {
            // The random index is drawn from 0 to 25. This only works if the prefab array has at
            // least 26 entries.
            _spawnedLevels[index] = PoolManager.Spawn(_levelPrefabs[Random.Range(0, InitialLevelsCount)], GetSpawnPosition());
            (_spawnedLevels[index] as NormalLevel).Spawn(_spawnCount > MinSpawnCountToSpecial);
        }
    }

    /// <summary>
    /// Handles the reset event.
    /// </summary>
    private void HandleReset()
    {
        // Removing the spawned levels
        if(_specialSpawnTimer != null)
        {
            // Cancelled first, so a pending switch to special mode cannot fire after the reset.
            _specialSpawnTimer.Cancel();
        }

        for(int index = 0; index < TotalSpawnCount; index++)
        {
            if(_spawnedClouds[index] != null)
            {
                PoolManager.Despawn(_spawnedClouds[index]);
            }

            if(_spawnedLevels[index] != null)
            {
                PoolManager.Despawn(_spawnedLevels[index]);
            }
        }
    }

    /// <summary>
    /// Handles the special start event.
    /// </summary>
    private void HandleSpecialStart()
    {
        _specialTriggerCount++;

        // The trigger count is increased first, so the first trigger gets a budget of 3.
        _specialRemaining = GetSpecialSpawnCount();

        // None adds a pause with a gap before the special levels: heights are still counted, but
        // nothing is built while the warning is shown.
        _spawnMode = SpawnMode.None;

        GameManager.instance.SetWarningEnabled(true);
        
        // Delay
        if(_specialSpawnTimer != null)
        {
            // A second trigger during the delay restarts the timer instead of stacking two timers.
            _specialSpawnTimer.Cancel();
        }

        _specialSpawnTimer = Timer.CreateTimer(SpecialSpawnDelay, () =>
        {
            GameManager.instance.SetWarningEnabled(false);
            _spawnMode = SpawnMode.Special;
        });
    }

    /// <summary>
    /// Handles the special finish event.
    /// </summary>
    private void HandleSpecialFinish()
    {
        _spawnMode = SpawnMode.Normal;
        // Written into the last slot, which the shift has just emptied.
        _spawnedLevels[TotalSpawnCount - 1] = PoolManager.Spawn(_levelPrefabs[Random.Range(0, _levelPrefabs.Length)], GetSpawnPosition());
        (_spawnedLevels[TotalSpawnCount - 1] as NormalLevel).Spawn(_spawnCount > MinSpawnCountToSpecial);
    }
}
