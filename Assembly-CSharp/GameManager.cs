using System;
using VelreNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game flow and UI: menu, tutorial, play, pause and game over, raising events the camera
/// and character react to.
/// </summary>
public sealed class GameManager : TemporarySingleton<GameManager>
{
    #region constants

    /// <summary>
    /// Delay between menu selection and game start.
    /// </summary>
    private const float PlayDelay = 1.5f;

    /// <summary>
    /// Delay between gameover selection and game start.
    /// </summary>
    private const float RestartDelay = 0.5f;

    /// <summary>
    /// End trigger in Animator of the Canvas.
    /// </summary>
    private const string EndTrigger = "End";

    /// <summary>
    /// Menu trigger in Animator of the Canvas.
    /// </summary>
    private const string MenuTrigger = "Menu";

    /// <summary>
    /// Pause trigger in animator of the Canvas.
    /// </summary>
    private const string PauseTrigger = "Pause";

    /// <summary>
    /// Play trigger in Animator of the Canvas.
    /// </summary>
    private const string PlayTrigger = "Play";

    /// <summary>
    /// Replay trigger in Animator of the Canvas.
    /// </summary>
    private const string ReplayTrigger = "Replay";

    /// <summary>
    /// Resume trigger in Animator of the Canvas.
    /// </summary>
    private const string ResumeTrigger = "Resume";

    /// <summary>
    /// Tutorial Play trigger in Animator of the Canvas.
    /// </summary>
    private const string TutorialPlayTrigger = "TutorialPlay";

    /// <summary>
    /// Tutorial trigger in Animator of the Canvas.
    /// </summary>
    private const string TutorialTrigger = "Tutorial";

    /// <summary>
    /// Format of the Score for all uses.
    /// </summary>
    private const string ScoreFormat = "{0}m";

    #endregion

    #region editor fields

    /// <summary>
    /// Animator for all Canvas animations.
    /// </summary>
    [SerializeField]
    private Animator _canvasAnimator;

    [Header("Tutorial")]
    /// <summary>
    /// Button to start the game.
    /// </summary>
    [SerializeField]
    private Button _tutorialPlayButton;

    [Header("Menu")]
    /// <summary>
    /// Button to start the game.
    /// </summary>
    [SerializeField]
    private Button _playButton;

    [Header("HUD")]
    /// <summary>
    /// Break even height symbol image.
    /// </summary>
    [SerializeField]
    private Image _warningImage;

    /// <summary>
    /// Text showing the score (height).
    /// </summary>
    [SerializeField]
    private Text _scoreText;

    /// <summary>
    /// Button to pause the game.
    /// </summary>
    [SerializeField]
    private Button _pauseButton;

    [Header("Pause")]
    /// <summary>
    /// Button to resume the game.
    /// </summary>
    [SerializeField]
    private Button _resumeButton;

    /// <summary>
    /// Button to go to the menu from pause menu.
    /// </summary>
    [SerializeField]
    private Button _pausedMenuButton;

    [Header("Game Over")]
    /// <summary>
    /// Score text on game over UI.
    /// </summary>
    [SerializeField]
    private Text _gameOverScoreText;

    /// <summary>
    /// Highscore text on game over UI.
    /// </summary>
    [SerializeField]
    private Text _gameOverHighscoreText;

    /// <summary>
    /// Win panel on game over UI.
    /// </summary>
    [SerializeField]
    private GameObject _winPanel;

    /// <summary>
    /// Lose panel on game over UI.
    /// </summary>
    [SerializeField]
    private GameObject _losePanel;

    /// <summary>
    /// Button to replay the game, starting from tutorial.
    /// </summary>
    [SerializeField]
    private Button _replayButton;

    /// <summary>
    /// Button to go to the menu from game over menu.
    /// </summary>
    [SerializeField]
    private Button _gameOverMenuButton;

    [Header("Audios")]
    /// <summary>
    /// Audio played when the player clicks in menu button.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _clickButtonSfx;

    /// <summary>
    /// Audio played when the game is over. (lose panel).
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _loseSfx;

    /// <summary>
    /// Audio played when the game finishes going to the menu.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _menuButtonSfx;

    /// <summary>
    /// Audio played when the game is paused.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _pauseButtonSfx;

    /// <summary>
    /// Audio played during special jumper, in background.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _specialSfx;

    /// <summary>
    /// Audio played when the game starts from menu or from game over.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _startGameSfx;

    /// <summary>
    /// Audio played when the game is over. (win panel).
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _winSfx;

    /// <summary>
    /// Character voice when the game is lost.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _loseVoice;

    /// <summary>
    /// Character voice when the player clicks to play the game.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _playButtonVoice;

