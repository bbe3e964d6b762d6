/*
 * Runs a boss fight as a loop in which the ActivateWaves coroutine starts enabled attack patterns
 * in random order without repeats, waits for each one to report inactive, and sets the hatch for
 * the gap according to difficulty. The player damages the boss in two ways: by touching it in the
 * Water state once any keyhole and wooden bars in the way are dealt with, or by activating every
 * button through the static EngineTrigger event. Medium adds bars that only the Ice state breaks,
 * and Hard adds a key that must be collected and used before the hatch opens. Health drives the
 * slider, and reaching zero plays the death animation, pays out coins and destroys the boss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boss : MonoBehaviour {
    #region Enumerations

    public enum BossDifficulty { Easy, Medium, Hard }

    #endregion

    #region Fields and properties

    [SerializeField]
    private BossDifficulty difficulty;
    [SerializeField]
    private GameObject hatch, woodBars, keyHole, keyPrefab;
    [SerializeField]
    private Transform[] keySpawns;
    [SerializeField]
    private BoxCollider2D hatchCollider;
    [SerializeField]
    private EngineTrigger[] buttons;
    [SerializeField]
    private Animator keyHoleAnimator;
    [SerializeField]
    private AudioClip woodBreakSound, hurtSound;

    #region Pattern

    /// <summary>
    /// Enabled patterns in the order Awake finds them; currentIndex points into this list and stays
    /// -1 until the first pattern starts.
    /// </summary>
    List<IBossPattern> scripts = new List<IBossPattern>(6);
    /// <summary>
    /// Indexes into scripts not yet used in the current cycle, drawn without replacement so each
    /// enabled pattern runs once before any repeats.
    /// </summary>
    List<int> unusedPatterns;
    int currentIndex = -1, buttonsPressed;

    #endregion

    #region Damage and death

    [SerializeField]
    private int maxHealth = 5;

    private PlayerDamageRegistration playerDamageReg;
    private Stats playerStats;

    private int _health;
    /// <summary>
    /// Setting the same value again, or a lower one once at zero or below, returns early, so Die
    /// runs only on the change that reaches zero or below.
    /// </summary>
    private int Health {
        get {
            return _health;
        }
        set {
            if (_health == value || (_health <= 0 && value < _health)) { return; }

            _health = value;

            if (healthbar) {
                healthbar.value = _health;
            }

            if (_health <= 0) {
                Die();
            }
        }
    }
    private Slider healthbar;
    private Animator animator;
    private UnityEngine.Object currentKey;
    #endregion

    #endregion

    #region MonoBehaviour

    private void Awake() {
        // Patterns are checked in the order bombs, spawner, poison, bullets; one that is missing
        // or disabled is left out, so scripts may hold fewer than four.
        IBossPattern script = gameObject.GetComponent<BossPatternBombs>();
        if (script != null && script.IsEnabled()) { scripts.Add(script); }

        script = gameObject.GetComponent<BossPatternSpawner>();
        if (script != null && script.IsEnabled()) { scripts.Add(script); }

        script = gameObject.GetComponent<BossPatternPoison>();
        if (script != null && script.IsEnabled()) { scripts.Add(script); }

        script = gameObject.GetComponent<BossPatternBullets>();
        if (script != null && script.IsEnabled()) { scripts.Add(script); }
        unusedPatterns = new List<int>(scripts.Count);
        ResetUsedPatterns();

        GameObject bossHealthBarContainer = GameObject.Find("UICanvases/InGameCanvas/BossHealthBar");
        bossHealthBarContainer.SetActive(true);
        healthbar = bossHealthBarContainer.GetComponent<Slider>();
        // maxValue is set before Health so the slider does not clamp the starting value to its old
        // maximum; _health starts at 0, so assigning maxHealth passes the setter's early-return
        // check.
        healthbar.maxValue = maxHealth;
        Health = maxHealth;

        animator = GetComponent<Animator>();
    }

    private void ResetUsedPatterns() {
        unusedPatterns.Clear();
        for (int i = 0; i < scripts.Count; i++) {
            unusedPatterns.Add(i);
        }
    }

    private void Start() {
        playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
        playerStats = PlayerControl.instance.GetComponent<Stats>();

        playerDamageReg.OnPlayerDamaged += OnPlayerDamaged;
        // OnActivate is static, so OnDestroy must remove this handler or the event keeps a
        // reference to the destroyed boss.
        EngineTrigger.OnActivate += OnButtonActivated;

        StartCoroutine(ActivateWaves());

        // On Hard, OpenHatch(false) shows the keyhole; the next two lines then hide the keyhole
        // below Hard and the bars below Medium, relying on the enum order Easy < Medium < Hard.
        OpenHatch(false);
        if (difficulty < BossDifficulty.Hard) { keyHole.SetActive(false); }
        if (difficulty < BossDifficulty.Medium) { woodBars.SetActive(false); }
    }

    private void OnDestroy() {
        playerDamageReg.OnPlayerDamaged -= OnPlayerDamaged;
        EngineTrigger.OnActivate -= OnButtonActivated;
    }

    #endregion

    #region OnButton and damage/death reactions 

    /// <summary>
    /// Only activations reporting this boss object count. Once the count reaches the number of
    /// buttons, the boss is hurt and the running pattern stopped, and every further activation does
    /// the same until buttonsPressed is zeroed; currentIndex must already point at a pattern.
    /// </summary>
    private void OnButtonActivated(GameObject engine, bool activate = true) {
        if (activate && engine == gameObject) {
            buttonsPressed++;
            if (buttonsPressed >= buttons.Length) {
                animator.SetTrigger("Hurt");
                Health--;
                scripts[currentIndex].Stop();
            }
        }
    }

    private void Die() {
        animator.SetBool("IsDead", true);
        // ShowLevelSummary runs at 3.5 s, before the destroy at 3.75 s would cancel pending Invoke
        // calls.
        Invoke("ShowLevelSummary", 3.5f);
        Destroy(gameObject, 3.75f);
    }

    private void OnPlayerDamaged() {
        animator.SetTrigger("Laugh");
    }

    #endregion

    #region Buttons

    private void LockButtons(bool setLocked = true) {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].IsLocked = setLocked;
        }
    }

    /// <summary>
    /// Besides resetting each button, this zeroes the press count and locks every button.
    /// </summary>
    private void ResetButtons() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].ResetButton();
        }
        buttonsPressed = 0;

        LockButtons();
    }

    /// <summary>
    /// A locked button is only unlocked and keeps its visibility; an unlocked one has its parent
    /// shown or hidden, and is reset when shown.
    /// </summary>
    private void ShowButtons(bool show = true) {
        for (int i = 0; i < buttons.Length; i++) {
            if (buttons[i].IsLocked) {
                buttons[i].IsLocked = false;
            } else {
                buttons[i].transform.parent.gameObject.SetActive(show);

                if (show) {
                    buttons[i].ResetButton();
                }
            }
        }
    }

    #endregion

    #region Special behaviours

    /// <summary>
    /// Each pass polls every second until the current pattern reports inactive, sets the hatch for
    /// the gap, clears any Hard key, waits 3 s, then starts a new pattern and applies the
    /// difficulty's extra setup.
    /// </summary>
    private IEnumerator ActivateWaves() {
        while (true) {
            while (currentIndex > -1 && scripts[currentIndex].IsActive()) {
                yield return new WaitForSeconds(1f);
            }

            if (currentIndex > -1) {
                // Between patterns the hatch opens only on Easy; Medium and Hard close it, which
                // on Hard also shows the keyhole with its cover shut.
                OpenHatch(difficulty == BossDifficulty.Easy);
            }

            if (difficulty == BossDifficulty.Hard) {
                if (currentKey != null) { Destroy(currentKey); }
                // On Hard a leftover key is removed both from the scene and from the player's
                // stats, so each key belongs to one pattern.
                playerStats.RemoveCollectible(Collectible.CollectibleType.Key);
            }

            //Prepare next pattern
            yield return new WaitForSeconds(3f);

            if (difficulty == BossDifficulty.Easy) {
                OpenHatch(false);
            }


            //Take new pattern
            int i = UnityEngine.Random.Range(0, unusedPatterns.Count);
            // Example with four patterns: unusedPatterns [0,1,2,3] and i = 2 start scripts[2] and
            // leave [0,1,3].
            currentIndex = unusedPatterns[i];
            unusedPatterns.RemoveAt(i);
            scripts[currentIndex].Activate();

            if (difficulty == BossDifficulty.Hard) {
                yield return new WaitForSeconds(1f);

                // The spawner pattern limits the key to spawn points 2 and 3; other patterns may
                // use all four.
                if (scripts[currentIndex].GetType() == typeof(BossPatternSpawner)) {
                    SpawnKey(new int[] { 2, 3 });
                } else {
                    SpawnKey(null);
                }
                keyHoleAnimator.SetBool("IsCoverOpen", true);
            }

            if (difficulty == BossDifficulty.Medium) {
                yield return new WaitForSeconds(2f);
                // On Medium the hatch opens 2 s into the pattern, which also raises the wood bars.
                OpenHatch(true);
            }

            //Reset patterns if needed
            if (unusedPatterns.Count == 0) {
                // Because the refill happens after the draw, the pattern just started can be drawn
                // again first in the next cycle.
                ResetUsedPatterns();
            }
        }
    }

    /// <summary>
    /// Open or closed is shown by the sign of the hatch's X scale; on Hard the collider stays on
    /// even when closed, otherwise it follows open.
    /// </summary>
    private void OpenHatch(bool open = true) {
        //Flip hatch on X depending on open
        int m = open ? 1 : -1;
        Vector3 scale = hatch.transform.localScale;
        hatch.transform.localScale = new Vector3(Mathf.Abs(scale.x) * m, scale.y, scale.z);

        hatchCollider.enabled = difficulty == BossDifficulty.Hard || open;

        if (difficulty == BossDifficulty.Hard) {
            keyHole.SetActive(!open);
            if (!open) {
                keyHoleAnimator.SetBool("IsCoverOpen", false);
            }
        }

        // Opening on Medium or Hard raises the bars, which come down only when the Ice-state
        // player breaks them.
        if (difficulty > BossDifficulty.Easy && open) { woodBars.SetActive(true); }
    }

    #endregion

    #region Collisions

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.transform.tag != "Player") { return; }

        // A visible keyhole blocks a player without a key. On Hard, a player with a key opens the
        // hatch and uses up the key instead of dealing damage.
        if (keyHole != null && keyHole.activeSelf && !playerStats.HasKey()) { return; }
        if (difficulty == BossDifficulty.Hard && keyHole.activeSelf && playerStats.HasKey()) {
            OpenHatch();
            playerStats.RemoveCollectible(Collectible.CollectibleType.Key);
            return;
        }

        // While bars are up only the Ice state breaks them; the hit itself needs the Water state.
        if (difficulty > BossDifficulty.Easy && woodBars.activeSelf) {
            if (PlayerControl.instance.currentState == PlayerControl.State.Ice) {
                AudioManager.Instance.SoundSource.PlayOneShot(woodBreakSound);
                woodBars.SetActive(false);
            }
        } else if (PlayerControl.instance.currentState == PlayerControl.State.Water) {
            // A Water-state hit costs one health, stops the running pattern early so the wave loop
            // moves on, and closes the hatch.
            animator.SetTrigger("Hurt");
            AudioManager.Instance.SoundSource.PlayOneShot(hurtSound);
            Health--;
            scripts[currentIndex].Stop();
            OpenHatch(false);
        }
    }

    #endregion

    #region Special mechanic - key

    private void SpawnKey(int[] posIndexes) {
        // posIndexes selects entries of keySpawns; null means all four.
        if (posIndexes == null) {
            posIndexes = new int[] { 0, 1, 2, 3 };
        }

        //Check closest position
        float minDist = float.MaxValue;
        int closestIndex = -1;
        for (int i = 0; i < posIndexes.Length; i++) {
            float dist = (keySpawns[posIndexes[i]].position - PlayerControl.instance.CurrentCharControl.Position).sqrMagnitude;
            if (dist < minDist) {
                closestIndex = i;
                minDist = dist;
            }
        }

        // Integer Random.Range excludes its upper bound, so the draw is 0 to Length-2, and a hit
        // on the closest spawn shifts to a neighbour. With {2,3} the draw is always 0: if spawn 2
        // is closest the key goes to 3, otherwise it goes to 2.
        int randomIndex = UnityEngine.Random.Range(0, posIndexes.Length - 1);
        if (randomIndex == closestIndex) {
            randomIndex = closestIndex < posIndexes.Length - 1 ? closestIndex + 1 : closestIndex - 1;
        }

        currentKey = Instantiate(keyPrefab, keySpawns[posIndexes[randomIndex]].position, Quaternion.identity);
    }

    #endregion

    #region Level summary

    private void ShowLevelSummary() {
        playerStats.AddCollectible(new Collectible(Collectible.CollectibleType.SolarCoin), 50);
        // Star coins follow difficulty: Easy gives 1, Medium 2, Hard 3.
        playerStats.AddCollectible(new Collectible(Collectible.CollectibleType.StarCoin), (int)difficulty + 1);

        playerStats.PrintScore();
    }

    #endregion
}
