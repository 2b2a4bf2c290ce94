using UnityEngine;
using UnityEngine.UI;

using VelreNor;

/// <summary>
/// The sound button.
/// </summary>
[RequireComponent(typeof(Toggle))]
[DefaultExecutionOrder(-1000)]
public class SoundButton : MonoBehaviour
{
    /// <summary>
    /// The target image.
    /// </summary>
    [SerializeField]
    private Image _image;

    /// <summary>
    /// The toggle.
    /// </summary>
    [SerializeField]
    private Toggle _toggle;

    /// <summary>
    /// The clickButton SFX.
    /// </summary>
    [SerializeField]
    private ManagedAudioSource _clickButtonSfx;

    /// <summary>
    /// The sprite for when is on.
    /// </summary>
    [Header("Is On")]
    [SerializeField]
    private Sprite _enabledSprite;

    /// <summary>
    /// The sprite selection for when is on.
    /// </summary>
    [SerializeField]
    private SpriteState _enabledSpriteState;

    /// <summary>
    /// The sprite for when is off.
    /// </summary>
    [Header("Is Off")]
    [SerializeField]
    private Sprite _disabledSprite;

    /// <summary>
    /// The sprite selection for when is off.
    /// </summary>
    [SerializeField]
    private SpriteState _disabledSpriteState;

    /// <summary>
    /// Raises the validate event.
    /// </summary>
    private void OnValidate()
    {
        // Runs in the editor, so the sprites shown match the toggle state before play.
        if(_toggle != null)
        {
            _toggle.spriteState = _toggle.isOn ? _enabledSpriteState : _disabledSpriteState;
            if(_image != null)
            {
                _image.sprite = _toggle.isOn ? _enabledSprite : _disabledSprite;
            }
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Registered once for the whole life of the object. The sound listener is added again on
        // each enable instead.
        _toggle.onValueChanged.AddListener(HandleToggleValueChanged);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Set the sound button state
        _toggle.onValueChanged.RemoveListener(HandleSoundValueChanged);
        // The sound listener is removed before isOn is set from the saved mute state, so syncing
        // the toggle does not write it back or play the click sound.
        _toggle.isOn = !AudioManager.isMute;
        _toggle.onValueChanged.AddListener(HandleSoundValueChanged);
    }

    /// <summary>
    /// Handles the sound value changed event.
    /// </summary>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    private void HandleSoundValueChanged(bool isOn)
    {
        // The toggle is on when sound plays, so mute is its inverse.
        AudioManager.isMute = !isOn;

        _clickButtonSfx.Play();
    }

    /// <summary>
    /// Handles the toggle value changed event.
    /// </summary>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    private void HandleToggleValueChanged(bool isOn)
    {
        if(isOn)
        {
            _toggle.spriteState = _enabledSpriteState;
            _image.sprite = _enabledSprite;
        }
        else
        {
            _toggle.spriteState = _disabledSpriteState;
            _image.sprite = _disabledSprite;
        }
    }
}
