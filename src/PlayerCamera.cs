/*
 * Makes the camera follow the player's current character with smoothing in FixedUpdate, optionally
 * clamped to level bounds. It can size the orthographic view to a fixed world width. It also
 * offers a brief freeze, PauseShort, timed in real time because timeScale is 0 during it, plus a
 * shake animation trigger. The static Instance points at the latest camera. Start logs a
 * GameAnalytics progression start and hooks player death to CancelPause.
 */
using UnityEngine;

using GameAnalyticsSDK;

public class PlayerCamera : MonoBehaviour {
	#region
	public static PlayerCamera Instance;
	public GameObject player;
	public bool FollowPlayer = true;
	private Vector2 playerPosition;
	private PlayerControl playerControl;

	public Vector2 targetOffset = new Vector2(0, 0);
	public float cameraZ = -7f;
	public float smooth = 2;
	[Tooltip("Maybe keep this between -5..5")]
	public float maxDistanceYFromPlayer = 3;

	[Tooltip("Display area width in units. Camera orthographic size is adjusted with resolution if this is non-zero")]
	public float viewWidth;
	public float leftLimit;
	public float rightLimit;
	public float topLimit;
	public float bottomLimit;

	private Animator animator;
	private float pauseTime = 0.1f;
	private bool isShortPause = false;
	private float pauseTimer = 0;
	private float lastTimeScale = 1;
	private float lastFrameTime = 0;
	#endregion

	#region property
	public bool IsShortPaused {
		get { return isShortPause; }
	}
	#endregion

	#region public method
	void Awake() {
		animator = GetComponent<Animator>();
		if(Instance != null) {
			// This destroys only the previous camera component, not its GameObject.
			Destroy(Instance);
		}
		Instance = this;
	}

	void Start() {
		if(player == null) {
			player = GameObject.Find("Player");
		}
		playerControl = player.GetComponent<PlayerControl>();
		GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, LevelSelection.CurrentPlanet.ToString(), LevelSelection.CurrentLevel.ToString());
		if(viewWidth > 0) {
			// Sets the half height so the view is viewWidth units wide; e.g. 20 units at 1920x1080
			// gives 20 / 1920 * 1080 / 2 = 5.625.
			GetComponent<Camera>().orthographicSize = viewWidth / Screen.width * Screen.height / 2;
		}

		PlayerControl.instance.OnPlayerDied += CancelPause;
	}

	void FixedUpdate() {
		if(!playerControl || !FollowPlayer)
			return;

		playerPosition = playerControl.CurrentCharControl.Position;
		
		// Each step closes the fraction deltaTime * smooth of the gap; e.g. 0.02 * 2 moves 4% of
		// the way.
		float x = Mathf.Lerp(transform.position.x,  playerPosition.x + targetOffset.x, Time.deltaTime * smooth);
		float y = Mathf.Lerp(transform.position.y, playerPosition.y + targetOffset.y, Time.deltaTime * smooth);

		Vector3 targetPos = new Vector3(x, y, cameraZ);

		//level limit bounds
		if(leftLimit != 0 && rightLimit != 0 && topLimit != 0 && bottomLimit != 0) {
			targetPos.x = Mathf.Clamp(targetPos.x, leftLimit, rightLimit);
			targetPos.y = Mathf.Clamp(targetPos.y, bottomLimit, topLimit);
		}

		transform.position = targetPos;
	}

	// Update is called once per frame
	void Update() {
		if(!isShortPause) {
			return;
		}

		// Real time is used because deltaTime stays 0 while timeScale is 0. A lastFrameTime of 0
		// marks the first frame, which adds no time.
		float currentFrameTime = Time.realtimeSinceStartup;
		if(lastFrameTime > 0) {
			pauseTimer += (currentFrameTime - lastFrameTime);
		}
		lastFrameTime = currentFrameTime;
		if(pauseTimer >= pauseTime) {
			// The saved scale comes back only if timeScale is still 0, so a change made meanwhile
			// by other code is kept.
			if(Time.timeScale == 0) {
				Time.timeScale = lastTimeScale;
			}
			CancelPause();
		}
	}

	public void PauseShort() {
		// Repeat calls are ignored so lastTimeScale is not overwritten with 0.
		if(isShortPause) {
			return;
		}
		lastTimeScale = Time.timeScale;
		Time.timeScale = 0;
		isShortPause = true;
	}

	public void Shake() {
		animator.SetTrigger("Shake");
	}

	/// <summary>
	/// Clears only the pause timer state and leaves Time.timeScale as it is.
	/// </summary>
	private void CancelPause() {
		isShortPause = false;
		pauseTimer = 0;
		lastFrameTime = 0;
	}

	void OnDestroy() {
		if(Instance == this)
			Instance = null;

		PlayerControl.instance.OnPlayerDied -= CancelPause;
	}
	#endregion
}
