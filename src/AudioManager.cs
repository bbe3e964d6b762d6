/*
 * Keeps one persistent music and sound player alive across scene loads, building it from the
 * "AudioManager" resource prefab on first access if none exists. Awake decides which instance
 * survives, hooks the Volume events so the mixer follows setting changes, and picks a background
 * track. Start applies the stored volumes and starts the music, and each later level load picks
 * the track again. BGMCheck maps planet and level to a numbered clip under Resources/BGM and
 * reloads only when that number changes.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    [SerializeField]
    private UnityEngine.Audio.AudioMixer mixer;

    public AudioSource MusicSource;
    public AudioSource SoundSource;
    /// <summary>
    /// Number of the track now loaded. It starts at 0, so a scene that resolves to 0 on the first
    /// load loads no clip.
    /// </summary>
    private int currentBGM;

    private static AudioManager _instance;
    private static bool applicationIsQuitting = false;
    
    public static AudioManager Instance {
        get {
            // Once quitting has begun no new instance is built, so callers during shutdown get
            // null instead of spawning a fresh object.
            if (_instance == null && !applicationIsQuitting) {
                GameObject instance = Instantiate(Resources.Load("AudioManager", typeof(GameObject))) as GameObject;
                _instance = instance.GetComponent<AudioManager>();
            }
            return _instance;
        }
    }

    private void Awake() {
        if (_instance == null) {
            _instance = this;
        } else if (_instance != this) {
            // Any later copy removes itself and returns before subscribing to events or touching
            // music, which leaves the first instance in charge.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        Volume.OnSoundVolumeOutputChanged += OnSoundVolumeOutputChanged;
        Volume.OnMusicVolumeOutputChanged += OnMusicVolumeOutputChanged;

        BGMCheck();
    }

    private void Start() {
        mixer.SetFloat("SoundVol", Volume.SoundVolumeOutput);
        mixer.SetFloat("MusicVol", Volume.MusicVolumeOutput);
        if (MusicSource) {
            MusicSource.PlayDelayed(0.3f);
        }
    }

    private void OnApplicationQuit() {
        applicationIsQuitting = true;
    }

    private void OnLevelWasLoaded() {
        BGMCheck();
        MusicSource.UnPause();
    }

    private void BGMCheck() {
        int bgm = 0;

        //Determine which Track should be played
        if (LevelSelection.CurrentPlanet == 1) {
            if (LevelSelection.CurrentLevel <= 3) {
                bgm = 1;
            } else if (LevelSelection.CurrentLevel <= 7) {
                bgm = 2;
            } else {
                bgm = 3;
            }
        } else if (LevelSelection.CurrentPlanet == 2) {
            if (LevelSelection.CurrentLevel <= 4) {
                bgm = 4;
            } else if (LevelSelection.CurrentLevel <= 7) {
                bgm = 5;
            } else {
                bgm = 6;
            }
        } else if (LevelSelection.CurrentPlanet == 3) {
            if (LevelSelection.CurrentLevel <= 4) {
                bgm = 7;
            } else if (LevelSelection.CurrentLevel <= 7) {
                bgm = 8;
            } else {
                bgm = 9;
            }
        }

        //Check if we are IN a dungeon - it would overwrite the determined song
        int level = Application.loadedLevel;
        if (level >= 37 && level <= 42) { //Dungeon
            bgm = 10;
        }

        //No Music for certain Levels
        if (level <= 5 || level == 43) {
            bgm = 0;
        }

        //Make sure the new track is actually new
        if (currentBGM != bgm) {
            currentBGM = bgm;
            MusicSource.clip = Resources.Load("BGM/" + bgm, typeof(AudioClip)) as AudioClip;
            MusicSource.Play();
        }
    }

    private void OnDestroy() {
        // The static events outlive this object, so its handlers are removed here. For a destroyed
        // duplicate that never subscribed, this removal does nothing.
        Volume.OnSoundVolumeOutputChanged -= OnSoundVolumeOutputChanged;
        Volume.OnMusicVolumeOutputChanged -= OnMusicVolumeOutputChanged;
    }

    private void OnSoundVolumeOutputChanged(float value) {
        mixer.SetFloat("SoundVol", value);
    }

    private void OnMusicVolumeOutputChanged(float value) {
        mixer.SetFloat("MusicVol", value);
    }
}