    /// <summary>
    /// Character voice when the special jumper is jumped.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _specialVoice;

    /// <summary>
    /// Character voice when the game starts.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _startGameVoice;

    /// <summary>
    /// Character voice when the game is won.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _winVoice;

    /// <summary>
    /// Menu music.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _menuMusic;

    /// <summary>
    /// Game music.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _gameMusic;

    #endregion

    #region events

    /// <summary>
    /// After game is over.
    /// </summary>
    public event Action onGameOver;

    /// <summary>
    /// Before game starts.
    /// </summary>
    public event Action onPlay;

    /// <summary>
    /// Before game restart.
    /// </summary>
    public event Action onReset;

    /// <summary>
    /// Before special jumper finishes.
    /// </summary>
    public event Action onSpecialFinish;

    /// <summary>
    /// Before special jumper starts.
    /// </summary>
    public event Action onSpecialStart;

    #endregion

    #region TemporarySingleton callbacks

    /// <summary>
    /// TemporarySingleton.Awake callback.
    /// </summary>
    protected override void Awake()
    {
        // Must run first so the singleton instance is set before anything else uses it.
        base.Awake();

        // The game starts frozen at the menu; time only runs once Play is called.
        SetPaused(true);
        SetWarningEnabled(false);
        UpdateScoreText(0);

        // NOTE: UI event registrations.
        _gameOverMenuButton.onClick.AddListener(HandleMenuButtonClick);
        _playButton.onClick.AddListener(HandlePlayButtonClick);
        _replayButton.onClick.AddListener(HandleReplayButtonClick);
        _pauseButton.onClick.AddListener(HandlePauseButtonClick);
        _pausedMenuButton.onClick.AddListener(HandleMenuButtonClick);
        _resumeButton.onClick.AddListener(HandleResumeButtonClick);
        _tutorialPlayButton.onClick.AddListener(HandleTutorialPlayButtonClick);
    }

    /// <summary>
    /// MonoBehaviour.Start callback.
    /// </summary>
    void Start()
    {
        // Plays the opening voice one second after start.
        Timer.CreateTimer(1, 0, () =>
        {
            _startGameVoice.Play();
        });
    }

