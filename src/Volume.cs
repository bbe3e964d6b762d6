/*
 * Holds the sound and music settings as static values backed by PlayerPrefs and loads each one
 * lazily on first read. Each setter ignores a value equal to the cached one; otherwise it saves
 * the value and raises the matching event with the combined output level, which AudioManager
 * passes to the mixer. Output is the stored volume when its channel is enabled and above
 * MIN_VOLUME, and MUTE_VOLUME otherwise.
 */
using UnityEngine;

public class Volume : MonoBehaviour {

    public const float MUTE_VOLUME = -80;
    public const float MIN_VOLUME = -30;

    private const string SOUND_ENABLED = "SoundEnabled";
    private const string SOUND_VOLUME = "SoundVolume";
    private const string MUSIC_ENABLED = "MusicEnabled";
    private const string MUSIC_VOLUME = "MusicVolume";

    /// <summary>
    /// -1 marks a value not yet read from PlayerPrefs. The enabled flags are stored as 1 or 0.
    /// </summary>
    private static int _soundEnabled = -1;
    private static float _soundVolume = -1;
    private static int _musicEnabled = -1;
    private static float _musicVolume = -1;

    public delegate void VolumeOutputChanged(float value);

    public static event VolumeOutputChanged OnSoundVolumeOutputChanged;
    public static event VolumeOutputChanged OnMusicVolumeOutputChanged;

    public static bool SoundEnabled {
        get {
            if (_soundEnabled == -1) {
                // With no saved key the channel counts as enabled.
                _soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED, 1);
            }
            return _soundEnabled == 1;
        }
        set {
            // An unchanged flag returns early, so there is no save and no event. While the cache
            // is still -1 neither test matches, so the first set always writes.
            if ((value && _soundEnabled == 1) || (!value && _soundEnabled == 0)) {
                return;
            }
            _soundEnabled = value ? 1 : 0;
            PlayerPrefs.SetInt(SOUND_ENABLED, _soundEnabled);
            if (OnSoundVolumeOutputChanged != null) {
                OnSoundVolumeOutputChanged(SoundVolumeOutput);
            }
        }
    }

    public static float SoundVolume {
        get {
            if (_soundVolume == -1) {
                // Level 1 is the default when nothing is saved, and it reaches the mixer through
                // SoundVolumeOutput.
                _soundVolume = PlayerPrefs.GetFloat(SOUND_VOLUME, 1);
            }
            return _soundVolume;
        }
        set {
            if (_soundVolume == value) {
                return;
            }
            _soundVolume = value;
            PlayerPrefs.SetFloat(SOUND_VOLUME, _soundVolume);
            if (OnSoundVolumeOutputChanged != null) {
                OnSoundVolumeOutputChanged(SoundVolumeOutput);
            }
        }
    }

    public static float SoundVolumeOutput {
        get {
            // Example: enabled at -12 gives -12. Exactly -30 fails the strict > test and gives
            // -80, as does any level while the channel is disabled.
            return SoundEnabled && SoundVolume > MIN_VOLUME ? SoundVolume : MUTE_VOLUME;
        }
    }

    public static bool MusicEnabled {
        get {
            if (_musicEnabled == -1) {
                _musicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLED, 1);
            }
            return _musicEnabled == 1;
        }
        set {
            if ((value && _musicEnabled == 1) || (!value && _musicEnabled == 0)) {
                return;
            }
            _musicEnabled = value ? 1 : 0;
            PlayerPrefs.SetInt(MUSIC_ENABLED, _musicEnabled);
            if (OnMusicVolumeOutputChanged != null) {
                OnMusicVolumeOutputChanged(MusicVolumeOutput);
            }
        }
    }

    public static float MusicVolume {
        get {
            if (_musicVolume == -1) {
                _musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME, 1);
            }
            return _musicVolume;
        }
        set {
            if (_musicVolume == value) {
                return;
            }
            _musicVolume = value;
            PlayerPrefs.SetFloat(MUSIC_VOLUME, _musicVolume);
            if (OnMusicVolumeOutputChanged != null) {
                OnMusicVolumeOutputChanged(MusicVolumeOutput);
            }
        }
    }

    public static float MusicVolumeOutput {
        get {
            return MusicEnabled && MusicVolume > MIN_VOLUME ? MusicVolume : MUTE_VOLUME;
        }
    }
}
