/*
 * Drives the settings screen: a static instance either reshows its canvas or, when none exists,
 * triggers loading the Settings scene additively. On start, the sound and music sliders and
 * toggles take their values from Volume and then write changes back to it, keeping each toggle and
 * slider in step. Sound changes play a test clip through AudioManager. Reset goes through a
 * confirmation popup before level progress keys are deleted and the world is reset.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    [SerializeField]
    private GameObject settingsCanvas;

    [SerializeField]
    private Toggle soundToggle;

    [SerializeField]
    private Toggle musicToggle;

    [SerializeField]
    private Slider soundSlider;

    [SerializeField]
    private Slider musicSlider;

    [SerializeField]
    private AudioMixer musicMixer;

    [SerializeField]
    private AudioClip soundVolumeTest;

    [SerializeField]
    private GameObject creditsPanel;

    [SerializeField]
    private GameObject resetConfirmationPopup;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is non-null only while a settings object is
    /// alive; ShowSettingsScreen uses this to choose between loading the scene and reshowing the
    /// canvas.
    /// </summary>
    private static SettingsScript instance;

    public static void ShowSettingsScreen()
    {
        if (instance == null)
        {
            Application.LoadLevelAdditive("Settings");
        }
        else
        {
            instance.settingsCanvas.SetActive(true);
        }

    }


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Controls receive their stored values before listeners are attached, so these assignments do
    /// not run the handlers or play the test sound at startup.
    /// </summary>
    private void Initialize()
    {
        soundSlider.value = Volume.SoundVolume;
        soundSlider.onValueChanged.AddListener((value) => OnSoundsSliderChanged(value));
        soundToggle.isOn = Volume.SoundEnabled;
        soundToggle.onValueChanged.AddListener((enabled) => OnSoundsToggleChanged(enabled));

        musicSlider.value = Volume.MusicVolume;
        musicSlider.onValueChanged.AddListener((value) => OnMusicSliderChanged(value));
        musicToggle.isOn = Volume.MusicEnabled;
        musicToggle.onValueChanged.AddListener((enabled) => OnMusicToggleChanged(enabled));
    }

    void OnDestroy()
    {
        instance = null;
    }

    void OnSoundsToggleChanged(bool enabled)
    {
        Volume.SoundEnabled = enabled;
        // Turning sound on while the slider sits at its minimum moves the slider to its maximum,
        // so the toggle does not end up on with the volume at the bottom.
        if (enabled && soundSlider.value == soundSlider.minValue)
        {
            soundSlider.value = soundSlider.maxValue;
        }
        AudioManager.Instance.SoundSource.PlayOneShot(soundVolumeTest);
    }

    void OnSoundsSliderChanged(float value)
    {
        Volume.SoundVolume = value;
        // The toggle follows the slider and turns off only when the slider is at its minimum.
        soundToggle.isOn = value != soundSlider.minValue;
        AudioManager.Instance.SoundSource.PlayOneShot(soundVolumeTest);
    }

    void OnMusicToggleChanged(bool enabled)
    {
        Volume.MusicEnabled = enabled;
        if (enabled && musicSlider.value == musicSlider.minValue)
        {
            musicSlider.value = musicSlider.maxValue;
        }
    }

    void OnMusicSliderChanged(float value)
    {
        Volume.MusicVolume = value;
        musicToggle.isOn = value != musicSlider.minValue;
    }

    public void OnCloseButtonClicked()
    {
        settingsCanvas.SetActive(false);
    }

    public void OnCreditsButtonClicked() 
    {
        creditsPanel.SetActive(true);
    }

    public void ResetAllData()
    {
        ResetLevelProgression();
    }


    /// <summary>
    /// Deletes NewPlanet1 to NewPlanet3 and, for each of those, level keys 01 to 11 padded to two
    /// digits; for example, i = 2 and j = 5 give Level205.
    /// </summary>
    private void ResetLevelProgression()
    {
        for (int i = 1; i < 4; i++)
        {
            Soomla.KeyValueStorage.DeleteKeyValue("NewPlanet" + i);
            
            for (int j = 1; j < 12; j++)
            {
                Soomla.KeyValueStorage.DeleteKeyValue("Level" + i + j.ToString("D2"));
            }
        }

        World.Instance.ResetWorld();
    }

    public void OnResetDataButtonClicked() 
    {
        resetConfirmationPopup.SetActive(true);
    }

    public void OnResetDataConfirmed() 
    {
        ResetAllData();
        resetConfirmationPopup.SetActive(false);
    } 

    public void OnResetDataCancelled() 
    {
        resetConfirmationPopup.SetActive(false);   
    }

}