    /// <summary>
    /// MonoBehaviour.OnApplicationPause callback.
    /// </summary>
    /// <param name="pause">Whether the game is paused or not.</param>
    void OnApplicationPause(bool pause)
    {
        // NOTE: do not change the sleep timeout if time is paused for another reason (like game over).
        if (Time.timeScale == 0)
            return;

        // While playing the screen is kept awake; going to the background hands the setting back
        // to the system.
        Screen.sleepTimeout = pause ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// MonoBehaviour.OnApplicationQuit callback.
    /// </summary>
    void OnApplicationQuit()
    {
        // Hands the sleep setting back to the system so it is not left forced on.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
    #endregion

    #region game controller methods

    /// <summary>
    /// Ends the game and show the game over menu.
    /// </summary>
    /// <param name="score">Score to compare to the highcore.</param>
    public void EndGame(int score)
    {
        // Disabled before pausing so the player cannot pause on top of the game over screen.
        _pauseButton.interactable = false;

        SetPaused(true);

        // Listeners are told after time freezes, so they stop before another physics step.
        if (onGameOver != null)
            onGameOver();

        // A tie with the highscore counts as a loss; only a strictly higher score is saved and
        // shows the win panel.
        if (score > DataManager.highscore)
        {
            DataManager.highscore = score;

            _winSfx.Play();
            _winVoice.Play();
            _winPanel.SetActive(true);
            _losePanel.SetActive(false);
        }
        else
        {
            _loseSfx.Play();
            _loseVoice.Play();
            _losePanel.SetActive(true);
            _winPanel.SetActive(false);
        }

        _canvasAnimator.SetTrigger(EndTrigger);
        _gameOverScoreText.text = string.Format(ScoreFormat, score);
        // Read after any save, so the newly set highscore is shown.
        _gameOverHighscoreText.text = string.Format(ScoreFormat, DataManager.highscore);
    }

    /// <summary>
    /// Finishes the Special Jumper.
    /// </summary>
    public void FinishSpecial()
    {
        _specialSfx.Fade();

        if (onSpecialFinish != null)
            onSpecialFinish();
    }

    /// <summary>
    /// Sets the game paused or not, animating the UI and freezing the game.
    /// </summary>
    /// <param name="isPaused">Whether the game should be paused or not.</param>
    public void SetPaused(bool isPaused)
    {
        // NOTE: time freezes when paused.
        Time.timeScale = isPaused ? 0 : 1;
        // The screen may sleep only while the game is paused.
        Screen.sleepTimeout = isPaused ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;

        // The special audio pauses and resumes with the game so it carries on from where it
        // stopped.
        if (isPaused)
            _specialSfx.component.Pause();
        else
            _specialSfx.component.UnPause();
    }

    /// <summary>
    /// Enables or not the warning image based on current height.
    /// </summary>
    /// <param name="isEnabled">Whether the image should be enabled or not.</param>
    public void SetWarningEnabled(bool isEnabled)
    {
        _warningImage.enabled = isEnabled;
    }

    /// <summary>
    /// Starts the Special Jumper.
    /// </summary>
    public void StartSpecial()
    {
        _specialVoice.Play();
        _specialSfx.Play();

        if (onSpecialStart != null)
            onSpecialStart();
    }

    /// <summary>
    /// Updates the HUD score text UI.
    /// </summary>
    /// <param name="value">New integer value to update the text.</param>
    public void UpdateScoreText(int value)
    {
        _scoreText.text = string.Format(ScoreFormat, value);
    }

    /// <summary>
    /// Starts the gameplay.
    /// </summary>
    private void Play()
    {
        // Time must run before listeners start physics work on the play event.
        SetPaused(false);

        _gameMusic.Play();
        _startGameSfx.Play();

        if (onPlay != null)
            onPlay();

        // Pause becomes possible only once play has really begun, not during the start delay.
        _pauseButton.interactable = true;
    }

    /// <summary>
    /// Restarts the game every state to start a new game.
    /// </summary>
    private void Restart()
    {
        SetPaused(true);
        // Stops special audio left playing from a run that ended during a special jump.
        _specialSfx.Stop();

        _warningImage.enabled = false;

        // Listeners reset the camera and character back to their start state.
        if (onReset != null)
            onReset();
    }

    #endregion

    #region UI callbacks
    /// <summary>
    /// UI.Button.onClick callback. In Game Over UI.
    /// </summary>
    private void HandleMenuButtonClick()
    {
        Restart();

        _gameMusic.Stop();
        _menuMusic.Play();
        _canvasAnimator.SetTrigger(MenuTrigger);
        _menuButtonSfx.Play();
    }

    /// <summary>
    /// UI.Button.onClick callback. In HUD UI.
    /// </summary>
    private void HandlePauseButtonClick()
    {
        _pauseButton.interactable = false;

        SetPaused(true);
        _canvasAnimator.SetTrigger(PauseTrigger);
        _pauseButtonSfx.Play();
    }

    /// <summary>
    /// UI.Button.onClick callback. In Menu UI.
    /// </summary>
    private void HandlePlayButtonClick()
    {
        // A highscore of 0 or less means no game has been scored yet, so the tutorial shows first
        // and play is left to its button.
        if (DataManager.highscore <= 0)
        {
            _canvasAnimator.SetTrigger(TutorialTrigger);
            _clickButtonSfx.Play();
            return;
        }

        // Play waits for the menu animation; the delay passes the timer's initial 0 and repeat
        // flag, and runs while time is paused.
        Timer.CreateTimer(0, PlayDelay, 0, false, () =>
        {
            Play();
        });

        _menuMusic.Fade();

        UpdateScoreText(0);
        _canvasAnimator.SetTrigger(PlayTrigger);
        _playButtonVoice.Play();
    }

    /// <summary>
    /// UI.Button.onClick callback. In Game Over UI.
    /// </summary>
    private void HandleReplayButtonClick()
    {
        Restart();

        // Clears the previous run's score from the HUD before the next run starts.
        UpdateScoreText(0);
        _canvasAnimator.SetTrigger(ReplayTrigger);
        _playButtonVoice.Play();

        Timer.CreateTimer(0, RestartDelay, 0, false, () =>
        {
            Play();
        });
    }

    /// <summary>
    /// UI.Button.onClick callback. In Pause UI.
    /// </summary>
    private void HandleResumeButtonClick()
    {
        // Resume does not reset state, it only restarts time.
        SetPaused(false);

        _canvasAnimator.SetTrigger(ResumeTrigger);
        _clickButtonSfx.Play();
        _pauseButton.interactable = true;
    }

    /// <summary>
    /// UI.Button.onClick callback. In Tutorial UI.
    /// </summary>
    void HandleTutorialPlayButtonClick()
    {
        Timer.CreateTimer(0, PlayDelay, 0, false, () =>
        {
            Play();
        });

        _menuMusic.Fade();

        _canvasAnimator.SetTrigger(TutorialPlayTrigger);
        _playButtonVoice.Play();
    }
    #endregion
}
