/*
 * Tracks the player's health, heat, shade state, ice shield and power-up, and turns hits and heat
 * into health loss. Hits go through TakeDamage, which either starts the shield reload or lowers
 * Health. The Health setter raises OnPlayerDamaged, starts the flashing invulnerability window,
 * updates the health bar and calls StartDie at zero or below. Leaving shade runs HeatUp, which
 * adds to HeatTime each frame until the HeatTime setter deals one shield-ignoring point of damage;
 * shade runs CoolDown instead. Start must run first: it finds the UI bars and subscribes to the
 * PlayerControl events that OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class PlayerDamageRegistration : MonoBehaviour {
	public int maxHealth = 5;

	[SerializeField]
	private float heatTimeUntilDamage = 6;
	private float invulnerabilityTime = 1.5f;
	private float immobilityTime = 0.75f;
	private float shieldReloadTime = 5f;
	/// <summary>
	/// The shield only absorbs hits while the player is in the Ice form.
	/// </summary>
	bool isShielded = true;
	public bool IsShielded { get { return isShielded; }}

	[SerializeField]
	private AudioClip waterDamageSound;
	[SerializeField]
	private AudioClip iceDamageSound;
	[SerializeField]
	private AudioClip cloudDamageSound;
	[SerializeField]
	private AudioClip boilingSound;

	[SerializeField]
	private GameObject crashParticles;
	[SerializeField]
	private GameObject phrostShield;

	[SerializeField]
	private GameObject hpPlusObj;
	[SerializeField]
	private GameObject hpMinusObj;
	[SerializeField]
	private GameObject hpMinusObj2;
	[SerializeField]
	private GameObject shieldBreakObj;

	private HealthBar healthBar;
	private HealthBar heatBar;
	private UnityEngine.UI.Image shieldBar;
	private UnityEngine.UI.Image shieldIcon;
	private new Renderer renderer;
	private PlayerControl playerControl;
	private Coroutine heatRoutine;
	private Coroutine getOffShadow;
	private Coroutine consumePowerup;
	private AudioSource powerUpSoundSource;

	/// <summary>
	/// Starts true, so no heat builds up until InShadow is first set to false.
	/// </summary>
	bool _inShadow = true;
	bool isInvulnerable = false;
	bool isImmobile = false;
	/// <summary>
	/// Counts fixed steps since shade was last reported; GetOffShadow ends the shade when it
	/// reaches two.
	/// </summary>
	int shadowFrameCount = 0;
	/// <summary>
	/// Set true the first time the player leaves shade and never cleared here; it gates the shadow
	/// visual on form changes, on reset and when a power-up ends.
	/// </summary>
	bool isHeatLevel = false;
	public bool IsPoweredUp { get { return isPoweredUp; }}
	bool isPoweredUp = false;

	private int _health;
	public int Health {
		get {
			return _health;
		}
		private set {
			// Assigning the current value does nothing, so it fires no event and starts no
			// invulnerability.
			if (_health == value) 
			{
				return;
			}
			else if (_health > value) 
			{
				// A decrease raises OnPlayerDamaged and starts RecoverFromDamage; an increase
				// clears heat instead.
				if (OnPlayerDamaged != null)
					OnPlayerDamaged ();
				StartCoroutine(RecoverFromDamage());
			}
			else
				HeatTime = 0;

			// Assigned after the event, so OnPlayerDamaged handlers still read the old Health.
			_health = value;
			if (healthBar)
				healthBar.Value = value;
			// The setter does not clamp, so a 2-point hit at 1 health leaves -1 and still calls
			// StartDie.
			if (_health <= 0) {
				playerControl.StartDie();
			}
		}
	}
	public bool InShadow {
		get {
			return _inShadow;
		}
		set {
			// Setting true while already in shade is how ongoing shade is reported: it resets
			// shadowFrameCount, so the pending GetOffShadow keeps waiting instead of ending the
			// shade.
			if (_inShadow == value)
			{
				if (value)
					shadowFrameCount = 0;
				return;
			}

			// Entering shade starts GetOffShadow, which sets InShadow back to false after two
			// fixed steps without a new report.
			if (value)
				this.getOffShadow = StartCoroutine(GetOffShadow());
			else if (this.getOffShadow != null)
				StopCoroutine(this.getOffShadow);

			if (!isHeatLevel && !value)
				isHeatLevel = true;
			_inShadow = value;

			// While powered up the shadow visual is left alone; ConsumePowerUp sets it again when
			// it ends.
			if (!IsPoweredUp)
				PlayerControl.instance.CurrentCharControl.ActivateShadow(value);

			// Only one heat routine runs at a time, so the old one is stopped before CoolDown or
			// HeatUp takes over.
			if (this.heatRoutine != null)
				StopCoroutine(this.heatRoutine);
			this.heatRoutine = value ? StartCoroutine(CoolDown()) : StartCoroutine(HeatUp());
		}
	}

	private float _heatTime = -1;
	public float HeatTime {
		get {
			return _heatTime;
		}
		set {
			if (_heatTime == value) {
				return;
			}

			_heatTime = value;
			// Negative values clamp to 0, and that is what ends CoolDown.
			if (_heatTime < 0f)
				_heatTime = 0f;

			// Example: with a threshold of 6, about 6 seconds out of shade deal 1 damage with no
			// knockback, past the shield, then heat resets to 0 and boilingSound plays.
			if (_heatTime >= heatTimeUntilDamage)
			{
				TakeDamage(Vector2.up, false, 1, true);
				_heatTime = 0f;
				AudioManager.Instance.SoundSource.PlayOneShot(boilingSound);
			}

			if (heatBar)
				heatBar.Value = _heatTime;
		}
	}
	public bool IsInvulnerable {
		get {
			return isInvulnerable;
		}
		set {
			isInvulnerable = value;
		}
	}
	public bool IsImmobile {
		get { return isImmobile; }
	}

	void Start () {
		// At zero, the HeatTime = 0 at the end of Start would already count as reaching the
		// threshold.
		if (heatTimeUntilDamage == 0f)
			Debug.LogError("PlayerDamageRegistration.cs : heatTimeUntilDamage should be larger than zero!");
		playerControl = GetComponent<PlayerControl>();
		GameObject go = GameObject.Find("InGameCanvas/TopRowIndicators/HealthBar");
		
		if (go)
			healthBar = go.GetComponent<HealthBar>();
		
		go = GameObject.Find("InGameCanvas/TopRowIndicators/HeatBar");
		if (go)
			heatBar = go.GetComponent<HealthBar>();

		shieldIcon = GameObject.Find("InGameCanvas/TopRowIndicators/HealthBar/HorizontalContent/Hearth/Shield").GetComponent<UnityEngine.UI.Image >();
		shieldBar = GameObject.Find("InGameCanvas/TopRowIndicators/HealthBar/HorizontalContent/LifeBarsHorizontalContent/Life5/ShieldBar").GetComponent<UnityEngine.UI.Image >();

		PlayerControl.instance.OnStateChanged+=OnPlayerStateChanged;
		PlayerControl.instance.Stats.OnItemCollected += OnItemCollected;

		this.renderer = GameObject.Find("Player/Water").GetComponent<Renderer>();
		this.powerUpSoundSource = GetComponent<AudioSource>();

		// Going from the default 0 is an increase, so no damage event fires, and the setter
		// already moves HeatTime from -1 to 0, which updates the heat bar.
		Health = maxHealth;
		HeatTime = 0;
	}

	void OnDestroy () {
		PlayerControl.instance.OnStateChanged-=OnPlayerStateChanged;
		PlayerControl.instance.Stats.OnItemCollected -= OnItemCollected;
	}

	void OnPlayerStateChanged (PlayerControl.State oldState, PlayerControl.State newState) {
		// Brings the new form's animator and shadow visual into line: the invulnerability flag is
		// set again, and the shade moves from the old form's controller to the current one.
		if (isInvulnerable && PlayerControl.instance.CurrentCharControl.Animator)
			PlayerControl.instance.CurrentCharControl.Animator.SetBool("IsInvulnerable", true);


		if (isHeatLevel && InShadow) {
			PlayerControl.instance.charScripts[(int)oldState].ActivateShadow(false);
			PlayerControl.instance.CurrentCharControl.ActivateShadow(true);
		}
	}

	public void ResetPlayer () {
		// This also kills the heat, shadow-exit, shield and power-up coroutines, so their end
		// states are restored by hand below, and a shade the player is in ends again by itself.
		StopAllCoroutines();
		if (InShadow)
			this.getOffShadow = StartCoroutine(GetOffShadow());
		
		this.isImmobile = false;
		this.isShielded = true;
		this.phrostShield.SetActive(true);
		this.isInvulnerable = this.isPoweredUp = false;

		this.renderer.material.color = Color.white;
		if (PlayerControl.instance.CurrentCharControl.Animator)
			PlayerControl.instance.CurrentCharControl.Animator.SetBool("IsInvulnerable", false);
		PlayerControl.instance.CurrentCharControl.EnablePowerUpEffect(false);
		PlayerControl.instance.CurrentCharControl.ActivateShadow(isHeatLevel && InShadow);
		this.powerUpSoundSource.Stop();
		AudioManager.Instance.MusicSource.UnPause();
		this.consumePowerup = null;

		// FillHealth clamps to maxHealth, so 100 just means full health; it also clears heat.
		FillHealth(100);
	}

	IEnumerator RecoverFromDamage() {
		isInvulnerable = true;
		if (PlayerControl.instance.CurrentCharControl.Animator)
			PlayerControl.instance.CurrentCharControl.Animator.SetBool("IsInvulnerable", true);
		Color fadedColor = new Color(1f,1f,1f,0.5f);
		float flashTime = 0.3f;
		float invulnerabilityTimer = 0;
		// Example: with 1.5 s and a flash time of 0.3 s, the Water form is faded for the first
		// 0.15 s of each 0.3 s slice, five flashes in all; other forms keep their color.
		while (invulnerabilityTimer < invulnerabilityTime) {
			yield return null;
			invulnerabilityTimer += Time.deltaTime;
			if (PlayerControl.instance.currentState != PlayerControl.State.Water)
				;
			else if (invulnerabilityTimer % flashTime <= flashTime/2)
				renderer.material.color = fadedColor;
			else
				renderer.material.color = Color.white;
		}
		renderer.material.color = Color.white;
		// Stays invulnerable if a power-up is active, so the end of a hit window does not cut the
		// power-up's protection short.
		isInvulnerable = IsPoweredUp;
		if (PlayerControl.instance.CurrentCharControl.Animator)
			PlayerControl.instance.CurrentCharControl.Animator.SetBool("IsInvulnerable", false);
	}
	IEnumerator RecoverMobility () {
		// Overlapping knockbacks each run their own timer, and the first one to finish clears the
		// flag.
		isImmobile = true;
		yield return new WaitForSeconds(immobilityTime);
		isImmobile = false;
	}
	IEnumerator ReloadShield () {
		// A hit the shield absorbs still grants the invulnerability window; the icon and bar fill
		// from 0 toward 1 over shieldReloadTime, for example 0.5 after 2.5 s.
		StartCoroutine(RecoverFromDamage());
		phrostShield.SetActive(false);
		isShielded = false;

		float shieldTimer = 0f;
		while (shieldTimer < shieldReloadTime) {
			shieldIcon.fillAmount = shieldBar.fillAmount = shieldTimer/shieldReloadTime;
			yield return null;
			shieldTimer += Time.deltaTime;
		}
		phrostShield.SetActive(true);
		isShielded = true;
	}

	public void TakeDamage(Vector2 direction, bool knockBack = true, int damage=1, bool ignoreShield = false) {
		// While invulnerable the whole hit is dropped: no knockback, particles, sound or health
		// change.
		if (isInvulnerable)
			return;

		PlayerCamera.Instance.PauseShort();

		if (knockBack)
		{
			playerControl.CurrentCharControl.KnockBack(direction);
			StartCoroutine(RecoverMobility());
		}

		Vector3 spawnPos = new Vector3(PlayerControl.instance.CurrentCharControl.Position.x,
									   PlayerControl.instance.CurrentCharControl.Position.y + 0.75f, 0);

		// Only damage 1 or 2 spawns a particle; other amounts still lower health.
		if (damage == 1)
		{
			if (isShielded && !ignoreShield && PlayerControl.instance.currentState == PlayerControl.State.Ice)
			{
				GameObject breakParticle = Instantiate(shieldBreakObj, spawnPos, Quaternion.identity);
			}
			else
			{
				GameObject damageParticle = Instantiate(hpMinusObj, spawnPos, Quaternion.identity);
			}
		}

		if (damage == 2)
		{
			GameObject damageParticle2 = Instantiate(hpMinusObj2, spawnPos, Quaternion.identity);
		}

		// The shield takes any amount, but only in the Ice form and without ignoreShield; heat
		// damage passes ignoreShield, so it always lowers health.
		if (isShielded && !ignoreShield && PlayerControl.instance.currentState == PlayerControl.State.Ice)
			StartCoroutine(ReloadShield());
		else
			Health -= damage;

		if (PlayerControl.instance.currentState == PlayerControl.State.Water && waterDamageSound)
		{
			AudioManager.Instance.SoundSource.PlayOneShot(waterDamageSound);
		}

		else if (PlayerControl.instance.currentState == PlayerControl.State.Ice && iceDamageSound)
		{
			AudioManager.Instance.SoundSource.PlayOneShot(iceDamageSound);
		}

		else if (PlayerControl.instance.currentState == PlayerControl.State.Cloud && cloudDamageSound)
		{
			AudioManager.Instance.SoundSource.PlayOneShot(cloudDamageSound);
		}
	}
	public void FillHealth(int amount = 100) {

        // The plus particle appears only for a one-point heal below maximum.
        if (Health < maxHealth && amount == 1)
        {
            if(hpPlusObj)
            {
                GameObject hpPlus = Instantiate(hpPlusObj, PlayerControl.instance.CurrentCharControl.Position, Quaternion.identity);
            }
        }

		// Example: Health 4 with max 5 gives 5 for an amount of 1 or 100; -1 plus 1 clamps up to
		// 1.
		Health = Mathf.Clamp(Health+amount,1,maxHealth);
		// Needed when health was already full, since the setter then returns early and leaves heat
		// as it was.
		HeatTime = 0;
	}

	IEnumerator HeatUp() {
		// Runs until InShadow or StopAllCoroutines stops it; heat does not build while
		// invulnerable.
		while (true) {
			if (!IsInvulnerable)
				HeatTime+=Time.deltaTime;
			yield return null;
		}
	}
	IEnumerator CoolDown() {
		while (HeatTime > 0f) {
			// Cools at twice the heating rate, so 6 s of heat clears in about 3 s.
			HeatTime-=Time.deltaTime*2;
			yield return null;
		}
	}

	IEnumerator GetOffShadow () {
		int framesToWait = 2;
		shadowFrameCount = 0;
		while (shadowFrameCount < framesToWait) {
			shadowFrameCount++;
			yield return new WaitForFixedUpdate();
		}
		InShadow = false;
	}

	void OnItemCollected (Collectible item) {
        if (item.Type == Collectible.CollectibleType.PowerUp)
        {
            // A new power-up restarts the full 15 s instead of adding to the time left.
            if (this.consumePowerup != null)
                StopCoroutine(this.consumePowerup);
            this.consumePowerup = StartCoroutine(ConsumePowerUp());
        }
	}

	IEnumerator ConsumePowerUp () {
		PlayerControl.instance.CurrentCharControl.ActivateShadow(false);
		PlayerControl.instance.CurrentCharControl.EnablePowerUpEffect(true);

		AudioManager.Instance.MusicSource.Pause();
		this.powerUpSoundSource.Play();
		isInvulnerable = isPoweredUp = true;

		float powerUpTime = 15;
		float timer = 0;

		float fadeDuration = 3f;
		float fadeFlashLength = 0.15f;
		float fadeFlashTimer = 0;
		bool fadeFlashState = true;

		while (timer < powerUpTime) {
			yield return null;
			timer+=Time.deltaTime;
			// In the last 3 s, after 12, the effect toggles about every 0.15 s.
			if (timer > powerUpTime - fadeDuration) {
				fadeFlashTimer += Time.deltaTime;
				if (fadeFlashTimer > fadeFlashLength) {
					fadeFlashTimer = 0;
					fadeFlashState = !fadeFlashState;
					PlayerControl.instance.CurrentCharControl.EnablePowerUpEffect(fadeFlashState);
				}
			}
		}

		isInvulnerable = isPoweredUp = false;
		PlayerControl.instance.CurrentCharControl.EnablePowerUpEffect(false);
		// Restores the shadow visual that InShadow skipped while powered up.
		PlayerControl.instance.CurrentCharControl.ActivateShadow(isHeatLevel && InShadow);
		this.powerUpSoundSource.Stop();
		AudioManager.Instance.MusicSource.UnPause();
		this.consumePowerup = null;
	}

	/// <summary>
	/// Raised from the Health setter before the new value is stored.
	/// </summary>
	public event PlayerControl.PlayerDied OnPlayerDamaged;
}
