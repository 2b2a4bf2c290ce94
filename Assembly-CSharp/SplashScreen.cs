using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using VelreNor;

/// <summary>
/// The splash screen.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    /// <summary>
    /// The images for the splash screen.
    /// </summary>
    [SerializeField]
    private Image[] _images;

    /// <summary>
    /// The main scene.
    /// </summary>
    [SerializeField, SceneSelector]
    private string _startScene;

    /// <summary>
    /// The fade in duration.
    /// </summary>
    [SerializeField, PositiveValue]
    private float _fadeInDuration = 0.5f;

    /// <summary>
    /// The delay while showing images.
    /// </summary>
    [SerializeField, PositiveValue]
    private float _waitDuration = 1f;

    /// <summary>
    /// The fade out duration.
    /// </summary>
    [SerializeField, PositiveValue]
    private float _fadeOutDuration = 0.5f;

    /// <summary>
    /// Async operation object to load the main scene on background.
    /// </summary>
    private AsyncOperation _asyncOperation;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Disabling all images
        foreach(Image image in _images)
        {
            // All images start hidden. Each one is shown only when its turn in the sequence comes.
            image.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Preloading the game
        _asyncOperation = SceneManager.LoadSceneAsync(_startScene);
        // The scene loads in the background but does not switch until the last image has faded
        // out.
        _asyncOperation.allowSceneActivation = false;

        // Showing the splash screens
        ShowSplashScreen(0);
    }

    /// <summary>
    /// Shows the splash screen.
    /// </summary>
    /// <param name="index">Index.</param>
    private void ShowSplashScreen(int index)
    {
        // Showing
        Color targetColor = _images[index].color;
        // The color from the Inspector is kept as the target, and the image starts fully clear.
        _images[index].color = Color.clear;
        _images[index].gameObject.SetActive(true);

        // The steps are chained: fade in, then wait, then fade out, then either the next image or
        // the scene switch.
        Tween.CreateTween(_fadeInDuration, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.Out), Tween.ColorAction(_images[index].color, targetColor, (Color value) =>
        {
            _images[index].color = value;
        }), () =>
        {
            // The fade out starts from the image's current color, which is the target once the
            // fade in has finished.
            Timer.CreateTimer(_waitDuration, () =>
            {
                // Hidding
                Tween.CreateTween(_fadeOutDuration, Ease.GetTimeFunction(Ease.Type.Cubic, Ease.Mode.In), Tween.ColorAction(_images[index].color, Color.clear, (Color value) =>
                {
                    _images[index].color = value;
                }), () =>
                {
                    // Each image is hidden at the end of its fade, so only one shows at a time.
                    _images[index].gameObject.SetActive(false);

                    // Next
                    index++;
                    // The array must not be empty, because index 0 is read before any length
                    // check.
                    if(index < _images.Length)
                    {
                        ShowSplashScreen(index);
                    }
                    else
                    {
                        // Disabling the splash screen
                        gameObject.SetActive(false);

                        // Loading the game
                        _asyncOperation.allowSceneActivation = true;
                    }
                });
            });
        });
    }
}
