/*
 * Drives a player who can take one of three forms. Each form is its own ICharControl, and only the
 * current one receives movement input in FixedUpdate and ability input in Update. Switching forms
 * or dying from a non-Water form first calls PreDisable and waits two frames. A death either shows
 * the level-failed popup or respawns the form at respawnPoint after one real second and then
 * applies the damage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class PlayerControl : MonoBehaviour
{
    public enum State
    {
        Water = 0,
        Ice = 1,
        Cloud = 2
    }

    public delegate void StateChanged(State previous, State current);

    //subscribe to this event to recieve state changes
    public event StateChanged OnStateChanged;

    public delegate void PlayerDied();

    public event PlayerDied OnPlayerDied;

    public static PlayerControl instance;

    [SerializeField] private GameObject transformPoof;

    [HideInInspector] public Stats Stats;
    [HideInInspector] public PlayerDamageRegistration PlayerDamageReg;
    public Phrost phrostScript;
    public Whisper whisperScript;
    public Whalter whalterScript;
    public UnityJellySprite JellySprite;
    //put all the individual state control scripts into this array
    public ICharControl[] charScripts;

    [HideInInspector] public Vector2 respawnPoint;
    private State _currentState;
    private PauseScreen pauseScreenScript;
    private GameObject levelFailedScreen;

    public ICharControl CurrentCharControl
    {
        get 
		{
			return charScripts[(int)currentState];
		}

    }

    public State currentState
    {
        get { return _currentState; }

        set
        {
            // Assigning the state that is already current does nothing, so OnStateChanged fires
            // only on a real change, with the old state first.
            if (_currentState == value) return;

            var oldMorph = _currentState;
            _currentState = value;

            if(OnStateChanged != null)
                OnStateChanged(oldMorph, value);
        }
    }

    void Awake()
    {
        instance = this;
		pauseScreenScript = GameObject.Find("UICanvases/InGameCanvas/PauseScreen").GetComponent<PauseScreen>();
        levelFailedScreen = GameObject.Find("UICanvases/LevelFailed/LevelFailedPopup");
        PlayerDamageReg = GetComponent<PlayerDamageRegistration>();
        joystick = GameObject.Find("Joystick").GetComponent<Slider>();
        
        Stats = GetComponent<Stats>();
        powerUpAudio = GetComponent<AudioSource>();
		// _currentState already defaults to Water, so this returns early without raising the event
		// and without needing charScripts, which is filled on the next line.
		currentState = State.Water;
		// Array order must match the State values used as indices: whalterScript is Water (0),
		// phrostScript is Ice (1) and whisperScript is Cloud (2).
		charScripts = new ICharControl[]{ whalterScript, phrostScript, whisperScript };
	}

    void Start()
    {
        respawnPoint = CurrentCharControl.Position;
		
        Physics2D.IgnoreLayerCollision(18, 8);
        Application.targetFrameRate = 40;
    }

    void FixedUpdate()
    {
        if (Time.timeScale == 0f 
            || PlayerDamageReg.IsImmobile)
        {
            return;
        }
       
        // The on-screen slider wins; the keyboard axis is read only when the slider is exactly
        // zero.
        float horizontalInput = joystick.value != 0f ? joystick.value : Input.GetAxis("Horizontal");

        if (horizontalInput != 0f)
        {    
            CurrentCharControl.Move(new Vector2(horizontalInput, 0f));
        }
    }

    private Slider joystick;
    private AudioSource powerUpAudio;

    void Update()
    {
        // Pitch follows time scale while powered up, e.g. pitch 0.5 during half-speed slow motion;
        // skipped during a short camera pause.
        if (PlayerDamageReg.IsPoweredUp && !PlayerCamera.Instance.IsShortPaused)
        {
            powerUpAudio.pitch = Time.timeScale;
        }
        
        if (Time.timeScale == 0f 
            || PlayerDamageReg.IsImmobile)
        {
            return;
        }
        
        if (Input.GetButtonDown("Jump"))
        {
            CurrentCharControl.ActivateAbility(true);
        }
        else if (Input.GetButtonUp("Jump"))
        {
            CurrentCharControl.ActivateAbility(false);
        }
    }

    public void StartDie(int damage = 100)
    {
        // Only non-Water forms get PreDisable and the two-frame wait; Water dies immediately
        // within this call.
        if (currentState != State.Water)
        {
            CurrentCharControl.PreDisable();

            StartCoroutine(DelayDie(damage));
        }
        else
        {
            Die(damage);
        }
        
    }

    private IEnumerator DelayDie(int damage = 100)
    {
        yield return null;
        yield return null; // since the predisable actually disables after those 2 frames

        Die(damage);
    }
    
    private void Die(int damage = 100)
    {
        if (OnPlayerDied != null)
        {
            OnPlayerDied();
        }

        PlayerDamageReg.InShadow = true;
        PlayerDamageReg.HeatTime = 0f;

        CurrentCharControl.Die();
        CurrentCharControl.Enable(false);

        // Health that does not exceed the damage ends the level: 100 health against the default
        // 100 damage fails, while 150 health respawns and then loses 100.
        if (PlayerDamageReg.Health <= damage)
        {
           
            Timer.Instance.StopTimer();
            GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusFail, LevelSelection.CurrentPlanet.ToString(), LevelSelection.CurrentLevel.ToString(), ((int)Timer.Instance.ElapsedTime.TotalSeconds));
			pauseScreenScript.TogglePauseScreen(false);
            levelFailedScreen.SetActive(true);
            PlayerDamageReg.ResetPlayer();
            return;
        }
        
        StartCoroutine(RespawnFromPit(damage));
    }

    private IEnumerator RespawnFromPit(int damage = 100)
    {
        // Delay before respawning
        float respawnDelay = 1f;
        float respawnTimer = 0f;

        // Counts unscaled time, so the delay is one real second even during slow motion.
        while (respawnTimer < respawnDelay)
        {
            yield return null;
            respawnTimer += Time.unscaledDeltaTime;
        }

        CurrentCharControl.Position = respawnPoint;
        CurrentCharControl.Enable();
        PlayerDamageReg.TakeDamage(Vector2.up, false, damage, true);
    }

    /// <summary>
    /// Reverses the failed branch of Die: hides the popup, refills health, re-enables the form at
    /// respawnPoint, reopens form switching and restarts the timer.
    /// </summary>
    public void ContinueFromDeath()
    {
        pauseScreenScript.TogglePauseScreen(true);
        levelFailedScreen.SetActive(false);
        PlayerDamageReg.FillHealth(100);
        CurrentCharControl.Position = respawnPoint;
        CurrentCharControl.Enable();
        StatesControl.instance.EnableStateChanging();
        Timer.Instance.StartTimer();
    }

    public void StartTransform(int newStateId)
    {
		if (newStateId > (int)State.Cloud || (int)currentState == newStateId)
        {
            return;
        }
		
        if (currentState != State.Water)
        {
            CurrentCharControl.PreDisable();

            StartCoroutine(DelayTransform(newStateId));
        }
        else
        {
            Transform(newStateId);
        }
    }

    private IEnumerator DelayTransform(int newStateId)
    {
        yield return null;
        yield return null;

        Transform(newStateId);
    }

    private void Transform(int newStateId)
    {
		if (newStateId > (int)State.Cloud) return;

        State newState = (State)newStateId;
		// The new form takes the old form's position and velocity; the velocity is read before the
		// old form is disabled.
		charScripts[newStateId].Position = CurrentCharControl.Position;
        Vector2 initialVelocity = CurrentCharControl.Velocity;
        CurrentCharControl.Enable(false);
		charScripts[newStateId].Enable();
        charScripts[newStateId].Velocity = initialVelocity;
        // Switches state only after the new form is enabled, so the poof spawns at the new form
        // and subscribers see it as current.
        currentState = newState;
        Instantiate(transformPoof, CurrentCharControl.Position, Quaternion.identity); // Instantiate a poof
    }
}
