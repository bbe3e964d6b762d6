/*
 * A player button that toggles its activated state on contact. It sends the state for TargetEngine
 * through the static OnActivate event and updates its LED, animator and sound. Touching Player
 * colliders are counted in a list. When the last one leaves, a two-second cooldown raises the
 * button halfway through and allows a new press at the end. Locking lights the red lamp and
 * ignores all contacts. A button that is not of the on-off type ignores contacts once activated,
 * until ResetButton. The list is cleared whenever the player's state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EngineTrigger : MonoBehaviour
{
	public delegate void OnStartEngine(GameObject engine, bool activate = true);
	public static event OnStartEngine OnActivate;

	[SerializeField]
	private GameObject TargetEngine;
	[SerializeField]
	private GameObject PowerLed;
	[SerializeField]
	private GameObject redLamp;
	[Tooltip("If enabled button will raise back and retriggering disables the target (engine)"), SerializeField]
	private bool IsOnOffType;
	[SerializeField]
	private AudioClip triggerSound;

	private Animator animator;

	private List<Collider2D> playerColliders = new List<Collider2D>();

	public bool IsLocked
	{
		get { return _isLocked; }
		set
		{
			// Returning on an unchanged value means the lamp switches only on a real change.
			if (_isLocked == value)
				return;
			_isLocked = value;
			if (redLamp)
			{
				redLamp.SetActive(value);
			}
		}
	}
	private bool _isLocked;

	private bool isActivated;
	private bool isCoolingDown;
	/// <summary>
	/// Stays false from a press until CoolDown or ResetButton, so standing on the button fires only
	/// once.
	/// </summary>
	private bool canBeTriggered = true;

	void Start()
	{
		animator = GetComponent<Animator>();
		PlayerControl.instance.OnStateChanged += OnPlayerStateChanged;
	}

	void OnDestroy()
	{
		PlayerControl.instance.OnStateChanged -= OnPlayerStateChanged;
	}

	void OnPlayerStateChanged(PlayerControl.State previous, PlayerControl.State current)
	{
		// Forgets all counted colliders, so the next exit finds a count of zero and can start a
		// cooldown.
		playerColliders.Clear();
	}

	public void ResetButton()
	{
		isActivated = false;
		canBeTriggered = true;
		if (animator)
		{
			animator.SetBool("IsButtonPressed", false);
		}
		if (PowerLed)
		{
			PowerLed.SetActive(false);
		}
		if (TargetEngine && OnActivate != null)
		{
			// Sends false, which turns the target engine off.
			OnActivate(TargetEngine, isActivated);
		}
	}

	void Trigger()
	{
		canBeTriggered = false;
		// The first press sends true; on an on-off button the next press sends false.
		isActivated = !isActivated;

		if (triggerSound)
		{
			AudioManager.Instance.SoundSource.PlayOneShot(triggerSound);
		}

		if (animator)
		{
			animator.SetBool("IsButtonPressed", true);
		}

		if (PowerLed)
		{
			PowerLed.SetActive(isActivated);
		}

		if (TargetEngine && OnActivate != null)
		{
			OnActivate(TargetEngine, isActivated);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// When the button is not of the on-off type, enter and exit are both ignored once it is
		// activated, so it stays down and never cools down until ResetButton.
		if (IsLocked || (isActivated && !IsOnOffType) || other.gameObject.tag != "Player")
		{
			return;
		}

		if (canBeTriggered)
		{
			Trigger();
		}
		// Colliders are recorded even without a press, so every one of them must leave before the
		// cooldown starts.
		if (!playerColliders.Contains(other))
		{
			playerColliders.Add(other);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (IsLocked || (isActivated && !IsOnOffType) || other.gameObject.tag != "Player")
		{
			return;
		}
		if (playerColliders.Contains(other))
		{
			playerColliders.Remove(other);
		}

		// isCoolingDown stops a second coroutine from starting while one runs.
		if (playerColliders.Count == 0 && !isCoolingDown)
		{
			StartCoroutine(CoolDown());
		}
	}

	IEnumerator CoolDown(float cooldownTime = 2f)
	{
		isCoolingDown = true;
		
		float cooldownCounter = 0f;
		// With the default 2 seconds, the button rises after 1 second and can be pressed again
		// after 2.
		while (cooldownCounter < cooldownTime * 0.5f)
		{
			yield return null;
			cooldownCounter += Time.deltaTime;
		}
		
		animator.SetBool("IsButtonPressed", false);
		
		while (cooldownCounter < cooldownTime)
		{
			yield return null;
			cooldownCounter += Time.deltaTime;
		}

		isCoolingDown = false;
		canBeTriggered = true;
	}
}
